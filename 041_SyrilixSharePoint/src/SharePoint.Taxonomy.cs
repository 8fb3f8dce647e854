/*
 * Resolves managed metadata terms and builds taxonomy field values for writing. Terms are read
 * through two caches, one keyed by term id and filled by RetrieveTerm, and one keyed by term set,
 * label path and locale id and filled by RetrieveTermByPath. GetTaxonomyFieldValue and
 * GetTaxonomyFieldValueCollection turn text into values. When nothing resolves, they return a
 * "non-existing" label with a fresh random GUID rather than failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Microsoft.SharePoint.Client.Taxonomy;

namespace Syrilix.SharePoint
{
    public partial class SharePointTaxonomy
    {
        /// <summary>
        /// Value is in seconds and is converted with TimeSpan.FromSeconds below.
        /// </summary>
        private const int CACHE_EXPIRATION = 60 * 60; // once per hour
        private readonly TermStore _termStore;
        private readonly SharePointClientContext _context;
        private readonly Cache<string, Term> _termCache;
        private readonly Cache<TermByPathIdentifier, Term> _termByPathCache;

        internal SharePointTaxonomy(TermStore termStore, SharePointClientContext context)
        {
            _termStore = termStore;
            _context = context;
            // Each cache holds at most 10000 entries and uses the given method as its loader for a
            // key.
            _termCache = new Cache<string, Term>(
                RetrieveTerm
                , TimeSpan.FromSeconds(CACHE_EXPIRATION)
                , maxSize: 10000);

            _termByPathCache = new Cache<TermByPathIdentifier, Term>(
                RetrieveTermByPath
                , TimeSpan.FromSeconds(CACHE_EXPIRATION)
                , maxSize: 10000);
        }


        public Term GetTerm(string termId)
        {
            return _termCache.Get(termId);
        }

        private TermSet GetTermSet(string termSetId)
        {
            // new Guid throws FormatException when termSetId is not a GUID string.
            return _termStore.GetTermSet(new Guid(termSetId));
        }

        public TaxonomyFieldValue GetTaxonomyFieldValue(string value, string termSetId, string lcid)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                // Blank input yields an empty value with WssId 0 instead of a lookup.
                return new TaxonomyFieldValue { Label = null, TermGuid = null, WssId = 0 };
            }
            var term = _termByPathCache.Get(new TermByPathIdentifier(termSetId, value, lcid));
            if (term != null)
            {
                // The label is the caller's text, not the term's stored name; WssId -1 leaves the
                // lookup id unassigned.
                return new TaxonomyFieldValue
                {
                    Label = value,
                    TermGuid = term.Id.ToString(),
                    WssId = -1
                };
            }

            // An unresolved path still returns a value, with a placeholder label and a new random
            // GUID on each call.
            return new TaxonomyFieldValue
            {
                Label = "non-existing",
                TermGuid = Guid.NewGuid().ToString(),
                WssId = -1
            };
        }

        public TaxonomyFieldValueCollection GetTaxonomyFieldValueCollection(string termSetId, TaxonomyField field,
                                                                            string value, string lcid)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return new TaxonomyFieldValueCollection(field.Context, null, field);
            }

            // Example: "Food|Drink" gives two lookups; resolved terms become "-1;#Food|g1" and
            // "-1;#Drink|g2", unresolved ones are dropped, and the join below gives
            // "-1;#Food|g1;#-1;#Drink|g2".
            List<string> values =
                value.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                     .Select(path => _termByPathCache.Get(new TermByPathIdentifier(termSetId, path, lcid)))
                     .Where(term => term != null)
                     .Select(term => string.Format("-1;#{0}|{1}", term.Name, term.Id))
                     .ToList();

            // If no path resolved, a single placeholder entry is written instead of an empty
            // collection.
            if (!values.Any())
            {
                return new TaxonomyFieldValueCollection(field.Context, "-1;#non-existing|" + Guid.NewGuid().ToString(), field);
            }
            string joinedString = string.Join(";#", values);
            return new TaxonomyFieldValueCollection(field.Context, joinedString, field);
        }

        private Term RetrieveTerm(string termId)
        {
            var term = _termStore.GetTerm(new Guid(termId));
            // Loads path, name and id in one round trip so cached terms can be read without
            // further queries.
            _context.LoadProperties(term, t => t.PathOfTerm, t => t.Name, t => t.Id);
            _context.ExecuteQuery();
            return term;
        }
    }

    /// <summary>
    /// Cache key for a term lookup by label path; ToString joins term set id, path and locale id
    /// with "|".
    /// </summary>
    class TermByPathIdentifier
    {
        public TermByPathIdentifier(string termSetId, string pathOfTerm, string lcid)
        {
            TermSetId = termSetId;
            PathOfTerm = pathOfTerm;
            Lcid = lcid;
        }

        public string Lcid { get; }

        public string PathOfTerm { get; }
        public string TermSetId { get; }

        public override string ToString()
        {
            return TermSetId + "|" + PathOfTerm + "|" + Lcid;
        }
    }
}
