/*
 * Represents a condition over Redis keys as a tree of filters that can test a key and report the
 * literal keys and wildcard patterns the condition names. ComparisonFilter holds one column
 * comparison, FilterGroup holds a flat list of them, and LogicalFilter joins two subtrees with AND
 * or OR. CollectPlainKeys and CollectPatterns walk the tree to gather values a caller can fetch
 * directly or scan for. Matches checks a key against the same tree.
 */
using EvdeFen.Sql;
using System;
using System.Runtime.CompilerServices;

namespace App.ProviderMetadata
{
    /// <summary>
    /// Base of the tree. Matches tests one key, and the two collect methods append to a list the
    /// caller supplies without clearing it.
    /// </summary>
    internal abstract class RowFilter
    {
        public abstract bool Matches(string key);
        public abstract void CollectPlainKeys(ItemList<string> keys);
        public abstract void CollectPatterns(ItemList<string> patterns);
    }

    internal class ComparisonFilter : RowFilter
    {
        /// <summary>
        /// Gates the other fields. Matches compares, and CollectPlainKeys and CollectPatterns
        /// contribute, only when this is true.
        /// </summary>
        public bool IsNegated;
        /// <summary>
        /// When true, Matches accepts every key and only CollectPatterns reports the value.
        /// </summary>
        public bool IsPattern;
        public ComparisonType Comparison;
        public string CompareValue;
        public string ColumnName;
        public string Alias;

        public ComparisonFilter(bool isNegated, bool isPattern, ComparisonType comparison, string columnName, string compareValue, string alias)
        {
            Comparison = comparison;
            ColumnName = columnName;
            CompareValue = compareValue;
            IsNegated = isNegated;
            IsPattern = isPattern;
            Alias = alias;
        }

