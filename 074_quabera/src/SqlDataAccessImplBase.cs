/*
 * Static helpers around data access. CreateDataAccess assembles the wrapper chain. QueryProperties
 * runs a SELECT and returns each row as a property set of strings. ListColumns turns table script
 * entries into column definitions, and SetColumnProperties writes a definition's attributes into
 * an OperationContext. Failures in QueryProperties and ListColumns reach callers wrapped in SV.
 */
using System;
using System.Collections;
using EvdeFen.Sql;

namespace quabera {
	internal class SqlDataAccessImplBase {
		public static void CopyProperties(QFu a, QFu b) {
			// Calls b.Mq(null) and b.Md before copying values. Each key's values are copied at the
			// same index positions as in a.
			b.Mq(null);
			b.Md(a.Md());
			string n;
			int c;
			string[] keys = a.MO();
			for(int k = 0; k < keys.Length; k++) {
				n = keys[k];
				for(c = 0; c < a.MF(n); c++) {
					b.xM(n, a.VE(n, c), c);
				}
			}
		}

		public static IDataAccess CreateDataAccess(IDataConnection a, DataAccessOptions b, IDataAccess c) {
			// Wrappers are stacked inner to outer: OperationDataAccess, ResourceMapperDataAccess, EnhancedQueryDataAccess only for EnhancedQuery, EvaluationDataAccess, OAuthDataAccess
			// only when OAuth is configured, then c's type and finally TracingDataAccess when TracingDataAccess.W is set.
			bool auth = (!CT.jF(ProviderRegistrations.dcx.GetConfigAsString(DbOptions.UseOAuth)));
			bool f = (b == DataAccessOptions.EnhancedQuery);
			IDataAccess impl = new OperationDataAccess(a, null);
			IDataAccess proxy = new ResourceMapperDataAccess(a, impl);
			IDataAccess fd = (f) ? new EnhancedQueryDataAccess(a, proxy) : proxy;
			IDataAccess gld = new EvaluationDataAccess(a, fd);
			IDataAccess atc = (auth) ? new OAuthDataAccess(a, gld) : gld;
			
			IDataAccess dc = atc;
			if (c != null) {
				Type d = c.GetType();
				// Only c's type is used, not the instance. That type needs a constructor accepting
				// (IDataConnection, IDataAccess), or Activator.CreateInstance throws.
				dc = (IDataAccess)Activator.CreateInstance(d, new object[]{a, atc});
			}

			if (TracingDataAccess.W) {
				return new TracingDataAccess(a, dc);
			} else {
				return dc;
			}
		}

