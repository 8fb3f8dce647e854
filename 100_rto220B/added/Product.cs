using System;
using System.Collections.Generic;

namespace rto220B {
	/// <summary>The setup of a product the provider is part of (the variants Tdc lists).</summary>
	internal abstract class VO {
	}

	/// <summary>A product variant's setup as Tdc gives it.</summary>
	internal sealed class VB {
		private readonly VO setup;

		public VB(VO setup) {
			this.setup = setup;
		}
	}

	/// <summary>The setup of the ADO.NET variant.</summary>
	internal sealed class Tdq : VO {
	}

	/// <summary>The setup of the OData (API server) variant.</summary>
	internal sealed class TdO : VO {
	}

	/// <summary>The setup of the sync variant.</summary>
	internal sealed class Tdm : VO {
	}

	/// <summary>The setup of the connector (ArcESB) variant.</summary>
	internal sealed class TdU : VO {
	}

	/// <summary>The setup of the Excel add-in variant.</summary>
	internal sealed class TdV : VO {
	}

	/// <summary>The setup of the SSIS variant.</summary>
	internal sealed class Tdw : VO {
	}

	/// <summary>The setup of the BizTalk variant.</summary>
	internal sealed class Tde : VO {
	}

	/// <summary>The process-wide settings of the provider's libraries (k sets one, "name=value").</summary>
	internal sealed class Z {
		private static readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void k(string setting) {
			int equals = setting.IndexOf('=');
			lock(settings) {
				settings[equals < 0 ? setting : setting.Substring(0, equals)] = equals < 0 ? "" : setting.Substring(equals + 1);
			}
		}
	}

	/// <summary>The node (machine) the provider runs on (u).</summary>
	internal static class dYa {
		public static string u() {
			return Environment.MachineName;
		}
	}

	/// <summary>
	/// The provider's licence as Tdx reports it: no licence is installed here and none is made, so O gives no licence
	/// text, a (the serial number) refuses and m gives no licence.
	/// </summary>
	internal static class TdK {
		public static string O() {
			return "";
		}

		public static string a(string key, string node, string product) {
			throw new ProviderException("LicenseException", "No license is installed for " + Tdx.t + ".");
		}

		public static pac m() {
			return null;
		}
	}

	/// <summary>A licence of the provider (TdK.m gives none).</summary>
	internal sealed class pac {
	}

	/// <summary>An object an OAuth setting is linked to (none here).</summary>
	internal sealed class Jlq {
	}
}

namespace RTKLIB {
	/// <summary>The namespace of the designer's runtime library that TdB.Designer.cs imports (nothing of it is used).</summary>
	internal static class NamespaceMarker {
	}
}

namespace RTKLIB.Tex {
	/// <summary>The namespace of the designer's text library that TdB.Designer.cs imports (nothing of it is used).</summary>
	internal static class NamespaceMarker {
	}
}

namespace rtoUIBase {
	/// <summary>The namespace of the designer's UI base that TdB.Designer.cs imports (nothing of it is used).</summary>
	internal static class NamespaceMarker {
	}
}

namespace System.Data.CData.Twitter.Desktop {
	/// <summary>The namespace of the provider's desktop classes that the operations import (nothing of it is used).</summary>
	internal static class NamespaceMarker {
	}
}
