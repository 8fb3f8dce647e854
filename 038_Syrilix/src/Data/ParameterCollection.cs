/*
 * A DbParameterCollection backed by one List<object>, which also serves as its IList<object> view
 * and its SyncRoot. Index-based members pass straight through to the list. Name-based members cast
 * each item to DataParameter and compare ParameterName with ordinal, case-sensitive equality.
 * Because both views share the same list, items added through either one are seen by the other.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
	public class ParameterCollection : DbParameterCollection, IList<object>
	{
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		bool ICollection<object>.Remove(object item)
		{
			// This explicit interface member reports whether an item was removed, unlike the void
			// Remove override.
			return _parameters.Remove(item);
		}

		IEnumerator<object> IEnumerable<object>.GetEnumerator()
		{
			return _parameters.GetEnumerator();
		}

		void ICollection<object>.Add(object item)
		{
			_parameters.Add(item);
		}

		private readonly List<object> _parameters = new List<object>();

		public override int Count
		{
			get
			{
				return _parameters.Count;
			}
		}

		public override bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public override bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public override object SyncRoot
		{
			get
			{
				return _parameters;
			}
		}

		public override int Add(object value)
		{
			_parameters.Add(value);

			// Returns the new item's index, which is the last position, for example 0 for the
			// first parameter.
			return _parameters.Count - 1;
		}

		public override void AddRange(System.Array values)
		{
			// The cast succeeds for arrays of reference types such as DataParameter[]. An int[]
			// throws InvalidCastException.
			_parameters.AddRange(
				(IEnumerable<object>)values);
		}

		public override void Clear()
		{
			_parameters.Clear();
		}

		public override bool Contains(object value)
		{
			return _parameters.Contains(value);
		}

		public void CopyTo(object[] array, int arrayIndex)
		{
			_parameters.CopyTo(array, arrayIndex);
		}

		private static readonly string UNKNOWN_PARAMETER_NAME_MESSAGE = "Parameter with name '{0}' could not be found!";

		public override bool Contains(string value)
		{
			// Every item is cast to DataParameter, so any other object in the list throws
			// InvalidCastException.
			return _parameters.Any(
				t => ((DataParameter)t).ParameterName == value);
		}

		public override void CopyTo(System.Array array, int index)
		{
			ErrorHandling.CheckForNull("array", array);
			// The target array must be castable to object[].
			_parameters.CopyTo((object[])array, index);
		}

		public override IEnumerator GetEnumerator()
		{
			return _parameters.GetEnumerator();
		}

		public override int IndexOf(object value)
		{
			return _parameters.IndexOf(value);
		}

		public override int IndexOf(string parameterName)
		{
			// Returns the index of the first match, or -1 when no parameter has that name.
			for (int i = 0; i < _parameters.Count; i++)
			{
				if (((DataParameter)_parameters[i]).ParameterName == parameterName)
				{
					return i;
				}
			}
			return -1;
		}

		public override void Insert(int index, object value)
		{
			_parameters.Insert(index, value);
		}

		public override void Remove(object value)
		{
			_parameters.Remove(value);
		}

		object IList<object>.this[int index]
		{
			get
			{
				return _parameters[index];
			}
			set
			{
				_parameters[index] = value;
			}
		}

		public override void RemoveAt(int index)
		{
			_parameters.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			// Iterates over a copy so items can be removed during the scan. Every parameter with
			// the name is removed, not just the first.
			foreach (DataParameter dataParameter in _parameters.ToList())
			{
				if (dataParameter.ParameterName == parameterName)
				{
					_parameters.Remove(dataParameter);
				}
			}
		}

		protected override DbParameter GetParameter(int index)
		{
			// The cast throws if the item at that index is not a DataParameter.
			return (DataParameter)_parameters[index];
		}

		/// <summary>
		/// Returns the first match. An unknown name throws ArgumentException instead of returning
		/// null.
		/// </summary>
		protected override DbParameter GetParameter(string parameterName)
		{
			foreach (DataParameter dataParameter in _parameters)
			{
				if (dataParameter.ParameterName == parameterName)
				{
					return dataParameter;
				}
			}

			throw new System.ArgumentException(string.Format(UNKNOWN_PARAMETER_NAME_MESSAGE, parameterName), "parameterName");
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			_parameters[index] = value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			// Every item with the name is replaced. When nothing matches, the list stays unchanged
			// and nothing is added.
			for (int i = 0; i < _parameters.Count; i++)
			{
				if (((DataParameter)_parameters[i]).ParameterName == parameterName)
				{
					_parameters[i] = value;
				}
			}
		}
	}
}
