/*
 * Evidence that restricts a license to listed machines. The current machine name matches an entry
 * directly or as an MD5 or SHA-1 hex digest of its lowercase form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.License.Base.Exceptions;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    public class MachineNamesEvidence : LicenseEvidence
    {
        private MachineNames _machineNames;

        public override object Value
        {
            get { return _machineNames; }
            set
            {
                // A string is parsed, a string sequence is copied, and a MachineNames instance is
                // kept as is; other values leave the list unchanged. MachineNames is itself a
                // string sequence, so it passes the second check, and then the third check
                // replaces the copy with the instance.
                var valueAsString = value as string;
                if (valueAsString != null)
                {
                    _machineNames = MachineNames.Parse(valueAsString);
                }

                var collectionValue = value as IEnumerable<string>;
                if (collectionValue != null)
                {
                    _machineNames = new MachineNames(collectionValue);
                }

                var machineValue = value as MachineNames;
                if (machineValue != null)
                {
                    _machineNames = machineValue;
                }
            }
        }

        protected override byte[] GetChecksumInternal()
        {
            // Combines a hash of the name with the list's own checksum, rather than the base
            // class's hash of the Value text.
            return HashGenerator.CombineHashes(HashGenerator.CalculateHashCode(Name), _machineNames.GetChecksum());
        }


        protected override void ValidateInternal(ProductIdentity identity)
        {
            base.ValidateInternal(identity);

            var currentMachineName = Environment.MachineName.ToLower();

            // Each entry is tried as a plain name ignoring case, then as a stored digest of the
            // lowercase machine name through Hash.AreEqual.
            if (_machineNames.Any(x => x.Equals(currentMachineName, StringComparison.InvariantCultureIgnoreCase) || Hash.AreEqual(x, currentMachineName.ToLower())))
            {
                return;
            }

            throw new InvalidMachineNameException(string.Format(Messages.InvalidMachineName, currentMachineName));
        }
    }
}
