/*
 * Orders ColumnDefinition objects for schema output. Names are compared case-insensitively, except
 * that any column passing IsKey is compared as "a". Schema_From_Queue sorts with it, which puts a
 * key ahead of any name starting with a letter, and two keys tie at 0.
 */
using EvdeFen.Sql;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SuiteCrmConnector
{
    // Sorts key columns first, then by column name
    sealed class ColumnOrderComparer : IComparer
    {
        public int Compare(object first, object second)
        {
            string ss = ((ColumnDefinition) first).ColumnName;
            string oo = ((ColumnDefinition) second).ColumnName;
            bool a_primary_key = ((ColumnDefinition)first).IsKey();
            if (a_primary_key)
            {
                ss = "a";
            }


            bool c_primaey_key = ((ColumnDefinition) second).IsKey();
            if (c_primaey_key)
            {
                oo = "a";
            }
            int and_so = string.Compare(ss, oo, StringComparison.OrdinalIgnoreCase);
            return and_so;
        }
    }
}
