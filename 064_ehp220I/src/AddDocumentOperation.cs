/*
 * Adds one document to a table with a POST and reports the outcome. kZ resolves the table's
 * catalog entry, fills the shared request crc with token, partition key, URL and body, and passes
 * it to item.kU with this object as row handler; rp writes one Success row, False when FS.iS holds
 * for the response id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data.Common;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace ehp220I
{
	internal class AddDocumentOperation : OperationBase, IOperation, IRowHandler
	{
		public void kZ(OperationContext item)
		{
			L(item);
			TableInfo tableInfo = CatalogLookups.K((IDataConnection)crd, "EVDEFEN", item.wU("database"), item.wU("table"), true, true);
			crc.Uw("requesttype", "POST");
			crc.Uw("x-ms-date", t);
			crc.Uw("token", o("POST", tableInfo.GetExtraInfo("id").ToLower(), "docs"));
			// The key is sent as a one-element JSON array: a key of east becomes ["east"].
			crc.Uw("partitionkey", "[\"" + item.wU("partitionkey") + "\"]");
			crc.Uw("url", crk + "/dbs/" + tableInfo.GetExtraInfo("dbrid") + "/colls/" + tableInfo.GetExtraInfo("id") + "/docs");
			crc.Uw("postdata", item.wU("document"));
			a.Hb("text/plain; charset=UTF-8");
			item.kU(new AddDocumentRequest(), crc, this);
		}

		public void rp(NamedValues response)
		{
			string success = "True";
			if (FS.iS(response.wD("id")))
			{
				success = "False";
			}
			crb.am("Success", success);
			crb.wy();
		}

		public string rX()
		{
			return null;
		}
	}
}