        /// <summary>
        /// Returns true for every key unless IsNegated is set and IsPattern is not. In that case
        /// EQUAL and IN test equality with CompareValue, and the ordering operators use the
        /// culture-sensitive String.CompareTo. LIKE accepts every key, and any other operator
        /// throws RedisCommandException. Example: BIGGER_EQUAL with CompareValue "k5" accepts "k7"
        /// and rejects "k3".
        /// </summary>
        public override bool Matches(string key)
        {
            bool matches;
            bool check = !IsPattern && IsNegated;
            if (!check)
            {
                matches = true;
            }
            else
            {
                check = Comparison != ComparisonType.EQUAL && !(Comparison == ComparisonType.IN);
                if (!check)
                {
                    matches = key.Equals(CompareValue);
                }
                else
                {
                    check = !(Comparison == ComparisonType.NOT_EQUAL);
                    if (!check)
                    {
                        matches = !key.Equals(CompareValue);
                    }
                    else
                    {
                        check = !(Comparison == ComparisonType.BIGGER_EQUAL);
                        if (!check)
                        {
                            matches = key.CompareTo(CompareValue) >= 0;
                        }
                        else
                        {
                            check = !(Comparison == ComparisonType.BIGGER);
                            if (!check)
                            {
                                matches = key.CompareTo(CompareValue) > 0;
                            }
                            else
                            {
                                check = !(Comparison == ComparisonType.SMALLER_EQUAL);
                                if (!check)
                                {
                                    matches = key.CompareTo(CompareValue) <= 0;
                                }
                                else
                                {
                                    check = !(Comparison == ComparisonType.SMALLER);
                                    if (!check)
                                    {
                                        matches = key.CompareTo(CompareValue) < 0;
                                    }
                                    else
                                    {
                                        check = !(Comparison == ComparisonType.LIKE);
                                        if (!check)
                                        {
                                            matches = true;
                                        }
                                        else
                                        {
                                            string source = "CoreException";
                                            string format = "Unsupported operator '{0}'.";
                                            string[] args = new string[] {Comparison.ToString()};
                                            throw new RedisCommandException(source, ConnectionStringParser.jc(format, args));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return matches;
        }

        /// <summary>
        /// Adds CompareValue only for EQUAL or IN with IsNegated set, and only if
        /// QueryUtil.IsPatternKey does not treat it as a pattern. IsPattern itself is not consulted
        /// here.
        /// </summary>
        public override void CollectPlainKeys(ItemList<string> keys)
        {
            if (IsNegated && (Comparison == ComparisonType.EQUAL || Comparison == ComparisonType.IN))
            {
                bool isPattern = QueryUtil.IsPatternKey(CompareValue, null);
                if (!isPattern)
                {
                    keys.Add(CompareValue);
                }
            }
        }

        /// <summary>
        /// Adds CompareValue when IsNegated and IsPattern are both set, whatever the operator. For
        /// a LIKE value containing '%', the value first goes through ConnectionStringParser.BS with
        /// '%' and '*', and the result is written back to CompareValue, so the field stays changed
        /// for later calls.
        /// </summary>
        public override void CollectPatterns(ItemList<string> patterns)
        {
            if (IsNegated)
            {
                bool skip = !IsPattern;
                if (!skip)
                {
                    skip = !(Comparison == ComparisonType.LIKE);
                    if (!skip)
                    {
                        skip = CompareValue.IndexOf("%") < 0;
                        if (!skip)
                        {
                            CompareValue = ConnectionStringParser.BS(CompareValue, "%", "*");
                        }
                    }

                    patterns.Add(CompareValue);
                }
            }
        }
    }

    /// <summary>
    /// A flat list of comparisons that counts as a match when any one of them matches.
    /// </summary>
    internal class FilterGroup : RowFilter
    {
        public ItemList<ComparisonFilter> Filters;

        public FilterGroup()
        {
            Filters = new ItemList<ComparisonFilter>();
        }

        public void AddFilter(ComparisonFilter filter)
        {
            Filters.Add(filter);
        }

        /// <summary>
        /// Stops at the first filter that matches. An empty group matches nothing, because matches
        /// starts false and the loop never runs.
        /// </summary>
        public override bool Matches(string key)
        {
            bool matches = false;
            for (int index = 0; index < Filters.kC(); index++)
            {
                matches = Filters.jj(index).Matches(key);
                bool failed = !matches;
                if (!failed)
                {
                    break;
                }
            }

            return matches;
        }

        public override void CollectPlainKeys(ItemList<string> keys)
        {
            for (int index = 0; index < Filters.kC(); index++)
            {
                Filters.jj(index).CollectPlainKeys(keys);
            }
        }

        public override void CollectPatterns(ItemList<string> patterns)
        {
            for (int index = 0; index < Filters.kC(); index++)
            {
                Filters.jj(index).CollectPatterns(patterns);
            }
        }
    }

    /// <summary>
    /// A binary node that joins two subtrees with a SQL logical operator.
    /// </summary>
    internal class LogicalFilter : RowFilter
    {
        public SqlLogicalOperator Operator;
        public RowFilter Left;
        public RowFilter Right;

        public LogicalFilter(SqlLogicalOperator logicalOperator, RowFilter left, RowFilter right)
        {
            Operator = logicalOperator;
            Left = left;
            Right = right;
        }

        /// <summary>
        /// AND calls Matches on both sides before combining, so Right is evaluated even when Left
        /// fails. OR stops after a matching Left. Any other operator throws RedisCommandException.
        /// </summary>
        public override bool Matches(string key)
        {
            bool leftMatch, rightMatch, matches;
            bool check = !(Operator == SqlLogicalOperator.And);
            if (!check)
            {
                leftMatch = Left.Matches(key);
                rightMatch = Right.Matches(key);
                matches = !leftMatch ? false : rightMatch;
            }
            else
            {
                check = !(Operator == SqlLogicalOperator.Or);
                if (!check)
                {
                    leftMatch = Left.Matches(key);
                    check = !leftMatch;
                    if (!check)
                    {
                        matches = leftMatch;
                    }
                    else
                    {
                        rightMatch = Right.Matches(key);
                        check = !rightMatch;
                        if (!check)
                        {
                            matches = rightMatch;
                        }
                        else
                        {
                            matches = false;
                        }
                    }
                }
                else
                {
                    string source = "CoreException";
                    string format = "Unsupported operator '{0}'.";
                    string[] args = new string[] {Operator.ToString()};
                    throw new RedisCommandException(source, ConnectionStringParser.jc(format, args));
                }
            }

            return matches;
        }

        /// <summary>
        /// Visits the left side before the right, so keys are added in the order the subtrees
        /// appear.
        /// </summary>
        public override void CollectPlainKeys(ItemList<string> keys)
        {
            Left.CollectPlainKeys(keys);
            Right.CollectPlainKeys(keys);
        }

        /// <summary>
        /// A null side is skipped here rather than visited.
        /// </summary>
        public override void CollectPatterns(ItemList<string> patterns)
        {
            bool missing = Left == null;
            if (!missing)
            {
                Left.CollectPatterns(patterns);
            }

            missing = Right == null;
            if (!missing)
            {
                Right.CollectPatterns(patterns);
            }
        }
    }
}
