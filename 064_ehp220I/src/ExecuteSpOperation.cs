/*
 * Runs a stored procedure by building a POST request. The procedure's parameter list is read
 * first. The partition-key parameter supplies the procedure and collection ids and, when the
 * "schema" connection property is empty, the schema name. Every other parameter value becomes a
 * JSON string in the array sent as "postdata". The settings written by the override of ms, the
 * headers and the URL are all stored in crc before crb.aC is called with a new RequestBuilder.
 */
using System;
using EvdeFen.Sql;
using evdefen.util;

namespace ehp220I
{
    [Serializable]
	internal class ExecuteSpOperation : OperationBase, IOperation {
		public void kZ(OperationContext ctx) {
			L(ctx);
			if (!cre.IsStoredProcedure()) {
				throw BBB.i("500", "Currently only stored procedures are supported.");
			}

            SpParameterInfo[] pInfos;
			try {
                // The procedure name is taken from the exec clause's table name if present, else
                // from the statement's table name, else from the original text.
                if (cre.GetExec() != null) {
                    pInfos = crd.GetProcedureParameters("", "", cre.GetExec().GetTableName());
                } else if (cre.GetStatement() != null) {
                    pInfos = crd.GetProcedureParameters("", "", cre.GetStatement().GetTableName());
                } else {
                    pInfos = crd.GetProcedureParameters("", "", cre.GetOriginal());
                }
			} catch (Exception e) {
				// Any failure while reading the parameters is rethrown wrapped in Fl.
				throw new Fl(e);
			}
				
			string schemaName = crd.GetConnectionProperty("schema");
			string spRID = "";
			string spCol = "";
            AGB postData = new AGB();
			foreach (SpParameterInfo pInfo in pInfos) {								
                string paramName = crc.wD(pInfo.GetParameterName());
                if (FS.SG(pInfo.GetParameterName(), "partitionkey")) {
                    if (FS.iS(paramName)) throw BBB.i("500", "Partition key value parameter is required in order to execute the operation.");
					spRID = pInfo.GetExtraInfo("OTHER:SPRID");
					spCol = pInfo.GetExtraInfo("OTHER:SPCOL");
					// Backslashes are escaped before quotes so that added escapes are not doubled.
					// For example, value a"b\c is sent as ["a\"b\\c"].
					crc.Uw("partitionkey", "[\"" + paramName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"]");
					if (FS.iS(schemaName)) schemaName = pInfo.GetSchemaName();
					continue;
                }
					
				// A comma goes before every value but the first, so values 1 and x give postdata
				// ["1","x"].
				if (postData.W() > 0) postData.pw(",");
				postData.pw("\"").pw(paramName?.Replace("\\", "\\\\").Replace("\"", "\\\"")).pw("\"");
			}
			base.ms(ctx);
			string dbRid = f(schemaName);
				
			ms(ctx);
			crc.Uw("issp", "true");
			crc.Uw("token",o("POST",spRID.ToLower(),"sprocs"));
			crc.Uw("postdata","[" + postData.ToString() + "]");
			crc.Uw("repeatelementxpath","/");
			crc.Uw("x-ms-date", t);
            crc.Uw("requesttype","POST");
			crc.Uw("url", $"{crk}/dbs/{dbRid}/colls/{spCol}/sprocs/{spRID}");
				

            crb.aC(new RequestBuilder(), crc);
		}

		public string rX() {
			string ret = null;
			return ret;
		}
				
        /// <summary>
        /// Replaces field a with new settings flagged RequestFlags.I and passes them to crb.aD
        /// under "opSettings".
        /// </summary>
        protected internal override void ms(OperationContext procedureContext) {
			a = new RequestSettings(procedureContext);
			a.f(RequestFlags.I);
			crb.aD("opSettings", a);
		}	
	}
}
