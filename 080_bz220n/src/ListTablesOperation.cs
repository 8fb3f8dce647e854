using System;
using EvdeFen.Sql;
using System.Windows.Forms;


namespace bz220n
{
	internal class ListTablesOperation : OperationBase, IOperation
	{
		private aZm<string, string> getInputNames = new aZm<string, string>();
		private aZm<string, string> tableNames = new aZm<string, string>();
		private aZm<string, string> selectUrls = new aZm<string, string>();
		private aZm<string, string> deleteUrls = new aZm<string, string>();
		private aZm<string, string> insertUrls = new aZm<string, string>();
		private aZm<string, string> updateUrls = new aZm<string, string>();
		private aZm<string, string> insertRequired = new aZm<string, string>();
		private aZm<string, string> subRepeats = new aZm<string, string>();
		private string catalogName;
		private string schemaName;
		public void lz(OperationContext message)
		{
			d(message);
			catalogName = x.GetCatalogName();
			schemaName = x.GetSchemaName();

			// Views are written first and separately; WriteTables later skips any discovered name
			// that is a VIEW here, so each view is emitted exactly once.
			if (eN.qc(message)) {
				Xqq views = GetViews();
				XqK viewIterator = views.Y ();
				while (viewIterator.Hg ()) {
					string tableName = (string)viewIterator.Hb ();
					if (pq.Np ((((EvdeFen.Sql.TableInfo)views.K (tableName)).GetTableType ()), ("VIEW"))) {
						WriteTableInfo (tableName, views);
						message.CU ("TableType", "VIEW");
						message.CU ("BaseCatalogName", catalogName);
						message.CU ("BaseSchemaName", schemaName);
						message.MJ ();
					}
				}
			}

			// When the message does not ask for tables, discovery stops here and no request is
			// made for the API description.
			if (!eN.qp(message)) {
				return;
			}

			// Get the tables
			E.Ag ("authorization","Bearer "+E.Mk ("token"));
			// The bearer header has to be set before this call, because fetching the API
			// description goes through E.
			SwaggerSpec apiSpec = g.W (E, csz);
			aZm<string, PathItem> paths = apiSpec.e ();
			// clone dictionaries so we can modify
			aZK<string, PathItem> clnPaths = new aZd<string, PathItem>();
			XqK pathIterator = paths.Y ();
			while (pathIterator.Hg ()) {
				string pathName = (string)pathIterator.Hb ();
				PathItem tmpPath = paths.u (pathName);
				clnPaths.sv (pathName, tmpPath);
			}
			// First pass: collect every input name used by a path that has a cyN operation. The
			// second pass only builds tables for these names, so an input seen only under delete,
			// insert or update never becomes a table.
			foreach (string pathName in clnPaths.Keys) {
				PathItem tmpPath = clnPaths.Do (pathName);
				aZm<OperationMethod, ApiOperation> dicOperations = tmpPath.e ();
				if (dicOperations.ContainsKey (OperationMethod.cyN)) {
					ApiOperation post = tmpPath.L ();
					foreach (string name in post.u ()) {
						getInputNames.q (name, (""));
					}
				}
			}
			foreach (string pathName in clnPaths.Keys) {
				PathItem tmpPath = clnPaths.Do (pathName);
				// The full address is the base, "/rest/", the k segment, then the path key, e.g.
				// base + "/rest/" + k + "/V1/carts/search".
				string actualPath = V + "/rest/" + k + pathName;
				aZm<OperationMethod, ApiOperation> dicOperations = tmpPath.e ();
				XqK operationIterator = dicOperations.Y ();
				while (operationIterator.Hg ()) {
					OperationMethod operation = (OperationMethod)operationIterator.Hb ();
					ApiOperation inputs = dicOperations.u (operation);
					foreach (string name in inputs.u ()) {
						string tableName = S (name, pathName, operation);
						if (!q (tableName)) {
							if (getInputNames.ContainsKey (name)) {
								bool useSimpleNames = ((MagentoConnection)(x)).Ey ("UseSimpleNames", false);
								bool tmpBool = tableName.Contains ("\\");
								// A table name containing a backslash is always passed through
								// pq.LZ, whatever the UseSimpleNames setting.
								if (useSimpleNames || tmpBool) {
									tableName = pq.LZ (tableName);
								}
								tableNames.q (tableName, (""));

								if (operation.Equals (OperationMethod.cyN)) {
									// Several paths can map to one table; their addresses are
									// joined with ";" in discovery order, e.g.
									// "a/V1/x;a/V1/x/{id}". The readers split on ";".
									string orgVal = selectUrls.ContainsKey (tableName) ? selectUrls.u (tableName) + ";" + actualPath : actualPath;
									// Paths bound to the current user or to stock views are left
									// out of the select list, although the table name is still
									// registered above.
									if (!(actualPath.EndsWith ("/me") || actualPath.Contains ("/mine") || actualPath.Contains ("/me/") || actualPath.Contains ("/lowStock/") || actualPath.Contains ("/stockStatuses/") )) {
										selectUrls.q (tableName, orgVal);
									}

									string pageResourcesJS = apiSpec.pk (inputs);
									if (pageResourcesJS != null) {
										aZm<string, IPropertySchema> results = apiSpec.pp (pageResourcesJS.Replace ( "-search-results", ""));
										XqK resultIterator = results.Y ();
										while (resultIterator.Hg ()) {
											string resultsKey = (string)resultIterator.Hb ();
											IPropertySchema val = results.u (resultsKey);
											// Array properties of the search-results schema, other
											// than "items" itself, are recorded as sub-repeats.
											// When there are several, each later key replaces the
											// earlier one for the same table.
											if ((val is ArrayProperty) && !resultsKey.Equals ("items")) {
												subRepeats.q (tableName, resultsKey);
											}
										}

									}

								} else if (operation.Equals (OperationMethod.cyO)) {
									string orgVal = deleteUrls.ContainsKey (tableName) ? deleteUrls.u (tableName) + ";" + actualPath : actualPath;
									deleteUrls.q (tableName, orgVal);
								} else if (operation.Equals (OperationMethod.cyM)) {
									string orgVal = insertUrls.ContainsKey (tableName) ? insertUrls.u (tableName) + ";" + actualPath : actualPath;
									insertUrls.q (tableName, orgVal);
									SetInsertRequired (clnPaths, pathName, tableName, operation);
								} else if (operation.Equals (OperationMethod.cyP)) {
									// The customer update address gets its path parameter renamed.
									// Replace changes every "id" in the whole address, not only
									// the one inside the braces.
									if (actualPath.Contains ("customers/{id}")) {
										actualPath = actualPath.Replace ("id", "customerId");
									}
									string orgVal = updateUrls.ContainsKey (tableName) ? updateUrls.u (tableName) + ";" + actualPath : actualPath;
									// Insert and update write the same insertRequired entry, so
									// whichever of the two operations is seen last for a table
									// sets its required columns.
									SetInsertRequired (clnPaths, pathName, tableName, operation);
									updateUrls.q (tableName, orgVal);
								}
							}
						}
					}
				}
			}
			WriteTables (tableNames, c);
		}
		
