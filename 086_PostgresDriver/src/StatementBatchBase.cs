/*
 * Collects repeated executions of one SQL statement as a batch, then runs them and records one
 * error code and exception per row. AddBatch calls the subclass BindValues to turn each parameter
 * collection into a row of values, and also keeps a cloned parameter set. Execute2 hands the
 * gathered rows to statement items built by CreateBatchItem. MatchesStatement decides whether
 * another parsed statement fits this batch by comparing table and column names. ValuesInsertBatch
 * is the concrete insert case.
 */
using System;
using EvdeFen.Sql;

namespace PostgresDriver
{
  internal abstract class StatementBatchBase
  {
    
    /// <summary>
    /// Shared by all instances: the first batch is named "1", the next "2", and so on.
    /// </summary>
    private static int counter = 1;
    private string name;
    private ItemList<QueryParameterCollection> parameterSets;
    private ItemList<int> errorCodes;
    private ItemList<Exception> errors;

    private ISessionContext context;

    protected internal StatementBatchBase(ISessionContext a)
    {
      context = a;
      parameterSets = new ItemList<QueryParameterCollection>();
      this.errorCodes = new ItemList<int>();
      errors = new ItemList<System.Exception>();
      name = System.Convert.ToString(counter++);
    }

    /// <summary>
    /// errorCodes and errors are only added here, so entry i of each describes the same row.
    /// </summary>
    protected internal void AddError(int a, System.Exception b)
    {
      this.errorCodes.Add(a);
      errors.Add(b);
    }

    /// <summary>
    /// BindValues runs first, so a failure there stores no parameter set. A null b is stored as a
    /// null entry, which keeps GetParameters indexes in line with AddBatch calls.
    /// </summary>
    public void AddBatch(SqlStatement a, QueryParameterCollection b)
    {
      BindValues(a, b);
      QueryParameterCollection wY = null;

      if (b != null)
      {
        wY = new QueryParameterCollection();
        
        foreach (QueryParameter x in b)
        {
          wY.Add((QueryParameter)x.Clone());
        }
      }

      parameterSets.Add(wY);
    }
    

    protected internal abstract bool MatchesStatement(SqlParser a);
    
    protected internal abstract void BindValues(SqlStatement a, QueryParameterCollection b);

    public bool Matches(SqlParser a)
    {
      bool k = this.MatchesStatement(a);
      return k;
    }

    public QueryParameterCollection GetParameters(int a)
    {
      QueryParameterCollection x = parameterSets.qG(a);
      return x;
    }

    public int BatchCount()
    {
      int r = parameterSets.Ge();
      return r;
    }

    /// <summary>
    /// Gives 0 when the index is past the recorded codes, for example when errorCodes.Ge() is 3 and
    /// a is 3.
    /// </summary>
    public int GetErrorCode(int a)
    {
      int vp = this.errorCodes.Ge() > a ? this.errorCodes.qG(a) : 0;
      return vp;
    }

    public System.Exception GetError(int a)
    {
      System.Exception rp = errors.qG(a);
      return rp;
    }

    protected internal abstract void Execute(PostgresConnection a);
    
    public void Execute2(PostgresConnection a)
    {
      Execute(a);
    }

    protected internal ISessionContext GetContext()
    {
      ISessionContext cvc1 = context;
      return cvc1;
    }
  }

  internal abstract class ColumnBatch<TItem> : StatementBatchBase where TItem : BatchStatement
  {
    /// <summary>
    /// Holds each batch column name in lower case, used as a set for matching.
    /// </summary>
    private KeyValueMap<string, object> columnNames = new KeyValueMap<string, object>();
    private ItemList<ItemList<object>> rows = new ItemList<ItemList<object>>();
    private string tableName;
    private SqlCollection<SqlColumn> columns;

    /// <summary>
    /// The table name comes from the statement of a.hu(), not from b.
    /// </summary>
    protected internal ColumnBatch(ISessionContext a, SqlCollection<SqlColumn> b) : base(a)
    {
      columns = b;
      SqlStatement c = a.hu().GetStatement();
      this.tableName = (c.GetTableName());

      foreach (SqlColumn d in b)
      {
        string r = d.GetColumnName().ToLower();
        columnNames.Ak(r, r);
      }
    }

    protected internal abstract TItem CreateBatchItem(ItemList<ItemList<object>> a, PostgresConnection b, ISessionContext c);
    
    protected internal void AddRow(ItemList<object> a)
    {
      this.rows.Add(a);
    }

    /// <summary>
    /// A leading "@" on the expression's parameter name goes through StringHelper.g before the
    /// first parameter accepted by StringHelper.o is used. A null b makes the foreach throw.
    /// </summary>
    protected internal object ResolveValue(SqlValueExpression a, QueryParameterCollection b)
    {
      string jA = a.GetParameterName();
      
      if (!(StringChecks.JY(jA)) && jA.StartsWith("@"))
      {
        jA = StringHelper.g(jA, 1);
      }

      object wY = null;

      bool ig = false;

      foreach (QueryParameter eL in b)
      {
        if (StringHelper.o(jA, eL.GetName()))
        {
          wY = eL.GetOriginalValue();
          ig = true;

          // For date values, data type 17 calls ad(2) and data type 5 calls ad(1); other types
          // leave the value unchanged.
          if (wY is DateFormatter)
          {
            if (eL.GetDataType() == 17)
            {
              ((DateFormatter)wY).ad(2);
            }
            else if (eL.GetDataType() == 5)
            {
              ((DateFormatter)wY).ad(1);
            }
          }
          
          break;
        }
      }

      if (!ig)
      {
        throw new System.Exception("Unable to bind the parameter @" + jA);
      }

      return wY;
    }

