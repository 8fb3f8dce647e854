/*
 * Represents one node of a parsed boolean expression: a token type, optional text, two caller-set
 * flags and an ordered list of child tokens that callers build up through AddChild.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data
{
    public class BooleanExpressionToken
    {
        private readonly IList<BooleanExpressionToken> _children = new List<BooleanExpressionToken>();

        public string Value { get; private set; }
        public BooleanExpressionTokenType Type { get; private set; }
        public bool IsExpressionBottom { get; set; }
        public bool IsOperand { get; set; }
        public IEnumerable<BooleanExpressionToken> Children { get { return _children; } }

        /// <summary>
        /// Non-text tokens such as brackets and operators get an empty Value rather than null.
        /// </summary>
        public BooleanExpressionToken(BooleanExpressionTokenType type) : this(type, string.Empty)
        {
        }

        public BooleanExpressionToken(BooleanExpressionTokenType type, string value)
        {
            Type = type;
            Value = value;
        }

        public void AddChild(BooleanExpressionToken child)
        {
            _children.Add(child);
        }

        public override string ToString()
        {
            // Debug summary; Children.Count() walks the child list on each call.
            return string.Format("{0} - IsExpressionBottom: {1} - IsOperand: {2} - Type: {3} - Children: {4} - Value: {5}", GetType(), IsExpressionBottom, IsOperand, Type, Children.Count(), Value);
        }
    }
}
