/*
 * Two operations prepare keyed entries on dve and then hand dve, with themselves as row handler,
 * to a call on n; rows come back through oW. sC always calls x(context) first, then picks the
 * legacy method or the current one from the "BackwardsCompatibilityMode" entry. JsonGetOperation
 * builds repeat-element, paging and parent-table entries from the SQL statement, the table name's
 * dotted parts, table info extras and the DataModel setting. It reuses a jSM kept in the
 * "statestore" under a per-call iterator id. SystemTableColumnsOperation takes the same table-name
 * and JSONPath steps to run ColumnMetadataOperation and tags each row with catalog and schema
 * names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml.XPath;

namespace djo250e {
	/// <summary>
	/// Rows arrive through oW, which relies on affectedRowsHandled being set during L or g before
	/// any row is delivered.
	/// </summary>
	internal class JsonGetOperation : OperationBase, IOperation, IRowHandler {
		private bool affectedRowsHandled;

		public string Ir() {
			string id = "";
 
			return id;
		}

		public void sC(OperationContext context) {
			x(context);
	
			if (TextUtil.aW(dve.po("BackwardsCompatibilityMode"), false)) {
				L(context);
				return;
			}
	
			g(context);
		}
	
		/// <summary>
		/// Legacy path. It differs from g by forcing vector items, splitting semicolon-joined
		/// repeat elements, and passing plain column info to t rather than nested columns to k.
		/// </summary>
		public void L(OperationContext context) {
			// The iterator id ties this call to the saved jSM in the state store, so repeated
			// calls with the same rQ.Md result continue the same iteration.
			String iteratorId = "JSON-" + rQ.Md(context, dve);
			dve.sY("iteratorid", iteratorId);

			// isModification is true only for a non-stored-procedure statement that is neither
			// SELECT nor SELECTINTO; it is the second argument when dvh is computed from
			// "enablepaging".
			bool isModification = base.g != null
					&& (base.g.GetStatementType() !=  EvdeFen.Sql.StatementType.SELECT
							&& base.g.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO)
					&& !base.g.IsStoredProcedure();
			dvh = TextUtil.aW(dve.po("enablepaging"), isModification);

			OperationStateStore stateStore = (OperationStateStore) context.pD("statestore");
			jSM state = (jSM) stateStore.oQ(iteratorId);

			// A fresh read is set up when nothing was saved, the saved jSM has no x, or dvh is
			// set. Otherwise the saved x is reused and only paging may continue.
			if (state == null || state.x == null || dvh) {
				dve.sY("usevectoritems", "TRUE");
				dve.sY("getallrepeatelementtags", TextUtil.aT(dve.po("getallrepeatelementtags"), "FALSE"));
				if (dvh) {
					dve.sY("pushrowsnext", "FALSE");
				} else {
					dve.sY("pushrowsnext", "TRUE");
				}

				if (TextUtil.aW(dve.po("indexxpathnodes"), true)) {
					dve.sY("indexparentnodes", "TRUE");
				} else {
					dve.sY("indexparentnodes", "FALSE");
				}

				// Each "repeatelement" entry holding a semicolon after its first character is
				// split. For example, entries ["a;b","c"] become ["a","b","c"], and because one
				// was split, the key is passed to dve.pf and rewritten at indexes 0, 1 and 2.
				if (dve.pG("repeatelement") > 0) {
					List<String> repeatElements = new List<String>();
					int repeatElementCount = dve.pG("repeatelement");
					bool isOverriden = false;

					for (int index = 0; index < repeatElementCount; index++) {
						// IndexOf > 0 means a semicolon at position 0 does not count, so such an
						// entry is added unsplit.
						if (TextUtil.aT(dve.sT("repeatelement", index), "").IndexOf(Convert.ToChar(";")) > 0) {
							String[] parts = TextUtil.Ea(dve.sT("repeatelement", index), true, ";");
							foreach (String part in parts) {
								repeatElements.Add(part);
							}

							isOverriden = true;
						} else {
							repeatElements.Add(dve.sT("repeatelement", index));
						}
					}

					if (isOverriden) {
						dve.pf("repeatelement");
						for (int index = 0; index < repeatElements.Count; index++) {
							dve.ID("repeatelement", repeatElements[index], index);
						}
					}

					repeatElements.Clear();
				} else if (!TextUtil.jY(dve.po("jsonpath"))) {
					int position = 0;
					String[] paths = TextUtil.Ea(dve.po("jsonpath"), true, ";");
					foreach (String path in paths) {
						dve.ID("repeatelement", path, position);
						position++;
					}
				}

				// Three sources of rows: no statement object, a stored procedure (columns from
				// GetStoredProcedureColumns), or a table statement whose columns come from rQ.M.
				if (base.g == null) {
					n.DX(new GGw(), dve, (IRowHandler) this);
				} else if (base.g.IsStoredProcedure()) {
					this.t(n, GetStoredProcedureColumns(), dve, (IRowHandler) this);
				} else {
					EvdeFen.Sql.SqlStatement statement = base.g.GetStatement();
					EvdeFen.Sql.SqlTable table = statement.GetTable();

					string tableName = table.GetName();
					if (yMI.O(dve.po("uri"))) {
						String uri = yMI.P(n, tableName);
						if (!TextUtil.jY(uri)) {
							dve.sY("uri", uri);
						}
					}
	
					dve.sY("query:table", table.GetName());
					bool isModifyStatement = base.g.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || base.g.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || base.g.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || base.g.GetStatementType() == EvdeFen.Sql.StatementType.DELETE;
					affectedRowsHandled = !isModifyStatement;
	
					EvdeFen.Sql.ColumnInfo[] columns = rQ.M(dvf, table.GetCatalog(), table.GetSchema(), table.GetName());
	
					this.t(n, new GyE(columns), dve, (IRowHandler) this);

					// Still false means a modifying statement produced no row through oW, so a
					// single "@affectedrows" value of "1" is emitted instead.
					if (!affectedRowsHandled) {
						n.Cs("@affectedrows", "1");
						n.Qb();
					}
				}
			} else {
				// Saved state path: v takes the stored x, and w is called with the "pagesize"
				// entry only when v.Ul() holds; 1000 is the second argument.
				v = state.x;
				if (v.Ul()) {
					w(dve, TextUtil.aS(dve.po("pagesize"), 1000));
				}
			}
		}

		/// <summary>
		/// Current path. In addition to the legacy steps, it resolves the JSON path of the table
		/// from its table info, the DataModel setting and the dotted parts of the table name before
		/// handing off to k.
		/// </summary>
		public void g(OperationContext context) {
			string iteratorId = "JSON-" + rQ.Md(context, dve);
			dve.sY("iteratorid", iteratorId);

			bool isModification = base.g != null
					&& (base.g.GetStatementType() !=  EvdeFen.Sql.StatementType.SELECT
							&& base.g.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO)
					&& !base.g.IsStoredProcedure();
			dvh = TextUtil.aW(dve.po("enablepaging"), isModification);

			OperationStateStore stateStore = (OperationStateStore) context.pD("statestore");
			jSM state = (jSM) stateStore.oQ(iteratorId);
	
			if (state == null || state.x == null || dvh) {
				if (dvh) {
					dve.sY("pushrowsnext", "FALSE");
				} else {
					dve.sY("pushrowsnext", "TRUE");
					// The result of i(n, dve) only sets "pusherrorsinresultset" when pushrowsnext
					// is TRUE, that is, when dvh is false.
					bool pushErrors = i(n, dve);
					if (pushErrors) {
						dve.sY("pusherrorsinresultset", "TRUE");
					}
				}
	
				if (base.g == null) {
					GGV operation = new GGV();
	
					operation.u(this.d);
					n.DX(operation, dve, (IRowHandler) this);
				} else if (base.g.IsStoredProcedure()) {
					// Stored procedures get repeat elements from "jsonpath" only when none were
					// given directly.
					if (dve.pG("repeatelement") == 0 && !TextUtil.jY(dve.po("jsonpath"))) {
						int position = 0;
						String[] paths = TextUtil.Ea(dve.po("jsonpath"), true, ";");
						foreach (String path in paths) {
							dve.ID("repeatelement", path, position);
							position++;
						}
					}
	
					this.R(n, GetStoredProcedureColumns(), dve, (IRowHandler) this);
				} else {
					EvdeFen.Sql.SqlStatement statement = base.g.GetStatement();
					EvdeFen.Sql.SqlTable table = statement.GetTable();
					dve.sY("query:table", table.GetName());
	
					EvdeFen.Sql.TableInfo tableInfo = null;
					// A failed table lookup is tolerated and leaves tableInfo null, except under
					// JSONROWS, where the exception is passed to yw.P and thrown because the row
					// and column paths below come from tableInfo.
					try {
						tableInfo = rQ.L(context, table.GetName(), true);
					} catch (Exception ex) {
	    				if (TextUtil.aT(dve.po("jsonformat"), "JSON").ToUpper().Equals("JSONROWS")) {
							throw yw.P(ex);
						}
						tableInfo = null;
	  				}
	
					string dataModel;
					bool isRelational = false;
					// An empty "datamodel" entry falls back to the connection's DataModel
					// property. The value is compared case-insensitively with "RELATIONAL"; any
					// other value takes the document branch.
					if (TextUtil.jY(dve.po("datamodel"))) {
						dataModel = TextUtil.aT(dvf.GetConnectionProperty("DataModel"), "DOCUMENT");
						isRelational = dataModel.ToUpper().Equals("RELATIONAL");
					} else {
						dataModel = TextUtil.aT(dve.po("datamodel"), "DOCUMENT");
						isRelational = dataModel.ToUpper().Equals("RELATIONAL");
					}
	
					string rootPath = OperationBase.x(dve, null);
	
					// JSONROWS takes its four path entries from the table info; when "columnspath"
					// is still empty they come from prefixed "jsonpath" parts instead.
					if (TextUtil.aT(dve.po("jsonformat"), "JSON").ToUpper().Equals("JSONROWS")) {
						dve.sY("columnspath", tableInfo.GetExtraInfo("columnspath"));
						dve.sY("columnnamepath", tableInfo.GetExtraInfo("columnnamepath"));
						dve.sY("rowspath", tableInfo.GetExtraInfo("rowspath"));
						dve.sY("rowvaluepath", tableInfo.GetExtraInfo("rowvaluepath"));
	
						if (TextUtil.jY(dve.po("columnspath"))) {
							String[] pathParts = TextUtil.Ea(dve.po("jsonpath"), true, ";");
							if (pathParts != null) {
								foreach (string part in pathParts) {
									// The second argument of each QzS.i call equals the length of
									// its prefix ("column:" 7, "columnname:" 11, "row:" 4,
									// "rowvalue:" 9). "column:" does not match "columnname:"
									// because their seventh characters differ. An unprefixed part
									// is taken as rowspath.
									if (part.StartsWith("column:")) {
										dve.sY("columnspath", QzS.i(part, 7));
									} else if (part.StartsWith("columnname:")) {
										dve.sY("columnnamepath", QzS.i(part, 11));
									} else if (part.StartsWith("row:")) {
										dve.sY("rowspath", QzS.i(part, 4));
									} else if (part.StartsWith("rowvalue:")) {
										dve.sY("rowvaluepath", QzS.i(part, 9));
									} else {
										dve.sY("rowspath", part);
									}
								}
							}
						}
					} else if (isRelational) {
						string parentName = "";
						string childName = "";
						string childPath = "";
						string middlePath = "";
	
						// Relational split on dots. For "a.b.c": lastDot 3, childName "c",
						// firstDot 1, parentName "a", childPath "b.c", middlePath "b". A name
						// without a dot, or with a leading dot, leaves all four empty.
						int lastDot = table.GetName().LastIndexOf('.');
						if (lastDot > 0) {
							childName = table.GetName().Substring(lastDot + 1);
	
							int firstDot = table.GetName().IndexOf('.');
							parentName = table.GetName().Substring(0, firstDot);
							childPath = table.GetName().Substring(firstDot + 1);
							if (firstDot < lastDot) {
								middlePath = table.GetName().Substring(firstDot + 1, lastDot - firstDot - 1);
							}
						}
	
						string tableJsonPath = null;
						string tableParentName = null;
						string tableParentPath = null;
						// Any failure here, including a null tableInfo, is swallowed and leaves
						// the table path values as they were at that point.
						try {
							if (!TextUtil.jY(childName)) {
								tableInfo = rQ.L(context, childName, false);
							}
							tableJsonPath = tableInfo.GetExtraInfo("jsonpath");
							tableParentName = tableInfo.GetExtraInfo("parenttablename");
							tableParentPath = tableInfo.GetExtraInfo("parenttablepath");
							// When the child's own JSON path ends with the child name, the table
							// is treated as standalone: parentName and childPath are cleared,
							// which skips the parent lookup below.
							if (tableJsonPath != null && !TextUtil.jY(childName) && tableJsonPath.EndsWith(childName)) {
								parentName = "";
								childPath = "";
							}
						} catch (Exception) {
						}
	
						// Vertical flattening. The parent's JSON path is tried first, then the
						// "jsonpath" entry, and an error is raised if both are empty.
						if (!TextUtil.jY(parentName) && TextUtil.jY(tableJsonPath)) {
							try {
								tableInfo = rQ.L(context, parentName, false);
								tableJsonPath = tableInfo.GetExtraInfo("jsonpath");
							} catch (Exception) {
							}
	
							if (TextUtil.jY(tableJsonPath)) {
								tableJsonPath = dve.po("jsonpath");
							}
	
							if (TextUtil.jY(tableJsonPath)) {
								throw yw.N(new EvdeFen.Sql.ErrorRecord("Vertically flattening tables defined in RSD files is not permitted.  A JSONPath must be specified to vertically flatten this table."));
							}
	
							string parentPath = OperationBase.B(dve, tableJsonPath, rootPath, parentName, childPath, dataModel);
							// The middle segment is re-appended to the parent path. For "a.b.c"
							// that yields parentPath + ".b"; for "a.c", middlePath is empty and
							// parentPath is used as is.
							dve.sY("parenttablepath", TextUtil.jY(middlePath) ? parentPath : parentPath + "." + middlePath);
						} else {
							// Non-flattened relational table: the parent name and path from the
							// table info are copied onto dve only when present.
							if (TextUtil.jY(tableJsonPath)) {
								tableJsonPath = dve.po("jsonpath");
							}
	
							if (!TextUtil.jY(tableParentName)) {
								dve.sY("parenttablename", tableParentName);
							}
	
							if (!TextUtil.jY(tableParentPath)) {
								dve.sY("parenttablepath", tableParentPath);
							}
	
							OperationBase.B(dve, tableJsonPath, rootPath, parentName, childPath, dataModel);
						}
					} else {
						string parentName = "";
						string childPath = "";
	
						// Document model splits at the first dot only: "a.b.c" gives parentName
						// "a" and childPath "b.c".
						int firstDot = table.GetName().IndexOf('.');
						if (firstDot > 0) {
							parentName = table.GetName().Substring(0, firstDot);
							childPath = table.GetName().Substring(firstDot + 1);
						}
	
						// found becomes true only when the extra-info read completed, so a failed
						// parent lookup with no fallback JSON path raises the first error rather
						// than the second.
						bool found = false;
						string tableJsonPath = null;
						try {
							if (!TextUtil.jY(parentName)) {
								tableInfo = rQ.L(context, parentName, false);
							}
	
							tableJsonPath = tableInfo.GetExtraInfo("jsonpath");
							found = true;
						} catch (Exception) {
						}
	
						if (TextUtil.jY(tableJsonPath)) {
							tableJsonPath = dve.po("jsonpath");
						}
	
						if (!TextUtil.jY(parentName)) {
							if (!found && TextUtil.jY(tableJsonPath)) {
								throw yw.N(new EvdeFen.Sql.ErrorRecord("Invalid vertical table specified for the provided JSONPaths.  The vertical table must start with the last element in the JSONPath."));
							}
	
							if (TextUtil.jY(tableJsonPath)) {
								throw yw.N(new EvdeFen.Sql.ErrorRecord("Vertically flattening tables defined in RSD files is not permitted.  A JSONPath must be specified to vertically flatten this table."));
							}
						}
	
						OperationBase.B(dve, tableJsonPath, rootPath, parentName, childPath, dataModel);
					}
	
					// Collects selected column names containing a dot after the first character,
					// and only for SELECT; k receives them with the column info.
					QMz < String > nestedColumns = new QMz < String > ();
					if (base.g.GetStatementType() == EvdeFen.Sql.StatementType.SELECT) {
						EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement) base.g.GetSelect();
						EvdeFen.Sql.SqlCollection < EvdeFen.Sql.SqlColumn > selectColumns = select.GetColumns();
						foreach (EvdeFen.Sql.SqlColumn column in selectColumns) {
							if (column.GetColumnName().IndexOf('.') > 0) {
								nestedColumns.Add(column.GetColumnName());
							}
						}
					}
	
					bool isModifyStatement = base.g.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || base.g.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || base.g.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || base.g.GetStatementType() == EvdeFen.Sql.StatementType.DELETE;
					affectedRowsHandled = !isModifyStatement;
	
					EvdeFen.Sql.ColumnInfo[] columns = rQ.M(dvf, table.GetCatalog(), table.GetSchema(), table.GetName());
	
					k(n, nestedColumns, new GyE(columns), dve, this);

					if (!affectedRowsHandled) {
						n.Cs("@affectedrows", "1");
						n.Qb();
					}
				}
			} else {
				v = state.x;
				if (v.Ul()) {
					w(dve, TextUtil.aS(dve.po("pagesize"), 1000));
				} else {
					// When the saved state has no further page, a Gyn stored under "getop" is
					// checked, and its GGV is passed to e if it is still set.
					Gyn getOperation = (Gyn) stateStore.oQ("getop");
					if (getOperation != null && getOperation.g != null) {
						e(getOperation.g);
					}
				}
			}
		}

		/// <summary>
		/// Column info for the procedure named by the statement. LO exceptions propagate unchanged;
		/// any other exception is passed to yw.P and thrown.
		/// </summary>
		private GyE GetStoredProcedureColumns() {
			EvdeFen.Sql.SqlTable procedure;
			try {
	  			procedure = base.g.GetStoredProcedureName();
			} catch (LO) {
				throw;
			} catch (Exception ex) {
				throw yw.P(ex);
			}
	
			if (procedure == null) {
				throw yw.N(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.METADATA, "Could not determine result columns for stored procedure"));
			}
	
			jLB columns = this.dvf.O(procedure.GetCatalog(), procedure.GetSchema(), procedure.GetName());
	
			// index is advanced only when columns.L(index) is 3. Otherwise columns.P is called and
			// the same index is examined again.
			int index = 0;
			while (index < columns.i()) {
				if (columns.L(index) != 3) {
					columns.P(columns.c(index));
				} else {
					index++;
				}
			}
	
			GyE result = new GyE(columns);
			return result;
		}

		/// <summary>
		/// Called per row. Under paging, dvi.H is called for rows that dvi.w accepts. Every row
		/// ends with n.Qb().
		/// </summary>
		public void oW(NamedValues row) {
			if (dvh && dvi != null && dvi.w(row)) {
				dvi.H(row);
			}
	
			// Only the first row of a modifying statement is examined. If it carries
			// "@affectedrows", its values are moved to a copy, a separate "@affectedrows" = "1"
			// row goes through n.Qb(), and the copy is written into n.QU() so the final n.Qb()
			// still emits the original row.
			if (!this.affectedRowsHandled) {
				String affectedRows = row.po("@affectedrows");
				if (!TextUtil.jY(affectedRows)) {
					NamedValues copy = n.Qr();
					if (row.QX()) {
						copy.pU(true);
					}
					TextUtil.HB(row, copy, false);
					n.Cs("@affectedrows", "1");
					n.Qb();
					
					TextUtil.HB(copy, n.QU(), false);
				}
				
				affectedRowsHandled = true;
			}
	
			n.Qb();
		}
	}

	/// <summary>
	/// Wraps one GGV so it can be kept in the state store under "getop"; IK drops the reference.
	/// </summary>
	internal sealed class Gyn : ry {
		internal GGV g = null;
		public Gyn(GGV a) {
			this.g = a;
		}

		public void IK() {
			g = null;
		}
	}
	/// <summary>
	/// Gives one accessor set over two column sources: source 0 for a ColumnInfo array wrapped in
	/// jLK, and source 1 for a jLB from a stored procedure.
	/// </summary>
	internal class GyE {
		private int source;
		private jLK columnInfos;
		private jLB procedureColumns;

		public GyE(EvdeFen.Sql.ColumnInfo[] columns) {
			source = 0;
			columnInfos = new jLK(columns);
		}

		public GyE(jLB columns) {
			this.source = 1;
			procedureColumns = columns;
		}

		/// <summary>
		/// Returns null for source 1, because only the array constructor assigns columnInfos.
		/// </summary>
		public jLK N() {
			return columnInfos;
		}

		/// <summary>
		/// Both constructors set source to 0 or 1, so the fallback return values in this and the
		/// next accessors are not reached.
		/// </summary>
		public int u() {
			switch (source) {
			case 0:
				return columnInfos.i();
			case 1:
				return procedureColumns.i();
			}
			return 0;
		}

		public String H(int index, string name) {
			switch (source) {
			case 0:
				return columnInfos.Ip(index, name);
			case 1:
				return procedureColumns.Ip(index, name);
			}
			return null;
		}

		public string y(int index) {
			switch (source) {
			case 0:
				return columnInfos.P(index);
			case 1:
				return procedureColumns.y(index);
			}
			return null;
		}

		public int L(int index) {
			switch (source) {
			case 0:
				return columnInfos.e(index);
			case 1:
				return procedureColumns.M(index);
			}
			return 16;
		}
	}
}
namespace djo250e {
	/// <summary>
	/// Its rows come from ColumnMetadataOperation or GGS, and oW adds the connection's catalog and
	/// schema names to each one.
	/// </summary>
	internal class SystemTableColumnsOperation : OperationBase, IOperation, IRowHandler {
		/// <summary>
		/// Catalog and schema names, captured in sC before either path runs so that oW can attach
		/// them to every row.
		/// </summary>
		internal string A;

		internal string j;

		public string Ir() {
			string id = "";
 
			return id;
		}
		public void sC(OperationContext context) {
			x(context);
	
			A = dvf.GetCatalogName();
			j = dvf.GetSchemaName();
	
			if (TextUtil.aW(dve.po("BackwardsCompatibilityMode"), false)) {
				H(context);
				return;
			}
	
			L(context);
		}

		/// <summary>
		/// Legacy path: each "jsonpath" part becomes a repeat element at its own index, and GGS
		/// runs with a URI passed through yMI.M when yMI.O accepts the current one.
		/// </summary>
		public void H(OperationContext context) {
			dve.sY("getallrepeatelementtags", "TRUE");
	
			if (!TextUtil.jY(dve.po("jsonpath"))) {
				int repeatElementCount = 0;
				String[] repeatElements = TextUtil.Ea(dve.po("jsonpath"), true, ";");
				foreach (String repeatElement in repeatElements) {
					dve.ID("repeatelement", repeatElement, repeatElementCount);
					repeatElementCount++;
				}
			}
	
			if (yMI.O(dve.po("URI"))) {
				String uri = yMI.M(n, dve, "JSON,TXT", n.bj("tablename"));
				if (!TextUtil.jY(uri)) {
					dve.sY("URI", uri);
				}
			}
	
			n.DX(new GGS(), dve, (IRowHandler) this);
		}
		
		public void L(OperationContext context) {
			String tableName = TextUtil.aT(dve.po("tablename"), "");
	
			// JSONROWS requires a JSONPath and bypasses the table-name split below. Values from
			// the table info are copied first, and a failed lookup is ignored.
			if (TextUtil.aT(dve.po("JSONFormat"), "JSON").ToUpper().Equals("JSONROWS")) {
				if (TextUtil.jY(dve.po("JSONPath"))) {
					throw yw.N(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.METADATA, 327683, "A JSONPath value must be specified when using the " + dve.po("JSONFormat").ToUpper() + " JSONFormat."));
				}
	
				try {
					EvdeFen.Sql.TableInfo info = rQ.L(context, tableName, false);
					dve.sY("jsonformat", info.GetExtraInfo("jsonformat"));
					dve.sY("columnspath", info.GetExtraInfo("columnspath"));
					dve.sY("columnnamepath", info.GetExtraInfo("columnnamepath"));
					dve.sY("rowspath", info.GetExtraInfo("rowspath"));
					dve.sY("rowvaluepath", info.GetExtraInfo("rowvaluepath"));
				} catch (Exception) {
				}
	
				// The same prefix parsing as in JsonGetOperation.g, but splitting with TextUtil.JT
				// rather than Ea.
				if (TextUtil.jY(dve.po("columnspath"))) {
					String[] pathParts = TextUtil.JT(dve.po("jsonpath"), ";");
					foreach (string part in pathParts) {
						if (part.StartsWith("column:")) {
							dve.sY("columnspath", QzS.i(part, 7));
						} else if (part.StartsWith("columnname:")) {
							dve.sY("columnnamepath", QzS.i(part, 11));
						} else if (part.StartsWith("row:")) {
							dve.sY("rowspath", QzS.i(part, 4));
						} else if (part.StartsWith("rowvalue:")) {
							dve.sY("rowvaluepath", QzS.i(part, 9));
						} else {
							dve.sY("rowspath", part);
						}
					}
				}
	
				// Restores "JSONROWS", since the table info copy above may have replaced
				// "jsonformat".
				dve.sY("jsonformat", "JSONROWS");
	
				n.DX(new ColumnMetadataOperation(), dve, (IRowHandler) this);
				return;
			}
	
			String uri = dve.po("metadatadiscoveryuri");
	
			bool isRelational = TextUtil.aT(dvf.GetConnectionProperty("DataModel"), "DOCUMENT").ToUpper().Equals("RELATIONAL");
	
			String jsonPath = null;
	
			if (isRelational) {
				String excludePaths = null;
				String parentTableName = null;
				String parentTablePath = null;
	
				String parentName = "";
				String childName = "";
				String childPath = "";
				String middlePath = "";
	
				// Same dotted split as the relational branch of JsonGetOperation.g. The lookup
				// uses childName when one exists, otherwise the whole table name.
				int lastDot = tableName.LastIndexOf('.');
				if (lastDot > 0) {
					childName = QzS.i(tableName, lastDot + 1);
	
					int firstDot = tableName.IndexOf('.');
					parentName = QzS.v(tableName, 0, firstDot);
					childPath = QzS.i(tableName, firstDot + 1);
					if (firstDot < lastDot) {
						middlePath = QzS.v(tableName, firstDot + 1, lastDot);
					}
				}
	
				bool foundTable = false;
				try {
					EvdeFen.Sql.TableInfo info = rQ.L(context, !TextUtil.jY(childName) ? childName : tableName, false);
					uri = info.GetExtraInfo("metadatadiscoveryuri");
					TextUtil.aW(info.GetExtraInfo("pusherrorsinresultset"), false);
					jsonPath = info.GetExtraInfo("jsonpath");
					excludePaths = info.GetExtraInfo("excludepaths");
					parentTableName = info.GetExtraInfo("parenttablename");
					parentTablePath = info.GetExtraInfo("parenttablepath");
	
					// The table's own JSON path becomes the repeat element. Excluded paths are
					// added by index, and the parent name and path are copied as found.
					dve.sY("repeatelement", jsonPath);
	
					if (!TextUtil.jY(excludePaths)) {
						String[] excluded = TextUtil.JT(excludePaths, ";");
						for (int index = 0; index < excluded.Length; index++) {
							dve.ID("excludecolumnpaths", excluded[index], index);
						}
					}
	
					dve.sY("parenttablename", parentTableName);
					dve.sY("parenttablepath", parentTablePath);
	
					foundTable = true;
				} catch (Exception) {
				}
	
				// Vertical flattening via the parent table. The uri and JSON path come from its
				// table info, with the "jsonpath" entry as fallback. An empty uri is filled from
				// dve's first "uri" entry after i(n, dve).
				if (TextUtil.jY(jsonPath) && !TextUtil.jY(parentName)) {
					try {
						EvdeFen.Sql.TableInfo info = rQ.L(context, parentName, false);
						uri = info.GetExtraInfo("metadatadiscoveryuri");
						TextUtil.aW(info.GetExtraInfo("pusherrorsinresultset"), false);
						jsonPath = info.GetExtraInfo("jsonpath");
					} catch (Exception) {
					}
	
					if (TextUtil.jY(jsonPath)) {
						jsonPath = dve.po("jsonpath");
					}
	
					if (TextUtil.jY(jsonPath)) {
						throw yw.N(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.METADATA, "Vertically flattening tables defined in RSD files is not permitted.  A JSONPath must be specified to vertically flatten this table."));
					}
	
					if (TextUtil.jY(uri)) {
						i(n, dve);
	
						uri = dve.sT("uri", 0);
					}
	
					String rootPath = OperationBase.x(dve, uri);
					String parentPath = OperationBase.B(dve, jsonPath, rootPath, parentName, childPath, TextUtil.aT(dvf.GetConnectionProperty("DataModel"), "DOCUMENT"));
	
					dve.sY("parenttablepath", TextUtil.jY(middlePath) ? parentPath : parentPath + "." + middlePath);
				} else if (!foundTable) {
					return;
				}
			} else {
				String parentName = "";
				String childPath = "";
	
				// Document model splits at the first dot, and the lookup name is parentName when
				// present, otherwise the full table name.
				int firstDot = tableName.IndexOf('.');
				if (firstDot > 0) {
					parentName = QzS.v(tableName, 0, firstDot);
					childPath = QzS.i(tableName, firstDot + 1);
				}
	
				try {
					EvdeFen.Sql.TableInfo info = rQ.L(context, !TextUtil.jY(parentName) ? parentName : tableName, false);
					uri = info.GetExtraInfo("metadatadiscoveryuri");
					TextUtil.aW(info.GetExtraInfo("pusherrorsinresultset"), false);
					jsonPath = info.GetExtraInfo("jsonpath");
				} catch (Exception) {
				}
	
				if (TextUtil.jY(jsonPath)) {
					jsonPath = dve.po("jsonpath");
				}
	
				if (TextUtil.jY(uri)) {
					i(n, dve);
	
					uri = dve.sT("uri", 0);
				}
	
				String rootPath = OperationBase.x(dve, uri);
	
				OperationBase.B(dve, jsonPath, rootPath, parentName, childPath, TextUtil.aT(dvf.GetConnectionProperty("DataModel"), "DOCUMENT"));
			}
	
			// At least one repeat element must exist after the branches above; otherwise the table
			// cannot be located and an error is raised.
			if (dve.pG("repeatelement") == 0) {
				throw yw.N(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.METADATA, "Unable to identify table.  Ensure that the table name and JSONPath are set correctly."));
			}
	
			if (TextUtil.jY(uri)) {
				i(n, dve);
	
				uri = dve.sT("uri", 0);
			}
	
			dve.sY("uri", uri);
			dve.sY("getallrepeatelementtags", "TRUE");
	
			n.DX(new ColumnMetadataOperation(), dve, (IRowHandler) this);
		}

		/// <summary>
		/// Each column row gets BaseCatalogName and BaseSchemaName from A and j before n.Qb() emits
		/// it.
		/// </summary>
		public void oW(NamedValues row) {
			n.Cs("BaseCatalogName", A);
			n.Cs("BaseSchemaName", j);
			n.Qb();
		}
	}
}
