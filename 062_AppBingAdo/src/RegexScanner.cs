/*
 * Turns option bits into RegexOptions and runs the stored pattern against text, returning a cursor
 * over all matches.
 */
using System;
using System.Text.RegularExpressions;
namespace App.BingAdo {
  sealed class RegexScanner {
    private const int MATCH_SINGLE_LINE = 1;
    private const int MATCH_MULTI_LINE = 2;
    private const int MATCH_CASE_INDEPENDENT = 4;

    public RegexScanner(String regexp) : this(regexp, 0) {}

    RegexOptions opts = RegexOptions.None;
    String regex = "";
    public RegexScanner(String regexp, int options){
      opts = RegexOptions.None;
      // Bit 1 wins over bit 2, so options 3 give only Singleline; e.g. 6 gives Multiline and
      // IgnoreCase, always plus CultureInvariant.
      if ((options & MATCH_SINGLE_LINE) == MATCH_SINGLE_LINE) {
        opts |= RegexOptions.Singleline;
      } else if ((options & MATCH_MULTI_LINE) == MATCH_MULTI_LINE) {
        opts |= RegexOptions.Multiline;
      }
      if ((options & MATCH_CASE_INDEPENDENT) == MATCH_CASE_INDEPENDENT) {
        opts |= RegexOptions.IgnoreCase;
      }
      opts |= RegexOptions.CultureInvariant;
      regex = regexp;
    }

    public RegexMatchCursor Scan(String str) {
      // The pattern is only parsed here, so an invalid one throws ArgumentException at Scan, not
      // in the constructor.
      return new RegexMatchCursor(str, Regex.Matches(str, regex, opts));
    }
  }
}
