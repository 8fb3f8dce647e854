using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// The document data reader
    /// </summary>
    public class DataReader : BaseDataReader, IEnumerable<object>
    {
        #region Private Variable

        /// <summary>
        /// The list of the SharePoint.
        /// </summary>
        private readonly SharePointList _list;

        #endregion
        #region Propreties


        /// <summary>
        /// Number of documents in the list.
        /// </summary>
        public override int ItemCount { get { return _list.ItemCount; } }
            
        /// <summary>
        /// The number of fields is considered you have to cosider the types usually. 
        /// While accessing the actual field, the indexing of that field should be handled via integer values.
        /// </summary>
        public override int FieldCount { get { return _list.Fields.Count(); } }

        /// <summary>
        /// For adapters, table assumption is typical at all.
        /// List.Items.Count() is the count of the number of .NET types derived from the assembled list.
        /// </summary>
        public override bool HasRows { get { return _list.ItemCount > 0; } }

        /// <summary>
        /// Access point to the boundary object of SharePoint.
        /// </summary>
        public SharePointList List { get { return _list; } }

        /// <summary>
        /// Update record count.
        /// </summary>
        public override int RecordsAffected { get { return _list.ItemCount; } }

        #endregion

        #region Construction

        /// <summary>
        /// Standard class constructor used to initialize the document data reader
        /// </summary>
        /// <param name="list">The SharePoint document list to read</param>
        public DataReader(SharePointList list)
        {
            this._list = list;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns the type name of the given ordinal.
        /// </summary>
        /// <param name="ordinal">The ordinal identifier.</param>
        /// <returns></returns>
        public override string GetDataTypeName(int ordinal)
        {
            return _list.Fields.ElementAt(ordinal).DataType.ToString();
        }

        /// <summary>
        /// Returns the enumerator for the SharePoint documents.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            return _list.Items.GetEnumerator();
        }

        /// <summary>
        /// Returns System.Type of the field at the specified ordinal.
        /// </summary>
        /// <param name="ordinal">The ordinal.</param>
        /// <returns></returns>
        public override System.Type GetFieldType(int ordinal)
        {
            return _list.Fields.ElementAt(ordinal).DataType;
        }

        /// <summary>
        /// Gets the name of the field at the specified ordinal.
        /// </summary>
        /// <param name="ordinal">The ordinal.</param>
        /// <returns></returns>
        public override string GetName(int ordinal)
        {
            return _list.Fields.ElementAt(ordinal).Name;
        }

        /// <summary>
        /// This method is used to reconnect the ordinal with the name of the field by an iteration through the fields 
        /// if the provided name exist in the field list then returns the index. If not then return -1
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public override int GetOrdinal(string name)
        {
            for (var i = 0; i < _list.Fields.Count(); i++)
            {
                if (_list.Fields.ElementAt(i).Name == name)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Returns the current value at requested field in requested ordinal.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override object GetValue(int ordinal)
        {
            // Fields are looked up by position in their enumeration order on every call, so
            // ordinals depend on that order staying stable.
            return _list[CurrentPosition].GetValue(_list.Fields.ElementAt(ordinal));
        }

        public override int GetValues(object[] values)
        {
            ErrorHandling.CheckForNull("values", values);

            // A null item means there is no row at the current position; nothing is written to the
            // array in that case.
            var item = _list[CurrentPosition];
            if (item == null)
                return 0;

            // Only as many entries as there are fields are filled; any remaining array slots are
            // left untouched.
            var count = System.Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
            {
                values[i] = item.GetValue(_list.Fields.ElementAt(i));
            }

            return count;
        }

        /// <summary>
        /// Advances the SharePoint list position to the next item. Returns if the list is not empty so can advance. Returning false if
        /// the position advanced already at last item in the list. (no need to advance)
        /// </summary>
        /// <returns>
        /// true if the list can advanced. false if the list is already at the last
        /// </returns>
        public override bool Read()
        { return this._list[CurrentPosition + 1] != null && base.Read(); }

        /// <summary>
        /// Enumerates the documents and translates them into their properly-types.
        /// </summary>
        /// <returns></returns>
        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            return _list.Items.GetEnumerator();
        }

        /// <summary>
        /// Table accessors.
        /// </summary>
        public override object this[string name]
        {
            get
            {
                // Field names are compared by exact, case-sensitive match; an unknown name gives
                // null instead of throwing.
                foreach (var field in _list.Fields)
                {
                    if (field.Name == name)
                    {
                        return _list[CurrentPosition].GetValue(field);    
                    }                   
                }
                return null;
            }
        }
        #endregion
    }
}
