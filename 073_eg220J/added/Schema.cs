using EvdeFen.Objects;

namespace eg220J {
	/// <summary>
	/// The service's tables and columns, which the schema operations list. A table: name, then its extra info as
	/// name=value. A column: name, type (System.Data.DbType number: 16 string, 3 boolean, 5 date, 6 date-time),
	/// flags (k key, r read-only), then its extra info.
	/// </summary>
	internal static class Schema {
		internal static readonly string[][] Tables = {
			new string[] { "Calendars" },
			new string[] { "Events", "calendarid=primary", "other:isEventsTable=true" },
			new string[] { "AllCalendars", "other:isEventsTable=true" },
			new string[] { "EventInstances" },
			new string[] { "AccessControlRules" },
			new string[] { "Colors", "other:repeatElementXPath=/json" }
		};

		private static readonly string[][] EventColumns = {
			new string[] { "Id", "16", "k", "other:internalcolumnname=id" },
			new string[] { "CalendarId", "16", "", "other:internalcolumnname=calendarId", "other:mirrorvalue=true", "other:isPathParameter=true" },
			new string[] { "Summary", "16", "", "other:internalcolumnname=summary" },
			new string[] { "Description", "16", "", "other:internalcolumnname=description" },
			new string[] { "Location", "16", "", "other:internalcolumnname=location" },
			new string[] { "Status", "16", "", "other:internalcolumnname=status", "other:unsupportedFilterValues=cancelled" },
			new string[] { "StartDateTime", "6", "", "other:internalcolumnname=start_dateTime" },
			new string[] { "EndDateTime", "6", "", "other:internalcolumnname=end_dateTime" },
			new string[] { "StartDate", "5", "", "other:internalcolumnname=start_date" },
			new string[] { "EndDate", "5", "", "other:internalcolumnname=end_date" },
			new string[] { "AllDayEvent", "3", "r" },
			new string[] { "Attendees", "16", "", "other:internalcolumnname=attendees_email", "other:commavalue=true", "other:filterable=false" },
			new string[] { "Updated", "6", "r" },
			new string[] { "SingleEvents", "3", "r" },
			new string[] { "SendNotification", "3", "", "other:internalcolumnname=sendNotifications" }
		};

		internal static readonly string[][][] Columns = {
			new string[][] {
				new string[] { "Id", "16", "k", "other:internalcolumnname=id" },
				new string[] { "Summary", "16", "", "other:internalcolumnname=summary" },
				new string[] { "Description", "16", "", "other:internalcolumnname=description" },
				new string[] { "TimeZone", "16", "", "other:internalcolumnname=timeZone" },
				new string[] { "AccessRole", "16", "r", "other:internalcolumnname=accessRole" },
				new string[] { "Primary", "3", "r", "other:internalcolumnname=primary" }
			},
			EventColumns,
			EventColumns,
			new string[][] {
				new string[] { "Id", "16", "k", "other:internalcolumnname=id" },
				new string[] { "EventId", "16", "", "other:internalcolumnname=eventId" },
				new string[] { "CalendarId", "16", "", "other:internalcolumnname=calendarId", "other:mirrorvalue=true" },
				new string[] { "Summary", "16", "", "other:internalcolumnname=summary" },
				new string[] { "StartDateTime", "6", "", "other:internalcolumnname=start_dateTime" },
				new string[] { "EndDateTime", "6", "", "other:internalcolumnname=end_dateTime" },
				new string[] { "SingleEvents", "3", "r" }
			},
			new string[][] {
				new string[] { "Id", "16", "k", "other:internalcolumnname=id" },
				new string[] { "CalendarId", "16", "", "other:internalcolumnname=calendarId", "other:mirrorvalue=true" },
				new string[] { "Role", "16", "", "other:internalcolumnname=role" },
				new string[] { "ScopeType", "16", "", "other:internalcolumnname=scope_type" },
				new string[] { "ScopeValue", "16", "", "other:internalcolumnname=scope_value" }
			},
			new string[][] {
				new string[] { "Id", "16", "k" },
				new string[] { "EntityType", "16", "r" },
				new string[] { "ColorBackground", "16", "r" },
				new string[] { "ColorForeground", "16", "r" },
				new string[] { "Updated", "6", "r" }
			}
		};

		/// <summary>Writes name=value texts as ExtraInfo values (name, then value).</summary>
		internal static void WriteExtraInfo(LWL row, string[] values, int first) {
			for(int i = first; i < values.Length; i++) {
				int equals = values[i].IndexOf('=');
				row.gd("ExtraInfo#", values[i].Substring(0, equals));
				row.gd("ExtraInfo#", values[i].Substring(equals + 1));
			}
		}
	}

	/// <summary>LISTTABLES: one row per table (TableName, ExtraInfo).</summary>
	internal class ListTablesOperation : ICalendarOperation {
		public void Fu(OperationContext context) {
			foreach(string[] table in Schema.Tables) {
				context.CT("TableName", table[0]);
				Schema.WriteExtraInfo(context.Ko(), table, 1);
				context.Kp();
			}
		}
	}

	/// <summary>LISTTABLECOLUMNS: one row per column of the input's TableName (ColumnName, DataType, IsKey, IsReadOnly, ExtraInfo).</summary>
	internal class ListTableColumnsOperation : ICalendarOperation {
		public void Fu(OperationContext context) {
			string tableName = context.KF("TableName");
			for(int t = 0; t < Schema.Tables.Length; t++) {
				if(!IC.dt(Schema.Tables[t][0], tableName)) {
					continue;
				}
				foreach(string[] column in Schema.Columns[t]) {
					context.CT("TableName", Schema.Tables[t][0]);
					context.CT("ColumnName", column[0]);
					context.CT("DataType", column[1]);
					context.CT("IsKey", IC.Un(column[2].Contains("k")));
					context.CT("IsReadOnly", IC.Un(column[2].Contains("r")));
					Schema.WriteExtraInfo(context.Ko(), column, 3);
					context.Kp();
				}
			}
		}
	}
}
