/*
 * Carries the parts of one parsed statement in public fields with no behavior, so callers set and
 * read them directly.
 */
using System.Data.Common;
using System.Collections;

#pragma warning disable 1591

namespace sr240k {
  internal sealed class ParsedStatement {
    public string Name, Schema, Catalog, Alias, Kind;
    public string Source, Target, Label;
    public bool IsQuoted, IsTemporary, IsView, IsQuery;
    public string Prefix, Text, Option, Qualifier, Keyword;
    public bool IsBatch, IsRecursive, IsOrdered, IsStrict;
    /// <summary>
    /// Both lists start empty, not null, so items can be added without a check.
    /// </summary>
    public ArrayList Values = new ArrayList(), Parameters = new ArrayList();
    public byte[] Payload = null;
    public ElementGroup Columns, Inputs;
    public CompositeElement Filter, GroupFilter;
    public XSb From;
    public bool IsReadOnly, IsExpanded;
  }
}

#pragma warning restore 1591
