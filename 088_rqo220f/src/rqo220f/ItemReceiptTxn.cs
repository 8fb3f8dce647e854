namespace rqo220f
{
  /// <summary>
  /// Item receipt transaction with its header fields and line lists in request order.
  /// </summary>
  internal sealed class ItemReceiptTxn : KGY
  {
  private Kbh linkToTxnId;
  internal override string nA() {string s = "ItemReceipt"; return s;}
  /// <summary>
  /// The header ends at the last LinkedTxn-related entry; the lines follow up to the field end
  /// index.
  /// </summary>
  internal override int ny() {int i = fieldEndIndex; return i;}
  internal override int nz() {int i = headerEndIndex; return i;}
  private int fieldEndIndex = -1;
  private int headerEndIndex = -1;

  public ItemReceiptTxn(object parent, object context) : base(context)
  {
    //Constructor that initializes required sub-objects to correct defaults
    if (parent is KuM)
    {
       cwa = (KuM)parent;
    }
    this.nj();
  }

  protected internal override void nj()
  {
    base.nj();
    base.d = new KOe((object)this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
    Y = new KbM((object)this, "", "TransactionDate", "TxnDate", 1, 1, 2);
    // LinkToTxnID is kept in a private field so a() can set it.
    linkToTxnId = new Kbh((object)this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
    ((KGM)this).n = new Kbz(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);

    KYz list = this;
    list.g = 0;
    // The array has 20 slots but 20 fields are placed; adding one more field needs a larger array.
    R = new FieldBase[20];
    R[list.g++] = M;
    R[list.g++] = A;
    R[list.g++] = czl;
    R[list.g++] = y;
    R[list.g++] = x;
    R[list.g++] = w;
    R[list.g++] = base.f;
    R[list.g++] = Y;
    R[list.g++] = base.d;
    R[list.g++] = czn;
    R[list.g++] = base.h;
    R[list.g++] = S;
    R[list.g++] = g;
    R[list.g++] = cyt;
    R[list.g++] = linkToTxnId;
    R[list.g++] = ((KGM)this).n;
    R[list.g++] = I;
    R[list.g++] = this.n;
    // headerEndIndex marks the last header field, 17 when the entries above stay as they are.
    headerEndIndex = list.g-1;
    R[list.g++] = czm;
    R[list.g++] = b;
    fieldEndIndex = list.g-1;
    // This field is limited to the UK 8.0 version.
    g.b("UK8.0"); // NOTE: UK is not a typo.
  }

  public void a(string i) {linkToTxnId.G(i);}
  public nXA f() {nXA i = ((KGM)this).n.S(); return i;}

  /// <summary>
  /// Modifying is allowed at every version, so no check is made.
  /// </summary>
  protected internal override void nq() {}
  }
}
