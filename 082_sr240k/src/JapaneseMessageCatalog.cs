namespace sr240k 
{ 
  internal class JapaneseMessageCatalog : qD 
  { 
    /// <summary>
    /// Keys must match the English text character for character, including punctuation and
    /// placeholders, or the lookup in VE does not find them.
    /// </summary>
    private qSD<string, string> translations; 
    protected internal JapaneseMessageCatalog() 
    { 
      this.translations = new qSD<string, string>(); 
      this.translations.w("SELECT statement was not specified.", "SELECTステートメントが指定されていません。"); 
      this.translations.w("No items found.", "項目が見つかりませんでした。"); 
      this.translations.w("You must input an equal number of AttributeDefinitions_AttributeName and AttributeDefinitions_AttributeType.", "attributedefinitions_attributenameとattributedefinitions_attributetypeの同数を入力する必要があります。"); 
      this.translations.w("An equal number of inputs for each of the GlobalSecondaryIndexes must be specified.", "各GlobalSecondaryIndexesに対して同数の入力を指定する必要があります。"); 
      this.translations.w("At least one primary key must be specified and no more than two can be specified. If more keys are needed, insert them as GlobalSecondaryIndexes or LocalSecondaryIndexes.", "1個以上のプライマリキーを指定する必要がありますが、2個以上のプライマリキーを指定できません。2個以上のキーが必要な場合は、GlobalSecondaryIndexesまたはLocalSecondaryIndexesとしてご入力ください。"); 
      this.translations.w("An equal number of primary attribute names and key types must be specified.", "プライマリ属性名とキー型の同数を指定する必要があります。"); 
      this.translations.w("An equal number of inputs for each of the LocalSecondaryIndexes must be specified.", "各LocalSecondaryIndexesに対して同数の入力を指定する必要があります。"); 
      // Placeholders such as {0} appear in both texts, so whichever text is returned still carries
      // the same slots.
      this.translations.w("The input value type of {0} is invalid. Only the value types of B, BS, S, SS, N, and NS are available.", "入力した{0}の値型は無効です。B、BS、S、SS、N、NSの値型だけが利用可能です。"); 
      this.translations.w("At least one attribute must be specified. A value and value type must be specified for each input attribute.", "1つ以上の属性を指定する必要があります。入力した各属性に対する値と値型を指定する必要があります。"); 
      this.translations.w("A value and value type must be specified for each input ExclusiveStartKey.", "入力した各exclusivestartkeyに対する値と値型を指定する必要があります。"); 
      this.translations.w("Both ReadCapacityUnits and WriteCapacityUnits must be specified in order to update Provisioned Throughput for the table.", "テーブル用のProvisioned Throughputを更新するには、ReadCapacityUnitsとWriteCapacityUnitsの両方を指定する必要があります。"); 
      this.translations.w("This operation is not supported for the GAE platform.", "この動作はGAEプラットフォームでサポートされていません。"); 
      this.translations.w("Invalid sort option", "無効なソートオプション。"); 
      this.translations.w("Sort option cannot be inverted", "ソートオプションを反転できません。"); 
      this.translations.w("The number of input parameter names (param_name) must match the number of parameter values (param_value)", "パラメーター名（param_name）のエントリ数はパラメーター値（param_value）のエントリ数と同じでなければなりません。"); 
      this.translations.w("Unable to determine the name of the temporary table used to perform the batch operation.", "バッチ操作の実行に使用する一時テーブルの名前を特定できません。"); 
      this.translations.w("An Access Key must be specified.", "アクセスキーを指定する必要があります。"); 
      this.translations.w("A Secret Key must be specified.", "シークレットキーを指定する必要があります。"); 
      this.translations.w("Invalid JSON input for the column {0}. Input the array in JSON format with no child elements.", "列{0}のJSON入力が無効です。子要素を持たないJSON形式の配列を入力してください。"); 
      this.translations.w("Multiple values returned for a single-value column.", "単一値の列に対して複数の値が返されました。"); 
      this.translations.w("OR is not available: DynamoDB supports combining conditions with only the AND operator.", "OR演算子は使用できません。DynamoDBは、AND演算子を使用した条件の組み合わせだけをサポートします。"); 
      this.translations.w("An array column must be filtered by the CONTAINS or BETWEEN keyword.", "配列列は、CONTAINSまたはBETWEENキーワードによってフィルター処理する必要があります。"); 
      this.translations.w("No tables found. Please check your connection settings.", "テーブルがありません。接続設定を確認してください。"); 
      this.translations.w("The conditions for an update must use the = or IS operator. More advanced conditions are not supported by DynamoDB.", "更新の条件には、=またはIS演算子を使用する必要があります。DynamoDBは、これより高度な条件をサポートしていません。"); 
      // This entry maps the message to the same English text, so even for the Japanese language it
      // is returned in English with its two placeholders intact.
      this.translations.w("Unknown region [{0}], please select one of the following: [{1}].", "Unknown region [{0}], please select one of the following: [{1}]."); 
    } 

    /// <summary>
    /// Example: with language equal to SE.q and message "No items found.", the Japanese entry is
    /// looked up and returned unless Wr.ri is true for it, in which case the original message is
    /// kept. Any other language skips the lookup and returns message as given.
    /// </summary>
    public string VE(string language, string message) 
    { 
      string result = message; 
      string translated; 
      // String.Equals is an exact, case-sensitive comparison, and a null language throws a
      // NullReferenceException here.
      bool otherLanguage = !language.Equals(SE.q); 
      if (!otherLanguage) 
      { 
        translated = this.translations.f(message); 
        // The flag variable is reused here: it now holds Wr.ri of the looked-up text, and only a
        // false result replaces the message.
        otherLanguage = Wr.ri(translated); 
        if (!otherLanguage) 
        { 
          result = translated; 
        } 
      } 
      return result; 
    } 

    public static string d(string a, params object[] c) 
    { 
      string result = SE.f(JapaneseMessageCatalog.I, a, c); 
      return result; 
    } 

    public static YS M(string a, string c, params object[] e) 
    { 
      YS error = SE.y(JapaneseMessageCatalog.I, a, c, e); 
      return error; 
    } 

    public static JapaneseMessageCatalog I = new JapaneseMessageCatalog(); 
  } 
} 