		/// <summary>
		/// Emits one TABLE row per discovered name. A name that matches a predefined entry takes
		/// its values from that entry, and the discovered maps fill in the blanks.
		/// </summary>
		private void WriteTables(aZm<string, string> tables, OperationContext message)
		{
			XqK tableIterator = tables.Y ();
			Xqq views = GetViews();
			while (tableIterator.Hg ()) {
				string tableName = (string)tableIterator.Hb ();
				if (views.ContainsKey (tableName) && pq.Np (((EvdeFen.Sql.TableInfo)views.K (tableName)).GetTableType (), ("VIEW"))) {
					continue;
				}
				if (views.ContainsKey (tableName)) {
					WriteTableInfo (tableName, views);
				} else {
					message.CU ("TableName", tableName);
					message.CU ("Description", (tableName + (" is an auto generated table")));
					message.CU ("OTHER:SELECTURL", selectUrls.u (tableName));
					message.CU ("OTHER:DELETEURL", deleteUrls.u (tableName));
					message.CU ("OTHER:INSERTURL", insertUrls.u (tableName));
					message.CU ("OTHER:UPDATEURL", updateUrls.u (tableName));
					message.CU ("OTHER:INSERTREQUIRED", insertRequired.u (tableName));
					message.CU ("OTHER:SUBREPEAT", subRepeats.u (tableName));
				}
				message.CU ("TableType", ("TABLE"));
				message.CU ("BaseCatalogName", catalogName);
				message.CU ("BaseSchemaName", schemaName);
				message.MJ ();
			}
		}

		/// <summary>
		/// The only predefined entry is a VIEW that reads cart search results and cannot be
		/// filtered.
		/// </summary>
		private Xqq GetViews()
		{
			Xqq tables = new Xqq ();
			afe <string> cols = new afe <string>();
			cols.Add("OTHER:SELECTURL");
			cols.Add(V + "/rest/" + k + "/V1/carts/search");
			cols.Add("OTHER:SELECTXPATH");
			cols.Add ("/json/items");
			cols.Add("OTHER:FILTERABLE");
			cols.Add ("false");
			EvdeFen.Sql.TableInfo table = new EvdeFen.Sql.TableInfo (null, null, "BillingAddresses", "VIEW", "", "", false, cols);
			tables.B ("BillingAddresses", table);
			return tables;
		}

