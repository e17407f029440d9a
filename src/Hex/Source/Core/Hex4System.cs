/*
 * Base for systems that call Process on each entity of a cached collection. Init runs after
 * injection, takes the subclass's type ids and fetches their collection from repo, so Execute and
 * isEmpty depend on it having run first.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public abstract class Hex4System : IHex4System, IEntitySystem
    {
        private EntityCollection _items;

        [Inject]
        public IEntityCache repo { get; set; }

        [PostConstruct]
        public void Init()
        {
            var typeIds = GetTypeIds();
            _items = repo.GetCollection(typeIds);
        }

        protected abstract int[] GetTypeIds();

        public void Execute()
        {
            var items = _items.GetEntities();
            for (int i = 0; i < items.Length; i++)
            {
                Process(items[i]);
            }
        }

        protected abstract void Process(Entity item);

        public bool isEmpty
        {
            get { return _items.isEmpty; }
        }
    }
}
