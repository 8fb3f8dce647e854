namespace EvdeFen.Sql;

using System;

/// <summary>
/// Token type enum.  The T-SQL language parsed associates names
/// to token typesâ for example: you can specify that an identifier will be named T_IDENT
/// rather than T_ID2453.
/// </summary>
public enum TokenKind
{
  /// <summary>
  /// For identifiers (e.g. field names)
  /// </summary>
  Identifier,
  /// <summary>
  /// Identifier is 0, so an unset token kind reads as an identifier.
  /// </summary>
  Keyword,
  /// <summary>
  /// System variable in T-SQL
  /// </summary>
  Parameter,
  /// <summary>
  /// Single quoted strings are returned by the lexer without
  /// the quotes.
  /// </summary>
  Str,
  /// <summary>
  /// UnquotedStr is a separate kind from Str, so a check for Str alone misses it.
  /// </summary>
  UnquotedStr,
  Number,
  Bool,
  Operator,
  Comment,
  Open,
  Close,
  Dot,
  Null,
  ESCInitiator,
  ESCTerminator,
  Reference
}
