/*
 * One external-to-internal field name pair with an optional ignore flag.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
	public class MappingXmlItem
	{
		public string ExternalFieldName;
		public string InternalFieldName;
		public bool? Ignore;
	}
}
