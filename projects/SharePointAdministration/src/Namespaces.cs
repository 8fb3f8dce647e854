// Namespaces that files of the part import without using a type from them (their types are not among the files).
namespace Syrilix.SharePoint.UI.Administration.Lists.Helper { }
namespace Syrilix.SharePoint.UI.Administration.Lists.WebServices.ConnectionManagement { }
