/*
 * Parameter collection backed by a plain list of objects, serving both the DbParameterCollection
 * members and IList<object>. Index-based members pass straight through to the list and accept any
 * object, while name-based members cast each stored item to DataParameter and compare
 * ParameterName with exact, case-sensitive equality. Names need not be unique: lookups return the
 * first match, while RemoveAt and SetParameter by name act on every match.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Syrilix.Data
{
    public class ParameterCollection : DbParameterCollection, IList<object>
    {
        private static readonly string UNKNOWN_PARAMETER_NAME_MESSAGE =
            "Parameter with name '{0}' could not be found!";

        /// <summary>
        /// Items are held as object, so a non-DataParameter element makes the name-based members
        /// throw InvalidCastException when they reach it.
        /// </summary>
        private readonly List<object> _parameters = new List<object>();

        #region DbParameterCollection Members

        public override int Count
        {
            get { return _parameters.Count; }
        }

        public override bool IsFixedSize
        {
            get { return false; }
        }

        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers", MessageId = "0")]
        object IList<object>.this[int index]
        {
            // The IList<object> indexer is explicit and reaches the list without casting.
            get { return _parameters[index]; }
            set { _parameters[index] = value; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override bool IsSynchronized
        {
            get { return false; }
        }

        public override object SyncRoot
        {
            // Exposes the backing list itself as the lock object.
            get { return _parameters; }
        }

        public override int Add(object value)
        {
            _parameters.Add(value);
            // Returns the new item's index, which is the last position.
            return _parameters.Count - 1;
        }

        public override void AddRange(Array values)
        {
            // The Array must be castable to IEnumerable<object>, as an array of a reference type
            // is; a value-type array makes the cast throw.
            _parameters.AddRange((IEnumerable<object>)values);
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

        public override bool Contains(string value)
        {
            return _parameters.Any(t => ((DataParameter)t).ParameterName == value);
        }

        public override void CopyTo(Array array, int index)
        {
            Syrilix.Common.ErrorHandling.CheckForNull("array", array);
            // The target must be an object[] or an array castable to it.
            _parameters.CopyTo((object[])array, index);
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return _parameters.IndexOf(value);
        }

        public override int IndexOf(string parameterName)
        {
            // Returns the first index whose name matches, or -1 when none does.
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

        bool ICollection<object>.Remove(object item)
        {
            return _parameters.Remove(item);
        }

        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers", MessageId = "1")]
        public override void RemoveAt(int index)
        {
            _parameters.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            // ToList copies the matches first, so the backing list is not changed while it is
            // being enumerated.
            foreach (var dataParameter in _parameters.Cast<DataParameter>()
                .Where(dataParameter => dataParameter.ParameterName == parameterName).ToList())
            {
                _parameters.Remove(dataParameter);
            }
        }

        /// <summary>
        /// The DbParameterCollection indexers read and write through GetParameter and SetParameter.
        /// </summary>
        protected override DbParameter GetParameter(int index)
        {
            return (DataParameter)_parameters[index];
        }
        protected override DbParameter GetParameter(string parameterName)
        {
            foreach (DataParameter parameter in _parameters)
            {
                if (parameter.ParameterName == parameterName)
                {
                    return parameter;
                }
            }

            // An unknown name throws ArgumentException naming the parameter, unlike
            // IndexOf(string), which returns -1.
            string message = string.Format(UNKNOWN_PARAMETER_NAME_MESSAGE, parameterName);
            throw new ArgumentException(message, "parameterName");
        }
        protected override void SetParameter(int index, DbParameter value)
        {
            _parameters[index] = value;
        }
        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // Replaces every element with a matching name; with no match nothing is added.
            for (int i = 0; i < _parameters.Count; i++)
            {
                if (((DataParameter)_parameters[i]).ParameterName == parameterName)
                {
                    _parameters[i] = value;
                }
            }
        }

        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        void ICollection<object>.Add(object item)
        {
            _parameters.Add(item);
        }

        #endregion

    }
}
