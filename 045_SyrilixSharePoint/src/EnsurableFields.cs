/*
 * Turns a command's parameters into field objects so a SharePoint list item's Modified, Created,
 * Editor and Author values can be written and then checked. The factory reads the "Row" parameter
 * as a DataRow and wraps each of those four names whose value is non-null, recording whether its
 * column changed. Callers use NeedsUpdate to choose fields to write and HasValueBeenAccepted to
 * confirm the item kept the value. Date fields compare against the item's stored date, while user
 * fields accept unconditionally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.Data;

namespace Syrilix.SharePoint
{
    static class EnsurableFieldsFactory
    {
        public static IEnumerable<IEnsurableField> Create(DbParameterCollection parameters)
        {
            // Keys fix the order (Modified 1, Created 2, Editor 3, Author 4), and the sorted
            // dictionary keeps them ascending; a repeated parameter name would make Add throw.
            var fieldUpdateDict = new SortedDictionary<int, IEnsurableField>();
            // The "Row" parameter must exist and hold a DataRow, or the indexer or cast fails.
            var row = (DataRow) parameters["Row"].Value;

            foreach (var parameter in parameters.OfType<DbParameter>().Where(x => x.Value != null))
            {
                // The change flag is computed for every non-null parameter, Row included, but only
                // the four names below use it.
                var isModified = row.IsColumnChanged(parameter.ParameterName);

                if (parameter.ParameterName == "Modified")
                    fieldUpdateDict.Add(1, new EnsurableDateTimeField(parameter.ParameterName, parameter.Value, isModified, x => x.Modified));

                if (parameter.ParameterName == "Created")
                    fieldUpdateDict.Add(2, new EnsurableDateTimeField(parameter.ParameterName, parameter.Value, isModified, x => x.Created));

                if (parameter.ParameterName == "Editor")
                    fieldUpdateDict.Add(3, new EnsurableUserField(parameter.ParameterName, isModified, parameter.Value));

                if (parameter.ParameterName == "Author")
                    fieldUpdateDict.Add(4, new EnsurableUserField(parameter.ParameterName, isModified, parameter.Value));
            }

            // Have to wait until Modified is set to bypass default of Modified being sysdate
            // https://support.microsoft.com/en-us/kb/2616577
            return fieldUpdateDict.Select(x => x.Value).Reverse();
        }
    }

    class EnsurableDateTimeField : IEnsurableField
    {
        private readonly bool _needsUpdate;
        /// <summary>
        /// Picks which date of the item, Modified or Created, this field checks against.
        /// </summary>
        private readonly Func<SharePointListItem, DateTime> _readDateFunction;

        public EnsurableDateTimeField(string parameterName, object parameterValue, bool needsUpdate, Func<SharePointListItem, DateTime> readDateFunction)
        {
            _readDateFunction = readDateFunction;
            Name = parameterName;
            Value = parameterValue;
            _needsUpdate = needsUpdate;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }

        public bool HasValueBeenAccepted(SharePointListItem item)
        {
            // have to use difference calculation because there seems to be a small amount of rounding error in seconds
            var date = _readDateFunction(item);
            // Value must be a DateTime or the cast throws; for example, 10:00:00.4 against
            // 10:00:00.9 gives 0.5 seconds, truncated to 0, so it is accepted, while a 1.2 second
            // gap gives 1 and is not.
            return CalculateDifference(date, (DateTime) Value) < 1;
        }

        private long CalculateDifference(DateTime date1, DateTime date2)
        {
            // The cast truncates toward zero before Abs, so both -0.9 and 0.9 become 0.
            return Math.Abs((long)(date1 - date2).TotalSeconds);
        }

        public bool NeedsUpdate(SharePointListItem item)
        {
            // The item is ignored; the answer was fixed at construction from the row's change
            // state.
            return _needsUpdate;
        }
    }

    class EnsurableUserField : IEnsurableField
    {
        private readonly bool _needsUpdate;

        public EnsurableUserField(string parameterName, bool needsUpdate, object parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
            _needsUpdate = needsUpdate;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }

        public bool HasValueBeenAccepted(SharePointListItem item)
        {
            // No real way to know what user we are running under to verify update accepted
            return true;
        }

        public bool NeedsUpdate(SharePointListItem item)
        {
            return _needsUpdate;
        }
    }

    interface IEnsurableField
    {
        string Name { get; }
        object Value { get; }
        bool HasValueBeenAccepted(SharePointListItem item);
        bool NeedsUpdate(SharePointListItem item);
    }
}
