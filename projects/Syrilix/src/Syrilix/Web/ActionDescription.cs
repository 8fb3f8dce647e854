using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Web
{
    /// <summary>
    /// One step of a described sign-in as read from its XML element: the element name names the
    /// action, the attributes and child elements are its arguments.
    /// </summary>
    internal class ActionDescription
    {
        private readonly IDictionary<string, object> _arguments;

        public ActionDescription(string name, IDictionary<string, object> arguments)
        {
            Name = name;
            _arguments = arguments ?? new Dictionary<string, object>();
        }

        public string Name { get; }

        public IEnumerable<string> GetArguments()
        {
            return _arguments.Keys.ToList();
        }

        public object GetValue(string argumentName)
        {
            return _arguments[argumentName];
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
