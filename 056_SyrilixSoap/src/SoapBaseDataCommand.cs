/*
 * Base for SOAP commands whose CommandText reads like SQL, selecting from one web-method name
 * followed by a parenthesised argument list. The first parenthesised text before any WHERE is
 * split into method parameters. The rest of the text is parsed once into a SqlSelectStatement,
 * which supplies the method name, field names and aliases. The parser and the aliaser are both
 * built lazily and cached, so they reflect CommandText as it was on first access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Services.Description;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Soap.SoapProxy;

namespace Syrilix.Soap
{
  public abstract class SoapBaseDataCommand : BaseDataCommand
  {
    private protected SqlSelectStatement _parser;
    private Aliaser _aliaser;

    protected override bool SupportsCommandText
    {
      get
      {
        return true;
      }
    }

    protected string Method
    {
      get
      {
        var sqlElements = SqlParser.Tables.ToArray();
        // Only one table is allowed, because the single table name is taken as the web method to
        // call.
        if(sqlElements.Count() > 1)
          throw ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.InvalidSelectOnlyOneMethodAllowed);

        return sqlElements.ElementAt(0).Name;
      }
    }

    protected Aliaser Aliaser
    {
      get
      {
        if (_aliaser != null) return _aliaser;

        var aliases = SqlParser.Fields;
        _aliaser = CreateAliaser(aliases);
        return _aliaser;
      }
    }

    private protected SqlSelectStatement SqlParser
    {
      get
      {
        if (_parser != null) return _parser;
        var parser = SqlSelectStatement.Parse(GetSqlParserRelevantCommandTextSubstring(), false);
        _parser = parser;
        return _parser;
      }
    }

    private Aliaser CreateAliaser(IEnumerable<SqlIdentifier> aliases)
    {
      var aliaser = new Aliaser();
      // Maps each field name to its alias; duplicate field names make ToDictionary throw.
      var dictionary = aliases.ToDictionary(k => k.Name, v => v.Alias);
      aliaser.Add(dictionary);
      return aliaser;
    }

    protected string GetMethodParameterCommandTextPart()
    {
      var cmdTextPart = CommandText;
      // A WHERE at position 0 is not cut off. For "select * from GetItems(1, 2) where x=1", the
      // text before "where" is searched, and the lazy regex returns "(1, 2)": the first
      // parentheses up to the first closing one.
      var cmdIndex = CommandText.IndexOf("where", StringComparison.OrdinalIgnoreCase);
      if (cmdIndex > 0)
      {
        cmdTextPart = CommandText.Substring(0, cmdIndex);
      }

      var regex = new Regex(@"\(.*?\)");
      return regex.Match(cmdTextPart).Value;
    }

    protected string[] GetMethodParameters()
    {
      // Removes every parenthesis and then splits on each comma, so "(1, 2)" becomes ["1", "2"].
      // Returns null when no parenthesised text exists.
      var mp = GetMethodParameterCommandTextPart().Replace("(", string.Empty).Replace(")", "");
      if (!string.IsNullOrEmpty(mp))
      {
        return mp.Split(',').Select(m => m.Trim()).ToArray();
      }

      return null;
    }

    private string GetSqlParserRelevantCommandTextSubstring()
    {
      var mp = GetMethodParameterCommandTextPart();
      if (!string.IsNullOrEmpty(mp))
      {
        // Strips the argument list so the SQL parser sees a plain table name; Replace removes
        // every occurrence of that text.
        return CommandText.Replace(mp, string.Empty);
      }

      return CommandText;
    }

    protected string[] GetFieldNames()
    {
      var fields = SqlParser.Fields.Select(x => Aliaser.GetName(x.Name)).ToArray();
      // If any field is "*", the whole list collapses to just "*".
      if (fields.Contains("*"))
      {
        fields = new[] {"*"};
      }

      return fields;
    }

    protected bool HasAliasesDefined()
    {
      var aliases = SqlParser.Fields.Select(x => Aliaser.GetAlias(x.Name)).ToArray();
      return aliases.Length > 0;
    }
  }
}
