using System;
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class CalendarProviderSetup
	{
		public static yZR<string, Type> k;

		public static yZR<string, Type> q;

		/// <summary>
		/// Builds the data-access chain from the innermost layer outward. EnhancedQuery adds LKA
		/// and an outer LAy around the same core.
		/// </summary>
		public static IDataAccess U(IDataConnection connection, DataAccessOptions options)
		{
			IDataAccess result;
			if (options == DataAccessOptions.EnhancedQuery)
			{
				IDataAccess rawAccess = new CalendarDataAccess(connection, null);
				IDataAccess wrappedAccess = new yIN(connection, rawAccess);
				IDataAccess enhancedAccess = new LKA(connection, wrappedAccess);
				IDataAccess normalizedAccess = new Nj(connection, enhancedAccess);
				IDataAccess evaluatedAccess = new ef(connection, normalizedAccess);
				IDataAccess dataAccess = new LAy(connection, evaluatedAccess);
				result = dataAccess;
			}
			else
			{
				IDataAccess rawAccess = new CalendarDataAccess(connection, null);
				IDataAccess wrappedAccess = new yIN(connection, rawAccess);
				IDataAccess normalizedAccess = new Nj(connection, wrappedAccess);
				IDataAccess evaluatedAccess = new ef(connection, normalizedAccess);
				result = evaluatedAccess;
			}
			return result;
		}

		public static DbOptionBuilder V = new DbOptionBuilder();

		static CalendarProviderSetup()
		{
			CalendarProviderSetup.k = new yZR<string, Type>();
			CalendarProviderSetup.q = null;
			CalendarProviderSetup.V.Config(DbOptions.UseOAuth, "*");
			CalendarProviderSetup.V.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
			CalendarProviderSetup.V.Config(DbOptions.SupportedNormalizations, new string[]
			{
				"yyyy-MM-dd'T'HH:mm:sszzz"
			});
			// These connection properties are marked unsupported for generic handling;
			// SingleEvents is handled directly by the select.
			CalendarProviderSetup.V.Config(DbOptions.UnsupportedFeatures, new string[]
			{
				"SearchTerms",
				"SingleEvents"
			});
			CalendarProviderSetup.V.Config(DbOptions.HasEmbeddedOAuthToken, true);
			CalendarProviderSetup.V.Config(DbOptions.QueryEvaluation, typeof(CalendarQueryEvaluation));
			CalendarProviderSetup.V.Config(DbOptions.SQLCapabilityCriteria, Ay.y);
			CalendarProviderSetup.V.Config(DbOptions.AllowUpdateKeys, true);
			// Maps each operation name to the class that carries it out.
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.SELECT", typeof(CalendarSelectOperation));
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.INSERT", typeof(CalendarInsertOperation));
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.UPDATE", typeof(CalendarUpdateOperation));
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.DELETE", typeof(CalendarDeleteOperation));
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.OAUTH", typeof(CalendarOAuthOperation));
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.LISTTABLES", typeof(ListTablesOperation));
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.LISTTABLECOLUMNS", typeof(ListTableColumnsOperation));
			CalendarProviderSetup.k.l("MELMETRO.GOOGLECALENDARADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
		}
	}
}
