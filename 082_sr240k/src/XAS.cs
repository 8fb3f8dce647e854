using System;
using System.Resources;

#if (NO_APP_SUPPORT)
#else
using Microsoft.Win32;
#endif

namespace sr240k // System.Data.CData.MariaDB
{
    internal sealed class XAS
    {
        public Int32 g;
        public Int32 r;

        public XAS()
        {
        }
    }
}
