/*
 * Translates English error message templates into Japanese and builds exceptions tied to one
 * shared catalog instance. The constructor fills a map whose keys are the exact English templates
 * and whose values are the Japanese texts. GetText looks a key up only when the requested language
 * is Japanese. CreateException passes the static Current instance to RSSTexts.CreateException as
 * the catalog.
 */
using System;

namespace MelmeTro
{
  internal sealed class RSSCErrorsCatalog : RSSTextsCatalog
  {
    /// <summary>
    /// Keys must match the caller's English text character for character, placeholders included;
    /// values reuse the same {n} indexes but may reorder them, as {1} comes before {0} in the entry
    /// for "The attribute {0} is required by {1}."
    /// </summary>
    private RSSHashMap<string, string> m_texts = null;

    // constructors
    protected internal RSSCErrorsCatalog()
    {
      m_texts = new RSSHashMap<string, string>();
      m_texts.Put("The inputs could not be processed. An invalid attribute name '{0}' was used.",
        "入力値は処理できませんでした。無効な属性名'{0}'が使用されました。");
      m_texts.Put("The operation {0} expects one of the following as a value for the attribute {1}'. The eligible values are: {2}.",
        "操作{0}は、属性{1}のために以下のいずれかを必要とします。有効値:{2}");
      m_texts.Put("The operation {0} expects a single value for the attribute {1}. More than one value was provided.",
        "操作{0}は、属性{1}のために1つのみの値を必要とします。1つ以上の値が指定されました。");
      m_texts.Put("The attribute {0} is required by {1}.",
        "{1}は、属性{0}を必要とします。");
      m_texts.Put("The operation {0} expects one of the following as a value for the attribute {1}. The eligible values are: {2}.",
        "操作{0}は、属性{1}のために以下のいずれかを必要とします。有効値:{2}");
      m_texts.Put("At least one attribute matching {0} is required to call the operation {1}.",
        "操作{1}を呼び出すには、{0}に一致する最低1つの属性が必要です。");
      m_texts.Put("Trying to access an array as a value. Please use name# to get the count, or name#1 to reference a value.",
        "値として配列にアクセスしようとしています。カウントを取得するにはname#を使用し、または値を参照するにはname#1を使用してください。");
      m_texts.Put("Trying to access the value of an attribute that does not exist.",
        "存在していない属性の値にアクセスしようとしています。");
    }

    public string GetText(string lang, string key)
    {
      string text = key;
      // lang must not be null, because Equals is called on it; any language other than Japanese
      // returns the key unchanged.
      if (lang.Equals(RSSTexts.Japanese))
      {
        string text2 = m_texts.Get(key);
        // A template with no entry falls back to the English key, so an unlisted message still
        // comes back readable rather than null.
        if (text2 != null)
        {
          text = text2;
        }
      }
      return text;
    }

    public static RSSException CreateException(string code, string text, params object[] args)
    {
      RSSException ex = RSSTexts.CreateException((RSSTextsCatalog)Current, code, text, args);
      return ex;
    }

    /// <summary>
    /// CreateException hands this instance to RSSTexts.CreateException as the catalog.
    /// </summary>
    public static RSSCErrorsCatalog Current = new RSSCErrorsCatalog();
  }
}
