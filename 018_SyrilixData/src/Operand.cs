/*
 * Leaf of the condition syntax tree holding operand text, trimmed on construction and compared by
 * runtime type and exact text.
 */
namespace Syrilix.Data
{
    internal class Operand : SyntaxTreeElement
    {
        private readonly string _value;

        /// <summary>
        /// For subclasses that keep their own data; the text field is then null.
        /// </summary>
        protected Operand() {}

        public Operand(string value)
        {
            _value = value.Trim();
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            return ((Operand)obj)._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
