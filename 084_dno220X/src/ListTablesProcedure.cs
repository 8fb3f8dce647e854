/*
 * Produces table-listing rows by chaining sub-operations whose result rows arrive through fG into
 * the shared csx buffer. Each step clears csx, runs an operation with the reused parameter set o,
 * then reads csx before the next step refills it. ft loads native tables from
 * DescribeNativeListsOperation, using record-type and deleted-record-type lists to classify them,
 * then may add custom record types and custom lists. AddTable keeps every entry in one list sorted
 * by lower-cased name, and WriteTables emits the entries, filtered by the requested name.
 */
using System;
using System.Collections.Generic;

namespace dno220X
{
	internal class ListTablesProcedure : OperationBase, IProviderOperation, IRowReceiver
	{
		public string fI()
		{
			return "";
		}

		public void ft(qAx context)
		{
			bool flag = uA.jP(context);
			if (flag)
			{
				j(context);
				catalogName = csz.GetCatalogName();
				schemaName = csz.GetSchemaName();
				useScriptIds = csz.tI(Bnw.LO, false);
				// tableName keeps the name as given, while text is a copy stripped of trailing
				// characters for which xG.AJ holds, and text is what the sub-operations receive.
				tableName = context.Do("tablename");
				string text = tableName;
				flag = xG.AI(text) || xG.AJ(text);
				if (!flag)
				{
					while (xG.AJ(qGJ.x(text, text.Length - 1, text.Length)))
					{
						text = qGJ.x(text, 0, text.Length - 1);
					}
				}
				o.HD("pushtableonly", "true");
				o.HD("tablename", text);
				csx.Clear();
				((qAy)context).YH(new DescribeNativeListsOperation(), o, this);
				// The native rows are copied out because the next two operations clear and refill
				// csx.
				qKl[] array = new qKl[csx.M()];
				csx.CopyTo(array);
				o.HD("type", "GetAllRecordType");
				csx.Clear();
				((qAy)context).YH(new ListSimpleTypeValuesOperation(), o, this);
				o.HD("type", "");
				for (int i = 0; i < csx.M(); i++)
				{
					qKl row = csx.K(i);
					// Keys are lower-cased for case-insensitive lookup, and values keep the
					// original spelling.
					recordTypes.d(row.sY("value").ToLower(), row.sY("value"));
				}
				o.HD("type", "DeletedRecordType");
				csx.Clear();
				((qAy)context).YH(new ListSimpleTypeValuesOperation(), o, this);
				o.HD("type", "");
				for (int i = 0; i < csx.M(); i++)
				{
					qKl row = csx.K(i);
					deletedRecordTypes.d(row.sY("value").ToLower(), row.sY("value"));
				}
				LoadTables(array);
				// Custom lookups are skipped only when a name was given, nothing was trimmed from
				// it, and at least one native table was loaded. The loaded tables need not match
				// that name.
				flag = !xG.AI(text) && tables.M() != 0 && text.Equals(tableName);
				if (!flag)
				{
					// With Bnw.W on (the default), all custom record types are added. With it off,
					// a given name only narrows tables and fetches a script id.
					flag = !csz.tI(Bnw.W, true);
					if (!flag)
					{
						ComplexTypeModel customRecordSearch = null;
						object obj = OperationBase.x("CustomRecordSearch", OperationBase.aR(csz), false);
						flag = !(obj is ComplexTypeModel);
						if (!flag)
						{
							customRecordSearch = (ComplexTypeModel)obj;
						}
						else
						{
							customRecordSearch = (ComplexTypeModel)((TypeModel)obj).S;
						}
						object obj2 = OperationBase.x("CustomRecordSearchRow", OperationBase.aR(csz), false);
						ComplexTypeModel customRecordSearchRow = (ComplexTypeModel)obj2;
						o.HD("customizationtype", "customRecordType");
						o.HD("includeinactives", "false");
						csx.Clear();
						this.S(new GetCustomizationBasicInformationOperation(), context, o, this);
						bool flag3 = AddCustomRecordTypes(customRecordSearch, customRecordSearchRow, useScriptIds);
						// When script ids are wanted but no custom record came back with one, they
						// are requested by internal id in a second GetList call.
						flag = !useScriptIds || flag3;
						if (!flag)
						{
							o.sX("basereftype");
							o.sX("type");
							o.sX("internalid");
							o.sX("scriptid");
							for (int i = 0; i < tables.M(); i++)
							{
								TableMetadata table = tables.K(i);
								flag = !table.K;
								if (!flag)
								{
									o.HD("basereftype#", "CustomizationRef");
									o.HD("type#", "customRecordType");
									o.HD("internalid#", table.q);
									o.HD("scriptid#", "");
								}
							}
							flag = o.sf("internalid") <= 0;
							if (!flag)
							{
								csx.Clear();
								this.S(new GetListOperation(), context, o, this);
								// Results are paired with custom tables by position: each custom
								// table takes the first remaining row, which is then removed,
								// until the rows run out.
								for (int i = 0; i < tables.M() && csx.M() > 0; i++)
								{
									TableMetadata table = tables.K(i);
									flag = !table.K;
									if (!flag)
									{
										table.X = xG.uc(csx.K(0).sY("scriptid"));
										table.k = csx.K(0).sY("scriptid");
										csx.y(0);
									}
								}
							}
						}
					}
					else
					{
						flag = xG.AI(tableName);
						if (!flag)
						{
							o.sX("basereftype");
							o.sX("type");
							o.sX("internalid");
							o.sX("scriptid");
							for (int i = 0; i < tables.M(); i++)
							{
								TableMetadata table = tables.K(i);
								bool flag3 = xG.AI(tableName) || tableName.ToLower().Equals(table.X.ToLower());
								if (!flag3)
								{
									// Stepping i back keeps the loop on the element that moved
									// into the removed slot.
									tables.y(i);
									i--;
								}
								else
								{
									o.HD("basereftype#", "CustomizationRef");
									o.HD("type#", "customRecordType");
									o.HD("internalid#", table.q);
									o.HD("scriptid#", "");
								}
							}
							flag = o.sf("internalid") <= 0;
							if (!flag)
							{
								csx.Clear();
								this.S(new GetListOperation(), context, o, this);
								if (csx.M() > 0)
								{
									qKl row = csx.K(0);
									// Only the first remaining table receives the script id, taken
									// from the first result row.
									TableMetadata table = tables.K(0);
									table.k = row.sY("scriptid");
								}
							}
						}
					}
				}
				// Custom lists are added only when the Bnw.cwi option is set, and they go through
				// the same AddTable ordering.
				flag = !csz.tI(Bnw.cwi, false);
				if (!flag)
				{
					o.sX("customizationtype");
					o.HD("customizationtype", "customList");
					csx.Clear();
					this.S(new GetCustomizationBasicInformationOperation(), context, o, this);
					AddCustomLists();
				}
				WriteTables();
			}
		}

