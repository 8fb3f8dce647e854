/*
 * Sends an insert or update for one table to its HubSpot endpoint and returns the written rows.
 * Execute uses TableName to choose the endpoint kind and the HTTP method, POST unless a branch
 * switches to PUT, and to build the post body. It then registers every column that has a relative
 * xpath in columnsByPath and runs PagedQueryExecutor. WriteRow collects each returned row into
 * Rows, and Execute then emits those rows. When no rows come back and the status is 204, Execute
 * echoes the statement's own column values instead.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class ObjectUpserter : QueryCommandBase, IRequestHandler, IDefinitionReader
	{
		private RecordParser parser;

		public void Execute(ActionContext c)
		{
			this.Initialize(c);
			RequireOAuth();
			this.PrepareRequest();
			HubSpotEndpoints.EndpointKind ps;
			string text = "";
			this.RequestType = "POST";
			// ContactPropertyGroups is tested before the general property-name lists. It updates a
			// named group with PUT, and the escaped name is appended to the URL path.
			if (TextHelper.r(this.TableName, "ContactPropertyGroups"))
			{
				string text2 = this.GetColumnValue("Name");
				if (StringHelper.Qj(text2))
				{
					throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", new object[]
					{
						"Name"
					});
				}
				this.ValidatePropertyName(text2);
				ps = HubSpotEndpoints.EndpointKind.ContactPropertyGroups;
				text = this.BuildPostData();
				this.RequestType = "PUT";
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps) + "/" + StringHelper.Qk(text2);
			}
			else if (StringHelper.bY(HubSpotBatchConnector.StandardPropertyNames, this.TableName, true) || StringHelper.bY(HubSpotBatchConnector.PropertyGroupNames, this.TableName, true))
			{
				string text2 = this.GetColumnValue("Name");
				if (StringHelper.Qj(text2))
				{
					throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", new object[]
					{
						"Name"
					});
				}
				this.ValidatePropertyName(text2);
				ps = this.GetPropertiesEndpoint(this.TableName);
				text = this.BuildPostData();
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "Contacts"))
			{
				ps = HubSpotEndpoints.EndpointKind.Contacts;
				// Contacts pair each value with the key "property", while Companies, Deals and
				// Tickets below use "name".
				text = this.BuildAssociations(this.TableName, "property", "value");
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "Companies") || TextHelper.r(this.TableName, "Deals"))
			{
				if (TextHelper.r(this.TableName, "Companies"))
				{
					ps = HubSpotEndpoints.EndpointKind.Companies;
				}
				else
				{
					ps = HubSpotEndpoints.EndpointKind.Deals;
				}
				text = this.BuildAssociations(this.TableName, "name", "value");
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "DealAssociations"))
			{
				// Each of the three inputs is passed to SI together with its error message. DealId
				// and AssociationType go into the URL through ColumnLookup.q, and AssociatedId is
				// sent as the "id" parameter. No body is built, so postdata stays empty.
				string text3 = StringHelper.SI(this.GetColumnValue("DealId"), "DealId should be specified for this operation!");
				string text4 = StringHelper.SI(this.GetColumnValue("AssociatedId"), "AssociatedId should be specified for this operation!");
				string value = StringHelper.SI(this.GetColumnValue("AssociationType"), "AssociationType should be specified for this operation!");
				ps = HubSpotEndpoints.EndpointKind.DealAssociations;
				this.RequestType = "PUT";
				ItemList<RequestParameter> parameters = new ItemList<RequestParameter>();
				parameters.Add(new RequestParameter("dealid", text3));
				parameters.Add(new RequestParameter("associationtype", StringHelper.jX(value)));
				this.EndpointPath = ColumnLookup.q(parameters, HubSpotEndpoints.GetEndpointUrl(ps));
				this.Request.KK("paramnames#", "id");
				this.Request.KK("paramvalues#", text4);
			}
			else if (TextHelper.r(this.TableName, "Engagements"))
			{
				StringHelper.SI(this.GetColumnValue("Type"), "Type should be specified for this operation!");
				ps = HubSpotEndpoints.EndpointKind.Engagements;
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
				RequestClient gC = new RequestClient();
				// The "/json/metadata/" entry is seeded before BuildBody fills in the rest of the
				// body.
				gC.C("/json/metadata/", (string)null, ModelFormat.alj);
				text = this.BuildBody(gC);
			}
			else if (TextHelper.r(this.TableName, "Forms"))
			{
				ps = HubSpotEndpoints.EndpointKind.Forms;
				text = this.BuildPostData();
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "Settings"))
			{
				ps = HubSpotEndpoints.EndpointKind.Settings;
				string text5 = this.GetColumnValue("Name");
				if (StringHelper.Qj(text5))
				{
					throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", new object[]
					{
						"Name"
					});
				}
				// Settings sends its data only in the query string. A name of "foo" and a value of
				// "bar" give "?name=foo&value=bar&", and the body stays empty.
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps) + "?name=" + StringHelper.Qk(text5) + "&";
				string text6 = this.GetColumnValue("value");
				if (!StringHelper.Qj(text6))
				{
					this.EndpointPath = this.EndpointPath + "value=" + StringHelper.Qk(text6) + "&";
				}
			}
			else if (TextHelper.r(this.TableName, "SocialMediaMessages"))
			{
				StringHelper.SI(this.GetColumnValue("ContentBody"), "ContentBody should be specified for this operation!");
				StringHelper.SI(this.GetColumnValue("ChannelGuid"), "ChannelGuid should be specified for this operation!");
				ps = HubSpotEndpoints.EndpointKind.SocialMediaMessages;
				text = this.BuildPostData();
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "Workflows"))
			{
				ps = HubSpotEndpoints.EndpointKind.Workflows;
				text = this.BuildPostData();
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "Products"))
			{
				ps = HubSpotEndpoints.EndpointKind.Products;
				text = this.BuildProperties(this.TableName, "name", "value", false);
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "LineItems"))
			{
				ps = HubSpotEndpoints.EndpointKind.LineItems;
				text = this.BuildProperties(this.TableName, "name", "value", false);
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "CRMAssociations"))
			{
				StringHelper.SI(this.GetColumnValue("FromObjectId"), "FromObjectId is required for this operation!");
				StringHelper.SI(this.GetColumnValue("ToObjectId"), "ToObjectId is required for this operation!");
				StringHelper.SI(this.GetColumnValue("Category"), "Category is required for this operation!");
				StringHelper.SI(this.GetColumnValue("DefinitionId"), "DefinitionId is required for this operation!");
				ps = HubSpotEndpoints.EndpointKind.CRMAssociations;
				this.RequestType = "PUT";
				text = this.BuildPostData();
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			else if (TextHelper.r(this.TableName, "MarketingEmails"))
			{
				ps = HubSpotEndpoints.EndpointKind.MarketingEmails;
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
				text = this.BuildPostData();
			}
			else
			{
				// Tickets is the last table this method accepts; any other table name aborts with
				// "Insert operation is not supported for table X".
				if (!TextHelper.r(this.TableName, "Tickets"))
				{
					throw ErrorFactory3.CreateSqlAbortError("{0} operation is not supported for table {1}.", new object[]
					{
						"Insert",
						this.TableName
					});
				}
				ps = HubSpotEndpoints.EndpointKind.Tickets;
				text = this.BuildAssociations(this.TableName, "name", "value");
				this.EndpointPath = HubSpotEndpoints.GetEndpointUrl(ps);
			}
			// The JSON root path for the chosen kind becomes the repeat element. It also prefixes
			// the aggregate xpaths.
			string text7 = HubSpotEndpoints.GetJsonRootPath(ps);
			ColumnInfo[] columns = ColumnLookup.F(c, this.TableName);
			for (int i = 0; i < columns.Length; i++)
			{
				string extraInfo = columns[i].GetExtraInfo("other:relativexpath");
				if (!StringHelper.Qj(extraInfo))
				{
					// Aggregate columns are keyed by column name, and their full xpath and name
					// are also sent to the executor. Other columns are keyed by their path with
					// '/' replaced by '_' and the first character dropped, so "/properties/name"
					// becomes "properties_name".
					if (StringHelper.ob(columns[i].GetExtraInfo("other:isaggregate"), false))
					{
						this.Request.KK("aggregatexpaths#", text7 + columns[i].GetExtraInfo("other:relativexpath"));
						this.Request.KK("aggregatenames#", columns[i].GetColumnName());
						this.columnsByPath.t(columns[i].GetColumnName(), columns[i]);
					}
					else
					{
						this.columnsByPath.t(columns[i].GetExtraInfo("other:relativexpath").Replace('/', '_').Substring(1), columns[i]);
					}
				}
			}
			this.Request.KK("postdata", text);
			this.Request.KK("url", this.EndpointPath);
			this.Request.KK("requesttype", this.RequestType);
			this.Request.KK("repeatelement", text7);
			PagedQueryExecutor executor = new PagedQueryExecutor();
			c.fZ(executor, this.Request, this);
			// When WriteRow has collected rows, each one is written out with every column in
			// columnsByPath, read from the row by that column's key.
			if (this.Rows.C() > 0)
			{
				if (this.parser != null)
				{
					ColumnLookup.q((ColumnInfo[])null, this.parser, this.Rows);
				}
				rys.p(this.Context, this.Rows.C());
				foreach (ResultRow row in this.Rows)
				{
					this.Context.WM().OW("*");
					MapEntryEnumerator e = this.columnsByPath.C();
					while (e.SU())
					{
						string key = (string)e.Sf();
						ColumnInfo columnInfo = this.columnsByPath.C(key);
						string value2 = columnInfo.GetColumnName().ToLower();
						text = row.Oc(key);
						if (!StringHelper.Qj(row.Oc(key)))
						{
							int dataType = columnInfo.GetDataType();
							// Values in columns of data type 5 or 6 are passed through
							// ToUnixMillis before output. All other values are written unchanged.
							if (dataType == 5 || dataType == 6)
							{
								text = this.ToUnixMillis(row.Oc(key));
							}
						}
						this.Context.RJ(StringHelper.Qd(value2), text);
					}
					this.Context.WI();
				}
			}
			else if (executor.GetStatusCode() == 204)
			{
				this.Context.WM().KK("@affectedrows", "1");
				this.Context.WI();
				ConnectionProperties values = this.GetColumnValues(this.Statement.GetColumns());
				string[] array = StringHelper.m(values);
				for (int j = 0; j < array.Length; j++)
				{
					string name = array[j];
					text = (string)values.k(name);
					if (!StringHelper.Qj(text))
					{
						this.Context.RJ(name, text);
					}
				}
				this.Context.WI();
			}
		}

		public string GetSourceName()
		{
			string text = "";
			return text;
		}

		/// <summary>
		/// Rejects a name that starts with '_', because flag then makes every character fail.
		/// Otherwise the first character must be a–z, and the later characters may be a–z, 0–9 or
		/// '_'. For example, "deal_stage2" passes, while "Deal" and "2stage" fail at index 0.
		/// </summary>
		private void ValidatePropertyName(string c)
		{
			bool flag = c[0] == '_';
			for (int i = 0; i < c.Length; i++)
			{
				char c2 = c[i];
				if (!((((i != 0 || (c2 >= 'a' && c2 <= 'z')) && ((c2 >= 'a' && c2 <= 'z') || (c2 >= '0' && c2 <= '9'))) || c2 == '_') && !flag))
				{
					throw ErrorFactory3.CreateDataSourceError("The property Name must begin with a lowercase character and can only contain lowercase characters and digits in the name.", new object[0]);
				}
			}
		}

		/// <summary>
		/// Every row is appended to Rows. When parser is set, the row is also marked with Success
		/// and AffectedRows before it is stored.
		/// </summary>
		public void WriteRow(ResultRow c)
		{
			if (this.parser != null)
			{
				c.KK("Success", "true");
				c.KK("AffectedRows", "1");
			}
			this.Rows.Add(c);
		}

		/// <summary>
		/// The input is passed through js and compared with lowercase table names; any other name
		/// yields EndpointKind.None.
		/// </summary>
		private HubSpotEndpoints.EndpointKind GetPropertiesEndpoint(string c)
		{
			HubSpotEndpoints.EndpointKind result;
			switch (StringHelper.js(c))
			{
			case "contactproperties":
				result = HubSpotEndpoints.EndpointKind.ContactProperties;
				break;
			case "companyproperties":
				result = HubSpotEndpoints.EndpointKind.CompanyProperties;
				break;
			case "companypropertygroups":
				result = HubSpotEndpoints.EndpointKind.CompanyPropertyGroups;
				break;
			case "ticketproperties":
				result = HubSpotEndpoints.EndpointKind.TicketProperties;
				break;
			case "ticketpropertygroups":
				result = HubSpotEndpoints.EndpointKind.TicketPropertyGroups;
				break;
			case "dealproperties":
				result = HubSpotEndpoints.EndpointKind.DealProperties;
				break;
			case "dealpropertygroups":
				result = HubSpotEndpoints.EndpointKind.DealPropertyGroups;
				break;
			case "lineitemproperties":
				result = HubSpotEndpoints.EndpointKind.LineItemProperties;
				break;
			case "productproperties":
				result = HubSpotEndpoints.EndpointKind.ProductProperties;
				break;
			default:
				result = HubSpotEndpoints.EndpointKind.None;
				break;
			}
			return result;
		}

		/// <summary>
		/// Filled in Execute before the request is sent, and read back when the result rows are
		/// emitted.
		/// </summary>
		private LookupDictionary<string, ColumnInfo> columnsByPath = new LookupDictionary<string, ColumnInfo>();
	}
}
