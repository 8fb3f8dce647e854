/*
 * Copies a list's fields into a new list one index at a time. Any field whose access throws
 * InvalidCastException is skipped, so that field does not stop the others from being returned.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal static class SharePointListExtender
    {
        public static IEnumerable<Field> GetFieldCollectionSafely(this List list)
        {
            var fieldCollection = new List<Field>();
            for (var index = 0; index < list.Fields.Count; index++)
            {
                try
                {
                    var item = list.Fields[index];
                    fieldCollection.Add(item);
                }
                catch (InvalidCastException)
                {
                    // this exception is often thrown e.g. when having a currency field
                }
            }
            return fieldCollection;
        }
    }
}
