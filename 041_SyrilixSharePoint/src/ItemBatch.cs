/*
 * Groups loadable and updatable items for one client request. LoadIntoRequest calls Load on every
 * loadable and then Update on every updatable. Split cuts the set into batches of at most size
 * items, filling loadables first. Recover calls Recover on the updatables only.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.SharePoint
{
    internal class ItemBatch
    {
        public ItemBatch(IEnumerable<ILoadable> itemsToLoad, IEnumerable<IUpdateable> updatables)
        {
            ItemsToLoad = itemsToLoad;
            ItemsToUpdate = updatables;
        }

        public IEnumerable<ILoadable> ItemsToLoad { get; }

        public IEnumerable<IUpdateable> ItemsToUpdate { get; }

        /// <summary>
        /// Enumerates both sequences on every call.
        /// </summary>
        public int Count => ItemsToLoad.Count() + ItemsToUpdate.Count();

        public void LoadIntoRequest()
        {
            foreach (var loadable in ItemsToLoad)
            {
                loadable.Load();
            }

            foreach (var updatable in ItemsToUpdate)
            {
                updatable.Update();
            }
        }

        /// <summary>
        /// Example with size 3, four loadables and five updatables: the batches are (3 loadables),
        /// then (1 loadable, 2 updatables), then (3 updatables), and an empty round ends it. When
        /// loadables run short, currentIndex is reset to the number of updatables already taken, so
        /// the else branch continues from there. A size of zero or less yields no batches.
        /// </summary>
        public IEnumerable<ItemBatch> Split(int size)
        {
            ILoadable[] loadables = new ILoadable[0];
            IUpdateable[] updateables = new IUpdateable[0];
            var currentIndex = 0;
            var loadablesDone = false;

            while (true)
            {
                if (!loadablesDone)
                {
                    loadables = ItemsToLoad.Skip(currentIndex).Take(size).ToArray();
                    var missingUpdates = size - loadables.Count();
                    currentIndex += loadables.Length;
                    if (missingUpdates > 0)
                    {
                        loadablesDone = true;
                        currentIndex = missingUpdates;
                        updateables = ItemsToUpdate.Take(missingUpdates).ToArray();
                    }
                }
                else
                {
                    loadables = new ILoadable[0];
                    updateables = ItemsToUpdate.Skip(currentIndex).Take(size).ToArray();
                    currentIndex += updateables.Length;
                }

                if (!loadables.Any() && !updateables.Any())
                {
                    yield break;
                }

                yield return new ItemBatch(loadables, updateables);
            }
        }

        public void Recover()
        {
            foreach (IUpdateable updatable in ItemsToUpdate)
            {
                updatable.Recover();
            }
        }
    }
}
