/*
 * An ordered list of machine names with two text forms: a semicolon-separated list and a sequence
 * of <machineName> elements. Parse chooses the element form when any element is found. ToString
 * writes the element form unless the format is "plain". GetChecksum folds the names into one hash
 * for license signing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.License.Base
{
    public class MachineNames : System.IFormattable, IEnumerable<string>
    {
        private const string MACHINE_NAME_XML_REGEX = "<machineName[^>]*>(?<machineName>[^<]+)</machineName>";
        private const string PLAIN_FORMAT_STRING = "plain";
        private const string MACHINE_NAME_MATCH_GROUP = "machineName";
        private const string MACHINE_NAME_XML_FORMAT = "  <machineName>{0}</machineName>{1}";
        private const char MACHINE_NAME_SEPARATOR = ';';

        private readonly List<string> _machineNames;

        public MachineNames(IEnumerable<string> machineNames)
        {
            _machineNames = new List<string>(machineNames);
        }

        public static MachineNames Parse(string stringMachineNames)
        {
            if (stringMachineNames == null)
            {
                throw new System.ArgumentNullException("stringMachineNames");
            }

            MatchCollection matches = Regex.Matches(stringMachineNames, MACHINE_NAME_XML_REGEX);
            if (matches.Count == 0)
            {
                // With no elements the whole text is split on ';', so "a;b" gives two names, and
                // text with no separator gives one.
                return new MachineNames(stringMachineNames.Split(MACHINE_NAME_SEPARATOR));
            }

            // The inner text of each element is XML-decoded; any text outside the elements is
            // ignored.
            return new MachineNames(matches.Cast<Match>().Select(currentMatch => currentMatch.Groups[MACHINE_NAME_MATCH_GROUP].Value).Select(machineName => XmlUtility.Decode(machineName)).ToList());
        }

        public override string ToString()
        {
            // The default is the element form, one indented element per line.
            return ToString(null, null);
        }

        public string ToString(string format, System.IFormatProvider formatProvider)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string machineName in _machineNames)
            {
                if(format == PLAIN_FORMAT_STRING)
                {
                    builder.Append(machineName);
                    // A separator follows every name, including the last, so two names give
                    // "a;b;".
                    builder.Append(MACHINE_NAME_SEPARATOR);
                }
                else
                {
                    // Names are XML-encoded here and decoded again by Parse.
                    string machineNameXml = XmlUtility.Encode(machineName);
                    builder.Append(string.Format(MACHINE_NAME_XML_FORMAT, machineNameXml, System.Environment.NewLine));
                }
            }
            return builder.ToString();
        }

        public byte[] GetChecksum()
        {
            object[] values = _machineNames.ToArray();
            // Passed as object[] so that the params overload hashes each name in turn.
            return HashGenerator.CalculateHashCode(values);
        }

        public bool Contains(string machineName)
        {
            // Exact, case-sensitive match.
            return _machineNames.Contains(machineName);
        }

        #region Implementation of IEnumerable

        public IEnumerator<string> GetEnumerator()
        {
            return _machineNames.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _machineNames.GetEnumerator();
        }

        #endregion
    }
}
