/*
 * Translates connector error messages into Japanese and builds the exceptions the commands throw.
 * The single Instance fills its table once. CreateException passes Instance, the title, the
 * template and the arguments to Localization.H. Localize swaps a template for its translation when
 * the requested language equals Localization.Q. Keys are the unformatted English templates, so a
 * message is translated only when the thrower's text matches a key character for character.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class LdapErrorMessages : ErrorResourceBase
	{
		/// <summary>
		/// Created when the type is first used; CreateException localizes through this one object
		/// every time.
		/// </summary>
		public static LdapErrorMessages Instance = new LdapErrorMessages();

		/// <summary>
		/// Maps each English template to its Japanese text; Localize reads it through
		/// translations.I.
		/// </summary>
		private KeyValueMap<string, string> translations;

		protected internal LdapErrorMessages()
		{
			// A key must equal the template given to CreateException exactly, including
			// placeholders, spacing and final punctuation, such as the trailing space after
			// Connection error: {1}. used by OnConnected.
			this.translations = new KeyValueMap<string, string>();
			this.translations.A("Either AuthUID or AuthDN must be specified.", "AuthUIDまたはAuthDNのいずれかを指定する必要があります。");
			this.translations.A("You must provide UserBaseDN when providing AuthUID.", "AuthUIDを提供する場合はUserBaseDNを提供する必要があります。");
			this.translations.A("Could not find user {0}.", "ユーザー{0}が見つかりません。");
			this.translations.A("The password text can't be encoded to UTF-16LE bytes.", "パスワードテキストをUTF-16LEバイトにエンコードできません。");
			this.translations.A("Status of last server result: {0}. Last result description: {1}", "サーバーの最終結果の状況: {0}。最終結果の説明: {1}");
			this.translations.A("Error pushing LDAP search result: {0}", "LDAP検索結果の受け渡しのエラー: {0}");
			this.translations.A("LDAP Code: {0}. Error due to an attribute problem: {1}", "LDAPコード: {0}。属性の問題に起因するエラー: {1}");
			this.translations.A("LDAP Code: {0}. Error due to a naming problem with the DN: {1}", "LDAPコード: {0}。DNによる名前付けの問題に起因するエラー: {1}");
			this.translations.A("LDAP Code: {0}. Error authenticating user {1}", "LDAPコード: {0}。ユーザー{1}の認証のエラー");
			this.translations.A("LDAP Code: {0}. Error due to a security problem: {1}", "LDAPコード: {0}。セキュリティの問題に起因するエラー: {1}");
			this.translations.A("LDAP Code: {0}. Error due to a service problem: {1}", "LDAPコード: {0}。サービスの問題に起因するエラー: {1}");
			this.translations.A("LDAP Code: {0}. Error due to an update problem: {1}.", "LDAPコード: {0}。更新の問題に起因するエラー: {1}。");
			this.translations.A("LDAP Code: {0}. Connection error: {1}. ", "LDAPコード: {0}。接続エラー: {1}。");
			this.translations.A("LDAP Code: {0}. Connection status error: {2}. Connection event: {1}", "LDAPコード: {0}。接続状況エラー: {2}。接続イベント: {1}");
			this.translations.A("LDAP Code: {0}. Disconnection error: {1}", "LDAPコード: {0}。接続の切断エラー: {1}");
			this.translations.A("Error parsing LDAP search result: {0}", "LDAP検索結果の解析のエラー: {0}");
			this.translations.A("Password modified successfully", "パスワードは正常に変更されました");
			this.translations.A("LDAP Code: {0}. Description: {1}", "LDAPコード: {0}。説明: {1}");
			this.translations.A("pushDataFormat and pushDataFormatCol must be the same length.", "pushDataFormatとpushDataFormatColは同じ長さでなければなりません。");
			this.translations.A("The schema must be included as input.", "スキーマを入力として含む必要があります。");
			this.translations.A("The schema element NAME is required.", "スキーマ要素NAMEが必要です。");
			this.translations.A("The LDAP server returned the following referral. To follow referrals automatically, set FollowRedirects=TRUE in the connection string. REF: {0}", "LDAPサーバーは次のリフェラルを返しました。自動的にリフェラルをフォローするには、接続文字列でFollowRedirects=TRUEを設定します。REF: {0}");
			this.translations.A("The LDAP referral could not be followed.", "LDAPリフェラルをフォローできませんでした。");
			this.translations.A("Server name or IP invalid: {0}. You can also use the Port and BaseDN connection properties to specify the LDAP directory.", "サーバー名またはIPが無効です: {0}。PortおよびBaseDN接続プロパティを使用してLDAPディレクトリを指定することもできます。");
			this.translations.A("When performing an INSERT, a relative distinguished name (RDN) must be specified.", "INSERTを実行する場合は、相対識別名（RDN）を指定する必要があります。");
			this.translations.A("When modifying the RDN, other attributes cannot be updated.", "RDNを変更する場合、他の属性は更新できません。");
			this.translations.A("You must specify the Id of the item you wish to modify.", "変更するアイテムのIDを指定する必要があります。");
			this.translations.A("You must specify the Id of the entry you wish to delete.", "削除するエントリのIDを指定する必要があります。");
			this.translations.A("Only get, post, merge, and delete are valid actions.", "get、post、merge、deleteだけが有効なアクションです。");
			this.translations.A("The distinguished name {0} does not exist on the LDAP server.", "識別名{0}はLDAPサーバーに存在しません。");
			this.translations.A("Results cannot be limited based on the RDN. Only searching by complete DNs is supported.", "結果をRDNに基づいて制限することはできません。完全なDNによる検索だけがサポートされます。");
			this.translations.A("Wildcard searches cannot be performed on distinguished names. Search using the full DN and the equals operator.", "識別名にワイルドカード検索は実行できません。完全なDNと等価演算子を使用して検索してください。");
			this.translations.A("LDAP does not support search filters with < or >. Use <= and >= instead.", "LDAPは<または>を使用した検索フィルターをサポートしません。代わりに<=と>=を使用してください。");
			this.translations.A("The operator {0} is not supported.", "演算子{0}はサポートされていません。");
			// Some entries map a template to the same English text, so those messages stay in
			// English whatever the language.
			this.translations.A("The operator {0} is not supported for the attribute {1} (type: [{2}]) when SupportEnhancedSQL is False.",
				"The operator {0} is not supported for the attribute {1} (type: [{2}]) when SupportEnhancedSQL is False.");
			this.translations.A("The server specified in the DN does not match the server specified in the connection string.", "DNで指定されたサーバーは、接続文字列で指定されたサーバーと一致しません。");
			this.translations.A("The operation {0} has not been mapped.", "操作{0}がマッピングされていません。");
			this.translations.A("Invalid encoding ' {0} ' specified for column ' {1} '.", "Invalid encoding ' {0} ' specified for column ' {1} '.");
			this.translations.A("Property ' {0} ' must be specified in connection string.", "Property ' {0} ' must be specified in connection string.");
			this.translations.A("Property ' {0} ' must be specified in the input.", "Property ' {0} ' must be specified in the input.");
		}
		/// <summary>
		/// Returns message unchanged unless language equals Localization.Q and the table gives a
		/// text that fails the og check. Placeholders such as {0} are kept in the returned
		/// translation.
		/// </summary>
		public string Localize(string language, string message)
		{
			string result = message;

			if (language.Equals(Localization.Q))
			{
				string text = translations.I(message);

				if (!StringUtilities.og(text))
				{
					result = text;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the exception without throwing it; callers write throw
		/// LdapErrorMessages.CreateException(...).
		/// </summary>
		public static ConnectorException CreateException(string title, string message, params object[] args)
		{
			return Localization.H(Instance, title, message, args);
		}
	}
	}
