using System;
using System.Runtime;

using rto220d;
using rto220i;
using rtu220d;
using rtu220i;
using rtx220i;
using rym220i;
using rzU220i;
using rzU220n;
using rzH220d;
using rzV220i;
using rzV220n;
using rzU220o;
using rzV220o;
using rzA220o;
using rzK220o;
using r_I220I;
using rAh220o;
using rAk220i;
using rzl220q;
using rAn220q;
using rzj220r;
using sli220i;
using sre220d;
using sre220n;
using r_8220I;
namespace rqo220f
{
	using System.Data.CData.QuickBooks;
	internal class JsonFeedFormatter : AtomFeedFormatter
	{
	  public JsonFeedFormatter()
	  {
	  }
	  private int rowCount = 0;
	  private string entityTypeName = null;
	  private string entityUri = null;
	  private bool hadError = false;

	  public static string w = "__metadata";
	  public static string s = "uri";
	  public static string x = "type";

	  public override void Eo(XQh context)
	  {
		base.Eo(context);
		entityTypeName = bui + "." + y;
		entityUri = bul + bum;
	  }

	  protected internal override bool hw()
	  {
		bool result = true;
		return result;
	  }

	  protected internal override void qw(XQh context, ScriptException error)
	  {
		base.qw(context, error);
		hadError = true;
	  }

	  protected internal override void qV(XQh context, Xlj item)
	  {
		  string callback = GetCallbackName();
		  if (!(XfQ.D(callback)))
		  {
			  bug.Iu(callback).Iu("(");
		  }
		  if(this.K >= XPS.m)
		  {
			if(this.K >= XPS.buc)
			{
			  bug.Iu("{\"@odata.context\":\"");
			}
			else
			{
			  bug.Iu("{\"odata.metadata\":\"");
		    };
			bug.Iu(bul).Iu("$metadata#").Iu(StringUtil.oQ(bum)).Iu("\",");

			string countText = "";
			string returnCount = A.wA("odata:return_count", true);
			if (this.K < XPS.buc)
			{
			  string inlineCount = A.wA("odata:inlinecount", true);
			  if (StringUtil.KV(inlineCount, "allpages"))
			  {
				countText = "\"odata.count\":" + (null == returnCount? "0": returnCount) + ",";
			  }
			}
			else
			{
			  if (StringUtil.Ku(A.wA("odata:count", true), false) || !StringUtil.oC(A.wA("odata:return_count", false)))
			  {
				countText = "\"@odata.count\":" + (null == returnCount? "0": returnCount) + ",";
			  };
			};
			if (!(StringUtil.oC(countText)))
			{
			  bug.Iu(countText);
			}
			bug.Iu("\"value\":[");
		}
		else
		{
			if(this.K == XPS.I)
			{
			  bug.Iu("{\r\n");
			  bug.Iu("\"d\" : ");
			}
			else
			{
			  bug.Iu("{\r\n");
			  bug.Iu("\"d\" : {\r\n");
			  bug.Iu("\"results\": ");
			};
			bug.Iu("[");
		};
	  }

