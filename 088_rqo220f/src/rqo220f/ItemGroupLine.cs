using System;

namespace rqo220f
{
  /// <summary>
  /// Line of an item group or an inventory assembly, holding an item reference, a quantity and a
  /// unit of measure.
  /// </summary>
  internal sealed class ItemGroupLine : KGf, ICloneable
  {
  private KbG itemRef;

  public ItemGroupLine() : base() 
  {
    O("ItemGroupLine", 1, 1, 2);
  }
  
  public ItemGroupLine(string sXml, bool IsItemReceipt) : this()
  {
    // The mode is set before parsing so the XML is read under the element names that match it.
    G(IsItemReceipt);
    sK(sXml);
  }

//  Clone method.
    public object Clone()
    {
      object o = MemberwiseClone();
      return o;
    }
    
  protected internal override void nF()
  {
    // The reference is kept in its own field because G(bool) renames it after construction.
    itemRef = new KbG(null, "", "Item", "ItemRef", 1, 0, 2);
    J = new Kbw((object)null, "", "Quantity", "Quantity", 1, 1, 2);
    g = new Kbh((object)null, "", "UnitOfMeasure", "UnitOfMeasure", 1, 1, 2);

    AggregateBase aggregate = this;
    aggregate.a = 0;
    aggregate.P = new FieldBase[3];
    aggregate.P[aggregate.a++] = itemRef;
    aggregate.P[aggregate.a++] = J;
    aggregate.P[aggregate.a++] = g;
    // UnitOfMeasure is written only for version 7.0 and later.
    g.b("7.0");

    // Defaults to the item group naming; the XML constructor switches it afterwards when needed.
    G(false);
  }
  public string c() {string value = J.nI(); return value;}
  public string S() {string value = itemRef.J(); return value;}
  public string b() {string value = itemRef.r(); return value;}
  public string a() {string value = g.c(); return value;}
  public void Q(string value) {J.a(value);}
  public void S(string value) {itemRef.L(value);}
  public void f(string value) {itemRef.P(value);}
  public void P(string value) {g.G(value);}
  public void G(bool isItemReceipt)
  {
    // An item receipt uses ItemInventoryAssemblyLine with an ItemInventoryRef reference; otherwise
    // ItemGroupLine with ItemRef.
    if (isItemReceipt)
    {
     H("ItemInventoryAssemblyLine");k("ItemInventoryAssemblyLine");
     itemRef.f("ItemInventoryRef");
    }
    else
    {
     H("ItemGroupLine");k("ItemGroupLine");
     itemRef.f("ItemRef");
    }
  }
  public override string nd()
  {
    string s1 = "<" + nn() + ">";
    return s1;
  }
  
  public override string nm()
  {
    string s1 = "</" + nn() + ">";
    return s1;
  }
  /// <summary>
  /// Modify requests use the same open and close tags as add requests.
  /// </summary>
  public override string ng() {string sn = nd(); return sn;}
  public override string nB() {string s1 = nm(); return s1;}
  }
}
