using Microsoft.SharePoint;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
    #region COMMENT
    //Part that will combine the handling in MappingDetail for maximum flexibility
    #endregion
    public partial class MappingItem
    {    
    }
}
