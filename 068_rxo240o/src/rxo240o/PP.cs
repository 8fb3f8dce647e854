using System;

namespace rxo240o
{
    class PP
    {
        /// <summary>
        /// This flag is true from the start and nothing shown sets it to false, so the PY.FX steps
        /// are only taken if it is changed.
        /// </summary>
        private bool skipNormalization = true;

        private string[] ignoredParameters = null;

        /// <summary>
        /// The names passed in are matched against each whole "name=value" piece, with PY.m called
        /// with true. A null array turns off the skipping.
        /// </summary>
        public PP F(string[] parameters)
        {
            ignoredParameters = parameters;
            return this;
        }

        /// <summary>
        /// This returns true only when the base parts are equal, the parameter counts match and
        /// every expected parameter is in the submitted set. Each difference is written to the
        /// output, and the original addresses are added at the end.
        /// </summary>
        public bool F(string expected, string submitted, JZB output)
        {
            bool equal = true;

            // save original paths to display if not equal
            string originalExpected = expected;
            string originalSubmitted = submitted;

            if (!skipNormalization)
            {
                expected = PY.FX(expected);
                submitted = PY.FX(submitted);
            }

            // parse the URLs into the base URL and a collection of parameters
            var expectedParameters = new MJO<string>();
            // Ignored and empty parameters are left out before counting, so they change neither
            // the count check nor the lookup.
            expected = SplitParameters(expected, expectedParameters);

            var submittedParameters = new MJO<string>();
            submitted = SplitParameters(submitted, submittedParameters);

            // The base portions of each URL must be the same
            if (!expected.Equals(submitted))
            {
                equal = false;
                output.We("Base URLs are different.\r\n");
            }

            // both collections must have the same number of parameters
            if (expectedParameters.hD() != submittedParameters.hD())
            {
                equal = false;
                output.We("Submitted ").We(submittedParameters.hD()).We(" URL parameters but expected ").We(expectedParameters.hD()).We("\r\n");
            }


            // for each parameter in the expected collection,
            // make sure we find that parameter in the submitted URL
            var expectedEnumerator = expectedParameters.E();
            try
            {
                while (expectedEnumerator.MoveNext())
                {
                    string parameter = expectedEnumerator.Current;
                    // Parameters are compared as whole "name=value" strings, so a different value
                    // counts as missing. Same-named candidates are then listed to help find the
                    // difference.
                    if (!submittedParameters.Contains(parameter))
                    {
                        equal = false;
                        output.We("Parameter ").We(parameter).We(" not found in submitted URL. Possible matches:\r\n");
                        string name = GetName(parameter);
                        bool found = false;
                        var submittedEnumerator = submittedParameters.E();
                        try
                        {
                            while (submittedEnumerator.MoveNext())
                            {
                                string candidate = submittedEnumerator.Current;
                                if (name.Equals(GetName(candidate)))
                                {
                                    found = true;
                                    output.We("  ").We(candidate).We("\r\n");
                                }
                            }
                        }

                        finally
                        {
                            if (submittedEnumerator != null)
                                submittedEnumerator.Dispose();
                        }

                        if (!found)
                        {
                            output.We("  (none found)\r\n");
                        }
                    }
                }
            }

            finally
            {
                if (expectedEnumerator != null)
                    expectedEnumerator.Dispose();
            }

            if (!equal)
            {
                output.We("Submitted: ").We(originalSubmitted).We("\r\n")
                    .We("Expected: ").We(originalExpected);
            }

            bool result = equal;
            return result;
        }

        /**
     * Determines whether the specified name matches a parameter that should be ignored during
     * a URL comparison.
     */

        private bool IsIgnored(string parameter)
        {
            if (ignoredParameters == null)
            {
                return false;
            }

            foreach (var ignored in ignoredParameters)
            {
                if (PY.m(parameter, ignored, true))
                {
                    return true;
                }
            }

            return false;
        }

        /**
     * Receives a URL and a collection, and removes all the parameters out of the URL and places
     * them in the collection. Returns the base URL without any of the parameters.
     */

        private string SplitParameters(string url, MJO<string> parameters)
        {
            // Only the first '?' splits the address, so any later '?' stays inside the query text.
            int queryStart = url.IndexOf('?');

            if (queryStart != -1)
            {
                // extract the URL into the base and all parameters
                string query = StringUtil.o(url, queryStart + 1);
                url = StringUtil.X(url, 0, queryStart);

                // loop through each parameter and add it to the collection
                foreach (var parameter in PY.Ja(query, '&'))
                {
                    // Empty pieces from "&&" or a trailing '&' are skipped, which keeps the counts
                    // unchanged.
                    if (PY.FM(parameter))
                    {
                        continue;
                    }

                    if (IsIgnored(parameter))
                    {
                        continue; // skipping this parameter
                    }

                    var value = parameter;
                    if (!skipNormalization)
                    {
                        value = PY.FX(parameter);
                    }

                    parameters.Add(value);
                }
            }

            if (!skipNormalization)
            {
                url = PY.FX(url);
            }

            string result = url;
            return result;
        }

        /**
     * Separates the name from the value of a URL parameter.
     */

        private string GetName(string parameter)
        {
            // Only the first '=' separates the name, so "a=b=c" gives the name "a". A piece with
            // no '=' is its own name.
            int equalsIndex = parameter.IndexOf('=');
            string name;

            if (equalsIndex != -1)
            {
                name = StringUtil.X(parameter, 0, equalsIndex);
            }
            else
            {
                name = parameter;
            }

            return name;
        }
    }
}
