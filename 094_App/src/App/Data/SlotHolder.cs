/*
 * Keeps nine TextSlot objects and an integer counter: each Read method returns its slot's e()
 * result, GetCounter returns the counter, ClearAll calls v() on all nine slots and zeroes the
 * counter, and Clone gives a shallow copy.
 */
using System;

namespace App.Data {
  internal sealed class SlotHolder : ICloneable {
    private TextSlot first = new TextSlot();
    private TextSlot second = new TextSlot();
    private TextSlot third = new TextSlot();
    private TextSlot fourth = new TextSlot();
    private int counter;
    private TextSlot fifth = new TextSlot();
    private TextSlot sixth = new TextSlot();
    private TextSlot seventh = new TextSlot();
    private TextSlot eighth = new TextSlot();
    private TextSlot ninth = new TextSlot();

    /// <summary>
    /// The slot objects stay the same instances, since v() is called on each one and none is
    /// replaced.
    /// </summary>
    public void ClearAll ( ) { first.v ( ); second.v ( ); third.v ( ); fourth.v ( ); counter = 0; fifth.v ( ); sixth.v ( ); seventh.v ( ); eighth.v ( ); ninth.v ( ); }
    public string ReadFirst ( ) { var v = first.e ( ); return v; }
    public string ReadSecond ( ) { var v = second.e ( ); return v; }
    public string ReadThird ( ) { var v = third.e ( ); return v; }
    public string ReadFourth ( ) { var v = fourth.e ( ); return v; }
    public int GetCounter ( ) { var v = counter; return v; }
    public string ReadFifth ( ) { var v = fifth.e ( ); return v; }
    public string ReadSixth ( ) { var v = sixth.e ( ); return v; }
    public string ReadSeventh ( ) { var v = seventh.e ( ); return v; }
    public string ReadEighth ( ) { var v = eighth.e ( ); return v; }
    public string ReadNinth ( ) { var v = ninth.e ( ); return v; }

    /// <summary>
    /// MemberwiseClone copies field references, so the clone shares the same nine TextSlot objects
    /// with this holder and a change to a slot through one shows through the other; only the
    /// counter is copied by value.
    /// </summary>
    public object Clone ( ) { var v = MemberwiseClone ( ); return v; }
  }
}
