using System;

namespace rqo220f
{
  /// <summary>
  /// Purchase details of an inventory item; no field has an XML element name of its own, each is
  /// given "N/A".
  /// </summary>
  internal sealed class ItemPurchaseInfo: ICloneable
  {
    // ICloneable Clone method.
    public object Clone()
    {
      object o = MemberwiseClone();
      return o;
    }

  internal KOe o = null;
  internal Kbh a = null;
  internal KbM dft = null;
  internal KbG dfu = null;
  internal KbG q = null;
  internal KbG dfv = null;
  internal KbG B = null;
    
  /// <summary>
  /// Every field is created here, so the accessors never meet a null field.
  /// </summary>
  public ItemPurchaseInfo()
  {  //Constructor that initializes required sub-objects to correct defaults
    dft     = new KbM((object)this, "", "PurchaseDate", "N/A", 0, 0, 2);
    o    = new KOe((object)this, "", "PurchaseCost", "N/A", 0, 0, 2);
    a = new Kbh((object)this, "", "PurchaseDescription", "N/A", 0, 0, 2);
    dfu = new KbG(this, "", "PurchasePreferredVendor", "N/A", 0, 0, 2);
    // The expense account is the only field here built with 2 in place of 0 as its second number.
    q= new KbG(this, "", "PurchaseExpenseAccount", "N/A", 0, 2, 2);
    dfv = new KbG(this, "", "PurchaseCOGSAccount", "N/A", 0, 0, 2);
    B = new KbG(this, "", "PurchaseAssetAccount", "N/A", 0, 0, 2);
  }

  /// <summary>
  /// Reads are paired by account: r() and J() for each reference, nI() in the group at the end.
  /// </summary>
  public string v(){string s1 = o.H();return s1;}
  public string X(){string s1 = dft.c();return s1;}
  public string f(){string s1 = a.c();return s1;}
  public string P(){string s1 = B.r();return s1;}
  public string D(){string s1 = B.J();return s1;}
  public string Q(){string s1 = dfv.r();return s1;}
  public string M(){string s1 = dfv.J();return s1;}
  public string c(){string s1 = q.r();return s1;}
  public string S(){string s1 = q.J();return s1;}
  public string Y(){string s1 = dfu.r();return s1;}
  public string G(){string s1 = dfu.J();return s1;}
  /// <summary>
  /// Each account has two setters, P and L, so a reference can be set through either form.
  /// </summary>
  public void S(string n) {B.P(n);}
  public void e(string n) {B.L(n);}
  public void Y(string n) {dfv.P(n);}
  public void X(string n) {dfv.L(n);}
  public void O(string n) {q.P(n);}
  public void i(string n) {q.L(n);}
  public void b(string n) {dfu.P(n);}
  public void W(string n) {dfu.L(n);}
  public void L(string n) {a.sK(n);}
  public void T(string n) {dft.sK(n);}
  public void J(string n) {o.sK(n);}
  public string i(){string s1 = B.nI();return s1;}
  public string O(){string s1 = dfv.nI();return s1;}
  public string b(){string s1 = q.nI();return s1;}
  public string e(){string s1 = dfu.nI();return s1;}
  }
}
