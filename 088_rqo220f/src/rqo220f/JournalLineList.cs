namespace rqo220f
{
  /// <summary>
  /// List of journal lines; added as JournalCreditLine and modified as JournalDebitLine list names.
  /// </summary>
  internal sealed class JournalLineList : LineListBase
  {
  internal JournalLineList(object InParent, int minVersIn, int maxVersIn, int listSup) : 
  base(InParent, "", "", "JournalCreditLine", "JournalDebitLine",  minVersIn, maxVersIn, listSup)
  {
  }

//  Here we create elements for the list record name.
  public override void nu(string v)
  {
    // Each raw line is parsed into a journal line that works out debit or credit from its own XML.
    y.Add((object)new JournalLine(v));
  }

// Accessors

  public nXA D()
  {
    nXA l = y; return l;
  }

  }
}
