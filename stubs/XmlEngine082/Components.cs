// Stand-in for the EDI component bases, property lists, node-buffer writer base and packet writer of part 082's XML/EDI library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace sr240k {
  /// <summary>
  /// The base of the EDI components that work with one standard (VTI sets it: 0 X12, 1 EDIFACT,
  /// 2 TRADACOMS, 3 HL7, 4 NCPDP, ...; nothing here reads it back).
  /// </summary>
  public abstract class XOX : VMW {
    protected XOX(object owner, object context) : base(owner, context) {
    }

    public void VTI(int value) { }
  }

  /// <summary>The base of the EDI writers that work with one standard (VTI sets it; nothing here reads it back).</summary>
  public abstract class XOU : VMW {
    protected XOU(object owner, object context) : base(owner, context) {
    }

    public void VTI(int value) { }
  }

  /// <summary>The base of the EDI document components: P sets their standard (nothing here reads it back), VTW sets them back to their start.</summary>
  public abstract class XOW : VMW {
    protected XOW(object owner, object context) : base(owner, context) {
    }

    public void P(int value) { }

    public virtual void VTW() {
      lg();
    }
  }

  /// <summary>A name and a value: w the name, v the value.</summary>
  public sealed class AUU {
    private readonly string name;
    private readonly string value;

    public AUU(string name, string value) {
      this.name = name ?? "";
      this.value = value ?? "";
    }

    public string w() { return name; }
    public string v() { return value; }
  }

  /// <summary>Named values in the order given: t adds one, a empties them, R gives them.</summary>
  public sealed class XVO {
    private readonly List<AUU> items = new List<AUU>();

    public void t(string name, string value) { items.Add(new AUU(name, value)); }
    public void a() { items.Clear(); }
    public IList<AUU> R() { return items.AsReadOnly(); }
  }

  /// <summary>A pending entry of a node buffer, stamped with its number (qx sets it, a reads it).</summary>
  public class XUb {
    private long id;

    public void qx(long value) { id = value; }
    public long a() { return id; }
  }

  /// <summary>A part attached to a node buffer: t its id, sw sets its state (1: its inserts are done).</summary>
  public class XUU {
    private readonly long id;
    private int state;

    public XUU(long id) {
      this.id = id;
    }

    public long t() { return id; }
    public void sw(int value) { state = value; }
    public int State { get { return state; } }
  }

  /// <summary>Writes packets (a, the last one marked) and closes (Ve).</summary>
  public interface XKJ {
    void a(byte[] data, int offset, int count, bool last);
    void Ve();
  }

  /// <summary>An item a node writer takes (a node of the tree being written): its name and its value.</summary>
  public class XIV {
    private readonly string name;
    private readonly string value;

    public XIV(string name, string value) {
      this.name = name ?? "";
      this.value = value ?? "";
    }

    public string Name { get { return name; } }
    public string Value { get { return value; } }
  }

  /// <summary>
  /// A node writer: VFZ takes an item, Fg/WU bytes, VBV text, VFU a number; VjX and VjI open and
  /// close a level, VBD ends the node with an id, M flushes, rD sets it back to its start; VFq and
  /// VBT are its switches (pretty-printing, whether it checks its input).
  /// </summary>
  public interface XIW {
    void VFq(bool value);
    void VBT(bool value);
    void rD();
    void VFZ(XIV item);
    void Fg(byte[] buffer, int offset, int count);
    void WU(int value);
    void VFU(int value);
    void VjX();
    void VjI();
    void VBV(string text);
    void VBD(long id);
    void M();
  }

  /// <summary>
  /// Ids given back: G gives one back, i takes one off the list of those out. This build hands no
  /// id out (no job here opens a node), so there is nothing to keep.
  /// </summary>
  public sealed class XIL {
    public void G(long id) {
    }

    public void i(long id) {
    }
  }

  /// <summary>
  /// The base of a node-buffer writer: g the writer it hands the output to (a memory buffer unless
  /// one is given), juh the id of a node still open (0: none), l and juo the ids given back; rD
  /// sets it back to its start, M flushes the output.
  /// </summary>
  public abstract class XIA {
    protected internal XIW g;
    protected internal long juh;
    protected internal readonly XIL l = new XIL();
    protected internal readonly XIL juo = new XIL();

    protected XIA() : this(new XIM()) {
    }

    protected XIA(XIW target) {
      g = target;
    }

    public virtual void rD() {
      juh = 0;
    }

    public void M() {
      g.M();
    }
  }

  /// <summary>The memory buffer a node writer writes into when it is given none: nothing reads it back, so it keeps nothing.</summary>
  public sealed class XIM : XIW {
    public void VFq(bool value) { }
    public void VBT(bool value) { }
    public void rD() { }
    public void VFZ(XIV item) { }
    public void Fg(byte[] buffer, int offset, int count) { }
    public void WU(int value) { }
    public void VFU(int value) { }
    public void VjX() { }
    public void VjI() { }
    public void VBV(string text) { }
    public void VBD(long id) { }
    public void M() { }
  }
}
