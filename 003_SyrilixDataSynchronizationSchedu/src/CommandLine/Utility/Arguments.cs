namespace CommandLine.Utility
{
    using System;
    using System.Collections.Specialized;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Parses switches such as -a, --a and /a, with values given after '=' or ':' or as the next
    /// argument; a switch with no value is stored as "true".
    /// </summary>
    public class Arguments
    {
        private readonly StringDictionary Parameters;

        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();

            var Spliter = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            var Remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string Parameter = null;

            foreach (var Txt in Args)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                var Parts = Spliter.Split(Txt, 3);

                switch (Parts.Length)
                {
                    // Found a value (for the last parameter 
                    // found (space separator))
                    case 1:
                        // A value with no switch before it is ignored.
                        if (Parameter == null)
                        {
                            continue;
                        }

                        // For a repeated switch, the first value wins and later ones are dropped.
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            // Strips one optional quote at each end: "'abc'" becomes "abc".
                            Parts[0] = Remover.Replace(Parts[0], "$1");

                            Parameters.Add(Parameter, Parts[0]);
                        }

                        Parameter = null;
                        break;

                    // Found just a parameter
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parameters.Add(Parameter, "true");
                            }
                        }

                        Parameter = Parts[1];
                        break;

                    // Found a parameter with a value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parameters.Add(Parameter, "true");
                            }
                        }

                        Parameter = Parts[1];

                        // Remove possible enclosing characters (",')
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }

                        Parameter = null;
                        break;
                }
            }

            // In case a parameter is still waiting
            if (Parameter != null)
            {
                if (!Parameters.ContainsKey(Parameter))
                {
                    Parameters.Add(Parameter, "true");
                }
            }
        }

        /// <summary>
        /// Returns null for a switch that was not given; StringDictionary keys ignore case.
        /// </summary>
        public string this[string Param]
        {
            get
            {
                return Parameters[Param];
            }
        }
    }
}
