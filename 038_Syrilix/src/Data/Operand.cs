/*
 * Operand holds the trimmed text of one side of a condition and compares by that text.
 * OperandCollection holds the items of a bracketed list, as produced for "In (...)", and compares
 * them item by item in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class Operand : SyntaxTreeElement
	{
		private readonly string _value;

		/// <summary>
		/// This constructor leaves _value null, which is why OperandCollection overrides Equals,
		/// GetHashCode and ToString.
		/// </summary>
		protected Operand() { }

		public Operand(string value)
		{
			// Trimming makes " a " and "a" equal. A null value throws here.
			_value = value.Trim();
		}

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;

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

	internal class OperandCollection : Operand
	{
		public IEnumerable<Operand> Operands { get; private set; }

		public OperandCollection(IEnumerable<Operand> operands)
		{
			Operands = operands;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;

			var operandCollection = (OperandCollection)obj;

			// Lists of different lengths are unequal. Count and ElementAt enumerate Operands again
			// on each call.
			if (operandCollection.Operands.Count() != Operands.Count())
			{
				return false;
			}

			for (int i = 0; i < Operands.Count(); i++)
			{
				if (!Operands.ElementAt(i).Equals(operandCollection.Operands.ElementAt(i)))
				{
					return false;
				}
			}

			return true;
		}

		public override int GetHashCode()
		{
			// The XOR of the item hashes ignores order but stays consistent with Equals. An empty
			// list hashes to 0.
			return Operands.Aggregate(0, (current, operand) => current ^ operand.GetHashCode());
		}

		public override string ToString()
		{
			// Prints the items inside brackets, joined with JoinWord.None.
			return string.Format("({0})", Operands.ToHumanReadable(JoinWord.None));
		}
	}
}
