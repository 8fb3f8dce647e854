/*
 * Registers the calendar provider. The static constructor sets the database options (OAuth, one
 * date pattern, unsupported features, query evaluation by LAL, updatable keys) and maps each
 * operation name to the class that runs it, such as SELECT to LAf and UPDATE to LAM. U builds the
 * data access chain for a connection, adding LKA and LAy layers only for EnhancedQuery.
 */
using System;
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class LAq
	{
		public static yZR<string, Type> k;

		public static yZR<string, Type> q;

		/// <summary>
		/// Each layer wraps the one built before it, starting from yfK with a null inner access,
		/// and the last one built is returned. Example: the default chain is ef around Nj around
		/// yIN around yfK.
		/// </summary>
		public static IDataAccess U(IDataConnection connection, DataAccessOptions options)
		{
			IDataAccess result;
			if (options == DataAccessOptions.EnhancedQuery)
			{
				IDataAccess rawAccess = new yfK(connection, null);
				IDataAccess wrappedAccess = new yIN(connection, rawAccess);
				IDataAccess enhancedAccess = new LKA(connection, wrappedAccess);
				IDataAccess normalizedAccess = new Nj(connection, enhancedAccess);
				IDataAccess evaluatedAccess = new ef(connection, normalizedAccess);
				IDataAccess dataAccess = new LAy(connection, evaluatedAccess);
				result = dataAccess;
			}
			else
			{
				IDataAccess rawAccess = new yfK(connection, null);
				IDataAccess wrappedAccess = new yIN(connection, rawAccess);
				IDataAccess normalizedAccess = new Nj(connection, wrappedAccess);
				IDataAccess evaluatedAccess = new ef(connection, normalizedAccess);
				result = evaluatedAccess;
			}
			return result;
		}

		public static DbOptionBuilder V = new DbOptionBuilder();

		static LAq()
		{
			LAq.k = new yZR<string, Type>();
			// q stays null here; only k is filled.
			LAq.q = null;
			LAq.V.Config(DbOptions.UseOAuth, "*");
			LAq.V.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
			// Dates are normalized to this single pattern: date, T, time and zzz offset.
			LAq.V.Config(DbOptions.SupportedNormalizations, new string[]
			{
				"yyyy-MM-dd'T'HH:mm:sszzz"
			});
			LAq.V.Config(DbOptions.UnsupportedFeatures, new string[]
			{
				"SearchTerms",
				"SingleEvents"
			});
			LAq.V.Config(DbOptions.HasEmbeddedOAuthToken, true);
			LAq.V.Config(DbOptions.QueryEvaluation, typeof(LAL));
			LAq.V.Config(DbOptions.SQLCapabilityCriteria, Ay.y);
			LAq.V.Config(DbOptions.AllowUpdateKeys, true);
			// TESTCONNECTION maps to LAu and OAUTH to LAI; the other names follow the same
			// pattern.
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.SELECT", typeof(LAf));
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.INSERT", typeof(LAo));
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.UPDATE", typeof(LAM));
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.DELETE", typeof(LNA));
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.OAUTH", typeof(LAI));
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.LISTTABLES", typeof(LAD));
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.LISTTABLECOLUMNS", typeof(LAR));
			LAq.k.l("MELMETRO.GOOGLECALENDARADOOPS.TESTCONNECTION", typeof(LAu));
		}
	}
}
