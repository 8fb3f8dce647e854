/*
 * Holds English-to-Japanese pairs for the calendar error messages and builds provider exceptions
 * through them. The constructor fills the lookup table, h returns the Japanese text for a message
 * when the language matches MessageErrors.E and the lookup passes the IC.Ui check, and otherwise
 * returns the message unchanged. D hands the shared V instance to MessageErrors.N as the catalog
 * for the new exception.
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
	internal class CalendarErrors : ITranslationCatalog
	{
		/// <summary>
		/// Keys must match the English text passed to D character for character, or h falls back to
		/// the English message.
		/// </summary>
		private yZR<string, string> japaneseMessages = null;

		protected internal CalendarErrors()
		{
			this.japaneseMessages = new yZR<string, string>();
			this.japaneseMessages.l("The Id and CalendarId must be specified.", "IdとCalendarIdを指定する必要があります。");
			this.japaneseMessages.l("The CalendarId must be specified.", "CalendarIdを指定する必要があります。");
			// CalendarRequestRunner.Fu raises this exact text, so a missing token is reported in
			// Japanese when the language matches.
			this.japaneseMessages.l("You must provide the OAuth access token. Refer to the help documentation to obtain the access token.", "OAuthアクセストークンを提供する必要があります。アクセストークンの取得方法については、ヘルプドキュメントを参照してください。");
			this.japaneseMessages.l("Authentication failed. Reenter your credentials.", "認証に失敗しました。認証情報を再入力してください。");
			// The Japanese text keeps the {0} placeholder of its English key, so both take the
			// same argument.
			this.japaneseMessages.l("Authentication failed: {0}", "認証に失敗しました：{0}");
			this.japaneseMessages.l("Internal error. _https1 must be initialized before calling EHttpRequest.", "内部エラー。EHttpRequestを呼び出す前に_https1を初期化する必要があります。");
			this.japaneseMessages.l("The Id must be specified.", "Idを指定する必要があります。");
			this.japaneseMessages.l("The EndDate or EndDateTime must be specified.", "EndDateまたはEndDateTimeを指定する必要があります。");
			this.japaneseMessages.l("The StartDate or StartDateTime must be specified.", "StartDateまたはStartDateTimeを指定する必要があります。");
			this.japaneseMessages.l("The Id, Destination, and CalendarId must be specified.", "Id、DestinationおよびCalendarIdを指定する必要があります。");
			this.japaneseMessages.l("The summary must be specified.", "概要を指定する必要があります。");
			this.japaneseMessages.l("The RemindersMethod and RemindersMinutes must be specified and must be equal.", "同値のRemindersMethodおよびRemindersMinutesを指定する必要があります。");
			this.japaneseMessages.l("Only Email, Popup, or SMS are valid inputs for the RemindersMethod.", "Email、Popup、SMSのみがRemindersMethodのための有効な入力です。");
		}

		public string h(string language, string message)
		{
			string result = message;
			if (language.Equals(MessageErrors.E))
			{
				string translated = this.japaneseMessages.j(message);
				if (!IC.Ui(translated))
				{
					result = translated;
				}
			}
			return result;
		}

		public static ProviderException D(string code, string message, params object[] args)
		{
			ProviderException error = MessageErrors.N(CalendarErrors.V, code, message, args);
			return error;
		}

		/// <summary>
		/// One shared catalog created when the class loads; D always passes this instance.
		/// </summary>
		public static CalendarErrors V = new CalendarErrors();
	}
}
