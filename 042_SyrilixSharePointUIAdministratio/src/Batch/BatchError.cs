/*
 * Pairs a batch command with an XElement and an error message string, as plain settable properties
 * with no behavior.
 */
using System.Xml.Linq;

namespace Syrilix.SharePoint.UI.Administration.Lists.Batch
{
    public class BatchError
    {
        public BatchCommand Command { get; set; }
        public XElement BatchMethodXml { get; set; }
        public string ErrorMessage { get; set; }
    }
}
