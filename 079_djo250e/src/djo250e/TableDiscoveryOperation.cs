using System;
using System.Text;
using EvdeFen.Sql;
using EvdeFen.Sql.Builders;
using EvdeFen.Sql.Executors;
using ASPNET = EvdeFen.Sql.ASPNET;
using EVALExecutors = EvdeFen.Sql.Executors.EVAL.Executors;
using Expression = EvdeFen.Sql.Executors.EVAL.Expression;
using ExpressionExecutor = EvdeFen.Sql.Executors.EVAL.Executors.ExpressionExecutor;
using DataParser = EvdeFen.Sql.Executors.EVAL.Executors.DataParser;
using EvdeFen.Core.Common.Crypto.SSH;

namespace djo250e {
	internal class TableDiscoveryOperation : GGD, IOperation, IRowSink {
		public string Ir() {
			return "";
		}

		public void sC(OperationContext context) {
			rowScanDepth = TextUtil.aS(context.bj("RowScanDepth"), 100);
			string dataModelName = TextUtil.aT(context.bj("DataModel"), "DOCUMENT").ToUpper();
			if (dataModelName.Equals("DOCUMENT")) {
				dataModel = 0;
			} else if (dataModelName.Equals("FLATTENEDDOCUMENTS")) {
				dataModel = 1;
			} else if (dataModelName.Equals("RELATIONAL")) {
				dataModel = 2;
			} else {
				throw new LO("JSONStreamTablesParser", new StringBuilder("Invalid DataModel specified: ").Append(dataModelName).ToString());
			}
			dvr = new RowEmitRule(context);
			dvr.H((IRowSink)this);
			((RowEmitRule)dvr).d(TextUtil.aT(context.bj("tableidentificationoptions"), GGD.ss));
			dvr.bA(TextUtil.aT(context.bj("jsonformat"), "JSON"));
			QzL resultPaths = new QzL();
			if (!TextUtil.jY(context.bj("resultcodexpath"))) {
				resultPaths.e(context.bj("resultcodexpath"), "resultcodexpath");
			}
			if (!TextUtil.jY(context.bj("resultsuccesscode"))) {
				resultPaths.e(context.bj("resultsuccesscode"), "resultsuccesscode");
			}
			if (!TextUtil.jY(context.bj("errormsgxpath"))) {
				resultPaths.e(context.bj("errormsgxpath"), "errormsgxpath");
			}
			dvr.Yf(TextUtil.aO(context.bj("escapexpathcharacters"), false));
			dvr.e("");
			g(context, context.CC("uri", 0));
			if (k != null) {
				throw k;
			}
			if (tablePaths.Yn() == 0) {
				tablePaths.Add("/json");
			}
			for (int index = 0; index < tablePaths.Yn(); index++) {
				NamedValues row = context.QU();
				row.pf("*");
				row.sY("repeatelement", tablePaths.oV(index));
				context.Qb();
			}
		}

		public void YI(OperationContext context) {
			rowCount++;
			if (rowScanDepth > 0 && rowCount > rowScanDepth) {
				R();
			} else if (!tablePaths.Contains(context.QU().po("repeatelement"))) {
				if (dataModel == 0) {
					if (tablePaths.Yn() == 0) {
						tablePaths.Add(context.QU().po("repeatelement"));
					} else {
						string[] knownPaths = tablePaths.P(typeof(string));
						bool isNewTable = true;
						foreach (string knownPath in knownPaths) {
							if (context.QU().po("repeatelement").StartsWith(knownPath)) {
								isNewTable = false;
								break;
							}
						}
						if (isNewTable) {
							tablePaths.Add(context.QU().po("repeatelement"));
						}
					}
				} else {
					tablePaths.Add(context.QU().po("repeatelement"));
				}
				if (tablePaths.Yn() > 100000) {
					R();
					throw new LO("JsonTables", "Too many tables have been identified.  Please ensure your path and DataModel are set correctly based on the file structure.");
				}
			}
		}

		internal int rowScanDepth = 0;

		internal int dataModel = 0;

		internal jjh<string> tablePaths = new jjh<string>();

		internal int rowCount = 0;
	}
}
