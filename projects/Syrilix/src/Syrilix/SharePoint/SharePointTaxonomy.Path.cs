using System;
using System.Linq;
using Microsoft.SharePoint.Client.Taxonomy;

namespace Syrilix.SharePoint
{
    public partial class SharePointTaxonomy
    {
        /// <summary>The term of the term set whose path (labels from the root, joined by ';') is the given one; null when there is none.</summary>
        private Term RetrieveTermByPath(TermByPathIdentifier identifier)
        {
            var terms = GetTermSet(identifier.TermSetId).GetAllTerms();
            _context.Load(terms);
            _context.ExecuteQuery();
            return terms.FirstOrDefault(t => string.Equals(t.PathOfTerm, identifier.PathOfTerm, StringComparison.OrdinalIgnoreCase));
        }
    }
}
