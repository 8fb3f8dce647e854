/*
 * Licensing editions share defaults from an abstract base: no item-count restriction, and
 * connection and item maximums of -1. Personal overrides only the connection maximum, to 1.
 * Enterprise keeps every default.
 */
namespace Syrilix.Data.Licensing {

	internal abstract class BaseProductEdition : IProductEdition {
		public abstract string Name { get; }

		/// <summary>
		/// Neither edition shown overrides this, so both report false.
		/// </summary>
		public virtual bool IsItemCountRestricted {
			get { return false; }
		}

		public virtual int MaxConnectionCount {
			get { return UNRESTRICTED_CONNECTION_COUNT; }
		}

		public virtual int MaxItemCount {
			get { return UNRESTRICTED_ITEM_COUNT; }
		}

		/// <summary>
		/// Uses the same -1 convention as the item maximum: no connection limit.
		/// </summary>
		const int UNRESTRICTED_CONNECTION_COUNT = -1;

		/// <summary>
		/// A maximum of -1 means no item limit.
		/// </summary>
		const int UNRESTRICTED_ITEM_COUNT = -1;
	}


	internal class PersonalProductEdition : BaseProductEdition {
		public override string Name {
			get { return "Personal"; }
		}

		public override int MaxConnectionCount {
			get { return 1; }
		}
	}


	internal class EnterpriseProductEdition : BaseProductEdition {
		public override string Name {
			get { return "Enterprise"; }
		}
	}
}