		/// <summary>
		/// Builds a ";"-separated list of body property names for insert (cyM) or update. Array
		/// properties get "[0]" appended, e.g. "customer;addresses[0]". Only object and array
		/// properties are listed.
		/// </summary>
		private void SetInsertRequired(aZK<string, PathItem> tempPaths, string pathName, string tableName, OperationMethod operation)
		{
			Xqp<IParameter> parameters = (operation.Equals(OperationMethod.cyM) ? tempPaths.Do(pathName).a () : tempPaths.Do(pathName).T ()).f (); 
			foreach (IParameter paSel in parameters) {
				if (paSel is BodyParameter) {
					XGB varString = new XGB();
					aZm<string, IPropertySchema> properties = ((ObjectTypeModel)(((BodyParameter)(paSel)).S ())).p ();
					XqK propertyIterator = properties.Y ();
					while (propertyIterator.Hg ()) {
						string name = (string)propertyIterator.Hb ();
						IPropertySchema prop = properties.u (name);
						if (prop is RefProperty || prop is ArrayProperty) {
							bool isPropArray = prop is ArrayProperty;
							if (isPropArray) {
								name = name + "[0]";
							}
							varString = varString.O () == 0 ? varString.Hg (name) : varString.Hg (";").Hg (name);
						}
					}
					// When the operation has several body parameters, the last one processed
					// decides the stored value.
					insertRequired.q (tableName, varString.ToString());
				}
			}
		}

		/// <summary>
		/// Each extra setting prefers the predefined table's value and falls back to the discovered
		/// one. FILTERABLE defaults to true when it is absent.
		/// </summary>
		private void WriteTableInfo(string tableName, Xqq views)
		{
			EvdeFen.Sql.TableInfo tlbInfo = (EvdeFen.Sql.TableInfo)views.K (tableName);

			if (!pq.Lb (tlbInfo.GetExtraInfo ("OTHER:SELECTXPATH"))) {
				c.CU ("OTHER:SELECTXPATH", tlbInfo.GetExtraInfo ("OTHER:SELECTXPATH"));
			}

			string tmpTlbName = tlbInfo.GetTableName ();
			if (!pq.Lb (tmpTlbName)) {
				c.CU ("TableName", tmpTlbName);
			} else {
				c.CU ("TableName", tableName);
			}

			string tmpTlbDesc = tlbInfo.GetExtraInfo ("Description");
			if (!pq.Lb (tmpTlbDesc)) {
				c.CU ("Description", tmpTlbDesc);
			} else {
				c.CU ("Description", (tableName + " is an auto generated table"));
			}

			string tmpTlbSelURL = tlbInfo.GetExtraInfo ("OTHER:SELECTURL");
			if (!pq.Lb (tmpTlbSelURL)) {
				c.CU ("OTHER:SELECTURL", tmpTlbSelURL);
			} else {
				c.CU ("OTHER:SELECTURL", selectUrls.u (tableName));
			}

			string tmpTlbDelURL = tlbInfo.GetExtraInfo ("OTHER:DELETEURL");
			if (!pq.Lb (tmpTlbDelURL)) {
				c.CU ("OTHER:DELETEURL", tmpTlbDelURL);
			} else {
				c.CU ("OTHER:DELETEURL", deleteUrls.u (tableName));
			}

			string tmpTlbInsURL = tlbInfo.GetExtraInfo ("OTHER:INSERTURL");
			if (!pq.Lb (tmpTlbInsURL)) {
				c.CU ("OTHER:INSERTURL", tmpTlbInsURL);
			} else {
				c.CU ("OTHER:INSERTURL", insertUrls.u (tableName));
			}

			string tmpTlbUpdURL = tlbInfo.GetExtraInfo ("OTHER:UPDATEURL");
			if (!pq.Lb (tmpTlbUpdURL)) {
				c.CU ("OTHER:UPDATEURL", tmpTlbUpdURL);
			} else {
				c.CU ("OTHER:UPDATEURL", updateUrls.u (tableName));
			}

			string tmpTlbInsRequired = tlbInfo.GetExtraInfo ("OTHER:INSERTREQUIRED");
			if (!pq.Lb (tmpTlbInsRequired)) {
				c.CU ("OTHER:INSERTREQUIRED", tmpTlbInsRequired);
			} else {
				c.CU ("OTHER:INSERTREQUIRED", insertRequired.u (tableName));
			}

			string tmpTlbSubrepeat = tlbInfo.GetExtraInfo ("OTHER:SUBREPEAT");
			if (!pq.Lb (tmpTlbSubrepeat)) {
				c.CU ("OTHER:SUBREPEAT", tmpTlbSubrepeat);
			} else {
				c.CU ("OTHER:SUBREPEAT", subRepeats.u (tableName));
			}
			bool filterable = pq.NA (tlbInfo.GetExtraInfo ("OTHER:FILTERABLE"), true);
			c.CU ("OTHER:FILTERABLE", ("") + (filterable));
		}
		
		public string tR()
		{
			return null;
		}
	}
}
