namespace rqo220f
{
  /// <summary>
  /// List of item lines; every new line gets this list's settings.
  /// </summary>
  internal sealed class ItemLineList : LineListBase
  {
  internal ItemLineList(object InParent, string addAggregateName, string addMethodName, string createListName, string modListName,  int minVersIn, int maxVersIn, int listSup) :
  base(InParent, addAggregateName, addMethodName, createListName, modListName,  minVersIn, maxVersIn, listSup)
  {
  }

//  Here we create elements for the list record name;
//  something like addItemLine.
  public override void nu(string n)
  {
    // The line just added is the last one, so y.S() reaches it and copies c, K, N and O from this
    // list into it.
    y.Add((object)new ItemReceiptItemLine(n));
    ((ItemReceiptItemLine)y.S()).k(this.c);
    ((ItemReceiptItemLine)y.S()).H(this.K);
  ((KGf)y.S()).X(N);
  ((KGf)y.S()).P(O);
  }
  }
}
