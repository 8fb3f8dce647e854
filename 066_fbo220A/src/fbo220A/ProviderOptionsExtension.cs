/*
 * Chooses the paging variant for each connection. Initialize registers a "clientsidepaging"
 * variant built from the standard options plus client paging mode, and
 * GetDefaultProviderExtensionClassName picks that variant only when the UseClientSidePaging
 * connection property is true.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdeFen.Sql;
namespace fbo220A {
    #region pACK
    internal class ProviderOptionsExtension : ProviderOptionsExtensionBase
    {
        #region pACK
        public override void Initialize()
        {
            EvdeFen.Sql.DbOptionBuilder 
optionBuilder = new EvdeFen.Sql.DbOptionBuilder();
            ProviderOptions.ConfigureOptions(optionBuilder);
            optionBuilder.Config(EvdeFen.Sql.DbOptions.ClientPagingMode, true);
            AddProviderExtensionClass("clientsidepaging", optionBuilder);
        }

        protected internal override string GetDefaultProviderExtensionClassName()
        {
            string result;
            try
            {
                // Any exception while reading or converting the property, or a value that converts
                // to false (false is also the fallback), leads to "serversidepaging".
                if (Utils.ToBool(GetDataConnection().GetConnectionProperty("UseClientSidePaging"), false))
                {
                    result = "clientsidepaging";
                    return result;
                }
            }
            catch (System.Exception)
            {
            }

            result = "serversidepaging";
            return result;
        }
        #endregion
    }
    #endregion

}
