namespace rqo220f {
	
	internal   class AtomFeedFormatter : XPS
	{	
		public override void EV(XQh context)
		{
			bool flag = base.L || formatAsEntry;

			if (!flag)
			{
				BeginFeed(context,null);
			}
			EI(context);
		}
		
		public override void Eo(XQh context)
		{
			base.Eo(context);

			XMR operation;
			
			if (XfQ.T("FormatAsEntry", context.cbl))
			{
				formatAsEntry = true;
			}
			if (inputItem == null)
			{
				inputItem = context.O();
			}

			httpMethod = inputItem.O("");

			if (context.cbl.n.e() > 0)
			{
				operation = (XMR) context.cbl.n.J();

				if (operation != null)
				{
					buj = operation.N();
				}
			}
			else
			{
				string opName = inputItem.wA("_opname", false);

				if (opName != null)
				{
					buj = (XQf) context.cbl.w.T(opName);
				}
			}
			if (inputItem != null && inputItem.O("odata:title") != null)
			{
				feedTitle = inputItem.O("odata:title");
				baseUrl = inputItem.O("odata:link");
				if (baseUrl == null)
				{
					baseUrl = "";
				}
				int rscIndex = baseUrl.IndexOf(".rsc");
				if (rscIndex > -1)
				{
					baseUrl = TextHelpers.T(baseUrl,0,rscIndex + 4) + "/";
				}

				string catalog = XMG.Iu(Xtl.Y());

				if (!StringUtil.oC(catalog))
				{
					baseUrl += "@" + catalog + "/";
				}
			}

			if (formatAsEntry && entryAttributes != null)
			{
				entryAttributes.Iu("").Iu(b()).Iu("\"");
				entryAttributes.Iu("").Iu("http://www.w3.org/2005/Atom").Iu("\"");
				entryAttributes.Iu("").Iu(U()).Iu("\"");
				entryAttributes.Iu("").Iu("http://ns.example/ops/v2/").Iu("\"");
				entryAttributes.Iu("").Iu(XmlEscape(baseUrl)).Iu("\"");
			}

			string select = inputItem.wA("odata:select", true);

			if (!XfQ.D(select))
			{
				string[] selectTokens = StringUtil.gb(select,true);

				for (int i=0;i<selectTokens.Length;i++)
				{
					string token = T(selectTokens[i].ToLower());
					if (XfQ.D(token))
					{
						token = selectTokens[i];
					}
					selectMap.J(token.ToLower(),selectTokens[i]);
				}
			}
			
			select = inputItem.wA("odata:expand_select", true);

			if (!XfQ.D(select))
			{
				string[] selectTokens = StringUtil.gb(select,true);

				for (int i=0;i<selectTokens.Length;i++)
				{
					string expand = selectTokens[i].Substring(0,selectTokens[i].IndexOf(':'));

					if (!expandMap.ContainsKey(expand))
					{
						expandMap.J(expand,new Xtw<string>());
					}

					Xtw<string> expands = (Xtw<string>) expandMap.T(expand);
					expands.Add(selectTokens[i]);
				}
			}

			hideProvider = selectMap.b() <= 0 && XPS.T(buj);

			if (buj != null && !hideProvider)
			{
				for (int i=0;i<buj.V.a();i++)
				{
					XfK column = (XfK) buj.V.N(i);

					string uri = column.U;
					string name = column.o;

					if (StringUtil.oC(name))
					{
						name = uri;
					}

					string type = column.M;

					columnMap.J(uri.ToLower(),new AtomFeedFormatter.ColumnInfo(name, type));

					if (column.S)
					{
						keyCols.Add(uri);
					}
				}
			}
			else
			{
				if (inputItem.S("odata:key") > 0)
				{
					int keySize = inputItem.S("odata:key");
					for (int i=1;i <= keySize;i++)
					{
						keyCols.Add(inputItem.G("odata:key",i));
					}
				}
			}

			for (int i = 0; i < keyCols.c(); i++)
			{
				string keyCol = keyCols.X(i);
				if (keyCol != null && keyCol.IndexOf(':') > -1)
				{
					keyCols.S(TextHelpers.f(keyCol,keyCol.IndexOf(':') + 1),i);
				}

			}

			topRows = StringUtil.KS(inputItem.O("odata:top"),-1);

		}
		
