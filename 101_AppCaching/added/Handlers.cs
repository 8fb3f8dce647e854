using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xml = System.Xml;

namespace App.Caching
{
	/// <summary>
	/// The base of the handlers that call a Xero service. The URL is the connection's URL, the service's path, the
	/// Resource (or, for history tables, the History resource) and the ResourceId; "A#B" resources become
	/// A/{ResourceId}/B (a ResourceId "x/y": A/x/B/y). The Accounting and Payroll services speak XML; the Files,
	/// Assets and Projects services speak JSON, which is read as XML under a "json" root (and written from XML). Read
	/// handlers put one row per node of the SubRepeatElement (else the RepeatElement) out through the writer; write handlers send the body built from
	/// xmlRequestPath/xmlRequestPathValue (and the aggregate) and give back the answer as "responseXML".
	/// </summary>
	internal abstract class ServiceHandler : IRequestHandler
	{
		private const int PageSize = 100;
		private readonly bool json;
		private readonly bool history;

		protected ServiceHandler(bool json, bool history)
		{
			this.json = json;
			this.history = history;
		}

		public abstract void ExecuteRequest(IRequestContext context);

		protected void Read(IRequestContext context)
		{
			IRequestMessage request = (IRequestMessage) context.BQ("request");
			RequestRunner runner = (RequestRunner) context.BQ("runner");
			IResultWriter writer = (IResultWriter) context.BQ("writer");
			// After a write, the rows come from the service's answer to it.
			string xml = StringHelper.hv(request.BF("responseXML"), null) ?? Send(context, "GET", null);
			Xml.XmlDocument doc = new Xml.XmlDocument();
			doc.LoadXml(xml);
			string repeat = request.BF("RepeatElement");
			string rowPath = StringHelper.hv(request.BF("SubRepeatElement"), repeat);
			// The Projects and Assets services tell their page count; the others give a full page while more follow.
			Xml.XmlNode pageCount = doc.SelectSingleNode("/json/pagination/pageCount");
			bool fullPage = pageCount != null ? StringHelper.hQ(request.BF("page"), 1) < StringHelper.hQ(pageCount.InnerText, 0)
				: doc.SelectNodes(repeat).Count >= PageSize && StringHelper.yu(request.BF("ResourceId"));
			foreach (Xml.XmlNode node in doc.SelectNodes(rowPath))
			{
				ResponseBuilder row = runner.Bk();
				row.Bu("*");
				row.BX(false);
				for (int i = 0; i < request.BW("xmlResponsePath"); i++)
				{
					Xml.XmlNode value = Find(node, rowPath, request.Qa("xmlResponsePath", i)).FirstOrDefault();
					row.QB(request.Qa("xmlResponseAttrName", i), value == null ? null : value.InnerText);
				}
				for (int i = 0; i < request.BW("xmlArrayResponsePath"); i++)
				{
					row.h().Bu();
					foreach (Xml.XmlNode value in Find(node, rowPath, request.Qa("xmlArrayResponsePath", i)))
					{
						row.h().Add(value.InnerText);
					}
					row.QB(request.Qa("xmlArrayResponseAttrName", i), string.Join(",", row.h()));
				}
				if (History(request) && StringHelper.yu(row.BF(request.BF("XeroKeyAttr"))))
				{
					// A history record does not name the record it tells of: that is the one the URL names.
					row.QB(request.BF("XeroKeyAttr"), request.BF("ResourceId"));
				}
				if (fullPage)
				{
					row.QB("nextPage", NextPage(request));
				}
				writer.FinishResponse(row);
			}
		}

		protected void Write(IRequestContext context)
		{
			IRequestMessage request = (IRequestMessage) context.BQ("request");
			XmlNode body = new XmlNode();
			for (int i = 0; i < request.BW("xmlRequestPath"); i++)
			{
				// A path cleared to "" is left out of the body.
				if (!StringHelper.yu(request.Qa("xmlRequestPath", i)))
				{
					body.N(request.Qa("xmlRequestPath", i), request.Qa("xmlRequestPathValue", i));
				}
			}
			if (!StringHelper.yu(request.BF("xmlRequestAggregateValue")))
			{
				body.Inner(request.BF("xmlRequestAggregatePath"), request.BF("xmlRequestAggregateValue"));
			}
			bool insert = StringHelper.hs(request.BF("Operation"), "INSERT");
			// Xero creates with PUT and updates with POST; the JSON services create with POST and update with PUT.
			string method = history || insert != json ? "PUT" : "POST";
			IRequestMessage answer = ((RequestRunner) context.BQ("runner")).BW();
			answer.QB("responseXML", Send(context, method, body.ToString()));
			((RequestContext) context).Put("response", answer);
		}

