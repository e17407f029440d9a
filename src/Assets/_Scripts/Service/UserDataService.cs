/*
 * Key-value store for user data in the "userData" bucket and file, at format version 4. Conflicts
 * are merged by a UserDataMergeHandler, created anew on each access to mergeHandler.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class UserDataService : KeyValueStoreService, IAsyncService, IKeyValueStore, IUserDataService
    {
        public const int FORMAT_VERSION = 4;

        protected override string bucketName
        {
            get { return "userData"; }
        }

        protected override string fileName
        {
            get { return "userData"; }
        }

        protected override IMergeHandler mergeHandler
        {
            get
            {
                return new UserDataMergeHandler();
            }
        }

        protected override int formatVersion
        {
            get
            {
                return FORMAT_VERSION;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// The empty override means nothing further runs after a conflict has been merged.
        /// </summary>
        public override void PostHandleDataConflict(JSONNode mergeData)
        {
        }
    }
}
