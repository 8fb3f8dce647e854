/*
 * Holds a fixed table that pairs English messages with Japanese texts, and builds exceptions for
 * the rest of the connector. CreateException hands the shared Instance to MessageTranslator.u as
 * the message table, together with a code, a message and format arguments. Localize swaps in a
 * table value only when the language equals MessageTranslator.U; any other language gets the
 * message back unchanged. Keys are compared as whole strings, so a key must repeat a caller's
 * message exactly, placeholders included.
 */
using System;

namespace FacebookConnector {
  // <summary>Creates runtime exceptions whose messages are localized.</summary>
  internal class ErrorMessages : IMessageTable {
    /// <summary>
    /// Keyed by the English message text, with the Japanese text as the value. It is assigned and
    /// filled only in the constructor.
    /// </summary>
    private ParameterMap<string, string> translations = null;

    /// <summary>
    /// Every entry is added here, so a message whose text is not a key has no Japanese value.
    /// </summary>
    protected internal ErrorMessages() {
      translations = new ParameterMap<string, string>();
      translations.F("Unable to process JSON response: conversion from byte to string failed.", "JSON応答を処理できません。バイトから文字列への変換に失敗しました。");
      translations.F("Invalid response.", "無効な応答です。");
      translations.F("Error parsing response data.", "応答データの解析でエラーがありました。");
      translations.F("The distance could not be converted into an int.", "距離を整数に変換できませんでした。");
      translations.F("The [{0}] must be specified to execute a {1} operation.", "この操作には入力{0}が必要です。");
      translations.F("Error attempting to delete Id {0}. {1}", "ID{0}の削除でエラーがありました。{1}");
      translations.F("Error attempting to unlike the target {0}. {1}", "ターゲット{0}のいいね！の取り消しでエラーがありました。{1}");
      translations.F("To retrieve an insights, you must specify the target, insight name, and period.", "インサイトを取得するには、IDまたはURLが必要です。または、URLの生成が可能なターゲット、インサイト名、または期間を指定できます。");
      translations.F("An invalid insert was attempted. Make sure that at least one writable field is specified in the insert.", "無効な挿入が試行されました。少なくとも1つの書き込み可能なフィールドが挿入に指定されていることを確認してください。");
      translations.F("Unable to understand privacy_type {0}. Enter OPEN, CLOSED, or SECRET.", "privacy_type{0}を解釈できません。OPEN、CLOSED、またはSECRETを入力してください。");
      translations.F("Error attempting to like the Id {0}. {1}", "ID{0}のいいね！でエラーがありました。{1}");
      translations.F("Either a link or a message must be specified when inserting a Post.", "投稿の挿入時には、リンクまたはメッセージのいずれかを指定する必要があります。");
      translations.F("Error attempting to update the event Id {0}. {1}", "イベントID{0}の更新でエラーがありました。{1}");
      translations.F("You must be using your own Facebook App to create and retrieve App Insights. Specify the OAuthClientId and OAuthClientSecret connection properties.", "アプリインサイトを作成および取得するには、独自のFacebookアプリを使用する必要があります。OAuthClientIdおよびOAuthClientSecret接続プロパティを指定してください。");
      translations.F("The OAuth Access Token must be specified to perform this operation.", "この操作を実行するには、OAuthアクセストークンを指定する必要があります。");
      translations.F("You must specify the Location connection string property to indicate where the schema file will be saved.", "Location接続文字列プロパティを指定して、スキーマファイルの保存場所を示す必要があります。");
      translations.F("Unable to authenticate as {0}. It is not authorized for use by the current account or Facebook app.", "{0}として認証できません。現在のアカウントまたはFacebookアプリでの使用は承認されていません。");
      translations.F("A target must be specified to perform this operation.", "この操作を実行するには、ターゲットを指定する必要があります。");
      translations.F("Either an Id or a target must be specified to retrieve {0}.", "{0}を取得するには、IDまたはターゲットのいずれかを指定する必要があります。");
      translations.F("Either a target must be specified or an access token must be set in the connection string to retrieve {0}.", "{0}を取得するには、ターゲットを指定するか、接続文字列でアクセストークンを指定する必要があります。");
      translations.F("Either an Id must be specified or an access token must be set in the connection string to retrieve {0}.", "{0}を取得するには、IDまたはSearchTermsを指定するか、接続文字列でアクセストークンを指定する必要があります。");
      translations.F("Either an Id, or Target must be specified or an access token must be set in the connection string to retrieve {0}.", "{0}を取得するには、ID、Target、またはSearchTermsを指定するか、接続文字列でアクセストークンを指定する必要があります。");
      translations.F("Either an Id or a target must be specified to retrieve Insights.", "インサイトを取得するには、IDまたはターゲットのいずれかを指定する必要があります。");
      translations.F("Could not authenticate to Facebook: {0}.", "Facebookに対して認証できませんでした：{0}。");
      translations.F("Could not authenticate to Facebook. Refer to the help documentation for instructions on authenticating to Facebook.", "Facebookに対して認証できませんでした。Facebookに対する認証方法については、ヘルプドキュメントを参照してください。");
    }

    /// <summary>
    /// Starts from the message itself. When language equals MessageTranslator.U, it takes the value
    /// translations.i gives for the message. That value replaces the message unless StringHelper.qP
    /// returns true for it. In every other case, including any language other than
    /// MessageTranslator.U, the original message is returned.
    /// </summary>
    public string Localize(string language, string message) {
      string result = message;

      bool other = !language.Equals(MessageTranslator.U);
      if (!other) {
        string translated = translations.i(message);
        other = StringHelper.qP(translated);
        if (!other) {
          result = translated;
        }
      }

      string localized = result;
      return localized;
    }

    #region Utility Methods

    /// <summary>
    /// Callers throw what this returns, for example throw
    /// ErrorMessages.CreateException("DeleteEntityException", ...). Building the exception and
    /// throwing it are separate steps.
    /// </summary>
    public static LookupException CreateException(string code, string message, params object[] args) {
      LookupException exception = MessageTranslator.u(Instance, code, message, args);
      return exception;
    }

    /// <summary>
    /// A static field, so it is created once when the class is first used. Every CreateException
    /// call passes this same table.
    /// </summary>
    public static ErrorMessages Instance = new ErrorMessages();

    #endregion Utility Methods
  }
}
