// Stand-in for Microsoft.ManagementConsole (MMC 3.0 snap-in library): registration attributes and the installer.
using System;

namespace Microsoft.ManagementConsole
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string snapInGuid) { SnapInGuid = new Guid(snapInGuid); }
        public Guid SnapInGuid { get; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInAboutAttribute : Attribute
    {
        public SnapInAboutAttribute(string resourceModule) { ResourceModule = resourceModule; }
        public string ResourceModule { get; }
        public bool ApplicationBaseRelative { get; set; }
        public int DisplayNameId { get; set; }
        public int DescriptionId { get; set; }
        public int VendorId { get; set; }
        public int VersionId { get; set; }
        public int IconId { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NodeTypeAttribute : Attribute
    {
        public NodeTypeAttribute(string guid) { Guid = new Guid(guid); }
        public Guid Guid { get; }
        public string Description { get; set; }
    }

    /// <summary>Registers a snap-in; this stand-in registers nothing with a console.</summary>
    public class SnapInInstaller : System.Configuration.Install.Installer
    {
    }
}
