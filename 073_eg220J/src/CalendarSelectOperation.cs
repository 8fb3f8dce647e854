/*
 * Runs a SELECT on a calendar table and streams the rows out. Fu prepares the base state, adds
 * CalendarId, the resume point from rows@next, singleEvents, the limit, the URL and the repeat
 * xpath, and sorts the columns into comma-joined, aggregate, aliased and date groups. It then runs
 * a CalendarRequestRunner with itself as row handler, or ColorsRowHandler for the colors table,
 * and keeps requesting while a page yields no rows but carries a token. Fp edits each row before
 * it goes out and builds the column index map on the first row.
 */
using System;
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class CalendarSelectOperation : CalendarOperationBase, ICalendarOperation, IRowHandler
	{
		private CalendarRequestRunner request;

		/// <summary>
		/// Each column takes its value from the statement criteria and, when that is empty, from
		/// input. Columns flagged other:mirrorvalue that have a value get new indexes starting at
		/// columnIndexes.U(), one per column, with the value saved under that index in
		/// mirrorValues.
		/// </summary>
		private static void MapMirrorColumns(LXp columnIndexes, LWL input, GV columns, SqlStatement statement, LXp mirrorValues)
		{
			int index = columnIndexes.U();
			ColumnInfo[] infos = columns.P();
			for (int i = 0; i < infos.Length; i++)
			{
				ColumnInfo column = infos[i];
				string columnName = column.GetColumnName();
				string value = CM.ID(statement.GetCriteria(), columnName);
				if (IC.Ui(value))
				{
					value = input.KJ(columnName);
				}
				if (IC.Z(column.GetExtraInfo("other:mirrorvalue"), false) && !IC.Ui(value))
				{
					columnIndexes.x(columnName.ToLower(), index);
					mirrorValues.x(index, value);
					index++;
				}
			}
		}

		public string FV()
		{
			string a = "";
			return a;
		}

		public void Fu(OperationContext context)
		{
			CalendarConnection connection = (CalendarConnection)context.Ky("connection");
			this.N(context, StatementType.SELECT);
			string calendarId = this.F.GetExtraInfo("calendarid");
			if (calendarId != null)
			{
				this.v.gd("CalendarId", this.F.GetExtraInfo("calendarid"));
			}
			string nextRows = context.KF("rows@next");
			// The value is the count|token pair from CalendarRequestRunner.q: "50|abc" sets
			// resultsSoFar to 50 and sends pageToken=abc.
			if (!IC.Ui(nextRows))
			{
				string[] parts = IC.dU(nextRows, "|");
				this.v.gd("resultsSoFar", parts[0]);
				this.X.N(new RequestParameter("pageToken", parts[1]));
			}
			string tableName = this.F.GetTableName();
			string absoluteUri = this.X.t();
			bool isEventsTable = IC.b(this.F.GetExtraInfo("other:isEventsTable"), false);
			// singleEvents is added only when the SingleEvents property is set, the table is
			// EventInstances or flagged as an events table, and the URI has no singleEvents yet;
			// "?" or "&" is chosen by the IC.U check on the URI.
			if (!(IC.Ui(connection.GetConnectionProperty("SingleEvents")) || (!IC.dt(tableName, "EventInstances") && !isEventsTable)))
			{
				if (!(absoluteUri.Contains("singleEvents") || IC.Ui(connection.GetConnectionProperty("SingleEvents"))))
				{
					absoluteUri = absoluteUri + (IC.U(absoluteUri, "?", true) ? "&" : "?") + "singleEvents=" + connection.GetConnectionProperty("SingleEvents").ToLower();
				}
			}
			// The limit goes to the request only where nothing is applied to the rows that come back.
			this.v.gd("limit", this.X.Get_CriteriaNotSupported().gX() > 0 || this.cfl.GetSelect().GetOffset() > 0 || this.cfl.GetSelect().GetOrderBy().Count > 0 ? "-1" : this.cfl.GetSelect().GetLimit().ToString());
			this.v.gd("url", "https://www.googleapis.com/calendar/v3" + absoluteUri);
			this.v.gd("requestType", "GET");
			this.v.gd("tableName", tableName);
			string repeatXPath = context.KF("repeatElementXPath");
			if (IC.Ui(repeatXPath))
			{
				// Defaults to /json when X.k() holds and to /json/items otherwise, unless the
				// context already supplies an xpath.
				repeatXPath = this.X.k() ? "/json" : "/json/items";
			}
			// With SingleEvents on, EventInstances overrides even an xpath from the context.
			if (IC.b(this.V.GetConnectionProperty("SingleEvents"), false) && this.cfl.GetStatement().GetTableName().Equals("EventInstances"))
			{
				repeatXPath = "/json";
			}
			this.v.gd("repeatElementXPath", repeatXPath);
			ColumnInfo[] columns = base.T.P();
			for (int i = 0; i < columns.Length; i++)
			{
				ColumnInfo columnInfo = columns[i];
				string columnName = columnInfo.GetColumnName();
				string internalName = columnInfo.GetExtraInfo("other:internalcolumnname");
				// The three groups exclude each other, checked in this order; the date check below
				// applies to every column.
				if (!IC.Ui(columnInfo.GetExtraInfo("other:commavalue")))
				{
					this.commaColumns.Add(columnName);
					this.f(columnInfo, repeatXPath);
				}
				else if (!IC.Ui(columnInfo.GetExtraInfo("other:isAggregate")))
				{
					CM.I(columnInfo, this.v, "other:internalcolumnname", "aggregatexpaths#", "aggregatenames#", repeatXPath);
				}
				else if (!IC.Ui(internalName))
				{
					CM.H(columnInfo, this.columnAliases, "other:internalcolumnname");
				}
				if (columnInfo.GetDataType() == 6 || columnInfo.GetDataType() == 5)
				{
					this.dateColumns.Add(columnName);
				}
			}
			// One runner serves every page, so N and Q after each call describe the latest
			// request.
			this.request = new CalendarRequestRunner();
			if (IC.dt(this.cfl.GetStatement().GetTableName(), "colors"))
			{
				this.k.Eg(this.request, this.v, new CalendarSelectOperation.ColorsRowHandler(context));
			}
			else
			{
				this.k.Eg(this.request, this.v, this);
			}
			bool done = false;
			// Only pages with no rows lead to another request here; pages that yield rows resume
			// through rows@next.
			while (!done)
			{
				string pageToken = this.request.N();
				if (IC.Ui(pageToken))
				{
					break;
				}
				string url = this.v.KJ("url");
				int tokenIndex = url.IndexOf("pageToken");
				if (tokenIndex != -1)
				{
					// Any earlier pageToken part of the url is cut at tokenIndex - 1 before the
					// new token is appended.
					url = LXe.v(url, 0, tokenIndex - 1);
				}
				url = url + (url.Contains("?") ? "&" : "?") + "pageToken=" + pageToken;
				this.v.gd("url", url);
				this.k.Eg(this.request, this.v, this);
				done = !this.request.Q();
			}
		}

		public void Fp(LWL row)
		{
			if (!this.request.Q())
			{
				// Built once, on the first row, since it needs the output's index map as filled by
				// then.
				if (this.columnIndexes == null)
				{
					this.InitializeColumnIndexes();
				}
				this.WriteCommaValues(row);
				this.NormalizeAllDayEvent(row);
				this.RemoveInvalidDates(row);
				this.k.Kp();
			}
		}

		private void RemoveInvalidDates(LWL row)
		{
			using (LXj<string> enumerator = this.dateColumns.A())
			{
				while (enumerator.MoveNext())
				{
					string columnName = enumerator.Current;
					string value = row.KJ(columnName);
					if (!IC.Ui(value))
					{
						try
						{
							// A value that makes RC.G throw is handed to row.Kn and the row still
							// goes on.
							RC.G(value);
						}
						catch (Exception)
						{
							row.Kn(columnName);
						}
					}
				}
			}
		}

		private void InitializeColumnIndexes()
		{
			this.columnIndexes = (LXp)this.k.Ko().Kq();
			MapMirrorColumns(this.columnIndexes, this.v, base.T, this.cfl.GetStatement(), this.mirrorValues);
			for (int index = 0; index < base.T.P().Length; index++)
			{
				ColumnInfo columnInfo = base.T.N(index);
				string columnName = columnInfo.GetColumnName().ToLower();
				string internalName = this.columnAliases.j(columnName);
				bool isCommaValue = !IC.Ui(columnInfo.GetExtraInfo("other:commavalue"));
				// Columns already mapped keep their index; a comma column gets a new index, and an
				// aliased column reuses the index of its internal name if that name is mapped.
				if (!this.columnIndexes.ContainsKey(columnName))
				{
					if (isCommaValue)
					{
						this.columnIndexes.x(columnName, this.columnIndexes.U());
					}
					else if (!IC.Ui(internalName) && this.columnIndexes.ContainsKey(internalName))
					{
						this.columnIndexes.x(columnName, this.columnIndexes.b(internalName));
					}
				}
			}
			// Set once before any row; NormalizeAllDayEvent writes it again for each row.
			this.k.CT("alldayevent", null);
		}

		private void WriteCommaValues(LWL row)
		{
			for (int index = 0; index < this.commaColumns.gX(); index++)
			{
				LXZ builder = new LXZ();
				string columnName = this.commaColumns.CR(index).ToLower();
				for (int valueIndex = 0; valueIndex < row.KL(columnName); valueIndex++)
				{
					// Values of a column are joined in order with commas, keeping empties: a,
					// empty, c becomes "a,,c".
					string value = IC.Ui(row.gy(columnName, valueIndex)) ? "" : row.gy(columnName, valueIndex);
					builder.oR(valueIndex == 0 ? value : ("," + value));
				}
				if (builder.v() > 0)
				{
					this.k.CT(columnName, builder.ToString());
					builder.Q(0);
				}
			}
		}

		private void NormalizeAllDayEvent(LWL row)
		{
			// A start_date or end_date marks an all-day event; with ShowAllDayEventTime unset this
			// defaults to true and the dates are copied into the datetime columns.
			bool isAllDay = !IC.Ui(row.KJ("start_date")) || !IC.Ui(row.KJ("end_date"));
			bool showTime = IC.Z(this.v.KJ("ShowAllDayEventTime"), true);
			if (isAllDay && showTime)
			{
				row.gd("startdatetime", row.KJ("start_date"));
				row.gd("enddatetime", row.KJ("end_date"));
			}
			this.k.CT("alldayevent", IC.Un(isAllDay));
			// Applies the mirror values from MapMirrorColumns to each outgoing row.
			CM.c(this.columnIndexes, (LXR)row.KB(), this.mirrorValues);
		}

		/// <summary>
		/// Read in InitializeColumnIndexes by lower-cased column name to find an internal name.
		/// </summary>
		private yZR<string, string> columnAliases = new yZR<string, string>();

		private LXp mirrorValues = new LXp();

		private yfH<string> commaColumns = new yfH<string>();

		private LXp columnIndexes = null;

		private yfH<string> dateColumns = new yfH<string>();

		/// <summary>
		/// Turns the single colors reply into one output row per color entry, using a fixed
		/// five-column layout.
		/// </summary>
		private sealed class ColorsRowHandler : IRowHandler
		{
			private OperationContext context;

			private LXp columnIndexes;

			public ColorsRowHandler(OperationContext context)
			{
				this.context = context;
				this.columnIndexes = new LXp();
				this.columnIndexes.x("id", 0);
				this.columnIndexes.x("entitytype", 1);
				this.columnIndexes.x("colorbackground", 2);
				this.columnIndexes.x("colorforeground", 3);
				this.columnIndexes.x("updated", 4);
				this.context.Ko().Kh(true);
			}

			public void Fp(LWL row)
			{
				this.WriteColorRows(row);
			}

			private void WriteColorRows(LWL row)
			{
				LWL values = this.context.KX();
				values.Kh(true);
				IC.dM(row, values, false);
				this.context.Ko().Kn("*");
				yfH<string> colorKeys = new yfH<string>();
				string[] names = values.KV();
				for (int i = 0; i < names.Length; i++)
				{
					string name = names[i];
					// Names look like calendar_<id>_background; the key is the entity type plus
					// the part LXe.v takes between the first and last underscore, so background
					// and foreground of one id give one key.
					if (name.StartsWith("calendar_") || name.StartsWith("event_"))
					{
						string entityType = name.StartsWith("calendar_") ? "calendar" : "event";
						string key = entityType + "|" + LXe.v(name, name.IndexOf("_") + 1, name.LastIndexOf("_"));
						if (!colorKeys.Contains(key))
						{
							colorKeys.Add(key);
						}
					}
				}
				string[] keys = new string[colorKeys.gX()];
				for (int i = 0; i < colorKeys.gX(); i++)
				{
					keys[i] = colorKeys.CR(i);
				}
				keys = IC.Sl(keys);
				for (int i = 0; i < keys.Length; i++)
				{
					// Each key writes one record: id, entity type, the two colors rebuilt from
					// parts as type_id_background and type_id_foreground, and the shared updated
					// value.
					LXR record = (LXR)this.context.Ko().KB();
					record.D(this.columnIndexes.U());
					string[] parts = IC.dU(keys[i], "|");
					record.x(0, parts[1]);
					record.x(1, parts[0]);
					record.x(2, values.KJ(parts[0] + "_" + parts[1] + "_background"));
					record.x(3, values.KJ(parts[0] + "_" + parts[1] + "_foreground"));
					record.x(4, values.KJ("updated"));
					this.context.Ko().Kq(this.columnIndexes);
					this.context.Ko().KB(record);
					this.context.Kp();
				}
			}
		}
	}
}
