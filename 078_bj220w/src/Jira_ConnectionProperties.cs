using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

using EvdeFen.Sql;

namespace bj220w {
	// sys_connection_props: Returns various properties about this EvdeFen ADO.NET Provider (static).
	// Columns:
	// Name (string) [KEY] Indexed The name of the connection property.
	// ShortDescription (string) A brief description of the connection property.
	// Type (string) The data type of the connection property (ex. String, Int, Boolean, etc...).
	// Values (string) List of valid values for this connection property if it is a list.
	// Default (string) The default value for this connection property.
	// Category (string) The category that the connection property belongs to.
	// Required (bool) If the property is required by the implementation.
	// Value (string) The value of the connection property.  You can set some or all custom properties on the connect string when opening the connection to properly authenticate with the remote process.  Please note that passwords will be masked ('*') for security reasons.
	// IsSessionProperty (bool) If this is a property used for state for storing information about the current session, used and determined by the application.
	// Sensitivity (string) The sensitivity of this property.
	// PropertyName (string)
	// CatOrdinal (string) The ordinal of the category that this property is contained in.
	// Hierarchy (string)
	// Visible (bool) Whether this property is visible.
	// ETC (string) Any miscellaneous information about the data provider.
	// Platform (string) The platform that this EvdeFen ADO.NET Provider is compatible with.
	// Alias (string) The value of the connection property, as has been set internally by the EvdeFen ADO.NET Provider after pulling it from an alias (if it had been set in an alias and not directly on the connection string).
	internal sealed class Jira_ConnectionProperties : InternalTable {
		/// <summary>
		/// Exposed as the read-only table sys_connection_props; column positions come from the
		/// static indexes at the bottom of the class.
		/// </summary>
		public Jira_ConnectionProperties() : base("sys_connection_props") {
		}

		public override void init()
		{
			// Nineteen columns, indexes 0 through 18, so UserCredential at 18 is the last slot.
			ColumnCount = 19;

			this.con = new InternalTable.ConDef[0];

			// With no ConDef entries the column array is exactly ColumnCount long, so every index
			// constant must stay below 19.
			this.columns = new ColumnInfo[ColumnCount + this.con.Length];

			this.columns[Name] = createColumnString(Name, "Name", 255);
			this.columns[ShortDescription] = createColumnString(ShortDescription, "ShortDescription", 2000);
			this.columns[Type] = createColumnString(Type, "Type", 255);
			this.columns[Values] = createColumnString(Values, "Values", 2000);
			this.columns[Default] = createColumnString(Default, "Default", 2000);
			this.columns[Category] = createColumnString(Category, "Category", 255);
			this.columns[Required] = createColumnString(Required, "Required");
			this.columns[Value] = createColumnString(Value, "Value", 2000);
			this.columns[IsSessionProperty] = createColumnString(IsSessionProperty, "IsSessionProperty", 255);
			this.columns[Sensitivity] = createColumnString(Sensitivity, "Sensitivity", 255);
			this.columns[PropertyName] = createColumnString(PropertyName, "PropertyName", 255);
			// CatOrdinal has index 12 and Ordinal 11, so the slots follow the constants, not the
			// order of these lines.
			this.columns[CatOrdinal] = createColumnInt(CatOrdinal, "CatOrdinal");
			this.columns[Ordinal] = createColumnInt(Ordinal, "Ordinal");
			this.columns[Hierarchy] = createColumnString(Hierarchy, "Hierarchy", 255);
			this.columns[Visible] = createColumnString(Visible, "Visible");
			this.columns[ETC] = createColumnString(ETC, "ETC", 2000);
			// Platform is defined as a column but select never fills it, so its cell stays at
			// whatever Resize leaves.
			this.columns[Platform] = createColumnBytes(Platform, "platform", 20);
			this.columns[Alias] = createColumnString(Alias, "alias", 2000);
			this.columns[UserCredential] = createColumnString(UserCredential, "usercredential");

			base.init();
		}

