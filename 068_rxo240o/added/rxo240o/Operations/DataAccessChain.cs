using EvdeFen.Sql;

namespace rxo240o {
	// The layers of the provider's data-access chain, as ProviderSetup.F builds it (MKU at the bottom, then MKv, JeM with
	// EnhancedQuery, TA, TN, and xB on top). ProviderSetup.F is all that names them and nothing calls it, so each layer holds
	// only its constructor (ProxyIDataAccess passes a call on to the layer below; MKU has none); the command runs its
	// operations itself (InternalCommand).

	/// <summary>Named by ProviderSetup.F as the bottom layer, over the connection (no layer below it).</summary>
	internal class MKU : ProxyIDataAccess {
		public MKU(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>Named by ProviderSetup.F as the cached layer above MKU.</summary>
	internal class MKv : ProxyIDataAccess {
		public MKv(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>Named by ProviderSetup.F as the enhanced-query layer (DataAccessOptions.EnhancedQuery).</summary>
	internal class JeM : ProxyIDataAccess {
		public JeM(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>Named by ProviderSetup.F as the table layer.</summary>
	internal class TA : ProxyIDataAccess {
		public TA(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>Named by ProviderSetup.F as the layer under the top one.</summary>
	internal class TN : ProxyIDataAccess {
		public TN(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>Named by ProviderSetup.F as the top layer, made with the chain's settings (iYQ), which it does not use.</summary>
	internal class xB : ProxyIDataAccess {
		public xB(IDataConnection connection, IDataAccess next, iYQ settings) : base(connection, next) {
		}
	}

	/// <summary>The settings ProviderSetup.F hands the top layer; ProviderSetup.F makes them empty.</summary>
	internal class iYQ {
	}
}
