/*
 * Static registry for the provider. g maps three operation names to their operation types, f holds
 * options set once in the static constructor, and v assembles the stack of data-access layers for
 * a connection.
 */
using System;
using EvdeFen.Sql;
namespace cg190q
{
    internal class ProviderRegistry
    {
        public static ApJ<string, System.Type> g = new ApJ<string, System.Type>();
        public static ApJ<string, System.Type> L = null;
        public static DbOptionBuilder f = new DbOptionBuilder();

        /// <summary>
        /// Builds the chain of access layers. EnhancedQuery adds the EnhancedQueryDataAccess layer in the middle;
        /// otherwise Yo sits directly under MetadataDataAccess.
        /// </summary>
        public static IDataAccess v(IDataConnection connection, DataAccessOptions options)
        {
            IDataAccess layer1, syrilix, layer3, layer4, layer5;
            // Only DataAccessOptions.EnhancedQuery takes the first branch; every other value
            // builds the shorter stack. Each layer receives the one built just before it,
            // YouTubeDataAccess at the bottom receives null, and the returned object is always the
            // oD layer.
            bool notEnhanced = !(options == DataAccessOptions.EnhancedQuery);
            if (!notEnhanced)
            {
                layer1 = new YouTubeDataAccess(connection, null);
                syrilix = new Yo(connection, layer1);
                layer3 = new EnhancedQueryDataAccess(connection, syrilix);
                layer4 = new MetadataDataAccess(connection, layer3);
                layer5 = new oD(connection, layer4);
                return layer5;
            }
            else
            {
                layer1 = new YouTubeDataAccess(connection, null);
                syrilix = new Yo(connection, layer1);
                layer4 = new MetadataDataAccess(connection, syrilix);
                layer5 = new oD(connection, layer4);
                return layer5;
            }
        }

        /// <summary>
        /// Runs once, before the class is first used, so f and g are filled before anything reads
        /// them. The slicer registered here is YouTubeQuerySlicer, and ContentOwnerId is the only
        /// entry given for RefreshTokenOverloads.
        /// </summary>
        static ProviderRegistry()
        {
            f.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
            f.Config(EvdeFen.Sql.DbOptions.NormalizationOptions,
            EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations(""));
            f.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);
            f.Config(EvdeFen.Sql.DbOptions.RefreshTokenOverloads, new string[]
            {
            "ContentOwnerId"
            });
            f.Config(EvdeFen.Sql.DbOptions.QuerySlicer, new YouTubeQuerySlicer());
            g.k("MELMETRO.YOUTUBEADOOPS.SELECT", typeof(SelectOperation));
            g.k("MELMETRO.YOUTUBEADOOPS.OAUTH", typeof(OAuthOperation));
            g.k("MELMETRO.YOUTUBEADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
        }
    }
}
