/*
 * Turns the nodes of a parsed filter expression into row conditions that test one DataRow. NOT,
 * AND and OR nodes become conditions that combine the conditions of their operands. LIKE
 * comparisons are matched against wildcard patterns, and every other comparison is handed to the
 * DataTable expression engine. Each factory reports through CanHandle which nodes it takes, and
 * the collection passes a node to the first factory that takes it. The composite factories build
 * their operands through an inner factory, so nested expressions are built as deep as that factory
 * can handle them.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
    /// <summary>
    /// Creates the row condition of a syntax element with the first factory that handles it.
    /// </summary>
    internal class RowConditionFactoryCollection : IRowConditionFactory
    {
        /// <summary>
        /// Kept in the order of the Add calls; a later Add appends, so factories added earlier keep
        /// precedence over those added later.
        /// </summary>
        private readonly List<IRowConditionFactory> _factories = new List<IRowConditionFactory>();

        public void Add(IEnumerable<IRowConditionFactory> factories)
        {
            _factories.AddRange(factories);
        }

        public bool CanHandle(SyntaxTreeElement syntaxTreeElement)
        {
            return _factories.Any(x => x.CanHandle(syntaxTreeElement));
        }

        public IRowCondition Create(SyntaxTreeElement syntaxTreeElement)
        {
            // The first match wins. A LIKE condition is accepted both by
            // WildcardRowConditionFactory and by SelectFilterRowConditionFactory, so whichever of
            // the two was added first builds it.
            var factory = _factories.FirstOrDefault(x => x.CanHandle(syntaxTreeElement));
            if (factory == null)
            {
                // Reached when no factory accepts the element, for example when the collection is
                // empty; CanHandle answers false for the same element, so a caller can check
                // first.
                throw ErrorHandling.CreateException("The expression '{0}' is not supported!", syntaxTreeElement);
            }
            return factory.Create(syntaxTreeElement);
        }
    }

    internal class NotRowConditionFactory : IRowConditionFactory
    {
        private readonly IRowConditionFactory _innerFactory;

        public NotRowConditionFactory(IRowConditionFactory innerFactory)
        {
            _innerFactory = innerFactory;
        }

        public bool CanHandle(SyntaxTreeElement syntaxTreeElement)
        {
            return syntaxTreeElement is NotOperator;
        }

        public IRowCondition Create(SyntaxTreeElement syntaxTreeElement)
        {
            // The cast holds because CanHandle accepts only NotOperator; calling Create with any
            // other element throws InvalidCastException.
            return new NotRowCondition(_innerFactory.Create(((NotOperator)syntaxTreeElement).Operand));
        }
    }

    internal class AndRowConditionFactory : IRowConditionFactory
    {
        private readonly IRowConditionFactory _innerFactory;

        public AndRowConditionFactory(IRowConditionFactory innerFactory)
        {
            _innerFactory = innerFactory;
        }

        public bool CanHandle(SyntaxTreeElement syntaxTreeElement)
        {
            return syntaxTreeElement is AndOperator;
        }

        public IRowCondition Create(SyntaxTreeElement syntaxTreeElement)
        {
            var and = (AndOperator)syntaxTreeElement;
            // Both operands are built now, when the condition is created, so an operand that the
            // inner factory can't build fails here rather than while rows are tested.
            return new AndRowCondition(_innerFactory.Create(and.LeftOperand), _innerFactory.Create(and.RightOperand));
        }
    }

    internal class OrRowConditionFactory : IRowConditionFactory
    {
        private readonly IRowConditionFactory _innerFactory;

        public OrRowConditionFactory(IRowConditionFactory innerFactory)
        {
            _innerFactory = innerFactory;
        }

        public bool CanHandle(SyntaxTreeElement syntaxTreeElement)
        {
            return syntaxTreeElement is OrOperator;
        }

        public IRowCondition Create(SyntaxTreeElement syntaxTreeElement)
        {
            var or = (OrOperator)syntaxTreeElement;
            // As with AND, both sides are built at once; how they are evaluated is left to
            // OrRowCondition.
            return new OrRowCondition(_innerFactory.Create(or.LeftOperand), _innerFactory.Create(or.RightOperand));
        }
    }

    /// <summary>
    /// LIKE conditions: the field value must match the pattern (or one of the patterns of a list) as a whole,
    /// '*' standing for any text, '?' for one character and '\' escaping them.
    /// </summary>
    internal class WildcardRowConditionFactory : IRowConditionFactory
    {
        /// <summary>
        /// Shared by every constant pattern; with '\' a pattern can match a literal '*' or '?'.
        /// </summary>
        private static readonly WildcardConfiguration _configuration = new WildcardConfiguration('*', '?', '\\');

        public bool CanHandle(SyntaxTreeElement syntaxTreeElement)
        {
            var condition = syntaxTreeElement as ConditionExpression;
            // Takes only LIKE comparisons; other ConditionExpressions are left to the remaining
            // factories.
            return condition != null && condition.Operator.Equals(ComparisionOperator.Like);
        }

        public IRowCondition Create(SyntaxTreeElement syntaxTreeElement)
        {
            var condition = (ConditionExpression)syntaxTreeElement;
            // The left side is always read as a field name, while the right side may be a literal,
            // a field or a list.
            return new WildcardRowCondition(
                new TableFieldWildcardOperand(Unbracket(condition.LeftOperand.ToString())),
                CreateOperand(condition.RightOperand));
        }

        private static IWildcardOperand CreateOperand(Operand operand)
        {
            // A list operand such as ('a*', 'b?') becomes one operand per item, each built by this
            // same method, so items may mix literals and fields.
            var collection = operand as OperandCollection;
            if (collection != null)
            {
                return new WildcardOperandCollection(collection.Operands.Select(CreateOperand).ToList());
            }
            var text = operand.ToString();
            // A quoted literal loses its quotes, and doubled quotes are undone, so 'O''Brien*'
            // gives the pattern O'Brien*. A text shorter than two characters can't be quoted and
            // is taken as a field name.
            if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
            {
                return new CachingWildcardOperand(new ConstantValueWildcardOperand(text.Substring(1, text.Length - 2).Replace("''", "'"), _configuration));
            }
            // Anything else is passed on as a field name, with its brackets removed.
            return new TableFieldWildcardOperand(Unbracket(text));
        }

        private static string Unbracket(string name)
        {
            // Strips one pair of brackets, and only when both ends carry one: [Last Name] gives
            // Last Name, while [Name stays as it is.
            return name.StartsWith("[") && name.EndsWith("]") ? name.Substring(1, name.Length - 2) : name;
        }

        private class WildcardRowCondition : IRowCondition
        {
            private readonly IWildcardOperand _field;
            private readonly IWildcardOperand _pattern;

            public WildcardRowCondition(IWildcardOperand field, IWildcardOperand pattern)
            {
                _field = field;
                _pattern = pattern;
            }

            public bool IsSatisfied(DataRow row)
            {
                // The case sensitivity of the table decides, as for the other conditions.
                return _pattern.CreateRegex(row, row.Table.CaseSensitive).IsMatch(_field.GetValue(row));
            }
        }
    }

    /// <summary>
    /// Any other comparison, evaluated by the DataTable expression engine in the given culture and case sensitivity.
    /// </summary>
    internal class SelectFilterRowConditionFactory : IRowConditionFactory
    {
        private readonly CultureInfo _culture;
        private readonly bool _isCaseSensitive;

        public SelectFilterRowConditionFactory(CultureInfo culture, bool isCaseSensitive)
        {
            _culture = culture;
            _isCaseSensitive = isCaseSensitive;
        }

        public bool CanHandle(SyntaxTreeElement syntaxTreeElement)
        {
            return syntaxTreeElement is ConditionExpression;
        }

        public IRowCondition Create(SyntaxTreeElement syntaxTreeElement)
        {
            return new SelectFilterRowCondition(syntaxTreeElement.ToString(), _culture, _isCaseSensitive);
        }

        private class SelectFilterRowCondition : IRowCondition
        {
            private readonly string _filter;
            private readonly CultureInfo _culture;
            private readonly bool _isCaseSensitive;

            public SelectFilterRowCondition(string filter, CultureInfo culture, bool isCaseSensitive)
            {
                _filter = filter;
                _culture = culture;
                _isCaseSensitive = isCaseSensitive;
            }

            public bool IsSatisfied(DataRow row)
            {
                // The row is evaluated in a copy so that the caller's table keeps its settings.
                var table = row.Table.Clone();
                // Clone copies the columns but no rows, so the locale and case sensitivity can be
                // set before the row arrives and then govern the filter.
                table.Locale = _culture;
                table.CaseSensitive = _isCaseSensitive;
                // The copy now holds only this row, so any match from Select means that this row
                // satisfies the filter.
                table.ImportRow(row);
                return table.Select(_filter).Length > 0;
            }
        }
    }

    internal class NotRowCondition : IRowCondition
    {
        private readonly IRowCondition _innerCondition;

        public NotRowCondition(IRowCondition innerCondition)
        {
            _innerCondition = innerCondition;
        }

        public bool IsSatisfied(DataRow row)
        {
            // True exactly when the inner condition is false for the row.
            return !_innerCondition.IsSatisfied(row);
        }
    }

    internal class OrRowCondition : IRowCondition
    {
        private readonly IRowCondition _firstInnerCondition;
        private readonly IRowCondition _secondInnerCondition;

        public OrRowCondition(IRowCondition firstInnerCondition, IRowCondition secondInnerCondition)
        {
            _firstInnerCondition = firstInnerCondition;
            _secondInnerCondition = secondInnerCondition;
        }

        public bool IsSatisfied(DataRow row)
        {
            // The second condition is tested only when the first one is false.
            return _firstInnerCondition.IsSatisfied(row) || _secondInnerCondition.IsSatisfied(row);
        }
    }
}
