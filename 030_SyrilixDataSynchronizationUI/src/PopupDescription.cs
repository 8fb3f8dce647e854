/*
 * An immutable pairing of a name with an entity data loader, both set only by the constructor.
 */
namespace Syrilix.Data.Synchronization.UI
{
	public class PopupDescription
	{
		public IEntityDataLoader EntityLoader  { get; private set; }
		public string Name { get; private set; }

		public PopupDescription(string name, IEntityDataLoader entityDataLoader) {
			EntityLoader = entityDataLoader;
			Name = name;
		}
	}
}
