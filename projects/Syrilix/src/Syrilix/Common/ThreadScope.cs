using System.Collections.Generic;

namespace Syrilix.Common
{
    /// <summary>
    /// Named values that live per thread: each thread sees only what it has set itself.
    /// </summary>
    public static class ThreadScope
    {
        [System.ThreadStatic]
        private static Dictionary<string, object> _values;

        private static Dictionary<string, object> Values => _values ?? (_values = new Dictionary<string, object>());

        public static bool Contains(string name)
        {
            return Values.ContainsKey(name);
        }

        public static T Get<T>(string name)
        {
            return (T)Values[name];
        }

        public static void Set(string name, object value)
        {
            Values[name] = value;
        }
    }
}
