using System.Threading.Tasks;
using Syrilix.Common;

namespace Syrilix.Http.ErrorHandlers
{
    /// <summary>
    /// Behandelt eine JSON-Fehlerantwort des folgenden Formats:
    /// {
    ///    "error": {
    ///      "message": "Text"
    ///    }
    ///  }
    /// Der Text innerhalb des "message"-Felds wird als Text des dabei geworfenen Fehlers übernommen.
    /// </summary>
    internal class GenericJsonErrorHandler : JsonContentErrorHandler<GenericJsonError>
    {
        public GenericJsonErrorHandler()
            : base("$")
        {
        }

        protected override Task Check(GenericJsonError error)
        {
            var message = error.GetMessage();
            if (string.IsNullOrEmpty(message))
                return TaskExtender.Void;

            throw ErrorHandling.CreateException(message);
        }
    }
}
