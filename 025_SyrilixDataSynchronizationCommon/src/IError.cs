/*
 * Describes an error by type name, message and stack text, with InnerError linking to a nested
 * error of the same shape.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IError
    {
        string Type
        {
            get;
        }

        string Message
        {
            get;
        }

        string Stack
        {
            get;
        }

        IError InnerError
        {
            get;
        }
    }
}