		/// <summary>
		/// SELECT文のMetadata取得用処理
		/// </summary>
		public static QFu[] QueryProperties(string a, ContactsConnection b) {
			IResultSet r;
			try {
                // Runs through the connection's Nd() data access with an empty parameter
                // collection.
                r = b.Nd().ExecuteQuery(new DataStatement(b, new SQLQuery(SqlParser.Parse(a), 1)), new QueryParameterCollection(), 0);
				try {
					xdd<QFu> o = new xdd<QFu>();
					while(r.Next()) {
						QFu properties = PropertySetFactory.H();
						ColumnInfo[] columns = r.GetMetadata();
						for(int i = 0; i < columns.Length; i++) {
							ColumnInfo c = columns[i];
							object value = r.GetValue(i);
							// Null values become empty strings. Other values use invariant
							// culture, so numbers and dates do not depend on the current locale.
							properties.Vh(c.GetColumnName(), (value == null) ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
						}

						o.Add(properties);
					}
					// Close runs in finally even after the return. Any exception, including one
					// from Close, is wrapped in SV.
					return o.Q();
				} finally {
					r.Close();
				}
			} catch(Exception e) {
				throw new SV(e);
			}
		}

		public static void ListColumns(string a, string b, xdd<ColumnDefinition> c, ContactsConnection d) {
			// Passing false makes the private overload add built ColumnDefinition objects rather
			// than builders.
			ListColumns(a, b, c, d, false);
		}

		public static void SetColumnProperties(xdd<ColumnDefinition> a, OperationContext b) {
			ListEnumerator<ColumnDefinition> i = a.m();
			try {
				while(i.MoveNext()) {
					ColumnDefinition c = i.Current;
					SetColumnProperties(c, b);
				}
			} finally {
				((IDisposable)i).Dispose();
			}
		}

		public static void SetColumnProperties(ColumnDefinition a, OperationContext b) {
            ContactsConnection conn = (ContactsConnection)b.ME("connection");
			b.ri("TableName", a.D());
			// Catalog and schema fall back through CT.OH to the connection's own names.
			b.ri("BaseCatalogName", CT.OH(a.B(), conn.GetCatalogName()));
			b.ri("BaseSchemaName", CT.OH(a.T(), conn.GetSchemaName()));
			b.ri("IsKey", "" + a.X());
			b.ri("IsReadOnly", "" + a.I());
			b.ri("IsRequired", "" + a.v());
			b.ri("IsHidden", "" + a.P());
			b.ri("ColumnName", a.G());
			b.ri("DataTypeName", a.w());
			b.ri("IsPseudoColumn", "" + a.j());
			b.ri("other:internalname", a.u());
			b.ri("other:filterable", "" + a.n());
			b.ri("other:filtername", a.IX());
			b.ri("other:aggregate", a.II());
			b.ri("Description", a.Iv());
			b.ri("Values", a.Ir());
			b.ri("default", a.Ij());
			b.ri("References", a.IM());
			b.ri("NumericPrecision", a.Ih());
			b.ri("NumericScale", a.IP());
			
			// -1 means no size. ListColumns uses it as the default when info:columnsize is
			// missing, so no ColumnSize is written then.
			if(a.IY() > -1) {
				b.ri("ColumnSize", "" + a.IY());
			}
			// Extra attributes from a.Ia() are written after the fixed ones, each under its own
			// key.
			KeyIterator enu = a.Ia().H();
			while(enu.gE()) {
				string key = (string)enu.ga();
				b.ri(key, (string)a.Ia().T(key));
			}
			
			// MY is called once, after every property has been written.
			b.MY();
		}

		/// <summary>
		/// テーブル情報の取得
		/// </summary>
		private static void ListColumns(string a, string b, IList c, ContactsConnection d, bool e) {
			// A null or empty b adds nothing and raises no error.
			if(!CT.jF(b)) {
				try {
					TableScriptReader o = new TableScriptReader(d, null);
					xdd<QFu> dataList = o.G(o.C(b));

					ListEnumerator<QFu> enumerator = dataList.m();
					try {
						while (enumerator.MoveNext()) {
							QFu l = enumerator.Current;
							string p = l.Mp("info:type");
							// Only metadata entries of type data or input become columns; any
							// failure is raised to the caller.
							if(p != null && (QKV.o(p, "data") || QKV.o(p, "input"))) {
	                            // Missing flags default to false, the data type to "string" and
	                            // the column size to -1.
	                            ColumnDefinition.ColumnBuilder r = new ColumnDefinition.ColumnBuilder()
									.j(l.Mp("info:name"))
									.H(a)
									.R(d.GetSchemaName())
									.D(d.GetCatalogName())
									.v(CT.Oa(l.Mp("info:iskey"), false))
									.f(CT.OH(l.Mp("info:datatype"), "string"))
									.Q(CT.OH(l.Mp("info:description"), ""))
									.u(CT.Oa(l.Mp("info:filterable"), false))
									.I(CT.OH(l.Mp("other:internalname"), ""))
									.T(CT.OH(l.Mp("other:filtername"), ""))
									.X(CT.OH(l.Mp("other:aggregate"), ""))
									.vy(CT.Om(l.Mp("info:columnsize"), -1))
									.S(CT.Oa(l.Mp("info:isreadonly"), false))
									.k(CT.Oa(l.Mp("info:required"), false))
									.vp(CT.OH(l.Mp("info:references"), ""))
									.vW(CT.OH(l.Mp("info:values"), ""))
									.vv(CT.OH(l.Mp("info:default"), ""))
									.y(CT.Og(l.Mp("info:type"), "input"))
									.vS(CT.OH(l.Mp("info:precision"), ""))
									.vk(CT.OH(l.Mp("info:scale"), ""))
									;
								TextBuilder values = new TextBuilder();
								int i = 0;
								// Joins every info:value entry with commas, then drops the
								// trailing comma. Example: "A","B" gives "A,B,", then "A,B". The
								// result replaces the info:values text.
								int t = l.MF("info:value");
								while(i < t) {
									values.ga(l.VE("info:value", i)).ga(",");
									i++;
								}
								if(values.v() > 0) {
	                                r.vW(QKV.m(values, 0, values.v() - 1));
								}
								// Every other:* key is also passed through r.w, including keys
								// already mapped above.
								string[] otherKeys = l.MK("other:*");
								int z;
								for(z = 0; z < otherKeys.Length; z++) {
	                                string key = otherKeys[z];
									r.w(key, l.Mp(key));
								}

								// c is an untyped IList, so the caller's list type decides whether
								// builders or definitions are expected.
								if (e) {
									c.Add(r);
								} else {
									c.Add(r.D());
								}
							}
						}
					} finally {
						((IDisposable)enumerator).Dispose();
					}

				} catch (Exception ex) {
					throw new SV(ex);
				}
			}
		}
	}
}
