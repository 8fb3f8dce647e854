using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelmeTro
{
  /// <summary>An error of the script engine, with its text (the code its callers pass, e.g. "mirorel:internal_error", is not kept).</summary>
  internal class RSSException : Exception
  {
    public RSSException(string code, string message) : base(message)
    {
    }
  }

  /// <summary>Texts of one kind in other languages, keyed by their English wording.</summary>
  internal interface RSSTextsCatalog
  {
    string GetText(string lang, string key);
  }

  /// <summary>Java-style map: Get gives the default (null) for a missing key.</summary>
  internal class RSSHashMap<K, V> : Dictionary<K, V>
  {
    public void Put(K key, V value)
    {
      this[key] = value;
    }

    public V Get(K key)
    {
      V value;
      return TryGetValue(key, out value) ? value : default(V);
    }
  }

  /// <summary>Texts in the language of the current UI culture.</summary>
  internal static class RSSTexts
  {
    public const string Japanese = "ja";

    /// <summary>The two-letter language of the current UI culture.</summary>
    public static string Language
    {
      get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
    }

    /// <summary>An exception whose text is the catalog's wording of text in the current language, with args filled in.</summary>
    public static RSSException CreateException(RSSTextsCatalog catalog, string code, string text, params object[] args)
    {
      string message = catalog == null ? text : catalog.GetText(Language, text);
      if (args != null && args.Length > 0)
        message = string.Format(message, args);
      return new RSSException(code, message);
    }
  }
}
