/*
 * Holds static, class-wide setup for an email data layer: a table of operation types keyed by
 * dotted upper-case names, an option builder set with date formats, normalizer settings, a
 * query-evaluation type and aggregate names, and a factory that stacks data-access layers over one
 * connection. The static constructor fills the operation table, so its entries are in place before
 * any static member is first read.
 */
namespace reo220X {
	using System;
	using System.Data.Common;

	using EvdeFen.Sql;

	class EmailADOFactory {
		public static HzI<string, Type> Operations = new HzI<string, Type>();
		/// <summary>
		/// Starts as null, and nothing in this class assigns it.
		/// </summary>
		public static HzI<string, Type> ExtraOperations = null;
		/// <summary>
		/// The whole Config chain is a single initializer expression, so all five options are set
		/// once, when the type initializes. The two date patterns differ only by the trailing
		/// quoted, parenthesised zone part.
		/// </summary>
		public static DbOptionBuilder OptionBuilder = new DbOptionBuilder().Config(DbOptions.DateTimeFormats, "EEE, dd MMM yyyy HH:mm:ss ZZZZ '('ZZZ')'", "EEE, dd MMM yyyy HH:mm:ss ZZZZ")
                                                                .Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS)
                                                                .Config(DbOptions.NormalizerConfigurations, "MaxItems", "ItemsPerPage", "SearchCriteria", "IsHTML", "Importance", "Priority", "Sensitivity", "DeliveryNotification", "ReadReceipt", "ShowLabels", "ShowThreadId", "ShowMsgId", "UIDMode", "HasAttachments", "DownloadAttachments", "AttachmentFolder", "EMLFolder", "Overwrite")
                                                                .Config(DbOptions.QueryEvaluation, typeof(EmailQueryEvaluation))
                                                                .Config(DbOptions.AggregateEngine, "COUNT", "CONTAINS");

		static EmailADOFactory() {
			// Each of the seven entries pairs a name under the same dotted prefix with an
			// operation type.
			Operations.s("MELMETRO.EMAILADOOPS.EXECUTEIMAP", typeof(ExecuteImapOperation));
			Operations.s("MELMETRO.EMAILADOOPS.EXECUTEPOP", typeof(ExecutePopOperation));
			Operations.s("MELMETRO.EMAILADOOPS.MAILBOXES", typeof(MailboxesOperation));
			Operations.s("MELMETRO.EMAILADOOPS.MAILMESSAGES", typeof(MailMessagesOperation));
			Operations.s("MELMETRO.EMAILADOOPS.SYSTABLECOLUMNS", typeof(TableColumnsOperation));
			Operations.s("MELMETRO.EMAILADOOPS.SYSTABLES", typeof(TablesOperation));
			Operations.s("MELMETRO.EMAILADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
		}

		public static IDataAccess CreateDataAccess(IDataConnection conn, DataAccessOptions options) {
			// Enhanced queries add one more layer, EnhancedQueryDataAccess, between ExceptionWrappingDataAccess and ParameterDataAccess. Each layer wraps the
			// one passed to it, and EmailDataAccess always sits at the bottom with no inner layer. Every other
			// options value falls through to the shorter chain.
			if (options == DataAccessOptions.EnhancedQuery) {
				IDataAccess odc = new EmailDataAccess(conn, null);
				IDataAccess pdc = new ParameterDataAccess(conn, odc);
				IDataAccess qdc = new EnhancedQueryDataAccess(conn, pdc);
				return new ExceptionWrappingDataAccess(conn, qdc);
			}

            // Every layer receives the same conn, so the whole chain shares one connection. The
            // object returned is always the outermost ExceptionWrappingDataAccess.
            IDataAccess hpr = new EmailDataAccess(conn, null);
            IDataAccess hpg = new ParameterDataAccess(conn, hpr);
            return new ExceptionWrappingDataAccess(conn, hpg);
        }
	}
}
