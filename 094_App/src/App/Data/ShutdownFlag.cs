/*
 * Keeps a volatile flag that starts false and that Signal sets to true; no shown code sets it
 * back.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;

namespace App.Data
{
    internal class ShutdownFlag
    {
        private volatile bool signaled = false;

        public void Signal()
        {
            signaled = true;
        }
    }
}
