/*
 * Evaluates one windowed aggregate function row by row. Arguments arrive through ReplaceChild: the
 * first becomes the main argument and later ones become extra arguments. Bind binds them and picks
 * an Aggregator subclass by the function name, ApplyAggregate lets that aggregator check the
 * PARTITION BY and ORDER BY columns, and SetFrame attaches a state object for the current frame.
 * Each ComputeValue call evaluates the arguments for one row and folds them into that state;
 * ResolveValue reads the state back from the scope at the frame's index and finishes it into the
 * reported value.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
	internal class AggregateFormulaColumn : ColumnBase, IDescribable, IExpression, IColumn, IOutputColumn, IValue
	{
		/// <summary>
		/// Used only as the numeric part of a generated alias for a star argument; nothing here
		/// changes it, so every such alias ends in "_1".
		/// </summary>
		private static int StarAliasSuffix = 1;

		/// <summary>
		/// Null until Bind runs; ApplyAggregate, SetFrame, ComputeValue, ResolveValue,
		/// NeedsOrdering and BuildMetaInfo all dereference it, so Bind must come first.
		/// </summary>
		private Aggregator aggregator;

		private SqlFormulaColumn formulaColumn;

		/// <summary>
		/// Replaced by a constant-1 computed column when the argument was a bare "*".
		/// </summary>
		private IExpression mainArgument;

		/// <summary>
		/// Stays null rather than empty when there are no extra arguments; ReplaceExtraArgument
		/// resets it to null when its last item is removed.
		/// </summary>
		private ItemList<IExpression> extraArguments;

		private int index;

		private int position;

		private ColumnInfo metaInfo;

		/// <summary>
		/// Set by SetMainArgument for a "*" argument; CreateAggregator then rejects the star for
		/// every function except the two count forms.
		/// </summary>
		private bool isStar;

		/// <summary>
		/// Kept from the last SetFrame call so callers can reach the scope through GetLastScope.
		/// </summary>
		private IValueList lastScope;

		/// <summary>
		/// Set by the constructor, so ComputeValue folds rows unless a subclass calls MarkUnbound.
		/// </summary>
		private bool isBound;

		/// <summary>
		/// The column name comes from the formula column and is what CreateAggregator matches
		/// against; the formula column is also attached so ContainsObject can find this column by
		/// it.
		/// </summary>
		public AggregateFormulaColumn(SqlFormulaColumn column, IColumn parent) : base(column.GetColumnName(), parent)
		{
			formulaColumn = column;
			AttachObject(column);
			MarkBound();
		}

		protected void MarkBound()
		{
			isBound = true;
		}

		protected void MarkUnbound()
		{
			isBound = false;
		}

		/// <summary>
		/// Needs Bind to have run first. The aggregator throws here if its function needs an ORDER
		/// BY and orderBy is null.
		/// </summary>
		protected void ApplyAggregate(IColumn partitionBy, IColumn orderBy)
		{
			aggregator.ValidateArguments(GetName(), mainArgument, partitionBy, orderBy);
		}

		/// <summary>
		/// Order matters: AttachFrame fixes the state index and the state object before
		/// ComputeValue or ResolveValue use them.
		/// </summary>
		public void SetFrame(IValueList scope, int stateIndex, bool isRepeat)
		{
			aggregator.AttachFrame(scope, stateIndex, isRepeat);
			lastScope = scope;
		}

		/// <summary>
		/// A star argument yields the constant 1 that SetMainArgument put in its place, so each
		/// row reaches the aggregator (a null would leave the state unchanged).
		/// </summary>
		protected virtual IValue GetArgumentValue(IValueList scope)
		{
			if (!isStar)
			{
				return mainArgument.Evaluate(scope);
			}
			return mainArgument.Evaluate(scope);
		}

		protected virtual int GetDefaultOffset()
		{
			return 0;
		}

		protected virtual bool IsIgnoreNulls()
		{
			return false;
		}

		protected virtual int GetDefaultPosition()
		{
			return -1;
		}

		/// <summary>
		/// Returns null when there are no extra arguments, otherwise one value per extra argument
		/// in list order.
		/// </summary>
		protected virtual ItemList<IValue> GetExtraValues(IValueList scope)
		{
			ItemList<IValue> values = null;
			if (extraArguments != null)
			{
				values = new ItemList<IValue>();
				using (System.Collections.Generic.IEnumerator<IExpression> enumerator = extraArguments.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IExpression current = enumerator.Current;
						values.Add(current.Evaluate(scope));
					}
				}
			}
			return values;
		}

		/// <summary>
		/// The aggregator is chosen by a case-insensitive match of the column name. Most branches
		/// pass the argument's column info so the aggregator can report a data type; the two count
		/// branches pass none and report fixed types instead.
		/// </summary>
		protected virtual Aggregator CreateAggregator(IExpression argument, IRowContext context)
		{
			ColumnInfo info = argument.GetColumnInfo(-1, 0);
			// Both count forms are checked before the star test below, so COUNT(*) and its long
			// form are the only aggregates that accept a star argument.
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Count))
			{
				return new RankAggregator(context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.CountBig))
			{
				return new LongRankAggregator(context);
			}
			// Reached only for functions other than the two count forms; with a star argument they
			// throw instead of counting the constant 1.
			if (isStar)
			{
				throw new Exception("Aggregate function " + GetName().ToUpper() + " cannot contain '*' argument");
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Avg))
			{
				return new CumulativeAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Var))
			{
				return new OffsetRowNumberAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.VarP))
			{
				return new RunningProductAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.StDev))
			{
				return new RootMeanSquareAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.StDevP))
			{
				return new SqrtAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Min))
			{
				return new MinAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Max))
			{
				return new MaxAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Sum))
			{
				return new SumAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Median))
			{
				return new NumericOnlyAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.FirstValue))
			{
				return new FirstValueAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.LastValue))
			{
				return new OffsetAggregator(info, context, false);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Lag))
			{
				return new OffsetAggregator(info, context, true);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Lead))
			{
				return new LeadAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.Ntile))
			{
				return new NtileAggregator(info, context);
			}
			if (StringUtil.EqualsIgnoreCase(GetName(), FunctionNames.PercentRank))
			{
				return new PercentRankAggregator(info, context);
			}
			// Any unmatched function name gets an aggregator that never changes its state.
			return new PassThroughAggregator(info, context);
		}

		protected bool NeedsOrdering()
		{
			return aggregator.RequiresOrder();
		}

		/// <summary>
		/// Arguments must be bound before CreateAggregator reads the main argument's column info; a
		/// missing main argument fails the assert.
		/// </summary>
		public override void Bind(IRowContext context)
		{
			Assert.IsTrue(mainArgument != null);
			mainArgument.Bind(context);
			if (extraArguments != null)
			{
				using (System.Collections.Generic.IEnumerator<IExpression> enumerator = extraArguments.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						enumerator.Current.Bind(context);
					}
				}
			}
			aggregator = CreateAggregator(mainArgument, context);
		}

		/// <summary>
		/// The returned value is the state object itself, not a copy, so later rows keep changing
		/// what an earlier caller holds.
		/// </summary>
		protected override IValue ComputeValue(IValueList scope)
		{
			// An unbound column passes a null value, which GetResult treats like a null row and
			// returns the state unchanged.
			if (!isBound)
			{
				return aggregator.GetResult(null, null, 0, false, -1);
			}
			// Extra arguments are evaluated before the main one, and their values go to the
			// aggregator together with this column's default offset, null handling and position.
			ItemList<IValue> extraValues = GetExtraValues(scope);
			IValue value = GetArgumentValue(scope);
			return aggregator.GetResult(value, extraValues, GetDefaultOffset(), IsIgnoreNulls(), GetDefaultPosition());
		}

		/// <summary>
		/// Extra arguments are resolved first for their effect on the scope; their results are
		/// discarded and the value comes from the state stored at the frame's index.
		/// </summary>
		public override IValue ResolveValue(IValueList scope)
		{
			if (extraArguments != null)
			{
				using (System.Collections.Generic.IEnumerator<IExpression> enumerator = extraArguments.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						enumerator.Current.ResolveValue(scope);
					}
				}
			}
			return aggregator.GetCurrentValue(scope);
		}

		/// <summary>
		/// For a "*" expression without an alias, the alias is the function name plus "_" plus the
		/// suffix, e.g. "COUNT_1" for a column named COUNT. Any other argument, including null, is
		/// stored as given.
		/// </summary>
		private void SetMainArgument(IExpression argument)
		{
			if (argument is IStarExpression && StringUtil.EqualsIgnoreCase(((IStarExpression)argument).GetText(), "*"))
			{
				isStar = true;
				string alias = ((IStarExpression)argument).GetAlias();
				if (StringUtil.IsNullOrEmpty(alias))
				{
					alias = GetName() + "_" + AggregateFormulaColumn.StarAliasSuffix;
				}
				// The star is replaced by a computed numeric constant 1 owned by this column, so
				// every row hands the aggregator a non-null value.
				argument = new ComputedColumn(new SqlValueExpression(SqlValueType.NUMBER, "1"), this, alias);
			}
			mainArgument = argument;
		}

		private void AddExtraArgument(IExpression argument)
		{
			if (extraArguments == null)
			{
				extraArguments = new ItemList<IExpression>();
			}
			extraArguments.Add(argument);
		}

		/// <summary>
		/// Matches by reference and touches only the first match. A null new argument removes the
		/// entry instead of storing null.
		/// </summary>
		private void ReplaceExtraArgument(IExpression oldArgument, IExpression newArgument)
		{
			if (extraArguments == null)
			{
				return;
			}
			for (int i = 0; i < extraArguments.Size(); i++)
			{
				IExpression current = extraArguments.GetItem(i);
				if (oldArgument == current)
				{
					if (newArgument == null)
					{
						extraArguments.RemoveItem(i);
						break;
					}
					extraArguments.SetItem(i, newArgument);
					break;
				}
			}
			// Keeps the rule that an empty extra list is represented by null.
			if (extraArguments.Size() == 0)
			{
				extraArguments = null;
			}
		}

		protected ItemList<IExpression> GetExtraArguments()
		{
			return extraArguments;
		}

		/// <summary>
		/// Calls with a null old child append: the first fills the main argument and later ones
		/// become extra arguments.
		/// </summary>
		public override void ReplaceChild(IExpression oldChild, IExpression newChild)
		{
			// Once a star argument is in place, only the StarAggregateColumn subclass may replace
			// children; for this class the constant-1 argument is fixed.
			if (isStar && !(this is StarAggregateColumn))
			{
				return;
			}
			if (oldChild == null)
			{
				if (mainArgument == null)
				{
					SetMainArgument(newChild);
				}
				else
				{
					AddExtraArgument(newChild);
				}
			}
			else if (oldChild == mainArgument)
			{
				SetMainArgument(newChild);
			}
			else
			{
				ReplaceExtraArgument(oldChild, newChild);
			}
		}

		/// <summary>
		/// Returns null when no main argument is set, otherwise the main argument followed by the
		/// extras in order; ArgumentsEqual compares children by that position.
		/// </summary>
		public override ItemList<IExpression> GetChildren()
		{
			if (mainArgument == null)
			{
				return null;
			}
			ItemList<IExpression> children = new ItemList<IExpression>();
			children.Add(mainArgument);
			if (extraArguments != null)
			{
				children.AddAll((ICollection<IExpression>)extraArguments);
			}
			return children;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Constant only when a main argument exists and is constant itself.
		/// </summary>
		public override bool IsConstant()
		{
			return mainArgument != null && mainArgument.IsConstant();
		}

		/// <summary>
		/// Always false here, overriding the parent-based answer in ColumnBase, because this column
		/// computes an aggregate.
		/// </summary>
		public override bool IsAggregateFree()
		{
			return false;
		}

		public override bool IsVisible()
		{
			return true;
		}

		public override string GetTypeName()
		{
			return mainArgument.GetTypeName();
		}

		public bool IsCountAggregator()
		{
			return aggregator != null && aggregator is CumulativeAggregator;
		}

		public bool IsCountFunction()
		{
			return StringUtil.EqualsIgnoreCase(GetName(), "COUNT");
		}

		/// <summary>
		/// An explicit alias on the formula column wins; otherwise one is built from the formula
		/// column.
		/// </summary>
		public override string GetAlias()
		{
			string alias = formulaColumn.GetAlias();
			if (!StringUtil.IsNullOrEmpty(alias))
			{
				return alias;
			}
			return AliasBuilder.BuildAlias(formulaColumn);
		}

		public override int GetIndex()
		{
			return index;
		}

		public override void SetIndex(int value)
		{
			index = value;
		}

		public override int GetPosition()
		{
			return position;
		}

		public override void SetPosition(int value)
		{
			position = value;
		}

		public override IColumn[] GetSelfArray()
		{
			return new IColumn[]
			{
				this
			};
		}

		/// <summary>
		/// Computed once and cached; later calls ignore the new index and depth. The type comes
		/// from the aggregator, so Bind must run before the first call.
		/// </summary>
		protected override ColumnInfo BuildMetaInfo(int columnIndex, int depth)
		{
			if (metaInfo != null)
			{
				return metaInfo;
			}
			int dataType = aggregator.GetDataType();
			int size = SqlTypeMapper.GetColumnSize(dataType);
			int precision = SqlTypeMapper.GetPrecision(dataType);
			int displaySize = SqlTypeMapper.GetDisplaySize(dataType, size);
			metaInfo = new MetaInfo(columnIndex, "", "", "", "", GetName(), GetAlias(), dataType, 0, size, displaySize, precision, false, false, false, true, true, false, false, null, null, null);
			return metaInfo;
		}

		public IValueList GetLastScope()
		{
			return lastScope;
		}

		/// <summary>
		/// Base for all aggregators. It holds the state folded into for the current frame and the
		/// index at which that frame's state sits in the scope list.
		/// </summary>
		protected abstract class Aggregator
		{
			private IRowContext context;

			private ColumnInfo columnInfo;

			private IAggregateState state;

			private int stateIndex;

			public abstract IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position);

			protected static void ThrowOrderByRequired(string functionName)
			{
				throw new Exception("ORDER BY is mandated in the OVER clause for the function " + functionName + ".");
			}

			protected Aggregator(ColumnInfo columnInfo, IRowContext context)
			{
				this.columnInfo = columnInfo;
				this.context = context;
			}

			public virtual void ValidateArguments(string functionName, IColumn argument, IColumn partitionBy, IColumn orderBy)
			{
			}

			protected IRowContext GetContext()
			{
				return context;
			}

			public virtual IValue FinishValue(IAggregateState state)
			{
				return state;
			}

			/// <summary>
			/// Reuses the state already stored at the index when the scope is long enough; a new
			/// state is only returned, not added to the scope here. The default new state holds
			/// null.
			/// </summary>
			public virtual IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new BasicState(null);
			}

			/// <summary>
			/// A null or null-valued row leaves the state unchanged. Every Aggregate override
			/// therefore only sees non-null values when reached through here.
			/// </summary>
			public IValue GetResult(IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				if (value == null || value.IsNull())
				{
					return state;
				}
				return Aggregate(state, value, extraValues, offset, ignoreNulls, position);
			}

			/// <summary>
			/// Reads the state from the scope at the saved index rather than the field, then lets
			/// the subclass turn it into the final value.
			/// </summary>
			public IValue GetCurrentValue(IValueList scope)
			{
				IAggregateState current = (IAggregateState)scope.GetItem(stateIndex);
				return FinishValue(current);
			}

			/// <summary>
			/// Falls back to -99 when no column info was given, as for the count aggregators.
			/// </summary>
			public virtual int GetDataType()
			{
				if (columnInfo != null)
				{
					return columnInfo.GetDataType();
				}
				return -99;
			}

			/// <summary>
			/// Called through SetFrame; the index is kept for GetCurrentValue.
			/// </summary>
			public void AttachFrame(IValueList scope, int index, bool isRepeat)
			{
				stateIndex = index;
				state = CreateState(scope, index, isRepeat);
			}

			public virtual bool RequiresOrder()
			{
				return false;
			}
		}

		/// <summary>
		/// Used for unmatched function names; the state keeps whatever CreateState gave it.
		/// </summary>
		private sealed class PassThroughAggregator : Aggregator
		{
			public PassThroughAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				return state;
			}
		}

		/// <summary>
		/// Adds each row into the state and bumps the state's counter; the counter is read as the
		/// divisor by the dividing subclasses.
		/// </summary>
		private class SumAggregator : Aggregator
		{
			public SumAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				// The first value seeds the state. 32-bit and 16-bit integers are widened to long
				// and bytes to int, so later additions start from a wider type.
				if (state.IsNull())
				{
					object number = value.GetValue();
					if (value.GetTypeCode() == Arithmetic.TypeCodes.Int32.ToCode())
					{
						number = (long)(int)number;
					}
					else if (value.GetTypeCode() == Arithmetic.TypeCodes.Int16.ToCode())
					{
						number = (long)(short)number;
					}
					else if (value.GetTypeCode() == Arithmetic.TypeCodes.Byte.ToCode())
					{
						number = (int)(byte)number;
					}
					state.SetValue(number);
				}
				else
				{
					// Arithmetic.Add applies the row context; its result is unwrapped before
					// storing.
					state.SetValue(Arithmetic.Add(state, value, GetContext()).GetValue());
				}
				state.Increment();
				return state;
			}

			/// <summary>
			/// Reports a widened type for the sum: an input of type 2 reports 11, an input of 10 or
			/// 11 reports 12, and anything else passes through.
			/// </summary>
			public override int GetDataType()
			{
				int dataType = base.GetDataType();
				if (dataType == 2)
				{
					return 11;
				}
				if (dataType == 10 || dataType == 11)
				{
					return 12;
				}
				return dataType;
			}

			public override bool RequiresOrder()
			{
				return true;
			}
		}

		/// <summary>
		/// Keeps the running sum and count from SumAggregator and divides them when finishing. For
		/// inputs 2, 4 and 9 the sum is 15, the count 3, and the result 5.
		/// </summary>
		private class CumulativeAggregator : SumAggregator
		{
			private int dataType = -99;

			public CumulativeAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			protected virtual long ReadLong(IAggregateState state)
			{
				return state.GetCount();
			}

			protected virtual object ReadValue(IValue value)
			{
				return value.GetValue();
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				return base.Aggregate(state, value, extraValues, offset, ignoreNulls, position);
			}

			/// <summary>
			/// A null state, or one that never got a value, is returned as is. Otherwise the
			/// division result overwrites the stored sum in place, and the same state object is
			/// returned.
			/// </summary>
			public override IValue FinishValue(IAggregateState state)
			{
				if (state == null || state.IsNull())
				{
					return state;
				}
				// ReadLong gives the divisor and ReadValue shapes the quotient; subclasses
				// override these two hooks instead of this method.
				IValue result = Arithmetic.Divide(state, ReadLong(state));
				state.SetValue(ReadValue(result));
				return state;
			}

			/// <summary>
			/// Always reports type 8, remembered in the field after the first call.
			/// </summary>
			public override int GetDataType()
			{
				if (dataType != -99)
				{
					return dataType;
				}
				dataType = 8;
				return dataType;
			}
		}

		/// <summary>
		/// Stores values only if the first non-null value seen has one of the listed numeric type
		/// codes; the state is a RankState that does the final work in its Finish call.
		/// </summary>
		private sealed class NumericOnlyAggregator : CumulativeAggregator
		{
			private bool isNumeric;

			private bool checkType = true;

			public NumericOnlyAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new RankState();
			}

			/// <summary>
			/// The type is checked once: checkType is cleared after the first non-null value, so a
			/// non-numeric first value makes every later row be ignored too.
			/// </summary>
			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				if (checkType && !value.IsNull())
				{
					int typeCode = value.GetTypeCode();
					isNumeric = typeCode == Arithmetic.TypeCodes.Int64.ToCode() || typeCode == Arithmetic.TypeCodes.Double.ToCode() || typeCode == Arithmetic.TypeCodes.Decimal.ToCode() || typeCode == Arithmetic.TypeCodes.Int32.ToCode() || typeCode == Arithmetic.TypeCodes.Single.ToCode() || typeCode == Arithmetic.TypeCodes.Byte.ToCode() || typeCode == Arithmetic.TypeCodes.Int16.ToCode();
					checkType = false;
				}
				if (isNumeric)
				{
					state.SetValue(value);
				}
				return state;
			}

			/// <summary>
			/// Finishing goes to RankState.Finish with this aggregator's data type, which is 8 from
			/// the parent class.
			/// </summary>
			public override IValue FinishValue(IAggregateState state)
			{
				if (state == null || state.IsNull())
				{
					return state;
				}
				((RankState)state).Finish(GetDataType(), GetContext());
				return state;
			}
		}

		/// <summary>
		/// Keeps a running mean in a VarianceState and sums delta times newDelta for each row;
		/// finishing divides that sum by the row count. With one earlier value 2 (mean 2, sum 0), a
		/// new value 4 gives count 2, delta 2, mean 3 and newDelta 1, so the sum grows by 2;
		/// divided by the count of 2 this yields 1.
		/// </summary>
		private class RunningProductAggregator : CumulativeAggregator
		{
			public RunningProductAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new VarianceState();
			}

			/// <summary>
			/// Both deltas are cast to double, so the subtraction results must hold double values.
			/// </summary>
			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				VarianceState varianceState = (VarianceState)state;
				long count = varianceState.GetCount();
				// The incremented count is the divisor for the mean update; the state's own
				// counter is bumped separately at the end.
				count++;
				IValue mean = varianceState.GetMean();
				IValue delta = Arithmetic.Subtract(value, mean, GetContext());
				// The mean moves by delta divided by the new count before newDelta is taken, so
				// the two deltas use the old and new mean.
				mean = Arithmetic.Add(mean, Arithmetic.Divide(delta, count), GetContext());
				varianceState.SetMean(mean);
				IValue newDelta = Arithmetic.Subtract(value, mean, GetContext());
				object first = delta.GetValue();
				object second = newDelta.GetValue();
				IValue product = new ValueBase((double)first * (double)second);
				// The first product seeds the state; later products are added to it.
				state.SetValue(state.IsNull() ? product.GetValue() : Arithmetic.Add(state, product, GetContext()).GetValue());
				state.Increment();
				return state;
			}

			protected override object ReadValue(IValue value)
			{
				return value.GetValue();
			}
		}

		/// <summary>
		/// Finishes with the sum divided by the row count minus one: in the example of the parent
		/// class, 2 divided by 1 gives 2 instead of 1.
		/// </summary>
		private class OffsetRowNumberAggregator : RunningProductAggregator
		{
			public OffsetRowNumberAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			protected override long ReadLong(IAggregateState state)
			{
				return state.GetCount() - 1L;
			}
		}

		/// <summary>
		/// Takes the square root of the count-minus-one quotient, passing a null quotient through
		/// as null; with the parent example the result is the square root of 2.
		/// </summary>
		private sealed class RootMeanSquareAggregator : OffsetRowNumberAggregator
		{
			public RootMeanSquareAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			protected override object ReadValue(IValue value)
			{
				if (value.IsNull())
				{
					return null;
				}
				return Math.Sqrt((double)value.GetValue());
			}
		}

		/// <summary>
		/// Takes the square root of the quotient over the full row count: 1 in the parent class
		/// example.
		/// </summary>
		private sealed class SqrtAggregator : RunningProductAggregator
		{
			public SqrtAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			protected override object ReadValue(IValue value)
			{
				return Math.Sqrt((double)value.GetValue());
			}
		}

		/// <summary>
		/// Counts non-null rows. The state starts at 0 and holds the running count as an int. It
		/// reports type 11 and needs ordering.
		/// </summary>
		private class RankAggregator : Aggregator
		{
			private bool isRepeat;

			public RankAggregator(IRowContext context) : base(null, context)
			{
			}

			protected virtual object GetRankValue(IAggregateState state)
			{
				return (int)state.GetCount();
			}

			/// <summary>
			/// The repeat flag is captured per frame here, so it depends on the latest SetFrame
			/// call.
			/// </summary>
			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				this.isRepeat = isRepeat;
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new BasicState(0);
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				// In a repeat frame rows are not counted again and the count stays where it was.
				if (isRepeat)
				{
					return state;
				}
				state.Increment();
				state.SetValue(GetRankValue(state));
				return state;
			}

			public override bool RequiresOrder()
			{
				return true;
			}

			public override int GetDataType()
			{
				return 11;
			}
		}

		/// <summary>
		/// Same counting as its base, but the count is stored as a long and the type reported is
		/// 12.
		/// </summary>
		private sealed class LongRankAggregator : RankAggregator
		{
			public LongRankAggregator(IRowContext context) : base(context)
			{
			}

			protected override object GetRankValue(IAggregateState state)
			{
				return state.GetCount();
			}

			public override int GetDataType()
			{
				return 12;
			}
		}

		/// <summary>
		/// Keeps the smallest value; the first value is taken when the state is null, and on a tie
		/// the stored value stays.
		/// </summary>
		private sealed class MinAggregator : Aggregator
		{
			public MinAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				IValue result;
				// CompareTo runs with the row context; a result of zero or less keeps the state.
				if (!state.IsNull() && state.CompareTo(value, GetContext()) <= 0)
				{
					result = state;
				}
				else
				{
					result = value;
				}
				state.SetValue(result.GetValue());
				return state;
			}

			public override bool RequiresOrder()
			{
				return true;
			}
		}

		/// <summary>
		/// Keeps the largest value; the first value is taken when the state is null, and on a tie
		/// the stored value stays.
		/// </summary>
		private sealed class MaxAggregator : Aggregator
		{
			public MaxAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				IValue result;
				if (!state.IsNull() && state.CompareTo(value, GetContext()) >= 0)
				{
					result = state;
				}
				else
				{
					result = value;
				}
				state.SetValue(result.GetValue());
				return state;
			}

			public override bool RequiresOrder()
			{
				return true;
			}
		}

		/// <summary>
		/// Hands every non-null row, with its extra values, to a FirstValueState, which decides
		/// what to keep.
		/// </summary>
		private sealed class FirstValueAggregator : Aggregator
		{
			public FirstValueAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new FirstValueState();
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				// A null value is skipped, although GetResult already filters nulls before this
				// point.
				if (value.IsNull())
				{
					return state;
				}
				((FirstValueState)state).Accept(value, extraValues, GetContext());
				return state;
			}
		}

		/// <summary>
		/// The flag chooses the state type: an OffsetState when false and a LagState when true.
		/// Each row only advances the state by the offset; the row value itself is not passed on.
		/// </summary>
		private class OffsetAggregator : Aggregator
		{
			private bool isLag;

			public OffsetAggregator(ColumnInfo columnInfo, IRowContext context, bool isLag) : base(columnInfo, context)
			{
				this.isLag = isLag;
			}

			/// <summary>
			/// Throws when no ORDER BY column was given.
			/// </summary>
			public override void ValidateArguments(string functionName, IColumn argument, IColumn partitionBy, IColumn orderBy)
			{
				if (orderBy == null)
				{
					Aggregator.ThrowOrderByRequired(functionName);
				}
			}

			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				if (!isLag)
				{
					return new OffsetState();
				}
				return new LagState();
			}

			/// <summary>
			/// The offset and null handling come from ComputeValue, which passes this column's
			/// GetDefaultOffset and IsIgnoreNulls (0 and false here unless a subclass overrides
			/// them).
			/// </summary>
			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				((OffsetState)state).Advance(offset, ignoreNulls, GetContext());
				return state;
			}

			public override int GetDataType()
			{
				return 12;
			}
		}

		/// <summary>
		/// Overrides CreateState to return a LeadState, so the flag passed to the base constructor
		/// never reaches state creation.
		/// </summary>
		private sealed class LeadAggregator : OffsetAggregator
		{
			public LeadAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context, true)
			{
			}

			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new LeadState();
			}
		}

		/// <summary>
		/// Requires an ORDER BY and a constant computed argument; each row checks the value is a
		/// positive integer and updates an NtileState that starts at 1.
		/// </summary>
		private sealed class NtileAggregator : Aggregator
		{
			public NtileAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new NtileState(1L);
			}

			public override void ValidateArguments(string functionName, IColumn argument, IColumn partitionBy, IColumn orderBy)
			{
				if (orderBy == null)
				{
					Aggregator.ThrowOrderByRequired(functionName);
				}
				// Rejects any argument that is not a constant ComputedColumn, before any rows are
				// read.
				if (!(argument is ComputedColumn) || !argument.IsConstant())
				{
					throw new Exception("Only an outer scope or standalone expressions and sub-queries are allowed in the function 'NTILE'");
				}
			}

			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				// Only types 11 and 12 pass; 11 is read as int and 12 as long.
				int dataType = value.GetDataType();
				if (dataType != 11 && dataType != 12)
				{
					throw new Exception("Only constant integer value is allowed in the 'NTILE' argument.");
				}
				long buckets = dataType == 11 ? (int)value.GetValue() : (long)value.GetValue();
				// Zero or negative bucket counts throw; e.g. a constant 4 of type 11 gives 4
				// buckets, which the NtileState update then receives with the row position.
				if (buckets <= 0L)
				{
					throw new Exception("Function 'NTILE' takes only positive integer values");
				}
				((NtileState)state).Update(buckets, position, ignoreNulls);
				return state;
			}
		}

		/// <summary>
		/// Requires an ORDER BY and updates a PercentState, which starts at 0, from the row
		/// position. It reports type 8 and needs ordering.
		/// </summary>
		private sealed class PercentRankAggregator : Aggregator
		{
			public PercentRankAggregator(ColumnInfo columnInfo, IRowContext context) : base(columnInfo, context)
			{
			}

			public override IAggregateState CreateState(IValueList scope, int index, bool isRepeat)
			{
				if (scope.Count > index)
				{
					return (IAggregateState)scope.GetItem(index);
				}
				return new PercentState(0d);
			}

			public override void ValidateArguments(string functionName, IColumn argument, IColumn partitionBy, IColumn orderBy)
			{
				if (orderBy == null)
				{
					Aggregator.ThrowOrderByRequired(functionName);
				}
			}

			/// <summary>
			/// A non-zero offset is passed to the state as true and a zero offset as false.
			/// </summary>
			public override IValue Aggregate(IAggregateState state, IValue value, ItemList<IValue> extraValues, int offset, bool ignoreNulls, int position)
			{
				((PercentState)state).Update(position, ignoreNulls, offset != 0);
				return state;
			}

			public override bool RequiresOrder()
			{
				return true;
			}

			public override int GetDataType()
			{
				return 8;
			}
		}
	}
}