		public override void pR(XQh context,Xlj dr)
		{
			bool flag = base.L || formatAsEntry;

			if (!flag)
			{
				BeginFeed(context,dr);
			}

			bool writeRow = true;

			if (topRows == 0)
			{
				writeRow = false;
			}

			if (writeRow)
			{
				qo(context,dr);
			}
		}
		
		protected internal void L(Xlj dr)
		{
			keyPredicate.P(0);
			keyPredicate.Iu("(");

			keyStr = "";

			int keyCount = 0;

			for (int it = 0; it < keyCols.c(); it++)
			{
				if (keyCols.X(it) != null)
				{
					keyCount++;
				}
			}

			if (keyCount > 0)
			{
				for (var it = 0; it < keyCols.c(); it++)
				{
					string colName = keyCols.X(it);
					if (colName != null)
					{
						string col = dr.O(colName);
						if (col == null)
						{
							col = "" + countRowsAffected;
						}
						if (!XfQ.D(keyStr))
						{
							keyStr += ",";
							keyPredicate.Iu(",");
						}
						keyStr += col;
						string type = S(colName.ToLower());
						
						if (keyCount > 1)
						{
							keyPredicate.Iu(colName).Iu("=");
						}
						if (XfQ.D(type) || type.ToLower().Equals("string"))
						{
							keyPredicate.Iu("'" + XfQ.T(col) + "'");	
						}
						else
						{
							keyPredicate.Iu(col);	
						}
					}
				}
			}
			else
			{
				keyStr = "" + countRowsAffected;
				keyPredicate.Iu(keyStr);
			}
			keyPredicate.Iu(")");
		}
		
		protected internal string f(string name)
		{
			string str = H(name,null);
			return str;
		}
		
