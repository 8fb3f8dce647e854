namespace App.Data {
	internal class ChoiceListLoader : IMetadataBase, IReadCallback {
		private readonly LookupTable<string, LookupTable<string, UserInputCollection>> regsiteredChoiceValuesForColumns;
		private readonly string lowercaseTableName;
		private LookupTable<string, UserInputCollection> choiceValuesForColumns;
		private string[] choiceValueColumns;
		private string[] choiceLabelColumns;
		private bool includeChoiceValuesForColumns;
		private bool includeChoiceLabelsForColumns;

		public ChoiceListLoader(IListingContext context, string tableName):base() {
			i(context);
			this.lowercaseTableName = KeywordValidator.va(tableName);
			Uhy resultsStore = TypeMapper.KU(ResultSink);
			object tableDictionary = TypeMapper.YH(resultsStore, "ColumnValuesStoredItem");
			// The choice lists are cached in the result sink under "ColumnValuesStoredItem", keyed
			// by table, so later loaders in the same request reuse what an earlier one fetched.
			if (tableDictionary == null) {
				regsiteredChoiceValuesForColumns = new LookupTable<string, LookupTable<string, UserInputCollection>>();
			} else {
				regsiteredChoiceValuesForColumns = (LookupTable<string, LookupTable<string, UserInputCollection>>) tableDictionary;
				// The cache is read here and written in Load with the lowercased table name.
				if (regsiteredChoiceValuesForColumns.ContainsKey(lowercaseTableName)) {
					choiceValuesForColumns = regsiteredChoiceValuesForColumns.h(lowercaseTableName);
				}
			}
		}

		protected internal void Load() {
			//If the data is already calculated, and resides in the request cache then re-use it.
			if (regsiteredChoiceValuesForColumns != null && regsiteredChoiceValuesForColumns.ContainsKey(lowercaseTableName)) {
				return;
			}
			//if not then go and get it.
			choiceValuesForColumns = new LookupTable<string, UserInputCollection>();
			regsiteredChoiceValuesForColumns.sK(lowercaseTableName, choiceValuesForColumns);
			TypeMapper.Y(TypeMapper.KU(ResultSink), "ColumnValuesStoredItem", regsiteredChoiceValuesForColumns);
			// Default, Value and Both modes record raw choice values; Display and Both record
			// labels, so in Both mode either form passes validation.
			includeChoiceValuesForColumns = base.h == IMetadataBase.ConnectionMode.Default || base.h == IMetadataBase.ConnectionMode.Value || base.h == IMetadataBase.ConnectionMode.Both;
			includeChoiceLabelsForColumns = base.h == IMetadataBase.ConnectionMode.Display || base.h == IMetadataBase.ConnectionMode.Both;
			string url = RequestParams.uO("baseurl");
			int incContext = url.IndexOf("/table");
			if (incContext != -1) {
				// Anything from "/table" onward is cut so the metadata request goes to
				// "/ui/meta/<table>" under the same base address.
				url = StringSlicer.N(url, 0, incContext);
			}

			var baseUrl = url + "/ui/meta/" + lowercaseTableName;
			RequestParams.Bl("url", baseUrl);
			RequestParams.Bl("baseurl", url);
			RequestParams.Bl("requesttype", "get");
			RequestParams.Bl("jsonPath", "/json/result/columns/*");
			ResultSink.HC(new ServiceNowRequest(ResultSink), RequestParams, this);
		}

		public void HandleRecord(ConnectionInfo reader) {
			if (reader.uO("choices_value") == null) {
				return;
			}
			//populate the column arrays once.
			if (choiceValueColumns == null) {
				// The choice column names are taken from the first record that has choices and
				// reused for every later record, which assumes each record lists choices in the
				// same columns.
				choiceValueColumns = KeywordValidator.rI(reader.uB("choices*_value"));
				choiceLabelColumns = KeywordValidator.rI(reader.uB("choices*_label"));
			}
			var columnName = KeywordValidator.va(reader.uO("name"));
			for (int i = 0; i < choiceValueColumns.Length; i++) {
				string chocieValue = null;
				if (includeChoiceValuesForColumns) {
					chocieValue = reader.uO(choiceValueColumns[i]);
					AddChoice(columnName, KeywordValidator.va(chocieValue));
				}
				if (includeChoiceLabelsForColumns) {
					var labelValue = reader.uO(choiceLabelColumns[i]);
					// A label equal to its value, ignoring case, is not added again; when values
					// are not recorded the value stays null, so every label is added.
					if (!KeywordValidator.Oi(chocieValue, labelValue)) {
						AddChoice(columnName, labelValue);
					}
				}
			}
		}

		private void AddChoice(string columnName, string labelValue) {
			UserInputCollection valuesForColumn = choiceValuesForColumns.h(columnName);
			if (valuesForColumn == null) {
				valuesForColumn = new UserInputCollection();
				choiceValuesForColumns.sK(columnName, valuesForColumn);
			}
			if (labelValue != null && !valuesForColumn.ContainsKey(labelValue)) {
				valuesForColumn.w(labelValue, true);
			}
		}

		/// <summary>
		/// Verifies that the value is in the possible set of values for the column. Only throws when a set of values is available and the value is not in it.
		/// </summary>
		/// <param name="columnName">The column name to report</param>
		/// <param name="lowercaseColumnName">The lower case column name to check</param>
		/// <param name="value">The value candidate for checking against.</param>
		protected internal void ValidateChoice(string columnName, string lowercaseColumnName, string value) {
			if (choiceValuesForColumns == null || !choiceValuesForColumns.ContainsKey(lowercaseColumnName)) {
				return;
			}
			UserInputCollection columnValues = choiceValuesForColumns.h(lowercaseColumnName);
			//no restriction, or the value is one of the choices.
			if (columnValues == null || columnValues.f() <= 0 || columnValues.ContainsKey(value) || columnValues.ContainsKey(KeywordValidator.va(value))) {
				return;
			}
			throw ErrorFactory2.CreateException("Core", "['{0}'] is not a valid value for '{1}'. Possible values include, [{2}].", new object[] { value, columnName, FormatChoiceValues(columnValues) });
		}

		private string FormatChoiceValues(UserInputCollection columnValues) {
			string[] sortedChoiceValues = KeywordValidator.U(columnValues, true);
			QueryBuilder availabeValuesBuilder = new QueryBuilder();
			foreach (string val in sortedChoiceValues) {
				if (availabeValuesBuilder.r() > 0) {
					availabeValuesBuilder.uI(",");
				}
				availabeValuesBuilder.uI("'").uI(val).uI("'");
			}
			return availabeValuesBuilder.ToString();
		}
	}
}
