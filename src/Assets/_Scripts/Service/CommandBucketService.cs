/*
 * Keeps GM commands read from the "Command" bucket through the pitaya service, and writes them
 * back to it. GetGMCommand installs RefreshCommandData as the read callback. That callback
 * rebuilds commands from the response's "data" array and recounts the incomplete ones. Callers
 * then look commands up and call MarkAsProcessed. Sync serializes the whole list, writes it and
 * empties the local state. uncompletedCommandsCount is recomputed after each change, so Update can
 * raise onCheckNewCommands while any command is still unsuccessful.
 */
using System;
using System.Collections.Generic;
using Pitaya.Services;
using Alsanor.Foundation.Json;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class CommandBucketService : KeyValueStoreService, ICommandBucketService, IAsyncService, IKeyValueStore
    {

        public const int FORMAT_VERSION = 1;
        [Inject]
        public IPitayaService pitaya
        {
            get;
            set;
        }

        protected override string bucketName
        {
            get { return "Command"; }
        }

        protected override string fileName
        {
            get { return "Command.json"; }
        }

        private SbsCommandDataFactory _factory = new SbsCommandDataFactory();

        /// <summary>
        /// Starts as an empty delegate, so Update can raise it without a null check.
        /// </summary>
        public event Action onCheckNewCommands = () => { };

        public int uncompletedCommandsCount
        {
            get;
            private set;
        }

        public List<SbsCommandData> commands
        {
            get;
            private set;
        }

        private bool needCheck = false;
        /// <summary>
        /// Needs pitaya to be a PitayaService, because both calls go through an as-cast. The
        /// callback is assigned before the read so that the result is handed to RefreshCommandData.
        /// </summary>
        public void GetGMCommand()
        {
            
            (pitaya as PitayaService).readFinishedCallBack = RefreshCommandData;
            (pitaya as PitayaService).ReadGmCommandFromBucket();

        }
        protected override IMergeHandler mergeHandler
        {
            get
            {
                return new CommandBucketMergeHandler();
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
            if (commands != null)
            {
                commands.Clear();
            }
            uncompletedCommandsCount = 0;
        }

        /// <summary>
        /// Nothing is written when the list is null or empty. Otherwise every command, completed or
        /// not, is serialized and written. The local list and counter are then cleared, so the
        /// commands live only in the bucket until the next GetGMCommand.
        /// </summary>
        public void Sync(bool save = false)
        {
            if (commands == null || commands.Count <= 0)
            {
                return;
            }

            JSONArray array = JSON.Factory.CreateArray();
            foreach (SbsCommandData c in commands)
            {
                array.Add(c.Serialize());
            }
            (pitaya as PitayaService).readFinishedCallBack = null;

            (pitaya as PitayaService).WriteGmCommandToBucket(array);
            commands.Clear();
                uncompletedCommandsCount = 0;
        }

        private void Update()
        {
            if (uncompletedCommandsCount > 0)
            {
                onCheckNewCommands();
            }
        }

        private void RefreshCommandData(JSONNode node)
        {
            if (commands == null)
            {
                commands = new List<SbsCommandData>();
            }

            commands.Clear();

            // Entries the factory returns null for are dropped. Example: three entries, one
            // unrecognized and one with success set, leave two commands and a count of 1.
            foreach (JSONNode data in node.GetNode("data", null).AsCollection(null))
            {
                SbsCommandData command = _factory.CreateData(data);
                if (command != null)
                {
                    commands.Add(command);
                }
            }
            uncompletedCommandsCount = GetIncompleteCommands().Count;
        }

        public SbsCommandData GetCommandById(string id)
        {
            return commands == null ? null : commands.Find((c) => c.id == id);
        }

        public List<SbsCommandData> GetIncompleteCommands()
        {
            // Incomplete means success is false, so a command marked with success false still
            // counts here. A new list is returned on every call.
            return commands == null ? new List<SbsCommandData>() : commands.FindAll((c) => !c.success);
        }

        public void MarkAsProcessed(string id, bool success)
        {
            Log.Info("COMMAND BUCKET SERVICE: MARKING AS PROCESSED " + id + " " + success);
            SbsCommandData command = commands.Find((c) => c.id == id);

            // completed_at is stamped whether or not the command succeeded.
            command.completed_at = Alsanor.ThreadSafe.Time.EpochTime();
            command.success = success;
            uncompletedCommandsCount = GetIncompleteCommands().Count;
        }
    }
}
