/*
 * A queue of property bags that marks each added bag as tracked. TakeAll hands back the current
 * list and starts a new empty one.
 */
namespace ActiveDirectoryProvider.Settings
{
    internal class TrackedItemList : ChangeTracker
    {
        private int count;
        public void Enqueue(PropertyBag item)
        {
            ((Trackable)item).SetTracked(true);
            this.items.Add(item);
            this.count += 1;
        }
        internal ItemList<PropertyBag> Items()
        {
            return this.items;
        }
        internal ItemList<PropertyBag> TakeAll()
        {
            // The caller owns the returned list; later Enqueue calls go to the new list.
            ItemList<PropertyBag> taken = this.items;
            this.items = new ItemList<PropertyBag>();
            return taken;
        }

        private ItemList<PropertyBag> items = new ItemList<PropertyBag>();
    }
}
