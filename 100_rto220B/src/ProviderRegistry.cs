using System;
using System.Data.Common;
using EvdeFen.Sql;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	/// <summary>
	/// Registry of driver options and operation types.
	/// </summary>
	class ProviderRegistry {

	   public static pZm<string, Type> l = new pZm<string, Type>();
		public static pZm<string, Type> m = null;
		public static DbOptionBuilder Y = new DbOptionBuilder();

		/// <summary>
		/// The enhanced-query path puts one extra EnhancedQueryDataAccess layer between the ew and Yp layers. Both
		/// chains start from TwitterDataAccess with no inner layer.
		/// </summary>
		public static IDataAccess H(IDataConnection connection, DataAccessOptions options) {
            
            if(options == DataAccessOptions.EnhancedQuery) {
                
				var sewv = new TwitterDataAccess(connection, null);
                
				var scwva = new pIn(connection, sewv);
                
				var wsv = new ew(connection, scwva);
                
				var vs = new EnhancedQueryDataAccess(connection, wsv);
                
				var vds = new Yp(connection, vs);
                
				return vds;
			}else
			{
				var sewv = new TwitterDataAccess(connection, null);
                
				var scwva = new pIn(connection, sewv);
                
				var wsv = new ew(connection, scwva);
                
				var vds = new Yp(connection, wsv);
				return vds;
			}
		}

	   
		static ProviderRegistry() {
			Y.Config(DbOptions.UseOAuth, "*");                  
			Y.Config(DbOptions.HasEmbeddedOAuthToken, true);      
			Y.Config(DbOptions.NormalizationOptions, NormalizationOption.AddToDefaultNormalizations(""));
			// Dates are parsed either in the API's text form, e.g. "Wed Oct 10 20:19:24 +0000
			// 2018", or as Unix milliseconds.
			Y.Config(
			DbOptions.DateTimeConversionFormats, 
			new string[] { "ddd MMM dd HH:mm:ss zzzz yyyy",
				"UNIXMILIS" });
			
			Y.Config(DbOptions.SupportsAccessMultipleIdSelect, true);
			Y.Config(DbOptions.SpecialOptions, new string[] { "ITERATOR_SHALLOW_CLONE_RESULTS" });

			// Maps operation keys to the classes that run them.
			l.ts("MELMETRO.TWITTERADOOPS.OPERATION", typeof(ApiOperationRunner));
			l.ts("MELMETRO.TWITTERADOOPS.GETACCESSTOKEN", typeof(AccessTokenOperation));
			l.ts("MELMETRO.TWITTERADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
		}
	}
}