		/// <summary>
		/// Two modes: with IsSessionProperty true in the criteria only session properties are
		/// listed; otherwise every property not hidden and passing the Visible filter.
		/// </summary>
		public override List<IRow> select(IDataAccess da, SqlQueryStatement statement, QueryParameterCollection parms) {
			Jira connection = (Jira)((JIRADataSource)da).GetConnection();
			List<IRow> result = new List<IRow>();
			IRow val;

			// Platform defaults to "ado" when the query does not constrain it; the same platform
			// picks which property list is enumerated.
			string platform = Global.ToStringOrDefault(getValueFromCriteria(statement, "platform", parms), "ado");
			bool isSessionProperty = Global.ToBooleanOrDefault(getValueFromCriteria(statement, "IsSessionProperty", parms), false);

			if(isSessionProperty) {
				PropertyEnumerator eSessionProperty;
				eSessionProperty = JIRAConnectionProperties.GetProperties(platform);
				// An unknown platform yields no enumerator, and the table comes back empty instead
				// of failing.
				if(eSessionProperty == null) {
					return new List<IRow>();
				}
				
				while(eSessionProperty.MoveNext()) {
					// Field 13 of the enumerator is the session flag; non-session entries are
					// skipped in this mode.
					if(!Global.ToBooleanOrDefault(eSessionProperty.GetString(13), false)) continue;

					string eName = eSessionProperty.GetString(0);
					// Session values are shown unmasked, unlike the sensitive-value masking in the
					// general path.
					string eValue = connection.GetConnectionProperty(eName);

					Table row = new Table(columns.Length);
					// Resize gives the row one cell per column so assignments by index stay in
					// range.
					row.Resize(columns.Length);

					row[Name] = eName;
					row[ShortDescription] = "This is a session property, used to save information about this connection.";
					row[Type] = "String";
					row[Values] = "";
					row[Default] = "";
					row[Category] = "";
					row[Required] = "false";
					row[Value] = eValue;
					row[IsSessionProperty] = "true";
					row[Sensitivity] = null;
					row[PropertyName] = eName;
					row[Ordinal] = null;
					row[CatOrdinal] = null;
					row[Hierarchy] = null;
					row[Visible] = "false";
					row[ETC] = null;
					row[Alias] = "";
					row[UserCredential] = "false";

					// Each row is wrapped the same way in every table here so the engine sees a
					// read-only property row.
					val = new PropRow(new Prop("", new BaseRow(false, TableDef, row, null)), true);
					result.Add(val);
				}
				return result;
			}

			
			// Null when Visible is not in the criteria, which leaves visibility unfiltered.
			string[] visible = getStringValuesFromCriteria(statement, "Visible", parms);

			PropertyEnumerator e = JIRAConnectionProperties.GetProperties(platform);

            if (e == null)
            {
                return new List<IRow>();
            }

            // The RTK property is exempt.
            string[] rtk = null;
            // Only for the "apiserver" platform is RTK listed even when hidden or filtered out by
            // Visible.
            if (Global._Equals("apiserver", platform))
            {
                rtk = new string[] { "RTK" };
            }
			
			while(e.MoveNext()) {
				string eName = e.GetString(0);
				bool eIsSessionProperty = Global.ToBooleanOrDefault(e.GetString(13), false);

                // Hidden properties are dropped unless they are on the rtk exemption list.
                if (connection.IsHiddenConnectionProperty(eName)) {
                    if (rtk == null || Global.IndexOf(rtk, eName) == -1)
                        continue;
                }

                string eValue;
                // Sensitive and credential values are replaced by five asterisks; session
                // properties keep their real value even if marked sensitive.
                if(!eIsSessionProperty && (connection.IsSensitiveConnectionProperty(eName) || connection.IsCredentialConnectionProperty(eName)))
                    eValue = "*****";
                else
                    eValue = connection.GetConnectionProperty(eName);

                // The Visible filter compares against "true" or "false", so criteria like Visible
                // = 'true' match by that exact text.
                if (visible != null && Global.IndexOf(visible, (e.IsVisible() ? "true" : "false")) == -1)
                {
                    if (rtk == null || Global.IndexOf(rtk, eName) == -1)
                        continue;
                }

				Table row = new Table(columns.Length);
				row.Resize(columns.Length);

				// Name shows field 1 while PropertyName keeps field 0, the key used for lookups
				// above.
				row[Name] = e.GetString(1);
				row[ShortDescription] = e.GetString(5);
				row[Type] = e.GetString(2);
				row[Values] = e.GetString(4);
				row[Default] = e.GetString(3);
				row[Category] = e.GetString(7);
				row[Required] = e.GetString(6);
				row[Value] = eValue;
				row[IsSessionProperty] = e.GetString(13);
				row[Sensitivity] = e.GetString(9);
				row[PropertyName] = eName;
				string pOrdinal_eval = e.GetString(10);
				// Empty ordinals become null so the integer columns do not receive an empty
				// string.
				row[Ordinal] = Global.IsNullOrEmpty(pOrdinal_eval) ? null : pOrdinal_eval;
				string pCatOrdinal_eval = e.GetString(11);
				row[CatOrdinal] = Global.IsNullOrEmpty(pCatOrdinal_eval) ? null : pCatOrdinal_eval;
				row[Hierarchy] = e.GetString(12);
				row[Visible] = e.GetString(8);
				row[ETC] = e.GetString(14);
				row[Alias] = e.GetString(15);
				row[UserCredential] = e.GetString(18);

				val = new PropRow(new Prop("", new BaseRow(false, TableDef, row, null)), true);
				result.Add(val);
			}
			return result;
		}

		public static readonly int Name = 0;
		public static readonly int ShortDescription = 1;
		public static readonly int Type = 2;
		public static readonly int Values = 3;
		public static readonly int Default = 4;
		public static readonly int Category = 5;
		public static readonly int Required = 6;
		public static readonly int Value = 7;
		public static readonly int IsSessionProperty = 8;
		public static readonly int Sensitivity = 9;
		public static readonly int PropertyName = 10;
		public static readonly int CatOrdinal = 12;
		public static readonly int Ordinal = 11;
		public static readonly int Hierarchy = 13;
		public static readonly int Visible = 14;
		public static readonly int ETC = 15;
		public static readonly int Platform = 16;
		public static readonly int Alias = 17;
		public static readonly int UserCredential = 18;
	}
};
