namespace rqo220f
{
//
  internal sealed class ItemReceiptItemLine : ItemLineBase
  {
  /// <summary>
  /// Item line of an item receipt, adding the manually closed flag and the invoiced amount to the
  /// shared line fields.
  /// </summary>
  private KbS manuallyClosed;
  private KOe invoicedAmount;

  public ItemReceiptItemLine() : base()
  {
    O("Items Undefined", 1, 1, 2);
  }
  
  /// <summary>
  /// The raw XML is kept in d next to its parsed values.
  /// </summary>
  public ItemReceiptItemLine(string s)
  {
    O("Items Undefined", 1, 1, 2);
    sK(s);
    d = s;
  }

    // Accessors
  public string H()
  {string s1 = invoicedAmount.H(); return s1;}
  public int c()
  {int i = manuallyClosed.b(); return i;}
  public void H(int i)
  {manuallyClosed.a(i);}

  public override string nK()
  {string s1 = base.nK(); string t = s1 == null ? "ItemLineMod" : s1; return t;}
  internal override string ns()
  {
    FieldBase field = this;
    // j is set to 1 before the base builds the add text; it changes how that text is produced.
    field.j = 1;
    string lAdd = base.ns();
    return lAdd;
  }

    protected internal override void nF()
  {
    base.nF();

    manuallyClosed = new KbS((object)null, 0, "IsManuallyClosed", "IsManuallyClosed", 2, 1, 2);
    invoicedAmount  = new KOe((object)null, "", "InvoicedAmount", "Invoiced", 2, 2, 0);

    AggregateBase aggregate = this;
    KGf line = this;
    KGP lineBase = this;
    aggregate.a = 0;
    // 26 slots, one for each entry below; the order here is the order of the request elements.
    aggregate.P = new FieldBase[26];
    aggregate.P[aggregate.a++] = line.V;
    aggregate.P[aggregate.a++] = V;
    aggregate.P[aggregate.a++] = a;
    aggregate.P[aggregate.a++] = lineBase.A;
    aggregate.P[aggregate.a++] = line.J;
    aggregate.P[aggregate.a++] = line.g;
    aggregate.P[aggregate.a++] = cyh;
    aggregate.P[aggregate.a++] = A;
    aggregate.P[aggregate.a++] = j;
    aggregate.P[aggregate.a++] = L;
    aggregate.P[aggregate.a++] = l;
    aggregate.P[aggregate.a++] = cyf;
    aggregate.P[aggregate.a++] = o;
    aggregate.P[aggregate.a++] = y;
    aggregate.P[aggregate.a++] = cyj;
    aggregate.P[aggregate.a++] = cyg;
    aggregate.P[aggregate.a++] = lineBase.p;
    aggregate.P[aggregate.a++] = this.n;
    aggregate.P[aggregate.a++] = cyk;
    aggregate.P[aggregate.a++] = S;
    // InvoicedAmount sits between field S and field g so the elements come out in that order.
    aggregate.P[aggregate.a++] = invoicedAmount;
    aggregate.P[aggregate.a++] = g;
    aggregate.P[aggregate.a++] = cye;
    aggregate.P[aggregate.a++] = lineBase.U;
    aggregate.P[aggregate.a++] = this.R;
    aggregate.P[aggregate.a++] = manuallyClosed;
  }
  }
}
