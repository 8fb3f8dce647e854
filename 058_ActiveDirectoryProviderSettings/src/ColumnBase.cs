/*
 * Common base for computed columns. It holds a name, an optional parent, an optional cached value
 * and a list of attached objects compared by reference. Evaluate returns the cached value when one
 * is set and otherwise asks the subclass to compute one. Column info is built once by the subclass
 * and copied with the requested index on each request. Most yes/no properties defer to the parent
 * and are false when there is none.
 */
using EvdeFen.Sql;
using System.Collections.Generic;

namespace ActiveDirectoryProvider.Settings
{
	internal abstract class ColumnBase : ValueBase, IColumn, IOutputColumn
	{
		private IColumn parent;

		private string name;

		private ColumnInfo columnInfo;

		private IValue cachedValue;

		private ItemList<object> attachedObjects = new ItemList<object>();

		protected ColumnBase(string name, IColumn parent) : base(null)
		{
			this.parent = parent;
			this.name = name;
		}

		/// <summary>
		/// Returns true when both sides have null children, and false when only one does or the
		/// counts differ. Otherwise it compares children pairwise in order with IsSameAs, stopping
		/// at the first mismatch.
		/// </summary>
		public static bool ArgumentsEqual(IColumn first, IColumn second, IRowContext context)
		{
			ItemList<IExpression> firstChildren = first.GetChildren();
			ItemList<IExpression> secondChildren = second.GetChildren();
			if ((firstChildren == null) ^ (secondChildren == null))
			{
				return false;
			}
			if (firstChildren == null && secondChildren == null)
			{
				return true;
			}
			if (firstChildren.Size() != secondChildren.Size())
			{
				return false;
			}
			for (int i = 0; i < firstChildren.Size(); i++)
			{
				IExpression left = firstChildren.GetItem(i);
				IExpression right = secondChildren.GetItem(i);
				if (!left.IsSameAs(right, context))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A null type name becomes an empty string, and the data type is left as -99.
		/// </summary>
		protected ColumnInfo CreateMetaInfo(int index)
		{
			string text = GetTypeName();
			if (text == null)
			{
				text = "";
			}
			return new MetaInfo(index, "", "", text, text, GetName(), GetAlias(), -99, 0, 0, 0, 0, false, false, false, true, true, false, false, null, null, null);
		}

		protected abstract ColumnInfo BuildMetaInfo(int index, int depth);

		public bool IsOuterReference()
		{
			return false;
		}

		public bool IsMultiRow()
		{
			return false;
		}

		protected abstract IValue ComputeValue(IValueList scope);

		public void SetCachedValue(IValue value)
		{
			cachedValue = value;
		}

		public IValue GetCachedValue()
		{
			return cachedValue;
		}

		/// <summary>
		/// The first call builds the info with its index and depth; later calls reuse it and only
		/// pass the new index and the stored names to MetaInfo.CreateFrom.
		/// </summary>
		public ColumnInfo GetColumnInfo(int index, int depth)
		{
			if (columnInfo == null)
			{
				columnInfo = BuildMetaInfo(index, depth);
			}
			return MetaInfo.CreateFrom(index, columnInfo.GetTableName(), columnInfo.GetTableAlias(), columnInfo.GetColumnName(), columnInfo.GetColumnAlias(), columnInfo);
		}

		public string GetName()
		{
			return name;
		}

		public IColumn GetParent()
		{
			return parent;
		}

		public abstract void ReplaceChild(IExpression oldChild, IExpression newChild);

		public abstract ItemList<IExpression> GetChildren();

		public abstract bool IsConstant();

		public abstract string GetTypeName();

		public abstract void Bind(IRowContext context);

		public abstract IValue ResolveValue(IValueList scope);

		public abstract IColumn[] GetSelfArray();

		public void AttachObject(object item)
		{
			attachedObjects.Add(item);
		}

		public void DetachObject(object item)
		{
			attachedObjects.Remove(item);
		}

		/// <summary>
		/// Membership is by reference, not Equals; a null item is never found.
		/// </summary>
		public bool ContainsObject(object item)
		{
			if (item == null)
			{
				return false;
			}
			using (System.Collections.Generic.IEnumerator<object> enumerator = attachedObjects.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (item == enumerator.Current)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True as soon as any item is attached; a null list gives false.
		/// </summary>
		public bool ContainsAnyObject(ItemList<object> items)
		{
			if (items == null)
			{
				return false;
			}
			using (System.Collections.Generic.IEnumerator<object> enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (ContainsObject(current))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Names must match ignoring case before the children are compared.
		/// </summary>
		public bool IsSameAs(IColumn other, IRowContext context)
		{
			if (!JsonStringUtil.EqualsIgnoreCase(GetName(), other.GetName()))
			{
				return false;
			}
			return ColumnBase.ArgumentsEqual(this, other, context);
		}

		/// <summary>
		/// While a non-null value is cached, ComputeValue is skipped entirely; setting the cache
		/// back to null restores computation.
		/// </summary>
		public IValue Evaluate(IValueList scope)
		{
			if (cachedValue != null)
			{
				return cachedValue;
			}
			return ComputeValue(scope);
		}

		public virtual void SetIndex(int value)
		{
		}

		public virtual void SetPosition(int value)
		{
		}

		public virtual string GetAlias()
		{
			return GetName();
		}

		/// <summary>
		/// Like the other yes/no properties below, this defers to the parent and gives false when
		/// there is none.
		/// </summary>
		public virtual bool IsAggregateFree()
		{
			return GetParent() != null && GetParent().IsAggregateFree();
		}

		public virtual bool IsPrimaryKey()
		{
			return GetParent() != null && GetParent().IsPrimaryKey();
		}

		public virtual bool IsNumeric()
		{
			return GetParent() != null && GetParent().IsNumeric();
		}

		public virtual bool IsVisible()
		{
			return GetParent() != null && GetParent().IsVisible();
		}

		public virtual bool IsGrouped()
		{
			return GetParent() != null && GetParent().IsGrouped();
		}

		public virtual bool IsSorted()
		{
			return GetParent() != null && GetParent().IsSorted();
		}

		public virtual bool IsDistinct()
		{
			return GetParent() != null && GetParent().IsDistinct();
		}

		public virtual bool IsComputed()
		{
			return GetParent() != null && GetParent().IsComputed();
		}

		public virtual void ApplyOrder(IOrderSpec order)
		{
		}

		public virtual void Reset()
		{
		}

		public abstract int GetIndex();

		public abstract int GetPosition();
	}
}