		protected internal string H(string name,string str)
		{
			if (str == null)
			{
				str = S(name);
			}
			if (str == null || str.ToLower().Equals("string"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.A;
				}
				else
				{
					type = XPS.t;
				}
				return type;
			}

			str = str.ToLower();
			if (base.K >= XPS.buc && str.Equals("date"))
			{
				string type = XPS.o;
				return type;
			}
			if (str.Equals("datetime") || str.Equals("date"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.l;
				}
				else
				{
					type = XPS.V;
				}
				return type;
			}

			if (str.Equals("int") || str.Equals("integer"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.C;
				}
				else
				{
					type = XPS.E;
				}
				return type;
			}

			if (str.Equals("bool") || str.Equals("boolean"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.p;
				}
				else
				{
					type = XPS.h;
				}
				return type;
			}
			if (str.Equals("double"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.u;
				}
				else
				{
					type = XPS.bud;
				}
				return type;
			}
			if (str.Equals("decimal"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.j;
				}
				else
				{
					type = XPS.R;
				}
				return type;
			}

			if (str.Equals("binary") || str.Equals("base64binary") || str.Equals("hexbinary"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.q;
				}
				else
				{
					type = XPS.s;
				}
				return type;
			}

			if (str.Equals("guid"))
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.w;
				} else
				{
					type = XPS.n;
				}
				return type;
			}
			else
			{
				string type;
				if (base.K < XPS.buc)
				{
					type = XPS.A;
				}
				else
				{
					type = XPS.t;
				}
				return type;
			}
		}
		
		protected internal override void Eh(XQh context)
		{
			bool flag = wroteRoot;
			
			if (!flag)
			{
				Y(context);
				wroteRoot = true;
			}
			base.Eh(context);
		}
		
		protected internal void Y(XQh context)
		{
			qt(context,false);
		}
		
		protected internal virtual void qt(XQh context,bool isError)
		{
			Xli response;

			if (Xfw.r(0))
			{
				if (!isError)
				{
					if (StringUtil.KV(httpMethod,"put") || StringUtil.KV(httpMethod,"patch") || StringUtil.KV(httpMethod,"merge"))
					{
						if (context.T("") != null && (base.K == XPS.buc))
						{
							if (bug != null && bug.c() > 0)
							{
								context.T("_response").wu("statuscode","200");
							}
							else
							{
								context.T("_response").wu("statuscode","204");
							}
						}
					}
					else if (StringUtil.KV(httpMethod,"delete"))
					{
						if (context.T("") != null)
						{
							context.T("_response").wu("statuscode","204");
						}
					}
				}
				else
				{
					response = Xtl.Y();
					if (response == null || response.w().X() < 400)
					{
						context.T("_response").wu("statuscode","400");
					}
				}
			}
		}

		protected internal override void qw(XQh context,ScriptException warning)
		{
			try
			{
				bool flag = wroteRoot;
				if (!flag)
				{
					qt(context,true);
					wroteRoot = true;
				}
			}
			catch (System.Exception )
			{
			}
			base.qw(context,warning);

			formatAsEntry = true;
		}
		
		protected internal virtual void qV(XQh context,Xlj dr)
		{
			bug.Iu("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
			bug.Iu("<feed xmlns=\"http://www.w3.org/2005/Atom\" ");

			bug.Iu("xml:base=\"" + XmlEscape(baseUrl) + "\" ");
			bug.Iu("xmlns:m=\"" + U() + "\" ");
			bug.Iu("xmlns:info=\"http://ns.example/ops/v2/\" ");

			bug.Iu("").Iu(b()).Iu("\"");
			bug.Iu(">\n");

			bug.Iu(XPS.x + "<title type=\"text\">");
			bug.Iu(XmlEscape(feedTitle));
			bug.Iu("</title>\n");
			bug.Iu(XPS.x + "<id>" + XmlEscape(baseUrl + feedTitle) + "/</id>\n");

			bug.Iu(XPS.x + "<updated>");
			if (inputItem.wA("atom:updated",true) == null)
			{
				bug.Iu(XfQ.U());
			} else
			{
				bug.Iu(inputItem.wA("atom:updated",true));
			}
			bug.Iu("</updated>\n");

			bool disableInfo = StringUtil.KN(inputItem.wA("odata:atomdisablersbinfo",true),false); 
			if (!disableInfo && buj != null)
			{
				bug.Iu(XPS.x).Iu(buj.M()).Iu("\n");
			}

			bug.Iu(XPS.x + "<link rel=\"self\" title=\"" + XmlEscape(feedTitle) + "\" href=\"" + XmlEscape(feedTitle) + "\" />\n");

			string countNode = "";

			string countString = inputItem.wA("odata:return_count",true);
			
			if (base.K < XPS.buc)
			{
				string odataCount = inputItem.wA("odata:inlinecount",true);
				if (StringUtil.KV(odataCount,"allpages"))
				{
					countNode = "<m:count>" + (countString == null ? "0" : countString) + "</m:count>"; 
				}
			}
			else
			{
				if (StringUtil.Ku(inputItem.wA("odata:count",true),false) || !StringUtil.oC(inputItem.wA("odata:return_count",false)))
				{
					countNode = "<m:count>" + (countString == null ? "0" : countString)  + "</m:count>";
				}
			}

			if (!StringUtil.oC(countNode))
			{
				bug.Iu(XPS.x + countNode);
			}
		}

		protected internal virtual void qo(XQh context,Xlj dr)
		{
			countRowsAffected++;

			if (formatAsEntry)
			{
				if (!wroteFirstEntry)
				{
					bagOfEntries = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>";
					bagOfEntries += BuildEntry(context,dr);
					wroteFirstEntry = true;
				}
				else
				{
					buh = true;
					throw new ScriptException("mirorel:dataservices","Multiple entries found for key-based query.");
				}

			} else
			{
				bug.Iu(BuildEntry(context,dr));
				csOut++;
				if (csOut > 150)
				{
					Eh(context);
					csOut = 0;
				}
			}
		}
		
		protected internal virtual void EI(XQh context)
		{
			if (!formatAsEntry)
			{
				string next = W(context);

				if (next != null)
				{
					bug.Iu("<link rel=\"next\" href=\"").Iu(next.Replace("&","&amp;")).Iu("\" />\n");
				}

				bug.Iu("</feed>\n");
				Eh(context);
			} else
			{
				if (wroteFirstEntry)
				{
					bug.Iu(bagOfEntries);
					Eh(context);
				}
			}
			
		}
		
		protected internal string W(XQh context)
		{
			if (StringUtil.Ku(context.O().wA("prov:usepagingtoken",true),false))
			{
				string skipToken = context.O().wA("prov:skiptoken",true);
				
				if (StringUtil.oC(skipToken))
				{
					return null;
				} else
				{
					return BuildPagingLink("$skiptoken",skipToken);
				}
				
			} else
			{
				int pageSize = StringUtil.KS(context.O().wA("odata:serverpagingsize",true),0);
				if (pageSize > 0)
				{
					
					int skip = StringUtil.KS(context.O().wA("odata:skip",true),0);
					int count = StringUtil.KS(context.O().wA("prov:count",true),0);
					
					if (count >= pageSize)
					{
						return BuildPagingLink("$skip",""+(skip+count));	
					}
				}
			}
			return null;
		}
		
		protected internal AtomFeedFormatter.ColumnInfo N(string name)
		{
			AtomFeedFormatter.ColumnInfo info;

			if (XfQ.D(name) || !columnMap.ContainsKey(name))
			{
				info = new AtomFeedFormatter.ColumnInfo("","");
			} else
			{
				info = (AtomFeedFormatter.ColumnInfo) columnMap.T(name);
			}
			return info;
		}
		
		protected internal string T(string name)
		{
			AtomFeedFormatter.ColumnInfo info;
			if (XfQ.D(name) || !columnMap.ContainsKey(name))
			{
				return "";
			}
			info = (AtomFeedFormatter.ColumnInfo) columnMap.T(name);
			return info.Name;
		}
		
		protected internal string S(string name)
		{
			AtomFeedFormatter.ColumnInfo info;
			if (XfQ.D(name) || !columnMap.ContainsKey(name))
			{
				return "";
			}
			info = (AtomFeedFormatter.ColumnInfo) columnMap.T(name);
			return info.Type;
		}
		
		private void BeginFeed(XQh context,Xlj dr)
		{
			base.L = true;
			
			try {
				qV(context,dr);
			} 
			catch (ScriptException warning)
			{
				qq(context, warning);
			}
		}
		
		private string BuildPagingLink(string name,string value)
		{
			TextBuffer builder = new TextBuffer();
			string link = XfQ.T(baseUrl) + XfQ.T(feedTitle);
			int start = link.IndexOf(name);
			if (start > 0)
			{
				int end = link.IndexOf("&;",start + 1);
				builder.Iu(TextHelpers.T(link,0,start - 1));
				if (end > start)
				{
					builder.Iu(TextHelpers.f(link,end));
				}
			} else
			{
				builder.Iu(link);
			}
			
			if (builder.ToString().IndexOf('?') > -1)
			{
				builder.Iu("&;");
			} else
			{
				builder.Iu("?");
			}

			builder.Iu(name).Iu("=").Iu(value);
			
			string result = builder.ToString();
			return result;
		}
		
		private string BuildEntry(XQh context,Xlj dr)
		{
			entryOut.P(0);
			L(dr);
			
			if (formatAsEntry)
			{
				entryOut.Iu(XPS.x + "<entry");
				entryOut.Iu(entryAttributes.ToString());
				entryOut.Iu(">\n");
			} else
			{
				entryOut.Iu(XPS.x + "<entry>\n");
			}

			entryOut.Iu(XPS.d + "<title>").Iu(StringUtil.EE(keyStr)).Iu("</title>\n");

			entryOut.Iu(XPS.d + "<id>").Iu(XfQ.T(baseUrl) + XfQ.T(feedTitle) + keyPredicate.ToString()).Iu("</id>\n");

			if (bui != null && bui.Length > 0)
			{
				entryOut.Iu(XPS.d + "<category term=\"" + XmlEscape(bui + "." + feedTitle) + "\" scheme=\"").Iu(this.Q()).Iu("\"/>\n");
			}
			
			bool hasKey = false;
			
			for (int ii = 0;ii < keyCols.c() && !hasKey;ii++)
			{
				hasKey = !XfQ.D(keyCols.X(ii)) && !XfQ.D(dr.O(keyCols.X(ii)));
			}
			
			if (hasKey)
			{
				entryOut.Iu(XPS.d + "<link rel=\"edit\" title=\"").Iu(XmlEscape(feedTitle)).Iu("\" href=\"").Iu(XmlEscape(feedTitle)).Iu(keyPredicate.ToString()).Iu("\"/>\n");
			}
			
			Xlj inputs = context.O();
			int anIndex = 1;
			while (anIndex <= dr.S("relationship:name"))
			{
				string an = dr.G("relationship:name",anIndex);
				string anl = StringUtil.oM(an);
				string ao = dr.G("relationship:table",anIndex);
				string ant = dr.G("relationship:type",anIndex);

				entryOut.Iu(XPS.d).Iu("<link rel=\"http://schemas.microsoft.com/ado/2007/08/dataservices/related/").Iu(XmlEscape(an)).Iu("\" type=\"application/atom+xml;type=feed\" ");
				entryOut.Iu("title=\"").Iu(XmlEscape(an)).Iu("\" href=\"").Iu(XmlEscape(feedTitle)).Iu(keyPredicate.ToString()).Iu("/").Iu(XmlEscape(an)).Iu("\">\n");

				Xtw<string> expands = (Xtw<string>) expandMap.T(anl);
				TextBuffer expandout = new TextBuffer();
				TextBuffer innerexpandout = new TextBuffer();
				bool expandEmpty = true;

				expandout.Iu(XPS.bue).Iu("<inline>\n");
				expandout.Iu(XPS.g).Iu("<feed>\n");
				expandout.Iu(XPS.B).Iu("<id>").Iu(XfQ.T(baseUrl) + XfQ.T(feedTitle) + keyPredicate.ToString()).Iu("/" + XmlEscape(an)).Iu("</id>\n");
				expandout.Iu(XPS.B).Iu("<title>").Iu(XmlEscape(an)).Iu("</title>\n");
				expandout.Iu(XPS.B).Iu("<updated>");
				if (inputItem.wA("atom:updated",true) == null)
				{
					expandout.Iu(XfQ.U());
				} else
				{
					expandout.Iu(inputItem.wA("atom:updated",true));
				}
				expandout.Iu("</updated>\n");
				expandout.Iu(XPS.B).Iu("<link rel=\"self\" ");
				expandout.Iu("title=\"").Iu(XmlEscape(an)).Iu("\" href=\"").Iu(XmlEscape(feedTitle)).Iu(keyPredicate.ToString()).Iu("/").Iu(XmlEscape(ao)).Iu("\"/>\n");

				XtS t = inputs.Y(anl+":*");
				if (t.a() > 0)
				{
					int noExpandRows = StringUtil.KS(dr.O(anl+"_count"),0);
					if (StringUtil.oS(ant) == 1)
					{
						noExpandRows = 1;
					}

					for (int xAn = 0; xAn < noExpandRows; xAn++)
					{
						string expandKey = dr.G(anl+"_key",xAn+1);
						string expandID = "";
						if (!StringUtil.oC(expandKey))
						{
							expandID = expandKey;
							if (StringUtil.Kr(dr.G(anl+"_key_type",xAn+1),"string"))
							{
								expandID = "'" + expandID + "'";
							}
							expandID = "(" + expandID + ")";
						}

						innerexpandout.Iu(XPS.B).Iu("<entry>\n");
						innerexpandout.Iu(XPS.B + XPS.x).Iu("<id>").Iu(XfQ.T(baseUrl) + XfQ.T(an) + expandID).Iu("</id>\n");
						innerexpandout.Iu(XPS.B + XPS.x).Iu("<title type=\"text\">").Iu(XmlEscape(expandKey)).Iu("</title>\n");
						innerexpandout.Iu(XPS.B + XPS.x).Iu("<updated>");
						if (inputItem.wA("atom:updated",true) == null)
						{
							innerexpandout.Iu(XfQ.U());
						} else
						{
							innerexpandout.Iu(inputItem.wA("atom:updated",true));
						}
						innerexpandout.Iu("</updated>\n");
						innerexpandout.Iu(XPS.B + XPS.x).Iu("<link rel=\"edit\" title=\"").Iu(XmlEscape(an)).Iu("\" href=\"").Iu(XmlEscape(ao + expandID)).Iu("\"/>\n");
						innerexpandout.Iu(XPS.B + XPS.x + "<link rel=\"http://schemas.microsoft.com/ado/2007/08/dataservices/related/").Iu(XmlEscape(feedTitle)).Iu("\" type=\"application/atom+xml;type=entry\" ");
						innerexpandout.Iu("title=\"").Iu(XmlEscape(feedTitle)).Iu("\" href=\"").Iu(XmlEscape(ao + expandID)).Iu("/").Iu(XmlEscape(feedTitle)).Iu("\"/>\n");

						for (int xAn2 = 1; xAn2 <= dr.S("relationship:name");xAn2++)
						{
							string expR = dr.G("relationship:name",xAn2);
							string expRTable = dr.G("relationship:table",xAn2);

							if (!StringUtil.Kr(expR,anl))
							{
								innerexpandout.Iu(XPS.B + XPS.x + "<link rel=\"http://schemas.microsoft.com/ado/2007/08/dataservices/related/").Iu(XmlEscape(expRTable)).Iu("\" type=\"application/atom+xml;type=entry\" ");
								innerexpandout.Iu("title=\"").Iu(XmlEscape(feedTitle)).Iu("\" href=\"").Iu(XmlEscape(ao + expandID)).Iu("/").Iu(XmlEscape(expRTable)).Iu("\"/>\n");
							}
						}

						if (bui != null && bui.Length > 0)
						{
							innerexpandout.Iu(XPS.B + XPS.x).Iu("<category term=\"" + XmlEscape(bui + "." + an) + "\" scheme=\"").Iu(this.Q()).Iu("\"/>\n");
						}
						innerexpandout.Iu(XPS.B + XPS.x).Iu("<content type=\"application/xml\">\n");
						innerexpandout.Iu(XPS.B + XPS.d).Iu("<m:properties>\n");

						for (int en = 0; en < t.a();en++)
						{
							string expandColumn = t.N(en).ToString();

							if (expands != null && !expands.Contains(expandColumn))
							{
								continue;
							}

							if (expandColumn.StartsWith(anl + ":"))
							{
								string col = inputs.O(expandColumn);
								string val = dr.O(expandColumn+"_"+xAn);

								string cn = TextHelpers.f(expandColumn,anl.Length + 1);
								string ct = inputs.O(anl + "_" + cn + "_type");

								ct = this.H(cn,ct);

								innerexpandout.Iu(XPS.B + XPS.bue).Iu("<d:").Iu(col);
								if (!XfQ.D(ct))
								{
									if ("".Equals(val) && !ct.Equals(base.K < XPS.buc ? XPS.A : XPS.t))
									{
										val = null;
									}
									innerexpandout.Iu(" m:type=\"").Iu(ct).Iu("\"");
									if (val == null)
									{
										innerexpandout.Iu(" m:null=\"true\"");
									} else
									{
										val = H(val,ct,base.K,S());
									}
								}

								if (val == null)
								{
									innerexpandout.Iu("/>\n");
								} else
								{
									if (expandEmpty)
									{
										expandEmpty = false;
									}
									innerexpandout.Iu(">").Iu(XfQ.T(val)).Iu("</d:").Iu(col).Iu(">\n");
								}
							}
						}
						innerexpandout.Iu(XPS.B + XPS.d).Iu("</m:properties>\n");
						innerexpandout.Iu(XPS.B + XPS.x).Iu("</content>\n");
						innerexpandout.Iu(XPS.B).Iu("</entry>\n");
					}
				}
				
				innerexpandout.Iu(XPS.g).Iu("</feed>\n");
				innerexpandout.Iu(XPS.bue).Iu("</inline>\n");
			
				if (expandEmpty)
				{
					if (StringUtil.oS(ant) == 1)
					{
						entryOut.Iu(XPS.bue).Iu("<inline/>\n");
					}
					else 
					{
						entryOut.Iu(expandout).Iu("</feed>\n");
						entryOut.Iu(XPS.bue).Iu("</inline>\n");
					}
				}
				else 
				{
					entryOut.Iu(expandout).Iu(innerexpandout);
				}
				entryOut.Iu(XPS.d).Iu("</link>\n");

				anIndex++;
			}

			entryOut.Iu(XPS.d).Iu("<content type=\"application/xml\">\n");
			entryOut.Iu(XPS.bue).Iu("<m:properties>\n");

			ValueWalker allCols;
			if (hideProvider)
			{
				allCols = dr.Y(null).H();			
			}
			else
			{
				allCols = columnMap.f();
			}
			
			while (allCols.Io())
			{
				string key = (string) allCols.IV();

				if (selectMap.b() > 0)
				{
					string name = T(key).ToLower();
					if (selectMap.ContainsKey("*"))
					{
						WriteProperty(dr,key);
					}
					else if (selectMap.ContainsKey(name))
					{
						WriteProperty(dr,key);
					}
					else
					{
						continue;
					}
				}
				else
				{
					WriteProperty(dr,key);
				}
				entryOut.Iu("\n");
			}
			
			entryOut.Iu(XPS.bue).Iu("</m:properties>\n");
			entryOut.Iu(XPS.d).Iu("</content>\n");
			entryOut.Iu(XPS.x).Iu("</entry>\n");

			string outputString = entryOut.ToString();
			return outputString;
		}

		private static string XmlEscape(string value)
		{
			return value == null ? null : System.Security.SecurityElement.Escape(value);
		}

		private void WriteProperty(Xlj dr,string key)
		{
			string value = dr.O(key);

			if (value == null)
			{
				value = dr.O(T(key));
			}
			

			string type = f(key);
						
			if (!hideProvider)
			{
				key = T(key);
			}

			entryOut.Iu(XPS.g).Iu("<d:").Iu(key);
			if (!XfQ.D(type))
			{
				if ("".Equals(value) && !type.Equals(base.K < XPS.buc ? XPS.A : XPS.t))
				{
					value = null;
				}
				entryOut.Iu(" m:type=\"").Iu(type).Iu("\"");
				if (value == null)
				{
					entryOut.Iu(" m:null=\"true\"");
				}
				else 
				{
					value = H(value,type,base.K,S());
				}
			}
			if (value == null)
			{
				entryOut.Iu("/>");
			} else
			{
				entryOut.Iu(">").Iu(XfQ.T(value)).Iu("</d:").Iu(key).Iu(">");
			}
		}
		
		public static string H(string value, string type, double version, string dpString)
		{
			if (type.Equals(version < XPS.buc ? XPS.l : XPS.V) || type.Equals(XPS.o))
			{
				nt dt = nt.h(value,false,System.Globalization.CultureInfo.InvariantCulture);
				value = dt.lI(type.Equals(XPS.o) ? "yyyy-MM-dd" : dpString);
			}
			else if (type.Equals(version < XPS.buc ? XPS.p : XPS.h))
			{
				value = StringUtil.Ku(value,false) ? "true" : "false";
			}

			string rStr = value;
			return rStr;
		}

		private bool wroteFirstEntry = false;

		protected internal Xlj inputItem = null;
		private string bagOfEntries = "";
		protected internal string baseUrl = "";
		protected internal string feedTitle = "";
		protected internal bool formatAsEntry = false;
		private string httpMethod = null;

		protected internal NameMap selectMap = new NameMap();
		protected internal NameMap expandMap = new NameMap();
		private TextBuffer entryOut = new TextBuffer();
		private TextBuffer entryAttributes = new TextBuffer();
		protected internal TextBuffer keyPredicate = new TextBuffer();
		
		internal string keyStr = "";
		
		protected internal NameMap columnMap = new NameMap();
		private Xtw<string> keyCols = new Xtw<string>();
		
		protected internal int csOut = 0;
		protected internal int countRowsAffected = 0;
		protected internal int topRows = -1;
		protected internal bool wroteRoot = false;
		protected internal bool hideProvider = false;

		public AtomFeedFormatter()
		{
		}
		
		protected internal sealed  class ColumnInfo
		{
			public string Name;
			public string Type;
			public ColumnInfo(string name,string type)
			{
				this.Name = name;
				this.Type = type;
			}
		}
	}
}
