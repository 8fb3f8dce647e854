/*
 * Tracks names that a query must supply and reports the ones still missing. AddRequired collects
 * names, and Satisfy removes matches from the required list. Satisfy then, through
 * SatisfyAlternatives, calls Satisfy on each name listed under the given name in alternatives, so
 * one supplied name can clear others in a chain. Validate is called after these and throws uT
 * naming whatever remains.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using CData.CDataJSON;
using Property = System.Collections.Generic.Dictionary<System.String, System.String>;
namespace bj220w
{
    class RequiredInputTracker
    {
        private VBA<string> required = new VBA<string>();
        internal NjI<string, VBA<string>> alternatives = new NjI<string, VBA<string>>();
        public void AddRequired(string name)
        {
            // A name for which IsRequired already holds is not added again, so repeated calls
            // leave one entry.
            bool exists = IsRequired(name);
            if (!(exists))
            {
                required.Add(name);
            }
        }
        public void Satisfy(string name)
        {
            for (Int32 index = 0; index < required.cR(); ++index)
            {
                if (gp.vS(name, required.uH(index)))
                {
                    required.RemoveAt(index);
                }
            }
            SatisfyAlternatives(name);
        }
        public void SatisfyAlternatives(string name)
        {
            // The alternatives lookup uses the gp.Vy form of the name, while required entries are
            // matched by gp.vS against the name as given.
            name = gp.Vy(name);
            if (alternatives.ContainsKey(name))
            {
                VBA<string> related = alternatives.F(name);
                alternatives.d(name);
                SnapshotEnumerator<string> enumerator = related.X();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string item = enumerator.Current;
                        Satisfy(item);
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((IDisposable)(enumerator)).Dispose();
                    }
                }
            }
        }
        public bool IsRequired(string name)
        {
            SnapshotEnumerator<string> enumerator = required.X();
            try
            {
                while (enumerator.MoveNext())
                {
                    string item = enumerator.Current;
                    if (gp.vS(name, item))
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)(enumerator)).Dispose();
                }
            }
            return false;
        }
        internal void Validate()
        {
            // Throws only while required has entries. With entries A and B appended in index
            // order, the message reads At least A,B must be specified in this SQL Query, with no
            // space after the comma.
            if (required.cR() > 0)
            {
                TextBuilder message = new TextBuilder("At least ");
                for (Int32 index = 0; index < required.cR(); ++index)
                {
                    if (index > 0)
                    {
                        message.WH(",");
                    }
                    message.WH(required.uH(index));
                }
                message.WH(" must be specified in this SQL Query");
                throw new uT("", message.ToString());
            }
        }
    }
}
