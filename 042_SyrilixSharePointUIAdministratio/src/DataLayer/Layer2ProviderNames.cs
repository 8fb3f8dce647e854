using System;
using System.ComponentModel;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    #region COMMENT
    /// <summary>
    /// Type of supported Syrilix providers.
    /// Every enumeration of the type Layer2ProviderNames must have set the attribute Description 
    /// that contains the provider name
    /// </summary>
    #endregion
    public enum Layer2ProviderNames
    {
        /// <summary>
        /// The Description text is the provider name; renaming it changes which provider is
        /// resolved.
        /// </summary>
        [Description("empty")]
        Empty=0,
        [Description("Syrilix.SharePoint.Provider")]
        SharePoint = 1,
        [Description("Syrilix.OData.Provider")]
        OData = 2,
        /// <summary>
        /// Members without a number continue from 2, so Rss is 3 and ListProvider is 8; inserting a
        /// member shifts them all.
        /// </summary>
        [Description("Syrilix.Rss.Provider")]
        Rss,
        [Description("Syrilix.FileSystem.Provider")]
        FileSystem,
        [Description("Syrilix.Xml.Provider")]
        Xml,
        [Description("Syrilix.Exchange.Provider")]
        Exchange,
        [Description("Syrilix.Soap.Provider")]
        Soap,
        [Description("Syrilix.SharePointListProvider")]
        ListProvider
    }
}
