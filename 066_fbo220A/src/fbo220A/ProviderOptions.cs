/*
 * Central provider configuration. The static constructor runs once: it applies ConfigureOptions to
 * the shared Options builder and fills CommandTypes with pairs of command key and command class.
 * CreateDataAccess builds the request pipeline as a chain of data-access layers, each wrapping the
 * one created before it. ProviderOptionsExtension reuses ConfigureOptions to seed its own builder.
 */
using EvdeFen.Sql;
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    #region pACK
    internal class ProviderOptions
    {
        #region pACK
        public static ObjectMap<string, System.Type> ExtraCommandTypes = null;
        #endregion
        #region pACK
        public static ObjectMap<string, System.Type> CommandTypes = new ObjectMap<string, System.Type>();
        #endregion
        #region pACK
        public static EvdeFen.Sql.DbOptionBuilder Options = new EvdeFen.Sql.DbOptionBuilder();
        #endregion
        #region pACK
        static ProviderOptions()
        {
            ProviderOptions.ConfigureOptions(ProviderOptions.Options);

            // Fifteen upper-case keys share one prefix, and each maps to the class that handles
            // that operation.
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.EXECUTEOPERATION", typeof(OperationCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.TESTCONNECTION", typeof(TestConnectionCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.EXECUTESEARCH", typeof(SearchCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.EXECUTEUPDATE", typeof(UpdateCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.EXECUTEINSERT", typeof(InsertCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.EXECUTEDELETE", typeof(DeleteCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.LISTCOLUMNS", typeof(ListColumnsCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.LISTTABLES", typeof(ListTablesCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.LISTVIEWS", typeof(ListViewsCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.GETOAUTHACCESSTOKEN", typeof(OAuthAccessTokenCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.GETOAUTHAUTHORIZATIONURL", typeof(OAuthAuthorizationUrlCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.GETADMINCONSENTURL", typeof(AdminConsentUrlCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.EXECPROCEDURE", typeof(ExecProcedureCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.LISTPROCEDUREPARAMS", typeof(ListProcedureParamsCommand));
            ProviderOptions.CommandTypes.Put("MELMETRO.DYNAMICS365NAVADOOPS.LISTPROCEDURES", typeof(ListProceduresCommand));
        }
        #endregion
        #region pACK
        /// <summary>
        /// Returns the outermost layer of the chain; every layer receives the same connection.
        /// </summary>
        public static IDataAccess CreateDataAccess(IDataConnection dataConnection, EvdeFen.Sql.DataAccessOptions dataAccessOptions)
        {
            IDataAccess IDataAccess;
            if (dataAccessOptions == EvdeFen.Sql.DataAccessOptions.EnhancedQuery)
            {
                // The EnhancedQuery chain, from the inside out, is: API command logging (with no
                // inner layer), HTTP request handling, XML namespace handling, request caching,
                // then text content parsing. Callers use the text content parsing layer unless
                // ApiDataAccess is added around it.
                IDataAccess apiCommandLoggingDataAccess = new ApiCommandLoggingDataAccess(dataConnection, null);
                IDataAccess httpRequestHandlingDataAccess = new HttpRequestHandlingDataAccess(dataConnection, apiCommandLoggingDataAccess);
                IDataAccess xmlNamespaceAddDataAccess = new XmlNamespaceDataAccess(dataConnection, httpRequestHandlingDataAccess);
                IDataAccess requestCachingDataAccess = new RequestCachingDataAccess(dataConnection, xmlNamespaceAddDataAccess);
                IDataAccess textContentParserDataAccess = new TextContentParserDataAccess(dataConnection, requestCachingDataAccess);
                // ApiDataAccess is added when OrganizationUrl contains "/api/v2.0" or "/api/v1.0",
                // or when it names the hosted service domain with an EndpointType other than
                // WSProduction or WSTesting; a URL containing "/api/v2.0" gets it whatever the
                // EndpointType is.
                bool isOdata_v2 = Utils.ContainsText(dataConnection.GetConnectionProperty("OrganizationUrl"), "/api/v2.0", true) || Utils.ContainsText(dataConnection.GetConnectionProperty("OrganizationUrl"), "/api/v1.0", true) || (Utils.ContainsText(dataConnection.GetConnectionProperty("OrganizationUrl"), "://businesscentral.dynamics.com/", true) && (!Utils.EqualsIgnoreCase(dataConnection.GetConnectionProperty("EndpointType"), "WSProduction")
 && !Utils.EqualsIgnoreCase(dataConnection.GetConnectionProperty("EndpointType"), "WSTesting")));
                IDataAccess = isOdata_v2 ? new ApiDataAccess(dataConnection, textContentParserDataAccess) : textContentParserDataAccess;
            }
            else
            {
                // Any other option builds the same chain without the XML namespace layer and never
                // adds ApiDataAccess.
                IDataAccess apiCommandLoggingDataAccess = new ApiCommandLoggingDataAccess(dataConnection, null);
                IDataAccess httpRequestHandlingDataAccess = new HttpRequestHandlingDataAccess(dataConnection, apiCommandLoggingDataAccess);
                IDataAccess requestCachingDataAccess = new RequestCachingDataAccess(dataConnection, httpRequestHandlingDataAccess);
                IDataAccess textContentParserDataAccess = new TextContentParserDataAccess(dataConnection, requestCachingDataAccess);
                IDataAccess = textContentParserDataAccess;
            }
            return IDataAccess;
        }
        #endregion
        #region pACK
        /// <summary>
        /// Applies to whatever builder is passed in, so the shared Options and the client-paging
        /// builder in ProviderOptionsExtension start from the same values.
        /// </summary>
        public static void ConfigureOptions(EvdeFen.Sql.DbOptionBuilder optionBuilder)
        {
            optionBuilder.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(QueryEvaluation));
            optionBuilder.Config(EvdeFen.Sql.DbOptions.IsBulkModeSupport, true);
            optionBuilder.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
            // Date-time formats range from a full timestamp with fractional seconds and offset
            // down to a bare date; UseGMTForDates is also set below.
            optionBuilder.Config(EvdeFen.Sql.DbOptions.DateTimeFormats, new string[] { "yyyy-MM-dd'T'HH:mm:ss.fffzzz", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd" });
            optionBuilder.Config(EvdeFen.Sql.DbOptions.PseudoColumns, new string[] { "Filter", "QueryOptions", "InlineColumns", "InlineData", "DirectUrl" });
            optionBuilder.Config(EvdeFen.Sql.DbOptions.AllowListExtraColumns, true);
            optionBuilder.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, SqlCapabilities.Criteria);
            optionBuilder.Config(EvdeFen.Sql.DbOptions.BinaryDataFormat, "BASE64");
            optionBuilder.Config(EvdeFen.Sql.DbOptions.UseGMTForDates, true);
            optionBuilder.Config(EvdeFen.Sql.DbOptions.CachedMetadataTypes, new string[] { "Tables", "Views", "Columns" });
            optionBuilder.Config(EvdeFen.Sql.DbOptions.MetadataConnectionProperties, new string[] { "User", "Company" });
            optionBuilder.Config(EvdeFen.Sql.DbOptions.XAuthProperties, "AccessKey");
            optionBuilder.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
            optionBuilder.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);
            // Points the framework at ProviderOptionsExtension, which chooses server-side or
            // client-side paging for each connection.
            optionBuilder.Config(EvdeFen.Sql.DbOptions.ProviderOptionsExtensionClass, typeof(ProviderOptionsExtension));
            // Maps IsEnumeration to the extra info key "other:isenumeration", the flag that
            // ListColumnsCommand.PrepareColumn clears for complex types.
            optionBuilder.Config(EvdeFen.Sql.DbOptions.ExtraColumnInfoMappings, new string[] { "IsEnumeration=other:isenumeration" });
        }
        #endregion
    }
    #endregion

}
