using System;

namespace Syrilix.UI
{
    /// <summary>
    /// Thrown by a view model's validation when an entered value is not acceptable; the message is shown to the user.
    /// </summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {
        }
    }
}
