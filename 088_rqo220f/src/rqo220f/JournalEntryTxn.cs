namespace rqo220f
{
  /// <summary>
  /// Journal entry transaction with 13 ordered fields and a list of debit and credit lines.
  /// </summary>
  internal sealed class JournalEntryTxn: KGM
  {
  internal Kbh Y;
  internal Kbt j;
  internal Kbh K;
  internal Kbh l;
  internal Kbh dfw;
  internal KbM P;
  internal Kbh V;
  internal JournalLineList dfx;
  internal KbS w;
  internal KbY I;
  internal KbY G;
  internal KbG A;

  internal override string nA()   {string s1 = "JournalEntry"; return s1;}
  internal override int ny()    {int i = -1; return i;}
  internal override int nz()  {int i = -1; return i;}

  protected internal override void nj()
  {
    // g is set to the full count at once, so every slot from 0 to 12 has to be filled below.
    R = new FieldBase[13];
    g = 13;
    // Declare all actual simple fields that this aggregate will contain.
    Y= new Kbh((object)this, "", "Id", "TxnID", 2, 0, 0);
    dfw = new Kbh((object)this, "", "EditSequence", "EditSequence", 2, 0, 0);
    j = new Kbt((object)this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
    V = new Kbh((object)this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
    P = new KbM((object)this, "", "TransactionDate", "TxnDate", 3, 2, 2);
    K= new Kbh((object)this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
    l = new Kbh((object)this, "", "TimeModified", "TimeModified", 2, 2, 0);

    dfx = new JournalLineList(this, 0, 1, 2);
    w = new KbS((object)this, 0, "Adjustment", "IsAdjustment", 1, 1, 2);
    G = new KbY(this, false, "IsHomeCurrencyAdjustment", "IsHomeCurrencyAdjustment", 1, 2, 2);
    I = new KbY(this, false, "IsAmountsEnteredInHomeCurrency", "IsAmountsEnteredInHomeCurrency", 1, 1, 2);
    cyt = new Kbw((object)this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
    A = new KbG(this, "", "Currency", "CurrencyRef", 1, 1, 2);

    // Now assign supported versions.
    G.b("8.0");
    I.b("8.0");
    cyt.b("8.0");
    A.b("8.0");

      // IsAdjustment needs version 3.0 or later.
      w.b("3.0");

    // Now assign above values to ordered member variables.
    R[0] = Y;
    R[1] = K;
    R[2] = l;
    R[3] = dfw;
    R[4] = j;

    // The slots are assigned by index, not in writing order: TxnDate comes before RefNumber in the
    // request.
    R[6] = V;
    R[5] = P;

    R[7] = w;

    // The line list goes last, after all simple fields.
    R[12] = dfx;

    R[10] = A;
    R[11] = cyt;
    R[9] = I;
    R[8] = G;
  }
    //
    public JournalEntryTxn(object parent, object ctx) : base(ctx)
    {
      //Constructor that initializes required sub-objects to correct defaults
      if (parent is KuA)
      {
         cwa = (KuA)parent;
      }

      this.nj();
    }

 // Accessors
    public string J() {string ID = Y.c(); return ID;}
    public string c() {string n = V.c(); return n;}
    public string O() {string T = P.c(); return T;}
    public int X() {int T = w.b(); return T;}
    public nXA Q() {nXA v = dfx.D(); return v;}
    public void S(int f) {w.a(f);}

  //Mutators
    public void b(string TxnDate) {P.G(TxnDate);}
    public void N(string refNumber) {V.G(refNumber);}
    protected internal override void ss(KOf newListToAdd) {dfx.J(newListToAdd);}
    protected internal override int tp(int T, int tF)
    {
      int tS;
      switch (T)
      {
       case 5 :
        // Usage 5 is 1 when version 2.0 is supported and 0 otherwise.
        tS = k("2.0") ? 1 : 0;
        break;
       default :
          // Any other usage code means the caller is out of step with this class, so it fails with
          // 904.
          throw new QbComponentException(904, "Internal error: Unknown usage for field " + T);
       }
      return tS;
    }
    
    protected internal override void nq()
    {
      // A journal entry can be modified only at version 6.0 or later; error 752 otherwise.
      bool b = k("6.0");
      if (!b)
        {
        throw new QbComponentException(752,"QBXMLVersion must be 6.0 or higher to modify Journal Entry transactions.");
        }
    }
  }
} // ns
