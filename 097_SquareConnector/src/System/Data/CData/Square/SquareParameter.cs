/*
 * Defines the provider's DbParameter. Each public constructor first runs the private one to set
 * defaults and then applies its own arguments. Every public property forwards to a get/set pair
 * inherited from ParameterBase.
 */
using System;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.Square
{
  public class SquareParameter : SquareConnector.ParameterBase, ICloneable
  {

    public SquareParameter(): this((string)null)
    {
    }

    public SquareParameter(string name, DbType dbType): this(name)
    {
      F = dbType;
      I = true;
    }

    public SquareParameter(string name, object value): this(name)
    {
      // The value is stored through the same i call that the Value setter uses.
      i(value);
    }

    public SquareParameter(string name, int value): this(name)
    {
      i(value);
    }

    public SquareParameter(string name, object value, DbType dbType): this(name)
    {
      F = dbType;
      I = true;
      i(value);
    }

    public SquareParameter(string name, DbType dbType, int size): this(name)
    {
      F = dbType;
      I = true;
      y = size;
    }

    public SquareParameter(string name, DbType dbType, int size, string sourceColumn): this(name)
    {
      F = dbType;
      I = true;
      y = size;
      g = sourceColumn;
    }

    public SquareParameter(string name, DbType dbType, string sourceColumn): this(name)
    {
      F = dbType;
      I = true;
      g = sourceColumn;
    }

    /// <summary>
    /// Defaults that every parameter starts from: Input direction, Current row version,
    /// DbType.Object and size -1, with no source column.
    /// </summary>
    private SquareParameter(string name)
    {
      J = name;
      blr = null;
      g = null;
      blo = true;
      blq = DataRowVersion.Current;
      bln = ParameterDirection.Input;
      F = DbType.Object;
      I = false;
      y = -1;
    }

    public static bool IsParam(string name)
    {
    	return SquareConnector.ParameterBase.T(name);
    }

    /// <summary>
    /// Builds the copy through the private constructor, then overwrites each field that constructor
    /// set with this instance's value.
    /// </summary>
    public virtual SquareParameter Clone() {
      SquareParameter p = new SquareParameter(J);
      p.blr = blr;
      p.g = g;
      p.blo = blo;
      p.blq = blq;
      p.bln = bln;
      p.F = F;
      p.I = I;
      p.y = y;
      return p;
    }

    /// <summary>
    /// Explicit ICloneable member returning the typed copy, so callers holding the interface get
    /// the same result.
    /// </summary>
    object ICloneable.Clone() {
      return this.Clone();
    }

    public override DbType DbType {
      get { return i(); } set { U(value); }
    }

    public override ParameterDirection Direction {
      get { return V(); } set { b(value); }
    }

    public override bool IsNullable {
      get { return a(); } set { a(value); }
    }

    public override string ParameterName {
      get { return O(); } set { O(value); }
    }

    public override int Size {
      get { return s(); } set { l(value); }
    }

    public override string SourceColumn {
      get { return N(); } set { M(value); }
    }

    public override bool SourceColumnNullMapping {
      get { return D(); } set { q(value); }
    }

    public override DataRowVersion SourceVersion {
      get { return Y(); } set { Y(value); }
    }

    public override object Value {
      get { return C(); } set { i(value); }
    }
  }
}
