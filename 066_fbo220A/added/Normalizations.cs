/*
 * Gives the statement normalizer what it looks up: a step list that drops duplicates, a debug
 * flag, empty function maps, extension methods that read each normalization flag from an option
 * set, and rewrite steps of three kinds (chained QueryNormalization, StatementNormalization hooks
 * and SqlModifier walkers), none of which changes a statement. A QueryNormalization chain only
 * passes Normalize down through Next until it reaches null. StatementNormalization steps give
 * their option and metadata to the base class, and their hooks neither touch the statement nor
 * report work to do. ToDistinctChecker is the only type here that reads a statement: it folds the
 * DISTINCT flag of every visited SELECT into one answer.
 */
namespace fbo220A {
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	/// <summary>The steps of a normalizer in order; a step of the same class and option is taken once.</summary>
	internal class NormalizationSaturation<T> : List<T> where T : StatementNormalization {
		/// <summary>
		/// Declared with new, so it hides List&lt;T&gt;.Add rather than overriding it. A call made
		/// through a List&lt;T&gt; or IList&lt;T&gt; reference runs the base Add and skips the
		/// duplicate check. Only calls made through a NormalizationSaturation&lt;T&gt; reference
		/// filter.
		/// </summary>
		public new void Add(T step) {
			// Exists scans the whole list, so each Add takes time in proportion to the steps
			// already held. The test compares exact runtime types, so a step of a subclass never
			// counts as a duplicate of its base class. When a duplicate is refused, the earlier
			// step keeps its place in the order.
			if (!Exists(s => s.GetType() == step.GetType() && s.GetOptions() == step.GetOptions())) {
				base.Add(step);
			}
		}
	}

	/// <summary>Runs in the normalizer: DEBUG writes each step's statement to the console.</summary>
	internal static class TestParameters {
		/// <summary>
		/// This is a static field and can be changed, so one assignment switches debug output on
		/// for every normalizer in the process and on every thread. It starts as false.
		/// </summary>
		public static bool DEBUG = false;
	}

	/// <summary>The function maps of the function substitutions (no function is substituted).</summary>
	internal static class FunctionInfoMap {
		/// <summary>
		/// Both maps start with no entries, so a substitution step that looks a name up in them
		/// finds nothing. readonly fixes only which map the field holds, not what the map contains.
		/// </summary>
		public static readonly KeyValueMap<string, string> FUNCTION_MAP = new KeyValueMap<string, string>();
		public static readonly KeyValueMap<string, string> CORE_FUNCTION_MAP = new KeyValueMap<string, string>();
	}

