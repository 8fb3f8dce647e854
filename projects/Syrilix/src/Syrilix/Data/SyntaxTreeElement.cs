/*
 * Defines the nodes of a filter-expression tree: NOT with one operand, AND and OR with two, and
 * comparison leaves that hold two operands and an operator. The base class has no members, so code
 * walking the tree must tell nodes apart by their runtime type. Each node gets its values in the
 * constructor, and its properties have private setters that nothing in these classes sets again.
 */
namespace Syrilix.Data
{
    /// <summary>
    /// A node of the tree that <see cref="BooleanExpressionParser"/> builds from a filter expression.
    /// </summary>
    internal abstract class SyntaxTreeElement
    {
    }

    /// <summary>
    /// The operand may be any node, including another operator, so negations can nest.
    /// </summary>
    internal class NotOperator : SyntaxTreeElement
    {
        public NotOperator(SyntaxTreeElement operand)
        {
            Operand = operand;
        }

        public SyntaxTreeElement Operand { get; private set; }
    }

    /// <summary>
    /// Has the same shape as OrOperator; only the node type distinguishes the two.
    /// </summary>
    internal class AndOperator : SyntaxTreeElement
    {
        public AndOperator(SyntaxTreeElement leftOperand, SyntaxTreeElement rightOperand)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
        }

        public SyntaxTreeElement LeftOperand { get; private set; }
        public SyntaxTreeElement RightOperand { get; private set; }
    }

    internal class OrOperator : SyntaxTreeElement
    {
        public OrOperator(SyntaxTreeElement leftOperand, SyntaxTreeElement rightOperand)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
        }

        public SyntaxTreeElement LeftOperand { get; private set; }
        public SyntaxTreeElement RightOperand { get; private set; }
    }

    /// <summary>
    /// One comparison such as <c>Size &gt; 1024</c>.
    /// </summary>
    internal class ConditionExpression : SyntaxTreeElement
    {
        /// <summary>
        /// Nothing is checked, so a null part is stored as given and prints as empty text in
        /// ToString.
        /// </summary>
        public ConditionExpression(Operand leftOperand, ComparisionOperator @operator, Operand rightOperand)
        {
            LeftOperand = leftOperand;
            Operator = @operator;
            RightOperand = rightOperand;
        }

        public Operand LeftOperand { get; private set; }
        public ComparisionOperator Operator { get; private set; }
        public Operand RightOperand { get; private set; }

        public override string ToString()
        {
            // The text depends on how Operand and ComparisionOperator print themselves; operands
            // printing "Size" and "1024" give "Size <operator> 1024".
            return string.Format("{0} {1} {2}", LeftOperand, Operator, RightOperand);
        }
    }
}
