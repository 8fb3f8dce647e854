/*
 * Turns a failed insert's error row into a readable ApiException. The constructor checks the row,
 * reads its table name and loads that table's column metadata. SetMode must then pick a mode,
 * because Execute in the default Unknown mode throws the generic invalid-option error. The two
 * validations report missing properties, or valid options, by column name.
 */
namespace HubSpotConnector {
	using EvdeFen.Sql;
	using System;
	
	class InsertValidator
	{
		private readonly ResultRow errorRow;
		
		private readonly PropertyGroup table;
		
		private readonly string tableName;
		
		private InsertValidator.InsertMode mode = InsertValidator.InsertMode.Unknown;
		
		private bool failed = false;
		
		public InsertValidator(ActionContext context, ResultRow row)
		{
			// RequireRow runs first, so a null row gives the invalid-option error before row.Oc is
			// reached. tableName must be set before LoadTable reads it.
			errorRow = RequireRow(row);
			tableName = row.Oc("table");
			table = LoadTable(context);
		}
		
		public void Execute()
		{
			switch (mode) {
			case InsertMode.MissingColumns:
				ValidateRequiredColumns();
				break;
			case InsertMode.InvalidOptions:
				ValidateOptions();
				break;
			case InsertMode.Unknown:
				throw CreateInvalidOptionError();
			}
		}
		
		private void ValidateOptions()
		{
			string message = null;
			try
			{
				LookupDictionary<string, string> errors = ReadErrors();
				ItemList<string> messages = new ItemList<string>();
				MapEntryEnumerator entries = StringHelper.ed<string, string>(errors);
				while (entries.SU()) {
					string property = (string)entries.Sf();
					string column = ResolveColumnName(property);
					string error = errors.C(property);
					string options = ExtractOptions(error);
					if (!StringHelper.Qj(options)) {
						messages.Add(StringHelper.ST("Invalid value for [{0}] column. Valid options are: {1}.", new string[]{column, options}));
					}
				}
				// A single message is passed through StringHelper.ew, and several are joined by
				// JoinLines. If no message was collected, the result is empty, which leads to the
				// generic error below.
				message = messages.Eh() == 1 ? StringHelper.ew(messages) : JoinLines(messages);
			}
			catch (Exception)
			{
				// Any exception while reading or parsing the errors is caught here and reported
				// through the generic invalid-option error instead.
				failed = true;
			}
			
			// This method never returns normally. It throws the specific message when one was
			// built without failure, and the generic error otherwise.
			if (!StringHelper.Qj(message) && !failed) {
				throw ErrorFactory2.CreateDataSourceError(message, new object[0]);
			}
			throw CreateInvalidOptionError();
		}
		
		private void ValidateRequiredColumns()
		{
			ItemList<string> missing = new ItemList<string>();
			string[] properties = StringHelper.ml(errorRow.Oc("context.properties"), ",");
			for (int i = 0; i < properties.Length; i++) {
				missing.Add(ResolveColumnName(properties[i]));
			}
			if (missing.Eh() > 0) {
				throw ErrorFactory2.CreateFormatError("The following columns are required when inserting into {0} table, but were not found: {1}.", new object[]{tableName, StringHelper.ew(missing)});
			}
		}
		
		private string ResolveColumnName(string internalName)
		{
			ColumnInfo[] columns = table.j();
			for (int i = 0; i < columns.Length; i++) {
				ColumnInfo column = columns[i];
				// Columns are matched on their other:internalName extra info. With no match, the
				// internal name itself is returned, so a message still names something.
				if (StringHelper.oE(column.GetExtraInfo("other:internalName"), internalName)) {
					return column.GetColumnName();
				}
			}
			return internalName;
		}
		
		private string ExtractOptions(string error)
		{
			if (StringHelper.Qj(error)) {
				return "";
			}
			// Keeps the text inside the first pair of square brackets, e.g. values: [A, B] yields
			// "A, B". Without brackets the result is an empty string.
			PatternMatcher matcher = new PatternMatcher("\\[([^\\]]+)\\]", 1);
			PatternMatch match = matcher.d(error);
			if (!match.r()) {
				return "";
			}
			string options = match.C(1);
			// Options written as label/value objects are reduced to their values, e.g. {label:
			// "Red", value: "red"}, {label: "Blue", value: "blue"} gives "red, blue".
			if (StringHelper.bt(options, "label:", true) && StringHelper.bt(options, "value:", true)) {
				return ExtractOptionValues(options);
			}
			return options.Trim();
		}
		
		private string ExtractOptionValues(string options)
		{
			ItemList<string> values = new ItemList<string>();
			PatternMatcher matcher = new PatternMatcher("value:\\s*\"([^\"]+)\"", 5);
			PatternMatch match = matcher.d(options);
			while (match.r()) {
				values.Add(match.C(1));
				if (!match.d()) {
					break;
				}
			}
			return values.Eh() == 0 ? "" : string.Join(", ", values);
		}
		
		private LookupDictionary<string, string> ReadErrors()
		{
			LookupDictionary<string, string> errors = new LookupDictionary<string, string>();
			string[] propertyPath = StringHelper.ml("errors.context.propertyname", ".");
			string[] messagePath = StringHelper.ml("errors.message", ".");
			// Indexes start at 0 and rise while the OJ check on that index's property key passes.
			// Each property name is stored with the message at the same index.
			for (int i = 0; errorRow.OJ(BuildKey(propertyPath, i)) > 0; i++) {
				errors.t(errorRow.Oc(BuildKey(propertyPath, i)), errorRow.Oc(BuildKey(messagePath, i)));
			}
			return errors;
		}
		
		private string BuildKey(string[] parts, int index)
		{
			if (parts == null || parts.Length == 0) {
				return "";
			}
			// The index goes right after the first part, e.g. parts errors, context, propertyname
			// with index 1 give errors.1.context.propertyname before StringHelper.js is applied.
			JoinBuilder builder = new JoinBuilder(parts[0]);
			builder.Tf(".").Tf((object)index);
			for (int i = 1; i < parts.Length; i++) {
				builder.Tf(".").Tf(parts[i]);
			}
			return StringHelper.js(builder.ToString());
		}
		
		private string JoinLines(ItemList<string> lines)
		{
			JoinBuilder builder = new JoinBuilder();
			for (int i = 0; i < lines.Eh(); i++) {
				builder.Tf(lines.IQ(i));
				if (i < lines.Eh() - 1) {
					builder.Tf("\n");
				}
			}
			return builder.ToString();
		}
		
		private PropertyGroup LoadTable(ActionContext context)
		{
			DataConnection connection = (DataConnection)context.OU("connection");
			PropertyGroup result = ColumnLookup.H(connection, tableName);
			return result;
		}
		
		private ResultRow RequireRow(ResultRow row)
		{
			if (row == null) {
				throw CreateInvalidOptionError();
			}
			return row;
		}
		
		private ApiException CreateInvalidOptionError()
		{
			ApiException result = ErrorFactory2.CreateDataSourceError("Invalid value specified for a multiple options field during INSERT. Check the error in the logs for more details.", new object[0]);
			return result;
		}
		
		public void SetMode(InsertValidator.InsertMode value)
		{
			mode = value;
		}
		
		public enum InsertMode
		{
			InvalidOptions = 0,
			MissingColumns = 1,
			Unknown = 2
		}
	}
}
