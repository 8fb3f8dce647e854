/*
 * Holds the provider's parameters in a KeyedCollection keyed by ParameterName, so they can be
 * reached by position or by name. The typed Add overloads build a SquareParameter, add it through
 * the IDataParameterCollection interface and return it. The indexers route through GetParameter
 * and SetParameter. Name lookups through the keyed collection are case-sensitive and ordinal, and
 * so is the IndexOf(string) scan.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.Square
{
  public class SquareParameterCollection : SquareConnector.ParameterCollectionBase
  {
    private KeyedCollection<string, SquareParameter> _parameters = new MyCollection();

    public new SquareParameter this[string name] {
      get { return (SquareParameter) GetParameter(name); } set { SetParameter(name, value); }
    }

    public new SquareParameter this[int index] {
      get { return (SquareParameter) GetParameter(index); } set { SetParameter(index, value); }
    }

    /// <summary>
    /// Casts first, so an object that is not a SquareParameter throws InvalidCastException. The
    /// returned index is Count - 1 because items are appended, so the first add on an empty
    /// collection returns 0. Adding a second parameter with a name already present makes the keyed
    /// collection throw ArgumentException.
    /// </summary>
    public override int Add(object squareParameter) {
      SquareParameter parameter = (SquareParameter)squareParameter;
      _parameters.Add(parameter);
      return this.Count - 1;
    }

    public SquareParameter Add(string name) {
      SquareParameter squareParameter = new SquareParameter(name, null);
      ((IDataParameterCollection) this).Add(squareParameter);
      return squareParameter;
    }

    public SquareParameter Add(string name, string sourceColumn) {
      SquareParameter squareParameter = new SquareParameter(name, DbType.Object, sourceColumn);
      ((IDataParameterCollection) this).Add(squareParameter);
      return squareParameter;
    }

    public SquareParameter Add(string name, object value) {
      SquareParameter squareParameter = new SquareParameter(name, value);
      ((IDataParameterCollection) this).Add(squareParameter);
      return squareParameter;
    }

    public SquareParameter AddWithValue(string name, object value) {
      SquareParameter squareParameter = new SquareParameter(name, value);
      ((IDataParameterCollection) this).Add(squareParameter);
      return squareParameter;
    }

    public SquareParameter Add(string name, DbType dbType) {
      SquareParameter squareParameter = new SquareParameter(name, dbType);
      ((IDataParameterCollection) this).Add(squareParameter);
      return squareParameter;
    }

    public SquareParameter Add(string name, DbType dbType, int size) {
      SquareParameter squareParameter = new SquareParameter(name, dbType, size);
      ((IDataParameterCollection) this).Add(squareParameter);
      return squareParameter;
    }

    public SquareParameter Add(string name, DbType dbType, int size, string sourceColumn) {
      SquareParameter squareParameter = new SquareParameter(name, dbType, size, sourceColumn);
      ((IDataParameterCollection) this).Add(squareParameter);
      return squareParameter;
    }

    public override void AddRange(Array values) {
      // Each element is cast as it is enumerated, so a bad element throws after the earlier ones
      // have already been added.
      foreach (SquareParameter value in values) {
        _parameters.Add(value);
      }
    }

    public override void Clear() {
      _parameters.Clear();
    }

    public override bool Contains(string value) {
      return _parameters.Contains(value);
    }

    public override bool Contains(object value) {
      // Matches by reference only, so a different instance with the same name and value is not
      // found.
      foreach (object obj1 in _parameters) {
        if (value == obj1) {
          return true;
        }
      }
      return false;
    }

    public override void CopyTo(Array array, int index) {
      for (int i = 0; i < this.Count & i < index + array.Length; i++) {
        array.SetValue(this[i], i + index);
      }
    }

    public override System.Collections.IEnumerator GetEnumerator() {
      return _parameters.GetEnumerator();
    }

    protected override DbParameter GetParameter(string parameterName) {
      // The keyed indexer throws KeyNotFoundException when no parameter has this name.
      return _parameters[parameterName];
    }

    protected override DbParameter GetParameter(int index) {
      return _parameters[index];
    }

    public override int IndexOf(string parameterName) {
      for (int i = 0; i < this.Count; i++) {
        // Linear scan; a null name matches nothing and yields -1.
        if (parameterName != null && parameterName.Equals(_parameters[i].ParameterName)) {
          return i;
        }
      }
      return -1;
    }

    public override int IndexOf(object value) {
      return _parameters.IndexOf((SquareParameter) value);
    }

    public override void Insert(int index, object value) {
      _parameters.Insert(index, (SquareParameter) value);
    }

    public override void Remove(object value) {
      _parameters.Remove((SquareParameter)value);
    }

    public override void RemoveAt(string parameterName) {
      _parameters.RemoveAt(IndexOf(parameterName));
    }

    public override void RemoveAt(int index) {
      _parameters.RemoveAt(index);
    }

    protected override void SetParameter(string parameterName, DbParameter value) {
      // Keeps the replaced parameter's position: with a, b, c, setting "b" removes index 1 and
      // inserts the new parameter back at index 1.
      int index = IndexOf(parameterName);
      if (index >= 0) {
        _parameters.RemoveAt(index);
      }
      Insert(index, value);
    }

    protected override void SetParameter(int index, DbParameter value) {
      // Replacing through the Collection indexer also updates the name key for that slot.
      _parameters[index] = (SquareParameter) value;
    }

    public override int Count {
      get { return _parameters.Count; }
    }

    public override bool IsFixedSize {
      get { return false; }
    }

    public override bool IsReadOnly {
      get { return false; }
    }

    /// <summary>
    /// Reports no synchronization support and offers no lock object.
    /// </summary>
    public override bool IsSynchronized {
      get { return false; }
    }

    public override object SyncRoot {
      get { return null; }
    }
      
    class MyCollection : KeyedCollection<string,SquareParameter>
    {
      /// <summary>
      /// The key is read when an item is inserted, so renaming a parameter afterwards does not
      /// update lookups by name.
      /// </summary>
      protected override string GetKeyForItem(SquareParameter item) {
        return item.ParameterName;
      }
    }
  }
}
