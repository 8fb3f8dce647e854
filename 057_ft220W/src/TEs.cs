namespace ft220W {
  using System;
  using System.Collections.Generic;

  internal abstract class TEs<TEN> {
    protected internal dQC<TEN> Y;
    private dQB<string, int> m_indexTable;
    /// <summary>
    /// the sort handler
    /// </summary>
    /// <param name="first">first column</param>
    /// <param name="second">second column</param>
    public abstract int TZ(TEN first, TEN second);

    /// <summary>
    /// get the name of column
    /// </summary>
    /// <param name="column">column object</param>
    protected internal abstract string Sr(TEN column);

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="columns">columns</param>
    protected internal TEs(TEN[] columns) {
      Y = new dQC<TEN>();
      foreach (TEN column in columns) {
        Y.Add(column);
      }
    }

    /// <summary>
    /// return the count of column
    /// </summary>
    public int v() {
      return Y.cw();
    }

    /// <summary>
    /// perform the sorting
    /// </summary>
    public void t() {
      Y.A(TZ);
    }

    /// <summary>
    /// constraint by filter condition
    /// </summary>
    /// <param name="conditions">the list of conditions</param>
    public void R(dQC<oaU> conditions) {
      if (conditions != null && conditions.cw() > 0) {
        dQC<TEN> filtered = new dQC<TEN>();
        using (dQl<TEN> columnEnumerator = Y.t()) {
          while (columnEnumerator.MoveNext()) {
            TEN current = columnEnumerator.get_Current();
            bool matches = true;
            using (dQl<oaU> conditionEnumerator = conditions.t()) {
              while (conditionEnumerator.MoveNext()) {
                oaU condition = conditionEnumerator.get_Current();
                if (!NU(current, condition.L, condition.O, condition.a)) {
                  matches = false;
                  break;
                }
              }
            }
            if (matches) {
              filtered.Add(current);
            }
          }
        }
        if (filtered.cw() != Y.cw()) {
          Y = filtered;
          E();
        }
      }
    }

    /// <summary>
    /// constraint by filter condition
    /// </summary>
    /// <param name="type">filter type</param>
    /// <param name="value">value to compare with</param>
    public void s(int type, string value) {
      v(type, value, null);
    }

    /// <summary>
    /// constraint by filter condition
    /// </summary>
    /// <param name="type">filter type</param>
    /// <param name="value">value to compare with</param>
    /// <param name="extra">key of the extra information to compare, or null for the column name</param>
    public void v(int type, string value, string extra) {
      if (value == null) {
        value = "";
      }
      dQC<TEN> filtered = new dQC<TEN>();
      using (dQl<TEN> enumerator = Y.t()) {
        while (enumerator.MoveNext()) {
          TEN current = enumerator.get_Current();
          if (NU(current, type, value, extra)) {
            filtered.Add(current);
          }
        }
      }
      if (filtered.cw() != Y.cw()) {
        Y = filtered;
        E();
      }
    }

    /// <summary>
    /// append the columns of another collection
    /// </summary>
    /// <param name="other">the other collection</param>
    public void Q(TEs<TEN> other) {
      L(other, null);
    }

    /// <summary>
    /// append columns; without a name all columns of the other collection are appended,
    /// with a name the column of that name is appended if it exists
    /// </summary>
    /// <param name="other">the other collection</param>
    /// <param name="columnName">name of the column, or null</param>
    public void L(TEs<TEN> other, string columnName) {
      if (columnName != null) {
        if (other.W(columnName)) {
          Y.Add(other.H(columnName));
          m_indexTable = null;
        }
      } else {
        Y.R(other.Y);
        m_indexTable = null;
      }
    }

    /// <summary>
    /// append the given columns to the collection
    /// </summary>
    /// <param name="columns">the array of columns</param>
    public void u(TEN[] columns) {
      if (columns != null && columns.Length > 0) {
        TEN[] array = columns;
        foreach (TEN value in array) {
          Y.Add(value);
        }
      }
      m_indexTable = null;
    }

    /// <summary>
    /// Insert the column at last index
    /// </summary>
    /// <param name="column">the column</param>
    public void E(TEN column) {
      Y.Add(column);
    }

    /// <summary>
    /// Delete column that given.
    /// </summary>
    /// <param name="column">the column to be deleted.</param>
    public void n(TEN column) {
      Y.Remove(column);
    }

    /// <summary>
    /// Find the extra information of column that specified in index
    /// </summary>
    /// <param name="index">the index of column</param>
    /// <param name="key">key name of element</param>
    /// <returns>the value of pointed element. if does not exists then return null</returns>
    public virtual string wr(int index, string key) {
      throw oNz.C("ColumnCollection", "ExtraInfo is not implemented on ColumnCollection");
    }

    /// <summary>
    /// Find the extra information of the column with the given name
    /// </summary>
    /// <param name="columnName">the name of column</param>
    /// <param name="key">key name of element</param>
    /// <returns>the value of pointed element. if does not exists then return null</returns>
    public virtual string wr(string columnName, string key) {
      throw oNz.C("ColumnCollection", "ExtraInfo is not implemented on ColumnCollection");
    }

    /// <summary>
    /// Find all extra information (defined by alt) of column that specified in index
    /// </summary>
    /// <param name="index">the index of column</param>
    /// <param name="key">key name of element</param>
    public virtual string[] wT(int index, string key) {
      throw oNz.C("ColumnCollection", "ExtraInfo is not implemented on ColumnCollection");
    }

    public virtual string[] SX(string key) {
      throw oNz.C("ColumnCollection", "ExtraInfo is not implemented on ColumnCollection");
    }

    /// <summary>
    /// check whether the given column name is contained in the collection
    /// </summary>
    /// <param name="columnName">column name</param>
    public bool W(string columnName) {
      try {
        BuildIndexTable();
        string key = (columnName == null) ? "" : columnName.ToUpper();
        return m_indexTable.ContainsKey(key);
      } catch (System.Exception) {
        return false;
      }
    }

    /// <summary>
    /// Clear column index table
    /// </summary>
    public void E() {
      m_indexTable = null;
    }

    /// <summary>
    /// check whether this object is empty or not
    /// </summary>
    /// <returns>true if this collection is empty. otherwise returns false</returns>
    public bool m() {
      return Y == null || Y.cw() <= 0;
    }

    /// <summary>
    /// get pointed column object specified in index
    /// </summary>
    /// <param name="index">index of column</param>
    /// <returns>column object at the given index</returns>
    public TEN x(int index) {
      if (index > -1 && index < Y.cw()) {
        return Y.bw(index);
      }
      SY(index);
      return default(TEN);
    }

    /// <summary>
    /// Set the column at the given index
    /// </summary>
    /// <param name="index">the column index</param>
    /// <param name="column">column object to be set</param>
    public void i(int index, TEN column) {
      if (index > -1 && index < Y.cw()) {
        Y.G(index, column);
      } else {
        SY(index);
      }
    }

    /// <summary>
    /// Find the index of column
    /// </summary>
    /// <param name="column">column object</param>
    /// <returns>the index of column</returns>
    public int k(TEN column) {
      return Y.IndexOf(column);
    }

    internal dQC<TEN> P() {
      return Y;
    }

    protected internal virtual void SY(int index) {
      throw oNz.C("Collection", "The {0} {1} out of range", new object[2] { "index", (object)index });
    }

    protected internal virtual void Sg(string key) {
      throw oNz.C("Collection", "The key [{0}] does not exist.", new object[1] { key });
    }

    protected internal virtual string wI(TEN column, string key) {
      return null;
    }

    /// <summary>
    /// get the column with the given name
    /// </summary>
    protected internal TEN H(string columnName) {
      BuildIndexTable();
      string key = (columnName == null) ? "" : columnName.ToUpper();
      if (m_indexTable.ContainsKey(key)) {
        int index = m_indexTable.A(key);
        return Y.bw(index);
      }
      Sg(columnName);
      return default(TEN);
    }
    /// <summary>
    /// Comparison string
    /// </summary>
    protected internal int v(string first, string second) {
      first = ((first == null) ? null : first.ToLower());
      second = ((second == null) ? null : second.ToLower());
      if (first != null) {
        if (second == null) {
          return 0;
        }
        return first.CompareTo(second);
      }
      if (second == null) {
        return 0;
      }
      return -1;
    }

    protected internal virtual bool NU(TEN column, int type, string value, string extra) {
      if (type == 0) {
        return true;
      }
      if (1 == type) {
        string name = (extra == null) ? Sr(column) : wI(column, extra);
        return name != null && dEU.R(name, value);
      }
      if (2 == type) {
        return oCm.G(((extra == null) ? Sr(column) : wI(column, extra)), value, true);
      }
      if (3 == type) {
        return oCm.RO(((extra == null) ? Sr(column) : wI(column, extra)), value, true);
      }
      if (4 == type) {
        return oCm.RR(((extra == null) ? Sr(column) : wI(column, extra)), value, true);
      }
      if (5 == type) {
        string name = (extra == null) ? Sr(column) : wI(column, extra);
        return oCm.If(value, name);
      }
      if (6 == type) {
        string name = (extra == null) ? Sr(column) : wI(column, extra);
        return name == null || !dEU.R(name, value);
      }
      return false;
    }

    /// <summary>
    /// generate a table for identifying the index
    /// </summary>
    private void BuildIndexTable() {
      if (m_indexTable == null) {
        m_indexTable = new dQB<string, int>();
        int index = -1;
        using (dQl<TEN> enumerator = Y.t()) {
          while (enumerator.MoveNext()) {
            TEN current = enumerator.get_Current();
            index++;
            string name = Sr(current);
            if (!oCm.Ah(name)) {
              string key = name.ToUpper();
              m_indexTable.R(key, index);
            }
          }
        }
      }
    }
  }
}
