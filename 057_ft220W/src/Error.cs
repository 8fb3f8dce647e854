/*
 * Provides script errors that carry their source location. ScriptException builds location text
 * from the element's file and a line counted relative to element.T.ebe, and it also stores these
 * values as fields. RethrownException builds a new exception from another exception's u(), F() and
 * B() values.
 */
namespace ft220W
{
    internal class ScriptException : ENT
    {
        internal int LineNumber;

        internal TXs SourceElement;

        private static string FormatLocation(TXs element)
        {
            string location = "";
            if (element != null && element.T != null && element.T.ebf != null)
            {
                // For example, ebo 42 and ebe 40 yield "Line: 2".
                location = string.Concat(new object[] { 
                    "\n File: ", Tls.O(element.T.ebf), "\n Line: ", element.ebo - element.T.ebe
                });
            }

            return location;
        }
        internal string FileName = "";

        internal ScriptException(string code, string message, TXs element) : base(code, message, FormatLocation(element))
        {
            // Without an element or its T, FileName stays empty and LineNumber stays 0.
            if (element != null && element.T != null)
            {
                this.FileName = Tls.O(element.T.ebf);
                this.LineNumber = element.ebo - element.T.ebe;
            }

            this.SourceElement = element;
        }
    }

    internal sealed class RethrownException : ENT
    {
        internal RethrownException(ENT source) : base(source.u(), source.F(), source.B())
        {
        }
    }
}
