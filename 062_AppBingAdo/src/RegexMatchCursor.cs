/*
 * Steps through a precomputed MatchCollection and exposes the groups of the current match.
 */
using System;
using System.Text.RegularExpressions;
namespace App.BingAdo{
  sealed class RegexMatchCursor {
    MatchCollection matchList = null;
    int matchIndex = 0;
    Match lastMatch = null;
    int _start = 0, _end = 0, _lastEnd = 0;
    bool _hasNext = false;
    String _text = "";
    public RegexMatchCursor(String str, MatchCollection matches) {
      _text = str;
      matchList = matches;
      // Reset already advances to the first match, so that match is current right after
      // construction; calling MoveNext first would skip it.
      Reset();
    }

    public bool HasMatch() {
      // _hasNext is only set by Reset, so this reports whether any match exists, not whether more
      // remain.
      return _hasNext;
    }

    public bool MoveNext() {
      bool hasNext = false;
      if (matchList != null) {
        hasNext = (matchIndex < matchList.Count);
        if (hasNext) {
          lastMatch = matchList[matchIndex++];
          _lastEnd = _end;
          this._start = lastMatch.Index;
          this._end = _start + lastMatch.Length;
        } else {
          lastMatch = null;
        }
      }
      return hasNext;
    }

    public String GetGroup(int index) {
      // With no current match lastMatch is null and this throws NullReferenceException; group 0 is
      // the whole match.
      return lastMatch.Groups[index].Value;
    }

    public void Reset() {
      matchIndex = 0;
      lastMatch = null;
      _start = 0;
      _end = 0;
      _lastEnd = 0;
      _hasNext = MoveNext();
    }
  }
}
