namespace rxo240o {
    /// <summary>Localizable messages.</summary>
    internal class LocalizedMessageTable : IMessageTable {
        /// <summary>Constructs a new message lookup holding the localized messages.</summary>
        protected LocalizedMessageTable() {
            this.messages = new Jfg<string, string>();
            this.messages.y("You must specify a sheet", "シートを指定する必要があります");
            this.messages.y("The RowId [{0}] is invalid.", "無効なRowID[{0}]が見つかりました。");
            this.messages.y("This Excel file version is not supported.", "このバージョンのファイルはサポートされていません。");
            this.messages.y("The handle was not specified.", "接続IDを指定する必要があります。");
            this.messages.y("No cells specified", "\"excelUpdateRow\"で属性\"cell#\"が必要です。");
            this.messages.y("The cells and values must match.", "セルと値が一致する必要があります。");
            this.messages.y("Sheet is invalid: {0}", "シートは無効です：{0}");
            this.messages.y("The cell name cannot be null", "セル名をnullにすることはできません");
            this.messages.y("File exists and overwrite was set to false.", "ファイルが存在し、上書きがfalseに設定されました。");
            this.messages.y("The row count to delete from the document was not a positive integer.", "ドキュメントから削除する行数には、正の値を指定する必要があります。");
            this.messages.y("Enable SupportEnhancedSQL to support queries.", "クエリーをサポートするには、SupportEnhancedSQLを有効にしてください。");
            this.messages.y("The operation to execute was not specified.", "executeOperationに対して操作が指定されていませんでした。");
            this.messages.y("The operation [{0}] is not supported.", "操作[{0}]はサポートされていません。");
            this.messages.y("You must specify an Excel file or folder: Set the URI property to an .xlsx file or .xlsm file or a folder.", "接続するExcelファイルまたはフォルダを指定する必要があります。");
            this.messages.y("Test connection failed: {0}", "接続テストに失敗しました:{0}");
            this.messages.y("The stream data could not be modified", "");
            this.messages.y("The creating ExcelDoc action failed", "");
            this.messages.y("The retrieving columns operation failed.", "");
            this.messages.y("The open operation failed.", "");
            this.messages.y("The stream data could not be reopen.", "");
            this.messages.y("The cell[{0}:{1}] could not be accessed. Please use the Doc Mode.", "");
            this.messages.y("The \"{0}\" method is not supported.", "");
            this.messages.y("The \"{0}\" columnName is invalid.", "");
            this.messages.y("The selected range is out of the index.", "The selected range is out of the index.");
            this.messages.y("The \"{0}\" sheet already exists.", "The \"{0}\" sheet already exists.");
            this.messages.y("The \"{0}\" sheet does not exist", "The \"{0}\" sheet does not exist");
            this.messages.y("Error parsing {0} value [{1}].", "Error parsing {0} value [{1}].");
            this.messages.y("Downloading the excel file failed. Error: {0}", "Downloading the excel file failed. Error: {0}");
            this.messages.y("The value \"{0}\" is not supported in the URI.", "The value \"{0}\" is not supported in the ProviderExcel.");
            this.messages.y("Position is invalid: {0}.", "Position is invalid: {0}.");
            this.messages.y("Failed to list sheets for file [{0}] . Error: {1}.", "Failed to list sheets for file [{0}] . Error: {1}.");
        }

        /// <summary>Returns the localized message for the given language, or the given default if none exists.</summary>
        public string MC(string language, string message) {
            string result = message;
            // Only the language named by LocalizedMessages.f has translations; any other language gets the
            // English text back.
            if (language.Equals(LocalizedMessages.f)) {
                string localized = this.messages.y(message);
                // Several entries map to an empty string; those fall back to the English text
                // instead of returning an empty message.
                if (!PY.FM(localized)) {
                    result = localized;
                }
            }

            return result;
        }
        /// <summary>Return a formatted message.</summary>
        public static string t(string message, params object[] args) {
            // Formatting goes through the shared instance so the message is looked up in this
            // table first.
            return LocalizedMessages.t((IMessageTable)s, message, args);
        }
        /// <summary>Create an exception and set its localized message.</summary>
        public static hU m(string code, string message, params object[] args) {
            return LocalizedMessages.W(s, code, message, args);
        }
        private Jfg<string, string> messages = null;
        /// <summary>
        /// Created once at type load; the constructor is protected so this is the only instance
        /// made here.
        /// </summary>
        public static LocalizedMessageTable s = new LocalizedMessageTable();
    }
}