    /// <summary>
    /// Compares lower-cased column names and counts each one only once. Batch columns (id, Name)
    /// and statement columns (NAME, id, id) give t = 2. The match holds when that count equals
    /// columnNames.r(); columns not in the batch are ignored.
    /// </summary>
    protected internal override bool MatchesStatement(SqlParser a)
    {
      SqlStatement b = a.GetStatement();
      bool k;

      if (!StringChecks.iR(this.tableName, b.GetTableName()))
        k = false;
      else
      {
        KeyValueMap<string, object> d = new KeyValueMap<string, object>();
        int t = 0;

        foreach (SqlColumn c in b.GetColumns())
        {
          string r = c.GetColumnName().ToLower();
          if (columnNames.Contains(r) && !d.Contains(r))
          {
            d.Ak(r, r);
            t += 1;
          }
        }

        k = t == columnNames.r();
      }
 
      return k;
    }

    /// <summary>
    /// Adds one row with a value per batch column, in order. Parameter columns are resolved from b.
    /// Other columns take the column at the same index j from GetReferenceColumns, giving null when
    /// it is a null value or evaluates to null.
    /// </summary>
    protected internal override void BindValues(SqlStatement a, QueryParameterCollection b)
    {
      ItemList<object> wY = new ItemList<object>();
      
      for (int j = 0; j < columns.Size(); j++)
      {
        SqlColumn h = columns.Get(j);
        object obj = null;
        
        if (h.IsValueParameter())
        {
          obj = ResolveValue((SqlValueExpression)h.GetValueExpr(), b);
        }
        else
        {
          SqlColumn s = this.GetReferenceColumns(a).Get(j);
          
          if (!s.IsValueNull())
          {
            SqlValue u = s.EvaluateValue();
            obj = u == null ? null : u.GetOriginalValue();
          }
        }

        wY.Add(obj);
      }

      AddRow(wY);
    }
    
    protected internal abstract SqlCollection<SqlColumn> GetReferenceColumns(SqlStatement a);

    /// <summary>
    /// Each item's row count is read before it runs. Every row of that item then gets its
    /// GetAffected code and the same exception, which is null on success.
    /// </summary>
    protected internal override void Execute(PostgresConnection a)
    {
      ItemList<TItem> q = BuildItems(a);

      foreach (TItem o in q)
      {
          System.Exception ea = null;
          int h = o.CountRows2();
          
          try
          {
            o.ExecuteCommand(false);
          }
          catch (System.Exception ee)
          {
              ea = ee;
          }

        for (int bK = 0; bK < h; bK++)
        {
            AddError(o.GetAffected(bK), ea);
        }
      }
    }

    /// <summary>
    /// The loop body runs at least once, so one item is made even with no rows. It stops only when
    /// rows.Ge() is no longer above 0.
    /// </summary>
    protected internal ItemList<TItem> BuildItems(PostgresConnection a)
    {
      ItemList<TItem> z = new ItemList<TItem>();

      do
      {
        z.Add(this.CreateBatchItem(this.rows, a, GetContext().hO()));
      }
      while (this.rows.Ge() > 0);

      return z;
    }
  }

  internal abstract class InsertBatch : ColumnBatch<ColumnListStatement>
  {
    private SqlCollection<SqlExpression[]> valueRows;

    protected internal InsertBatch(ISessionContext a) : base(a, a.hu().GetStatement().GetColumns())
    {
      // Set only when the statement lists no columns; otherwise it stays null and the column-based
      // binding is used.
      this.valueRows = a.hu().GetStatement().GetColumns().Size() > 0 ? null : a.hu().GetInsert().GetValues();
    }

    protected internal override ColumnListStatement CreateBatchItem(ItemList<ItemList<object>> a, PostgresConnection b, ISessionContext c)
    {
      ColumnListStatement d = this.CreateInsertItem(a, b, c);
      return d;
    }

    protected internal override SqlCollection<SqlColumn> GetReferenceColumns(SqlStatement a)
    {
      SqlCollection<SqlColumn> wY = a.GetColumns();
      return wY;
    }

    protected internal override void BindValues(SqlStatement a, QueryParameterCollection b)
    {
      if (this.valueRows == null)
      {
        base.BindValues(a, b);
      }
      else
      {
        ItemList<object> wY = new ItemList<object>();
        
        for (int j = 0; j < this.valueRows.Size(); j++)
        {
          SqlExpression[] h = this.valueRows.Get(j);
          
          for (int s = 0; s < h.Length; s++)
          {
            SqlExpression r = h[s];

            if (!(r is SqlValueExpression))
            {
              continue;
            }
            
            SqlValueExpression q = (SqlValueExpression)r;
            object obj;
            
            if (q.IsParameter())
            {
              obj = ResolveValue(q, b);
            }
            else
            {
              SqlValue o = q.Evaluate();
              obj = o == null || o.GetValueType() == SqlValueType.NULL ? null : o.GetOriginalValue();
            }

            wY.Add(obj);
          }
        }

        AddRow(wY);
      }
    }

    protected internal abstract ColumnListStatement CreateInsertItem(ItemList<ItemList<object>> a, PostgresConnection b, ISessionContext c);

  }

  internal sealed class ValuesInsertBatch : InsertBatch
  {

    protected internal ValuesInsertBatch(ISessionContext a) : base(a) { }
    
    /// <summary>
    /// Each item is an InsertStatement built over the shared row list, the connection and the given
    /// context.
    /// </summary>
    protected internal override ColumnListStatement CreateInsertItem(ItemList<ItemList<object>> a, PostgresConnection b, ISessionContext c)
    {
      ColumnListStatement d = new InsertStatement(a, b, c);
      return d;
    }

  }


}