	  protected internal override void qo(XQh context, Xlj row)
	  {
		o++;
		L(row);
		if (bun)
		{
		  string callback = GetCallbackName();
		  if (!(XfQ.D(callback)))
		  {
			bug.Iu(callback).Iu("(");
		  }
		}
		if (rowCount > 0)
		{
		  bug.Iu(", ");
		}
		bug.Iu("{");
		if (bun)
		{
		  if (this.K >= XPS.m)
		  {
			if(this.K >= XPS.buc)
			{
			  bug.Iu("\"@odata.context\":\"").Iu(bul).Iu("$metadata#").Iu(StringUtil.oQ(bum)).Iu("/$entity\"");
			}
			else
			{
			  bug.Iu("\"odata.metadata\":\"").Iu(bul).Iu("$metadata#").Iu(StringUtil.oQ(bum)).Iu("/@Element\"");
			};
			Y();
		}
		else
		{
		  bug.Iu("");
		};
	  };
	  if (this.K < XPS.m)
	  {
		WriteMetadata(entityUri, entityTypeName, "");
	  };

	  Xlj input = context.O();
	  for (int relationIndex = 1; relationIndex <= row.S("relationship:name"); relationIndex++)
	  {
		string relationName = row.G("relationship:name", relationIndex);
		string relationKey = StringUtil.oM(relationName);
		string relationTable = row.G("relationship:table", relationIndex);
		string relationType = row.G("relationship:type", relationIndex);
		XtS relationAttributes = input.Y(relationKey + ":*");
		if (relationAttributes.a() <= 0)
		{
		  continue;
		}
		Xtw<string> selectedColumns = (Xtw<string>) (bup.T(relationKey));
		int relatedCount = StringUtil.KS(row.O(relationKey + "_count"), 0);
		if (StringUtil.oS(relationType) == 1)
		{
		  relatedCount = 1;
		}
		if (this.K < XPS.m)
		{
		  Y();
		}
		bug.Iu("\"").Iu(relationName).Iu("\": ");

		bool allEmpty = true;
		TextBuffer relatedJson = new TextBuffer();
		string[] columnNames = new string[relationAttributes.a()];
		string[] columnLabels = new string[relationAttributes.a()];
		string[] columnTypes = new string[relationAttributes.a()];

		for (int column = 0; column < relationAttributes.a(); column++)
		{
		  string attribute = relationAttributes.N(column).ToString();
		  if (selectedColumns != null && !selectedColumns.Contains(attribute))
		  {
			continue;
		  }
		  if (attribute.StartsWith(relationKey + ":"))
		  {
			columnNames[column] = attribute;
			columnLabels[column] = input.wA(attribute, true);
			columnTypes[column] = input.O(relationKey + "_" + TextHelpers.f(attribute, relationKey.Length + 1) + "_type");
		  }
		}
		for (int relatedIndex = 0; relatedIndex < relatedCount; relatedIndex++)
		{
			relatedJson.Iu("{");
			if(this.K < XPS.m)
			{
			  string key = row.G(relationKey + "_key", relatedIndex + 1);
			  if (!(StringUtil.oC(key)))
			  {
				if (StringUtil.Kr(row.G(relationKey + "_key_type", relatedIndex + 1), "string"))
				{
				  key = "'" + key + "'";
				}
				key = "(" + key + ")";
			  }
			  AppendMetadata(bul + relationTable, bui + "." + relationTable, key, relatedJson);
			  X(relatedJson);
			}
		  bool needsSeparator = false;
		  for (int column = 0; column < relationAttributes.a(); column++)
		  {
			if (null == columnNames[column])
			{
			  continue;
			}
			string value = row.O(columnNames[column] + "_" + relatedIndex);
			if (allEmpty && ! (StringUtil.oC(value)))
			{
			  allEmpty = false;
			}
			if (needsSeparator)
			{
			  X(relatedJson);
			}
			c(columnLabels[column], columnTypes[column], value, relatedJson);
			needsSeparator = true;
		  }
		  relatedJson.Iu("}");
		  if(relatedIndex < relatedCount - 1)
		  {
			X(relatedJson);
		  };
		};
		if(allEmpty)
		{
		  if(StringUtil.oS(relationType) == 0)
		  {
			bug.Iu("[]");
		  }
		  else
		  {
			bug.Iu("null");
		  }
		}
		else
		{
		  if(StringUtil.oS(relationType) == 0)
		  {
			bug.Iu("[").Iu(relatedJson).Iu("]");
		  }
		  else
		  {
			bug.Iu(relatedJson);
		  }
		};
		if(this.K > XPS.bub)
		{
		  Y();
		};
	  };
	  
	  bool wroteField = false;
	  ValueWalker attributeEnumerator;
	  if(bus)
	  {
		attributeEnumerator = row.wC(null, false).H();
	  }
	  else
	  {
		attributeEnumerator = I.f();
	  };
	  while(attributeEnumerator.Io())
	  {
		string attributeName = (string)attributeEnumerator.IV();
		AtomFeedFormatter.ColumnInfo columnInfo = N(attributeName);
		string attribute = StringUtil.oM(columnInfo.Name);
		if (g.b() > 0 && !g.ContainsKey("*") && !g.ContainsKey(attribute))
		{
		  continue;
		}
		XtS values = row.wl(attributeName, true);
		if(null == values)
		{
			values = row.wl(attribute, true);
		};
		if(this.K < XPS.m || wroteField)
		{
		  Y();
		};
		string columnType = columnInfo.Type;
		if(!(bus))
		{
		  attributeName = columnInfo.Name;
		};
		a(attributeName, columnType, values == null? null : (string) values.W(0));
		wroteField = true;
	  };
	  if(!(wroteField))
	  {
		this.TrimTrailingSeparator(bug);
	  };
	  if(bun)
	  {
		if(this.K <= XPS.bub)
	  {
		bug.Iu("}");
	  };
	  }
	  bug.Iu("}");
	  a++;
	  if ( a > 150)
	  {
		  Eh(context);
		  a = 0;
	  }
	  rowCount++;

	}

