/*
 * Shared setup for the operations. E copies the connection properties into T, validates them, and
 * reads the URL, separator, type-detection scheme and schema names. t runs E, checks the statement
 * type, loads table metadata for statements other than CREATE and DROP, and feeds the statement to
 * D. The operations call t or E before reading any of these fields.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class OperationBase	{
		protected internal string e;
		protected internal TableInfo A;
		protected internal string V;
		protected internal string n;

		protected internal void E(OperationContext metaData) {

			ckx = metaData;
			T = metaData.RA();
			F = (ProviderDataConnection) metaData.RL("connection");

			vm.MH(metaData.Ry(), T, false);

			new ConnectionSettingsValidator().xW(metaData, F, T);

			ckw = T.Rj("url");

			L = T.Rj("SeparatorCharacter")[0];

			P = MetadataLookups.Tq(F.GetConnectionProperty("TypeDetectionScheme"));

			vm.s(T, new string[]{"/json/reason"}, new string[0], null, null, null, null, null, "json");

			V = F.GetSchemaName();
			n = F.GetCatalogName();
		}

		protected internal void t(OperationContext metaData, StatementType type) {
			E(metaData);

			H = (SqlParser)metaData.RL("query");

			if (H == null) {
				throw AfS.b("500", "The SQL statement must not be empty.");
			}
			// The statement must match the operation, so an UPDATE handed to InsertOperation fails
			// with its own text in the message.
			if (H.GetStatementType() != type) {
				throw AfS.b("500", "The SQL statement '{0}' is not supported.",
					H.GetOriginal());
			}

			// CREATE and DROP skip the metadata lookup, so on a fresh instance v is still null
			// when it is handed to D.w.
			if (!(type == StatementType.CREATE || type == StatementType.DROP)) {
				A = MetadataLookups.U(metaData, H.GetStatement().GetTableName(), true);
				e = vm.RT(A.GetExtraInfo(CloudantHelpers.ckt), A.GetTableName());
				v = MetadataLookups.g(metaData, H.GetStatement().GetTableName().ToLower());
				o = vm.Ry(A.GetExtraInfo("other:partitioned"), false);
			}

			D.w(v);
			D.Q(L);
			D.U(H.GetStatement(), type);
		}

		protected internal string ckw = "";
		protected internal ProviderDataConnection F = null;
		protected internal OperationContext ckx = null;
		protected internal NamedValues T = null;
		protected internal StatementParser D = new StatementParser();
		protected internal SqlParser H = null;
		protected internal TableColumns v = null;
		protected internal char L = '.';
		protected internal MetadataLookups.ColumnTypeDetection P = MetadataLookups.ColumnTypeDetection.RowScan;
		protected internal bool o = false;
	}}
