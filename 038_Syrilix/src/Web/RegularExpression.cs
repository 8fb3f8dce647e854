/*
 * Matches a value against a named regular expression and returns one piece of the match: a
 * requested named group, else the first capture group, else the whole match. The pattern is
 * compiled once in the constructor, case-insensitive and with '.' also matching newlines. Execute
 * returns an empty string rather than throwing when there is no match or the group is unknown, and
 * logs each outcome with the input shortened by FormatValue.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web {
  /// <summary>
  ///   Wrapper for a .NET regular expression.
  /// </summary>
  internal class RegularExpression {
    /// <summary>
    /// Length limit passed to Shorten for values written to the log.
    /// </summary>
    private const int MAX_VALUE_LENGTH_TO_LOG = 50;
    private readonly string _pattern;
    private readonly Regex _regex;

    /// <summary>
    ///   Initializes a new instance of the <see cref="RegularExpression" /> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="pattern">The regular-expression pattern.</param>
    public RegularExpression( string name, string pattern ) {
      if ( string.IsNullOrEmpty( name ) ) {
        throw new ArgumentNullException( "name" );
      }
      if ( string.IsNullOrEmpty( pattern ) ) {
        throw new ArgumentNullException( "pattern" );
      }

      // The untrimmed pattern is kept only for log messages; the Regex itself is built from the
      // trimmed pattern.
      _pattern = pattern;
      Name = name;

      _regex = new Regex( pattern.Trim(), RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
    }

    /// <summary>
    ///   Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; private set; }

    /// <summary>
    ///   Executes the regular expression on the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="matchGroup">The name of the match-group to return.</param>
    /// <returns>The input of the matched group.</returns>
    public string Execute( string value, string matchGroup ) {
      var match = _regex.Match( value );
      var logValue = FormatValue( value );

      // A failed match yields string.Empty, not null, and is logged as an error only when a group
      // was explicitly requested.
      if ( ! match.Success ) {
        if ( ! string.IsNullOrEmpty( matchGroup ) ) {
          Logger.Write( LoggingLevel.Error,
                                  "The regular-expression '{0}' did not match the value '{1}' while the matchgroup '{2}' has been requested.",
                                  _pattern, logValue, matchGroup );
          return string.Empty;
        }
        Logger.Write( LoggingLevel.Info,
                                "The regular-expression '{0}' did not match the value '{1}'. An empty string will be returned.",
                                _pattern, logValue );
        return string.Empty;
      }

      string retVal;
      // With no group requested, the first capture group wins over the whole match: pattern
      // "id=(\d+)" on "id=42" yields "42", not "id=42".
      if ( string.IsNullOrEmpty( matchGroup ) ) {
        retVal = match.Groups[ 0 ].Value;
        if ( match.Groups.Count > 1 ) {
          retVal = match.Groups[ 1 ].Value;
        }

        Logger.Write( LoggingLevel.Info,
                                "Retrieved '{0}' from string '{1}' with regex '{2}'.",
                                FormatValue( retVal ), logValue, _pattern );
        return retVal;
      }

      // The group lookup ignores case, so "Price" finds a group declared as "price", and the
      // declared name is used for indexing.
      var groupName = _regex.GetGroupNames().FirstOrDefault( x => x.Equals( matchGroup, StringComparison.InvariantCultureIgnoreCase ) );
      if ( string.IsNullOrEmpty( groupName ) ) {
        Logger.Write( LoggingLevel.Error, Syrilix_Web_Texts.UnknownMatchGroupErrorMessage, matchGroup, _pattern );
        return string.Empty;
      }

      // A known group that took no part in the match gives an empty Value.
      retVal = match.Groups[groupName].Value;
      Logger.Write( LoggingLevel.Info, "Retrieved '{0}' as '{1}' from string '{2}' with regex '{3}'.", matchGroup, FormatValue( retVal ), logValue, _pattern );
      return retVal;
    }

    /// <summary>
    /// Line breaks become spaces so each logged value stays on one line.
    /// </summary>
    private static string FormatValue( string value ) {
      return value.Shorten( MAX_VALUE_LENGTH_TO_LOG ).Replace( "\n", " " ).Replace( "\r", " " );
    }
  }
}