	protected internal override void EI(XQh context)
	{
		if(hadError)
		{
			return;
		}
		if(!(bun))
		{
		  if(this.K >= XPS.m)
		  {
			string nextLink = W(context);
			if(XfQ.D(nextLink))
			{
			  bug.Iu("]}");
			}
			else
			{
			  bug.Iu("],\r\n");
			  if(this.K >= XPS.buc)
			  {
				bug.Iu("\"@odata.nextLink\":\"");
			  }
			  else
			  {
				bug.Iu("\"odata.nextLink\":\"");
			  }
			  bug.Iu(nextLink).Iu("\"\r\n}");
			};
		}
		else
		{
			bug.Iu("\r\n]");
			if(this.K == XPS.I)
			{
			  bug.Iu("}");
			}
			else
			{
			  string nextLink = context.O().O("odata:nexturl");
			  if (XfQ.D(nextLink))
			  {
				nextLink = W(context);
			  }
			  if (!XfQ.D(nextLink))
			  {
				  bug.Iu(",\r\n\"__next\": \"").Iu(nextLink).Iu("\"");
			  }
			  string count = A.wA("odata:count", true);
			  if (XfQ.D(count))
			  {
				count = A.wA("odata:return_count", true);
			  }
			  if (!XfQ.D(count))
			  {
				  bug.Iu(",\r\n\"__count\": \"").Iu(count).Iu("\"");
			  }
			  bug.Iu("\r\n}\r\n");
			  bug.Iu("}");
			};
		};
		}
		string callback = GetCallbackName();
		if(!(XfQ.D(callback)))
		{
		  bug.Iu(");");
		};
		Eh(context);
	}

	private void WriteMetadata(string uri, string type, string key)
	{
	  AppendMetadata(uri, type, key, bug);
	}

	private void AppendMetadata(string uri, string type, string key, TextBuffer target)
	{
	  target.Iu("\r\n\"").Iu(w).Iu("\": {\r\n");
	  if(uri != null)
	  {
		if(StringUtil.oC(key))
		{
		  key = j.ToString();
		};
		target.Iu("\"").Iu(s).Iu("\": \"").Iu(uri).Iu(key).Iu("\"");
	  };
	  if(type != null)
	  {
		if(uri != null)
		{
		  X(target);
		};
		target.Iu("\"").Iu(x).Iu("\": \"").Iu(type).Iu("\"\r\n");
	  };
	  target.Iu("}");
	}

	private void TrimTrailingSeparator(TextBuffer text)
	{
		if (StringUtil.KV(", ", TextHelpers.X(text, text.c() - ", ".Length)))
		{
			text.P(text.c() - ", ".Length, text.c());
		}
	}

	private string GetCallbackName()
	{
		string callback = A.wA("odata:callback", true);
		if (XfQ.D(callback))
		{
			return callback;
		}
		foreach (char ch in callback)
		{
			if (!(char.IsLetterOrDigit(ch) || ch == '_' || ch == '$' || ch == '.'))
			{
				return null;
			}
		}
		return callback;
	}

	}
	}