		protected void Delete(IRequestContext context)
		{
			Send(context, "DELETE", null);
			RequestRunner runner = (RequestRunner) context.BQ("runner");
			runner.Bk().Bu("*");
			((IResultWriter) context.BQ("writer")).FinishResponse(runner.Bk());
		}

		/// <summary>The nodes at path (an absolute path) for the row at node, read from the nearest enclosing node.</summary>
		private static IEnumerable<Xml.XmlNode> Find(Xml.XmlNode node, string nodePath, string path)
		{
			while (!path.StartsWith(nodePath + "/"))
			{
				node = node.ParentNode;
				nodePath = nodePath.Substring(0, nodePath.LastIndexOf('/'));
			}
			return node.SelectNodes(path.Substring(nodePath.Length + 1)).Cast<Xml.XmlNode>();
		}

		private static string NextPage(IRequestMessage request)
		{
			// Journals page by offset, the other resources by page number.
			if (StringHelper.hs(request.BF("Resource"), "Journals"))
			{
				return StringHelper.yK(StringHelper.hQ(request.BF("offset"), 0) + PageSize);
			}
			return StringHelper.yK(StringHelper.hQ(request.BF("page"), 1) + 1);
		}

		/// <summary>Calls the service; the answer comes back as XML text.</summary>
		private string Send(IRequestContext context, string method, string body)
		{
			XeroConnection connection = (XeroConnection) context.BQ("connection");
			RequestRunner runner = (RequestRunner) context.BQ("runner");
			IRequestMessage request = (IRequestMessage) context.BQ("request");
			HttpWebRequest web = (HttpWebRequest) WebRequest.Create(connection.Url.TrimEnd('/') + "/" + ServicePath(runner.Service) + "/" + ResourcePath(request) + Query(request));
			web.Method = method;
			web.Accept = json ? "application/json" : "application/xml";
			if (runner.Timeout > 0)
			{
				web.Timeout = runner.Timeout * 1000;
			}
			string token = connection.GetConnectionProperty("OAuthAccessToken");
			if (!StringHelper.yu(token))
			{
				web.Headers["Authorization"] = "Bearer " + token;
			}
			if (!StringHelper.yu(request.BF("TenantId")))
			{
				web.Headers["xero-tenant-id"] = request.BF("TenantId");
			}
			if (!StringHelper.yu(request.BF("modifiedafter")))
			{
				web.IfModifiedSince = DateTime.Parse(request.BF("modifiedafter"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (body != null)
			{
				if (json)
				{
					Xml.XmlDocument doc = new Xml.XmlDocument();
					doc.LoadXml(body);
					body = JsonConvert.SerializeXmlNode(doc.DocumentElement, Formatting.None, true);
					// Numbers and booleans go out as such, by the type of the column whose path the value's path ends with.
					JToken tree = JToken.Parse(body);
					EvdeFen.Sql.ColumnInfo[] columns = connection.GetView(((EvdeFen.Sql.SqlParser) context.BQ("query")).GetStatement().GetTable().GetName()).Columns;
					foreach (JValue leaf in tree.SelectTokens("..*").OfType<JValue>().ToList())
					{
						string path = "." + System.Text.RegularExpressions.Regex.Replace(leaf.Path, @"\[\d+\]", "");
						EvdeFen.Sql.ColumnInfo column = columns.FirstOrDefault(c => path.EndsWith("." + StringHelper.hv(c.GetExtraInfo("other:xPath"), c.GetColumnName()).Trim('/').Replace('/', '.')));
						object typed = column == null || leaf.Type != JTokenType.String ? null : EvdeFen.Sql.RowFilter.Typed((string) leaf, column.GetDataType());
						leaf.Value = typed is bool || (typed != null && !(typed is string) && !(typed is DateTime) && !(typed is DateTimeOffset)) ? typed : leaf.Value;
					}
					body = tree.ToString(Formatting.None);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				web.ContentType = json ? "application/json" : "application/xml";
				using (Stream stream = web.GetRequestStream())
				{
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			string text;
			try
			{
				using (WebResponse response = web.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					text = reader.ReadToEnd();
				}
			}
			catch (WebException ex) when (ex.Response is HttpWebResponse)
			{
				HttpWebResponse response = (HttpWebResponse) ex.Response;
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					throw new XeroException("Xero", "The service answered " + (int) response.StatusCode + " " + response.StatusDescription + ": " + reader.ReadToEnd(), ex);
				}
			}
			if (!json)
			{
				return StringHelper.hv(text, "<Response/>");
			}
			return StringHelper.yu(text) ? "<json/>" : JsonConvert.DeserializeXmlNode(text, "json").OuterXml;
		}

		private static string ServicePath(RequestBase.Oy service)
		{
			switch (service)
			{
				case RequestBase.Oy.Payroll: return "payroll.xro/1.0";
				case RequestBase.Oy.Files: return "files.xro/1.0";
				case RequestBase.Oy.Assets: return "assets.xro/1.0";
				case RequestBase.Oy.Projects: return "projects.xro/2.0";
				default: return "api.xro/2.0";
			}
		}

		/// <summary>Whether the request is on a record's history: a history handler's, or an Accounting resource "History" + the History property (HistoryContacts).</summary>
		private bool History(IRequestMessage request)
		{
			return history || (!json && !StringHelper.yu(request.BF("History")) && StringHelper.hs(request.BF("Resource"), "History" + request.BF("History")));
		}

		private string ResourcePath(IRequestMessage request)
		{
			bool history = History(request);
			string resource = history ? request.BF("History") : request.BF("Resource");
			// The Projects service's tasks and time entries are read under their project: projects/{id}/tasks/{taskId}.
			resource = json && (resource == "tasks" || resource == "time") ? "projects#" + resource : resource;
			string id = string.Join("/", (request.BF("ResourceId") ?? "").Trim('/').Split('/').Select(Uri.EscapeDataString));
			int hash = resource.IndexOf('#'), slash = (id + "/").IndexOf('/');
			string path = hash >= 0 ? resource.Substring(0, hash) + "/" + id.Substring(0, slash) + "/" + resource.Substring(hash + 1) + id.Substring(slash)
				: StringHelper.yu(id) ? resource : resource + "/" + id;
			if (history)
			{
				path += "/History";
			}
			if (!StringHelper.yu(request.BF("DeleteContactId")))
			{
				path += "/" + Uri.EscapeDataString(request.BF("DeleteContactId"));
			}
			return path;
		}

		private static string Query(IRequestMessage request)
		{
			List<string> query = new List<string>();
			foreach (string[] pair in new[] { new[] { "where", "where" }, new[] { "page", "page" }, new[] { "offset", "offset" }, new[] { "AssetStatusValue", "status" } })
			{
				if (!StringHelper.yu(request.BF(pair[0])))
				{
					query.Add(pair[1] + "=" + Uri.EscapeDataString(request.BF(pair[0])));
				}
			}
			return query.Count == 0 ? "" : "?" + string.Join("&", query);
		}
	}

	internal class XmlReadHandler : ServiceHandler
	{
		public XmlReadHandler() : base(false, false) { }

		public override void ExecuteRequest(IRequestContext context) { Read(context); }
	}

	internal class HistoryReadHandler : ServiceHandler
	{
		public HistoryReadHandler() : base(false, true) { }

		public override void ExecuteRequest(IRequestContext context) { Read(context); }
	}

	internal class ReadHandler : ServiceHandler
	{
		public ReadHandler() : base(true, false) { }

		public override void ExecuteRequest(IRequestContext context) { Read(context); }
	}

	internal class XmlWriteHandler : ServiceHandler
	{
		public XmlWriteHandler() : base(false, false) { }

		public override void ExecuteRequest(IRequestContext context) { Write(context); }
	}

	internal class HistoryWriteHandler : ServiceHandler
	{
		public HistoryWriteHandler() : base(false, true) { }

		public override void ExecuteRequest(IRequestContext context) { Write(context); }
	}

	internal class WriteHandler : ServiceHandler
	{
		public WriteHandler() : base(true, false) { }

		public override void ExecuteRequest(IRequestContext context) { Write(context); }
	}

	internal class XmlDeleteHandler : ServiceHandler
	{
		public XmlDeleteHandler() : base(false, false) { }

		public override void ExecuteRequest(IRequestContext context) { Delete(context); }
	}

	internal class DeleteHandler : ServiceHandler
	{
		public DeleteHandler() : base(true, false) { }

		public override void ExecuteRequest(IRequestContext context) { Delete(context); }
	}
}
