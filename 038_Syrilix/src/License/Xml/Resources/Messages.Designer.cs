namespace Syrilix.License.Xml.Resources
{
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Messages {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Messages() {
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Syrilix.License.Xml.Resources.Messages", typeof(Messages).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string InvalidEvidenceType {
			get {
				return ResourceManager.GetString("InvalidEvidenceType", resourceCulture);
			}
		}
		
		internal static string InvalidLicenseKeyAttributeName {
			get {
				return ResourceManager.GetString("InvalidLicenseKeyAttributeName", resourceCulture);
			}
		}
		
		internal static string InvalidRootNode {
			get {
				return ResourceManager.GetString("InvalidRootNode", resourceCulture);
			}
		}
		
		internal static string ObsoleteLicenseFileFormat {
			get {
				return ResourceManager.GetString("ObsoleteLicenseFileFormat", resourceCulture);
			}
		}
		
		internal static string UnknownLicenseFileFormat {
			get {
				return ResourceManager.GetString("UnknownLicenseFileFormat", resourceCulture);
			}
		}
	}
}
