/*
 * Registers a separate option set under the name 'rest' and reports the connection's schema.
 * Initialize builds its own builder rather than reusing ProviderRegistry.E, and differs from it in
 * normalization, UseOAuth and the exclusive property names.
 */
namespace bp220M
{
    internal class RestOptionsExtension : OptionsExtensionBase
    {
        public override void Initialize()
        {
            EvdeFen.Sql.DbOptionBuilder options = new EvdeFen.Sql.DbOptionBuilder();
            // '-CriteriaWithSubQuery' is passed to the default normalizations, where
            // ProviderRegistry passes an empty string.
            options.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations("-CriteriaWithSubQuery"));
            options.Config(EvdeFen.Sql.DbOptions.SupportedDateTimeFormats, new[] { "yyyy-MM-dd'T'HH:mm:ss zzzz", RequestOperationBase.b, "yyyy-MM-dd HH:mm:ss 'PST'", "yyyy-MM-dd HH:mm:ss 'PDT'" });
            options.Config(EvdeFen.Sql.DbOptions.ADOOpsTableAliasAsPrefix, false);
            // ProviderQuerySlicer splits queries into slices. ApiRequestRunner reads "_querysliced" to decide when an error can
            // be ignored.
            options.Config(EvdeFen.Sql.DbOptions.QuerySlicer, typeof(ProviderQuerySlicer));
            // UseOAuth is set to '*'; the base set has no such entry and lists Username,Password
            // as XAuth properties instead.
            options.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
            options.Config(EvdeFen.Sql.DbOptions.Exclusive, new[] { "User", "Schema" });
            options.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, true);
            A("rest", options);
        }

        protected internal override string mT()
        {
            // The 'schema' connection property, passed through Ad.dY.
            string schema = Ad.dY(GetDataConnection().GetConnectionProperty("schema"));
            return schema;
        }
    }
}