		/// <summary>
		/// Row callback for every sub-operation. It only appends, so callers clear csx beforehand.
		/// </summary>
		public void fG(qKl row)
		{
			csx.Add(row);
		}

		private void LoadTables(qKl[] tableRows)
		{
			for (int num = 0; num < tableRows.Length; num++)
			{
				qKl row = tableRows[num];
				TableMetadata table = new TableMetadata();
				table.X = row.sY("tablename");
				// Generic CustomRecord and InventoryDetail tables, their variants with a "_"
				// suffix, and any _customFieldList table are skipped.
				bool flag = !table.X.Equals("CustomRecord") && !table.X.StartsWith("CustomRecord_") && !table.X.Equals("InventoryDetail") && !table.X.StartsWith("InventoryDetail_") && !table.X.EndsWith("_customFieldList");
				if (!flag)
				{
					continue;
				}
				table.H = row.sY("schemafile");
				table.A = row.sY("namespaceuri");
				flag = xG.AI(row.sY("listname"));
				if (!flag)
				{
					table.c = row.sY("listname");
					table.S = !csz.tI(Bnw.V, false);
				}
				table.K = false;
				table.e = row.sY("searchname");
				flag = !xG.AI(table.e);
				if (!flag)
				{
					// With no search name, the table name, cut at its first '_' when one follows
					// the first character, is matched against Bnw.d and then Bnw.G. A hit takes
					// its search values from the parallel arrays at the same index.
					for (int i = 0; i < Bnw.d.Length; i++)
					{
						string text = row.sY("tablename");
						flag = text.IndexOf('_') > 0;
						if (flag)
						{
							text = qGJ.x(text, 0, text.IndexOf('_'));
						}
						flag = !Bnw.d[i].Equals(text);
						if (!flag)
						{
							table.U = Bnw.R[i];
							table.e = "TransactionSearchAdvanced";
							break;
						}
					}
					flag = !xG.AI(table.e);
					if (!flag)
					{
						for (int i = 0; i < Bnw.G.Length; i++)
						{
							string text = row.sY("tablename");
							flag = text.IndexOf('_') > 0;
							if (flag)
							{
								text = qGJ.x(text, 0, text.IndexOf('_'));
							}
							flag = !Bnw.G[i].Equals(text);
							if (!flag)
							{
								table.U = Bnw.J[i];
								table.F = Bnw.P[i];
								table.I = Bnw.C[i];
								table.e = "ItemSearchAdvanced";
								break;
							}
						}
					}
					// If neither list matched, the record type from getRecordType is used with
					// GetAll, and a table without one is dropped.
					flag = table.U.Equals("");
					if (flag)
					{
						flag = xG.AI(getRecordType(table.X));
						if (flag)
						{
							continue;
						}
						table.U = getRecordType(table.X);
						table.e = "GetAll";
					}
				}
				table.p = row.sY("joincolumnnames");
				table.o = row.sY("joincolumntypes");
				table.y = row.sY("joincriterianames");
				table.v = row.sY("joincriteriatypes");
				// The name, cut at "_" plus the list name when that occurs, is checked against the
				// deleted-record types to set G.
				string scriptid = table.X;
				flag = xG.AI(table.c) || !(scriptid.IndexOf("_" + table.c) > -1);
				if (!flag)
				{
					scriptid = qGJ.x(scriptid, 0, scriptid.IndexOf("_" + table.c));
				}
				table.G = deletedRecordTypes.ContainsKey(scriptid.ToLower());
				AddTable(table);
			}
		}

