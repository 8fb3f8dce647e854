/*
 * Wraps raw key bytes as a License; LicenseKey runs the whole array through KeyEncoder.F and gives
 * an empty string once Dispose has cleared the array or when built with null.
 */
using System.ComponentModel;

namespace App.Sorting
{
    sealed class ByteLicense : License
    {
        public byte[] LicenseData;

        public ByteLicense(byte[] keydata)
        {
            LicenseData = keydata;
        }

        public override string
        LicenseKey
        {
            get
            {
                if (LicenseData == null)
                {
                    return "";
                }
                else
                {
                    return KeyEncoder.F(LicenseData, 0, LicenseData.Length);
                }
            }
        }

        public override void
        Dispose()
        {
            // After this, LicenseKey reads return an empty string instead of failing.
            LicenseData = null;
        }
    }
}
