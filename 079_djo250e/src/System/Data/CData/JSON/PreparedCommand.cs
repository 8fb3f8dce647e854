/*
 * Adds a private string array field to one part of the sealed partial PreparedCommand class.
 */
namespace System.Data.CData.JSON
{
    internal sealed partial class PreparedCommand : jhV
    {
        private string[] names;
    }
}