	/// <summary>
	/// The normalizations of an option set under the names StatementNormalizer reads.
	/// </summary>
	internal static class NormalizationOptionNames {
		/// <summary>
		/// Each method reads one flag through IsEnabled and changes nothing. For example, a set
		/// with only Criteria enabled gives true from NormalizeCriteria and false from every other
		/// method here. Most method names are Normalize followed by the option's name; the
		/// exceptions are marked below.
		/// </summary>
		public static bool NormalizeAnonymousAlias(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.AnonymousAlias); }
		public static bool NormalizeConcatFlatten(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ConcatFlatten); }
		public static bool NormalizeConstantColumn(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ConstantColumn); }
		/// <summary>
		/// The name drops the underscore in Count_Distinct. Callers must use
		/// NormalizeCountDistinct, even though the option is NormalizationOptions.Count_Distinct.
		/// </summary>
		public static bool NormalizeCountDistinct(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.Count_Distinct); }
		public static bool NormalizeCriteria(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.Criteria); }
		public static bool NormalizeCriteriaInJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.CriteriaInJoin); }
		public static bool NormalizeCriteriaWithNot(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.CriteriaWithNot); }
		public static bool NormalizeCriteriaWithSubQuery(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.CriteriaWithSubQuery); }
		public static bool NormalizeDistinct(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.Distinct); }
		public static bool NormalizeDummyTable(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.DummyTable); }
		public static bool NormalizeEmptyGroupBy(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.EmptyGroupBy); }
		public static bool NormalizeEquiInnerJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.EquiInnerJoin); }
		public static bool NormalizeExpandAsterisk(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ExpandAsterisk); }
		public static bool NormalizeFixUniqueAlias(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.FixUniqueAlias); }
		public static bool NormalizeFormulaAlias(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.FormulaAlias); }
		public static bool NormalizeImplicitCommaJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ImplicitCommaJoin); }
		public static bool NormalizeImplicitCrossJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ImplicitCrossJoin); }
		public static bool NormalizeImplicitInnerJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ImplicitInnerJoin); }
		public static bool NormalizeImplicitNaturalJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ImplicitNaturalJoin); }
		public static bool NormalizeMinimizeCriteria(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.MinimizeCriteria); }
		public static bool NormalizeNestedJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.NestedJoin); }
		/// <summary>
		/// This method reads AppendNestedQueryTableName, so its name and its option do not match
		/// word for word.
		/// </summary>
		public static bool NormalizeNestedQueryTableName(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.AppendNestedQueryTableName); }
		public static bool NormalizeOperationExpression(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.OperationExpression); }
		public static bool NormalizePredictTrue(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.PredictTrue); }
		public static bool NormalizeRemoveDistinctIfColumnUnique(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.RemoveDistinctIfColumnUnique); }
		public static bool NormalizeReplaceAliasInGroupBy(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ReplaceAliasInGroupBy); }
		public static bool NormalizeReplaceAliasInOrderBy(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ReplaceAliasInOrderBy); }
		public static bool NormalizeReplaceByAliasInGroupBy(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ReplaceByAliasInGroupBy); }
		public static bool NormalizeReplaceByAliasInOrderBy(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ReplaceByAliasInOrderBy); }
		public static bool NormalizeResolveObjectNames(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ResolveObjectNames); }
		public static bool NormalizeResolveTableAlias(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.ResolveTableAlias); }
		public static bool NormalizeRightJoin(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.RightJoin); }
		public static bool NormalizeStrExprOrderBy(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.StrExprOrderBy); }
		public static bool NormalizeTableExprWithQuery(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.TableExprWithQuery); }
		public static bool NormalizeUniqueAlias(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.UniqueAlias); }
		public static bool NormalizeWrapSubExpr(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.WrapSubExpr); }
		/// <summary>
		/// The last four methods start with Normalized instead of Normalize. A caller searching for
		/// the Normalize prefix with a trailing space will miss them.
		/// </summary>
		public static bool NormalizedCoreFunctionSubstitute(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.CoreFunctionSubstitute); }
		public static bool NormalizedFunctionSubstitute(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.FunctionSubstitute); }
		public static bool NormalizedSemiAntiJoinEXISTS(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.SemiAntiJoinEXISTS); }
		public static bool NormalizedSemiAntiJoinIN(this NormalizationOption option) { return option.IsEnabled(NormalizationOptions.SemiAntiJoinIN); }
	}

	/// <summary>
	/// A rewrite step of a normalization (next: the step it hands the statement on to). The engine's rewrite steps
	/// are in no part: each step here leaves the statement as it is.
	/// </summary>
	internal abstract class QueryNormalization {
		/// <summary>
		/// The step that Normalize hands the statement to next. A null value ends the chain.
		/// </summary>
		protected readonly QueryNormalization Next;
		/// <summary>
		/// The warning list the caller passes in. It is kept as it is and shared by every step
		/// built with it; nothing here adds to it.
		/// </summary>
		protected readonly IList<Exception> Warns;

		/// <summary>
		/// Neither argument is checked. A null next makes this step the last one in the chain, and
		/// a null warns is stored as null.
		/// </summary>
		protected QueryNormalization(QueryNormalization next, IList<Exception> warns) {
			Next = next;
			Warns = warns;
		}

		/// <summary>
		/// Not virtual, so a subclass can only hide it with new. A call through a
		/// QueryNormalization reference always runs this forwarding. In a chain A to B to null, A
		/// calls B, and B stops because its Next is null; the call depth grows by one per step.
		/// </summary>
		public void Normalize(SqlStatement statement, IDataMetadata metadata) {
			if (Next != null) {
				Next.Normalize(statement, metadata);
			}
		}
	}

	internal sealed class ToExplicitCrossJoin : QueryNormalization {
		/// <summary>
		/// The join type is accepted but not stored, so every instance behaves the same whatever
		/// type is passed.
		/// </summary>
		public ToExplicitCrossJoin(QueryNormalization next, IList<Exception> warns, JoinType joinType) : base(next, warns) { }
	}

	internal sealed class ToSortedCte : QueryNormalization {
		public ToSortedCte(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
		/// <summary>
		/// The distinct flag is not stored, so both constructors build identical steps.
		/// </summary>
		public ToSortedCte(QueryNormalization next, IList<Exception> warns, bool distinct) : base(next, warns) { }
	}

	internal sealed class ToAsteriskSubquery : QueryNormalization {
		/// <summary>
		/// The option comes first here, before next and warns, unlike the other constructors in
		/// this group. It is not stored.
		/// </summary>
		public ToAsteriskSubquery(NormalizationOptions option, QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToJoinCondition : QueryNormalization {
		public ToJoinCondition(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToCteSelf : QueryNormalization {
		public ToCteSelf(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToAllExprAlias : QueryNormalization {
		public ToAllExprAlias(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToUniqueColumnAlias : QueryNormalization {
		public ToUniqueColumnAlias(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToDelayedHavingConversion : QueryNormalization {
		public ToDelayedHavingConversion(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	/// <summary>
	/// Like its neighbours, this class declares only a constructor, so its behaviour is entirely
	/// the base-class forwarding.
	/// </summary>
	internal sealed class ToNamelessQueryTable : QueryNormalization {
		public ToNamelessQueryTable(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToLeftCrossJoin : QueryNormalization {
		public ToLeftCrossJoin(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToSubstitutedConstantColumn : QueryNormalization {
		public ToSubstitutedConstantColumn(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToValidGroupBy : QueryNormalization {
		public ToValidGroupBy(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToQueryJoinWithBrackets : QueryNormalization {
		public ToQueryJoinWithBrackets(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	internal sealed class ToSortedDistinct : QueryNormalization {
		public ToSortedDistinct(QueryNormalization next, IList<Exception> warns) : base(next, warns) { }
	}

	/// <summary>The rewrite steps StatementNormalizer adds that no part holds: each leaves the statement as it is.</summary>
	internal sealed class ToEquiInnerJoin : StatementNormalization {
		/// <summary>
		/// warns is accepted but not passed to the base, which gets only the option and the
		/// metadata. Normalize0 does nothing and Prenormalize answers false for every statement, so
		/// neither hook changes the statement.
		/// </summary>
		public ToEquiInnerJoin(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.EquiInnerJoin, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToCountDistinct : StatementNormalization {
		/// <summary>
		/// Registers under Count_Distinct, the same option that NormalizeCountDistinct reads.
		/// </summary>
		public ToCountDistinct(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.Count_Distinct, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToPredictTrue : StatementNormalization {
		public ToPredictTrue(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.PredictTrue, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToSemiAntiJoinIn : StatementNormalization {
		public ToSemiAntiJoinIn(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.SemiAntiJoinIN, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToSemiAntiJoinExists : StatementNormalization {
		/// <summary>
		/// Both semi/anti-join steps fix their option in the constructor, IN and EXISTS
		/// respectively. Because they are different classes, a saturation list keeps both of them.
		/// </summary>
		public ToSemiAntiJoinExists(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.SemiAntiJoinEXISTS, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToRemoveDistinctIfColumnUnique : StatementNormalization {
		public ToRemoveDistinctIfColumnUnique(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.RemoveDistinctIfColumnUnique, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToStrExprOrderBy : StatementNormalization {
		public ToStrExprOrderBy(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.StrExprOrderBy, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToWrapSubExpr : StatementNormalization {
		public ToWrapSubExpr(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.WrapSubExpr, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToFlatConcat : StatementNormalization {
		public ToFlatConcat(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.ConcatFlatten, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToExplicitColumn : StatementNormalization {
		/// <summary>
		/// Uses ExpandAsterisk even though the class is named ToExplicitColumn. Look the option up
		/// by this name when matching it to its flag method.
		/// </summary>
		public ToExplicitColumn(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.ExpandAsterisk, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToAnonymousAlias : StatementNormalization {
		public ToAnonymousAlias(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.AnonymousAlias, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ResolveSchemaCatalogNames : StatementNormalization {
		/// <summary>
		/// Uses ResolveObjectNames, the option that NormalizeResolveObjectNames reads, so the
		/// step's name and the flag do not share words.
		/// </summary>
		public ResolveSchemaCatalogNames(IDataMetadata metadata, IList<Exception> warns) : base(NormalizationOptions.ResolveObjectNames, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToFunctionSubstitution : StatementNormalization {
		/// <summary>
		/// The caller chooses the option, so this one class can serve both FunctionSubstitute and
		/// CoreFunctionSubstitute. If GetOptions reports the option that was passed in, a
		/// saturation list keeps one step of each. The functions map is accepted but not kept.
		/// </summary>
		public ToFunctionSubstitution(NormalizationOptions option, IDataMetadata metadata, IList<Exception> warns, KeyValueMap<string, string> functions) : base(option, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToThisColumnAlias : StatementNormalization {
		/// <summary>
		/// Here the option comes last, after warns, while ToFunctionSubstitution takes it first.
		/// The caller's option decides which alias option the step reports.
		/// </summary>
		public ToThisColumnAlias(IDataMetadata metadata, IList<Exception> warns, NormalizationOptions option) : base(option, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToAliasedThisColumn : StatementNormalization {
		public ToAliasedThisColumn(IDataMetadata metadata, IList<Exception> warns, NormalizationOptions option) : base(option, metadata) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	internal sealed class ToDummyTable : StatementNormalization {
		/// <summary>
		/// The only step here built without metadata: it passes null to the base, so code that
		/// reads the base metadata gets null for this step.
		/// </summary>
		public ToDummyTable(IList<Exception> warns) : base(NormalizationOptions.DummyTable, null) { }
		protected internal override void Normalize0(SqlStatement statement) { }
		protected internal override bool Prenormalize(SqlStatement statement) { return false; }
	}

	/// <summary>The criteria rewrites of the normalizations (SqlModifier walks): each leaves the statement as it is.</summary>
	internal sealed class ToCriteriaHelper : SqlModifier {
	}

	internal sealed class ToNonNegativeCriteria : SqlModifier {
	}

	internal sealed class ToSeparatedOperators : SqlModifier {
	}

	internal sealed class ToMinimumCriteriaHelperEP : SqlModifier {
	}

	internal sealed class ToFormulaAliasCleaned : SqlModifier {
	}

	/// <summary>Finds whether a statement is a SELECT DISTINCT.</summary>
	internal sealed class ToDistinctChecker : ISqlQueryVisitor {
		/// <summary>
		/// Starts false and is only ever combined with OR, so once any visit finds DISTINCT it
		/// stays true. Reusing an instance for another statement carries the earlier answer over.
		/// </summary>
		private bool distinct;

		public bool HasDistinct() {
			return distinct;
		}

		/// <summary>
		/// The is test guards the cast, so UPDATE, DELETE and other non-SELECT statements leave the
		/// flag unchanged. If the walk also visits nested SELECTs, a DISTINCT in any of them makes
		/// HasDistinct true.
		/// </summary>
		public void Visit(SqlStatement stmt) {
			distinct |= stmt is SqlSelectStatement && ((SqlSelectStatement)stmt).IsDistinct();
		}

		/// <summary>
		/// Visits to tables, columns, conditions and common table expressions are empty, so none of
		/// them affects the answer.
		/// </summary>
		public void Visit(SqlTable table) { }
		public void Visit(SqlColumn column) { }
		public void Visit(SqlConditionNode criteria) { }
		public void Visit(SqlCommonTableExpression commonTableExpr) { }
	}
}
