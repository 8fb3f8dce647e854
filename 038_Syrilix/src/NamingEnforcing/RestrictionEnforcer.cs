namespace Syrilix.NamingEnforcing
{
    public abstract class RestrictionEnforcer
    {
        protected RestrictionEnforcer(bool throwException)
        {
            ThrowException = throwException;
        }

        protected bool ThrowException { get; private set; }
        protected abstract string GetEscapedValue(string valueToEnforce, string originalValue);

        /// <summary>
        /// Prepare a given string to not break any restriction in processing
        /// </summary>
        /// <param name="valueToEnforce"></param>
        /// <param name="originalValue">
        /// Sometimes the enforced value is a part of the <paramref name="valueToEnforce">original value</paramref>. It can be that the part, that caused the enforce is a different part than the <paramref name="valueToEnforce"></paramref>
        /// </param>
        /// <returns>a non breaking value</returns>
        public string Enforce(string valueToEnforce, string originalValue = "")
        {
            // Null or empty input is returned as it is, without any check.
            if (string.IsNullOrEmpty(valueToEnforce))
            {
                return valueToEnforce;
            }

            // With no original given, the value is its own original.
            if (string.IsNullOrEmpty(originalValue))
            {
                originalValue = valueToEnforce;
            }

            return GetEscapedValue(valueToEnforce, originalValue);
        }

        public string Unescape(string value)
        {
            // Null or empty input is returned as it is.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return GetUnescapedValue(value);
        }

        protected virtual string GetUnescapedValue(string value)
        {
            return value;
        }
    }
}
