/*
 * Records how many items of a synchronization run were skipped for one reason, as two XML
 * attributes.
 */
using System;
using System.Xml.Serialization;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Xml;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    public class SkippedItems : ISkippedItems
    {
	    [XmlAttribute("count")]
	    public int Count { get; set; }

	    [XmlAttribute("reason")]
	    public string Reason { get; set; }
	}
}