		/// <summary>
		/// Looks the name up case-insensitively in recordTypes. When a '_' sits past index 0, it
		/// uses the part qGJ.Ha yields after that '_' instead. Returns "" when the name is absent.
		/// </summary>
		private string getRecordType(string searchType)
		{
			bool flag = searchType.IndexOf('_') > 0;
			if (flag)
			{
				searchType = qGJ.Ha(searchType, searchType.IndexOf('_') + 1);
			}
			string result = "";
			flag = recordTypes.ContainsKey(searchType.ToLower());
			if (flag)
			{
				result = recordTypes.p(searchType.ToLower());
			}
			return result;
		}

		/// <summary>
		/// Adds one custom table per collected row. The join strings are comma-joined from the
		/// non-basic fields of the row and search types, so every custom table shares them. Returns
		/// true if any table took its script id as its name.
		/// </summary>
		private bool AddCustomRecordTypes(ComplexTypeModel searchData, ComplexTypeModel rowData, bool useScriptId)
		{
			bool flag = false;
			flag = csz.tI(Bnw.LE, flag);
			string text = "";
			string text2 = "";
			string text3 = "";
			string text4 = "";
			bool flag2 = rowData != null;
			if (flag2)
			{
				for (int i = 0; i < rowData.A.M(); i++)
				{
					TypeModel column = rowData.A.K(i);
					flag2 = column.e.Equals("basic");
					if (!flag2)
					{
						flag2 = xG.AI(text);
						if (!flag2)
						{
							text += ",";
							text2 += ",";
						}
						text += column.e;
						text2 += column.M;
					}
				}
			}
			flag2 = searchData != null;
			if (flag2)
			{
				for (int i = 0; i < searchData.A.M(); i++)
				{
					TypeModel column = searchData.A.K(i);
					flag2 = column.e.Equals("basic");
					if (!flag2)
					{
						flag2 = xG.AI(text3);
						if (!flag2)
						{
							text3 += ",";
							text4 += ",";
						}
						text3 += column.e;
						text4 += column.M;
					}
				}
			}
			bool flag3 = false;
			for (int i = 0; i < csx.M(); i++)
			{
				qKl row = csx.K(i);
				TableMetadata table = new TableMetadata();
				flag2 = flag;
				if (flag2)
				{
					table.X = xG.uA(row.sY("name"));
				}
				else
				{
					table.X = xG.uu(row.sY("name"));
				}
				table.q = row.sY("customizationref_internalid");
				table.k = row.sY("customizationref_scriptid");
				flag2 = !useScriptId || xG.AI(table.k);
				if (!flag2)
				{
					table.X = table.k;
					flag3 = true;
				}
				table.K = true;
				table.e = "CustomRecordSearchAdvanced";
				table.A = string.Format("urn:customization_{0}.setup.webservices.netsuite.com", csz.GetConnectionProperty(Bnw.Ly));
				table.e = "CustomRecordSearchAdvanced";
				table.p = text;
				table.o = text2;
				table.y = text3;
				table.v = text4;
				table.G = true;
				AddTable(table);
			}
			return flag3;
		}

