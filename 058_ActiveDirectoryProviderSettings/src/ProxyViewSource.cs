/*
 * Exposes local views supplied by an arbitrary object, reached through ProxyInvoker via that
 * object's listViews and getView methods. Names and queries are read once into the base class
 * arrays when first needed. The source is read-only: create, alter and drop report false and
 * change nothing.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
    internal sealed class ProxyViewSource : LocalViewSourceBase
    {
        private ProxyInvoker invoker;
        private Object views;

        public ProxyViewSource(CapabilityConnection datasource, Object views) : base(datasource)
        {
            this.views = views;
            if (this.views != null)
            {
                // The base IsDefined reports HasSource, so a null views object leaves the source
                // undefined.
                this.HasSource = true;
            }
        }
        protected internal override void EnsureLoaded()
        {
            if (this.ColumnNames == null)
            {
                // Slot 0 is bound to listViews with no arguments, and slot 1 to getView, which
                // takes the view name.
                this.invoker = new ProxyInvoker(this.views, 2);
                this.invoker.BindMethod(0, "listViews", new Type[0]);
                this.invoker.BindMethod(1, "getView", new Type[] { typeof(String) });
                Object o = this.invoker.Invoke(0, new Object[0]);
                if (o is List<String>)
                {
                    List<String> list = (List<String>)o;
                    this.ColumnNames = list.ToArray();
                    this.ViewQueries = new String[this.ColumnNames.Length];
                    for (int j = 0; j < this.ColumnNames.Length; j++)
                    {
                        Object query = this.invoker.Invoke(1, new Object[] { this.ColumnNames[j] });
                        if (query == null)
                        {
                            // A view with no query gets an empty string, so the two arrays stay
                            // the same length.
                            this.ViewQueries[j] = "";
                        }
                        else
                        {
                            this.ViewQueries[j] = (String)query;
                        }
                    }
                    return;
                }
                // Any result other than a List<String> yields no views.
                this.ColumnNames = new String[0];
                this.ViewQueries = new String[0];
            }
        }

        protected internal override bool ApplyChange(int action, String viewName, SqlQueryStatement statement)
        {
            return false;
        }
    }
}
