using System;

namespace rqo220f
{
//
  internal sealed class JournalLine : KGf, ICloneable
  {
  internal Kbh h;
  internal Kbc dfy;
  internal Kbc dfz;
  internal KbG dga;
  internal KbG K;
  internal KbG u;
  internal KOe dgb;
  internal KbG m;

  /// <summary>
  /// The Earnings name is only the first one; the element name really comes from the debit or
  /// credit type.
  /// </summary>
  public JournalLine() : base()
  {
    O("Earnings", 1, 1, 2);
  }

  // Constructor with JournalDebitLine or JournalCreditLine deduced from the XML.
  public JournalLine(string xmlStr) : this()
  {
    sK(xmlStr);
    // Any line without a JournalCreditLine tag is taken as a debit, so an empty string gives a
    // debit line.
    if (xmlStr.IndexOf("<JournalCreditLine", StringComparison.Ordinal) < 0)
        {
        rr(0);
        }
        else
        {
          rr(1);
        }
     }
// Clone method.
    public object Clone()
    {
      object object1 = MemberwiseClone();
      return object1;
    }

    protected internal override void nF()
  {
    V = new Kbh((object)null, "", "LineId", "TxnLineID", 2, 0, 0);
    dfz = new Kbc(null, 0, "JournalLineType", "JournalLineType", 2, 1, 1, 2);
    dga = new KbG(null, "", "Account", "AccountRef", 1, 1, 2);
    dgb = new KOe((object)null, "", "Amount", "Amount", 1, 1, 2);
    h = new Kbh((object)null, "", "Memo", "Memo", 1, 1, 2);
    K = new KbG(null, "", "Entity", "EntityRef", 1, 1, 2);
    u = new KbG(null, "", "Class", "ClassRef", 1, 1, 2);
    // BillableStatus maps Billable to 1, NotBillable to 2 and HasBeenBilled to 3, and is sent from
    // version 3.0.
    dfy = new Kbc(null, 0, "BillableStatus", "BillableStatus", 1, 1, 2, 3);
    m = new KbG(null, "", "TaxItem", "ItemSalesTaxRef", 1, 1, 2);

    // The sales tax item reference is sent from version 6.0.
    m.b("6.0");
    dfy.b("3.0");
    dfy.L(false);
    dfy.b("Billable", 1);
    dfy.b("NotBillable", 2);
    dfy.b("HasBeenBilled", 3);
    // Line type 0 is Debit and 1 is Credit; nK builds the element name from this label.
    dfz.b("Debit", 0);
    dfz.b("Credit", 1);

    AggregateBase aggregate = this;
    aggregate.a = 0;
    aggregate.P = new FieldBase[9];
    aggregate.P[aggregate.a++] = V;
    aggregate.P[aggregate.a++] = dfz;
    aggregate.P[aggregate.a++] = dga;
    aggregate.P[aggregate.a++] = dgb;
    aggregate.P[aggregate.a++] = h;
    aggregate.P[aggregate.a++] = K;
    aggregate.P[aggregate.a++] = u;
    aggregate.P[aggregate.a++] = m;
    aggregate.P[aggregate.a++] = dfy;
  }
    public override string nd()
    {
      string s1 = "<" + nK() + ">";
      return s1;
    }
    
    public override string nm()
    {
      string s1 = "</" + nK() + ">";
      return s1;
    }
    
    /// <summary>
    /// In modify requests both kinds of line share the JournalLineMod element.
    /// </summary>
    public override string ng()
    {
      string s1 = "<JournalLineMod>";
      return s1;
    }
    
    public override string nB()
    {
      string s1 = "</JournalLineMod>";
      return s1;
    }
    
    public override string nK()
    {
      // For example, type 1 gives "JournalCreditLine".
      string s1 = "Journal" + dfz.nI() + "Line";
      return s1;
    }
    public string S() {string s1 = dga.J(); return s1;
    }
    public string e() {string s1 = dga.r(); return s1;}
    public string Y() {string s1 = dgb.H(); return s1;}
    public string X() {string s1 = h.c(); return s1;}
    public string O()
    {string s1 = K.J(); return s1;}
    public string i(){string s1 = K.r(); return s1;}
    public string b() {string s1 = u.J(); return s1;}
    public string W() {string s1 = u.r(); return s1;}
    public int L() {int i = dfy.Q(); return i;}
    public string T() {string s1 = m.r(); return s1;}
    public string J() {string s1 = m.J(); return s1;}
    public int f() {int i = dfz.Q(); return i;}
    public void J(string n) {dga.L(n);}
    public void r(string n) {dga.P(n);}
    public void G(string n) {dgb.f(n);}
    public void W(string n) {h.G(n);}
    public void D(string n) {K.L(n);}
    public void Q(string n) {K.P(n);}
    public void Y(string n) {u.L(n);}
    public void X(string n) {u.P(n);}
    public void S(int n) {dfy.nh(n);}
    public void Z(string n) {m.P(n);}
    public void rJ(string n) {m.L(n);}
    public void rr(int n) {dfz.nh(n);}
  }
}
