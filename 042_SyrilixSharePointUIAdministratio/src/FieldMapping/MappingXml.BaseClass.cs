using Syrilix.SharePoint.UI.Administration.Lists.DataLayer;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
    public partial class MappingXml : FieldMappingXml
    {
    }
}
