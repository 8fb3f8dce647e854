// Stand-in for Microsoft.SharePoint.Client.Taxonomy: term stores, term sets, terms and taxonomy field values on LocalSite.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Client.Taxonomy
{
    public class TaxonomySession : ClientObject
    {
        private TaxonomySession(ClientRuntimeContext context) : base(context) { }
        public static TaxonomySession GetTaxonomySession(ClientRuntimeContext context) => new TaxonomySession(context);
        public TermStoreCollection TermStores => new TermStoreCollection(Context);
        /// <summary>
        /// Does nothing in this stub, while the client library's UpdateCache refreshes the
        /// session's cached taxonomy data.
        /// </summary>
        public void UpdateCache() { }
    }

    public class TermStoreCollection : ClientObjectCollection<TermStore>
    {
        internal TermStoreCollection(ClientRuntimeContext context) : base(context) { }
        protected override IEnumerable<TermStore> Resolve() => new[] { new TermStore(Context) };
    }

    /// <summary>The site's one term store; its id is the site's id.</summary>
    public class TermStore : ClientObject
    {
        internal TermStore(ClientRuntimeContext context) : base(context) { }
        public Guid Id => Store.Id;
        public TermSet GetTermSet(Guid termSetId) => new TermSet(Context, termSetId);
        public Term GetTerm(Guid termId) => new Term(Context, () => Store.Terms.FirstOrDefault(t => t.Id == termId));
    }

    public class TermSet : ClientObject
    {
        internal TermSet(ClientRuntimeContext context, Guid id) : base(context) { Id = id; }
        public Guid Id { get; }
        public TermCollection Terms => new TermCollection(Context, () => Store.Terms.Where(t => t.TermSetId == Id && t.Parent == null));
        public TermCollection GetAllTerms() => new TermCollection(Context, () => Store.Terms.Where(t => t.TermSetId == Id));
    }

    public class TermCollection : ClientObjectCollection<Term>
    {
        private readonly Func<IEnumerable<LocalTerm>> _terms;
        internal TermCollection(ClientRuntimeContext context, Func<IEnumerable<LocalTerm>> terms) : base(context) { _terms = terms; }
        protected override IEnumerable<Term> Resolve() => _terms().Select(t => new Term(Context, () => t)).ToList();
    }

    public class Term : ClientObject
    {
        private readonly Func<LocalTerm> _resolve;
        internal Term(ClientRuntimeContext context, Func<LocalTerm> resolve) : base(context) { _resolve = resolve; }
        private LocalTerm Data => _resolve() ?? throw new ServerException("Specified argument was out of the range of valid values.", -2146233086, "System.ArgumentOutOfRangeException");
        internal override void Refresh() { var unused = Data; }
        public Guid Id => Data.Id;
        public string Name => Data.Name;
        public string PathOfTerm => Data.PathOfTerm;
        public TermCollection Terms => new TermCollection(Context, () => Store.Terms.Where(t => t.Parent == Data));
    }

    public class TaxonomyField : FieldLookup
    {
        internal TaxonomyField(ClientRuntimeContext c, LocalField d) : base(c, d) { }
        public Guid TermSetId => Data.TermSetId;
        public Guid SspId => Data.SspId;
        public void SetFieldValueByValue(ListItem item, TaxonomyFieldValue value) => item[InternalName] = value;
        public void SetFieldValueByValueCollection(ListItem item, TaxonomyFieldValueCollection value) => item[InternalName] = value;
        /// <summary>
        /// Stores the raw string with no check in this stub; the client library's ValidateSetValue
        /// parses and validates the text before it sets the field value.
        /// </summary>
        public void ValidateSetValue(ListItem item, string value) => item[InternalName] = value;
    }

    public class TaxonomyFieldValue
    {
        public string Label { get; set; }
        public string TermGuid { get; set; }
        public int WssId { get; set; }
    }

    /// <summary>Values in the text form "wssId;#Label|TermGuid", joined by ";#".</summary>
    public class TaxonomyFieldValueCollection : List<TaxonomyFieldValue>
    {
        public TaxonomyFieldValueCollection(ClientRuntimeContext context, string fieldValue, Field creatingField)
        {
            if (string.IsNullOrEmpty(fieldValue)) return;
            var parts = fieldValue.Split(new[] { ";#" }, StringSplitOptions.None);
            for (var i = 0; i + 1 < parts.Length; i += 2)
            {
                var labelAndGuid = parts[i + 1].Split('|');
                int.TryParse(parts[i], out var wssId);
                Add(new TaxonomyFieldValue { WssId = wssId, Label = labelAndGuid[0], TermGuid = labelAndGuid.Length > 1 ? labelAndGuid[1] : null });
            }
        }

        public void PopulateFromLabelGuidPairs(string text)
        {
            Clear();
            foreach (var pair in (text ?? "").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var labelAndGuid = pair.Split('|');
                Add(new TaxonomyFieldValue { WssId = -1, Label = labelAndGuid[0], TermGuid = labelAndGuid.Length > 1 ? labelAndGuid[1] : null });
            }
        }
    }
}