		/// <summary>
		/// With useScriptIds set, the script id becomes the name even when it is empty. Otherwise
		/// the display name is formatted through xG.uA or xG.uu, chosen by Bnw.LE.
		/// </summary>
		private void AddCustomLists()
		{
			bool formatAsElement = false;
			formatAsElement = csz.tI(Bnw.LE, false);
			for (int i = 0; i < csx.M(); i++)
			{
				qKl row = csx.K(i);
				TableMetadata table = new TableMetadata();
				bool flag = !useScriptIds;
				if (!flag)
				{
					table.X = row.sY("customizationref_scriptid");
				}
				else if (formatAsElement)
				{
					table.X = xG.uA(row.sY("name"));
				}
				else
				{
					table.X = xG.uu(row.sY("name"));
				}
				table.q = row.sY("customizationref_internalid");
				table.K = true;
				table.A = string.Format("urn:customization_{0}.setup.webservices.netsuite.com", csz.GetConnectionProperty(Bnw.Ly));
				table.e = "GetList";
				AddTable(table);
			}
		}

		/// <summary>
		/// Inserts before the first entry whose lower-cased key sorts after this one. A key clash
		/// under xG.RA renames the table with a counter from 2 and rechecks the same position. For
		/// example, adding "Foo" beside "foo" gives "Foo2", and if "foo2" also exists, "Foo3".
		/// </summary>
		private void AddTable(TableMetadata table)
		{
			bool flag = false;
			string name = table.X;
			table.M = name.ToLower();
			int num = 2;
			int num2 = 0;
			while (num2 < tables.M())
			{
				TableMetadata existing = tables.K(num2);
				bool flag2 = xG.RA(existing.M, table.M);
				int num3 = existing.M.CompareTo(table.M);
				if (flag2)
				{
					table.X = name + num;
					table.M = name.ToLower() + num;
					num++;
					num2--;
				}
				else
				{
					bool flag3 = num3 > 0;
					if (flag3)
					{
						tables.n(table, num2);
						flag = true;
						break;
					}
				}
				num2++;
			}
			bool flag4 = !flag;
			if (flag4)
			{
				tables.Add(table);
			}
		}

		private void WriteTables()
		{
			// Emits one row per table, or only those matching tableName ignoring case. Booleans
			// are written in their string form and null join values as empty strings.
			for (int i = 0; i < tables.M(); i++)
			{
				TableMetadata table = tables.K(i);
				bool flag = xG.AI(tableName) || tableName.ToLower().Equals(table.X.ToLower());
				if (flag)
				{
					csy.XG("BaseSchemaName", schemaName);
					csy.XG("BaseCatalogName", catalogName);
					csy.XG("TableType", "TABLE");
					csy.XG("tablename", table.X);
					csy.XG("other:internalid", table.q);
					csy.XG("other:scriptid", table.k);
					csy.XG("other:iscustomtable", string.Concat(table.K));
					csy.XG("other:schemafile", table.H);
					csy.XG("other:namespaceuri", table.A);
					csy.XG("other:searchtype", table.U);
					csy.XG("other:searchname", table.e);
					csy.XG("other:listname", table.c);
					csy.XG("other:subtype", table.F);
					csy.XG("other:costingmethod", table.I);
					csy.XG("ishidden", string.Concat(table.S));
					csy.XG("other:joincolumnnames", table.p ?? "");
					csy.XG("other:joincolumntypes", table.o ?? "");
					csy.XG("other:joincriterianames", table.y ?? "");
					csy.XG("other:joincriteriatypes", table.v ?? "");
					csy.XG("supportgetdeleted", string.Concat(table.G));
					csy.Du();
				}
			}
		}

		/// <summary>
		/// Requested name as read from the context, before trimming.
		/// </summary>
		private string tableName = "";

		private qTd<TableMetadata> tables = new qTd<TableMetadata>();

		/// <summary>
		/// Maps a lower-cased GetAllRecordType value to its original spelling.
		/// </summary>
		private fzv<string, string> recordTypes = new fzv<string, string>();

		private fzv<string, string> deletedRecordTypes = new fzv<string, string>();

		private string catalogName = null;

		private string schemaName = null;

		private bool useScriptIds = false;
	}
}
