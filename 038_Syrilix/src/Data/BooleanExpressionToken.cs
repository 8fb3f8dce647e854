/*
 * A node in a boolean-expression tree that holds a token type, a text value, two caller-set flags
 * and an ordered list of child tokens, exposed only as an enumerable.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data
{
    internal class BooleanExpressionToken
    {
        public string Value { get; private set; }
        public BooleanExpressionTokenType Type { get; private set; }
        public bool IsExpressionBottom { get; set; }
        public bool IsOperand { get; set; }
        public IEnumerable<BooleanExpressionToken> Children { get { return _children; } }

        private readonly IList<BooleanExpressionToken> _children = new List<BooleanExpressionToken>();

        /// <summary>
        /// Tokens built with only a type get an empty value, never null.
        /// </summary>
        public BooleanExpressionToken(BooleanExpressionTokenType type) : this(type, string.Empty)
        {
        }

        public BooleanExpressionToken(BooleanExpressionTokenType type, string value)
        {
            Type = type;
            Value = value;
        }

        /// <summary>
        /// Children keep insertion order; null and duplicate children are accepted as given.
        /// </summary>
        public void AddChild(BooleanExpressionToken child)
        {
            _children.Add(child);
        }

        public override string ToString()
        {
            // The count shows direct children only, not deeper descendants.
            return string.Format("{0} - IsExpressionBottom: {1} - IsOperand: {2} - Type: {3} - Children: {4} - Value: {5}", 
                GetType(), IsExpressionBottom, IsOperand, Type, Children.Count(), Value);
        }
    }
}
