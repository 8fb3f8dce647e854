/*
 * One message from validating a dynamic column, with its severity and message text located by Line
 * and Character.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IDynamicColumnValidation
    {
        Severity Severity
        {
            get;
        }

        int Line
        {
            get;
        }

        int Character
        {
            get;
        }

        string Message
        {
            get;
        }
    }
}
