/*
 * An external store location enum, with EMPTY as -1, and a store user type.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    public enum ExternalStoreLocationType
    {
        Default,
        WebConfig, 
        SecureStore,
        EMPTY=-1
    }

    internal enum ExternalStoreUserType
    {
        WindowsUser,
        User
    }
}
