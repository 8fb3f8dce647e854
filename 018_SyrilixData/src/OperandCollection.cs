/*
 * Operand made of an ordered list of operands, which the parser produces for a parenthesised,
 * comma-separated list.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
    internal class OperandCollection : Operand
    {
        public IEnumerable<Operand> Operands { get; private set; }

        public OperandCollection(IEnumerable<Operand> operands)
        {
            Operands = operands;
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            var operandCollection =(OperandCollection)obj;
            // Equal only with the same count and pairwise-equal operands in the same order.
            if(!(operandCollection.Operands.Count() == Operands.Count()))
            {
                return false;
            }
            for (int index = 0; index < Operands.Count(); index++)
            {
                if(!Operands.ElementAt(index).Equals(operandCollection.Operands.ElementAt(index)))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // XOR of the element hashes; order does not change it, so equal collections hash
            // alike, and two equal elements cancel out to 0.
            return Operands.Aggregate(0, (current, operand) => current ^ operand.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("({0})", Operands.ToHumanReadable());
        }
    }
}
