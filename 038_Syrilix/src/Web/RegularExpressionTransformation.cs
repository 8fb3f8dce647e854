using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Web {
  /// <summary>
  ///   Regular-expression transformation.
  /// </summary>
  internal class RegularExpressionTransformation : IValueTransformation {
    private readonly IEnumerable<RegularExpression> _regularExpressions;

    /// <summary>
    ///   Initializes a new instance of the <see cref="RegularExpressionTransformation" /> class.
    /// </summary>
    /// <param name="regularExpressions">The regular-expressions.</param>
    public RegularExpressionTransformation( IEnumerable<RegularExpression> regularExpressions ) {
      _regularExpressions = regularExpressions;
    }

    /// <summary>
    ///   Gets the token of the registration.
    /// </summary>
    /// <value>The token.</value>
    public string Token {
      // The token ":" under which this transformation is registered.
      get { return ":"; }
    }

    /// <summary>
    ///   Transforms the specified input.
    /// </summary>
    /// <param name="input">The input.</param>
    /// <param name="regexName">The name of the regular expression to use.</param>
    /// <returns>The result of the transformation.</returns>
    public string Transform( string input, string regexName ) {
      ErrorHandling.CheckForNull("input",input);
      if ( string.IsNullOrEmpty( regexName ) ) {
        throw new ArgumentNullException( "regexName" );
      }

      string matchGroup;

      var newRegexName = GetRegexNameAndMatchGroup( regexName, out matchGroup );
      // An unknown name throws rather than returning an empty string, unlike a failed match.
      if ( _regularExpressions.All( x => x.Name != newRegexName ) ) {
        throw new ArgumentException( string.Format( Syrilix_Web_Texts.RegularExpressionNotFound, newRegexName ) );
      }

      // Names compare case-sensitively and the first registered expression with the name is used
      // if several share it.
      return _regularExpressions.Where( x => x.Name == newRegexName ).Select( x => x ).First().Execute( input, matchGroup );
    }

    /// <summary>
    /// Splits "name.group" at the dot; empty pieces are dropped, so "name." or ".name" keep the
    /// whole text as the name with no group.
    /// </summary>
    private static string GetRegexNameAndMatchGroup( string regexName, out string matchGroup ) {
      var splitted = regexName.Split( ".".ToCharArray(),
                                      StringSplitOptions.RemoveEmptyEntries );
      // More than one group part, as in "a.b.c", is rejected.
      if ( splitted.Length > 2 ) {
        throw new ArgumentException( string.Format( Syrilix_Web_Texts.InvalidRegularExpressionName), regexName );
      }

      var newRegexName = regexName;
      matchGroup = string.Empty;
      if ( splitted.Length == 2 ) {
        newRegexName = splitted[ 0 ];
        matchGroup = splitted[ 1 ];
      }
      return newRegexName;
    }
  }
}
