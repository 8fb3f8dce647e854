/*
 * Holds one service entry: a name, a port, a protocol name and an aliases value kept as an int.
 */
using System.ComponentModel;

namespace nsoftware.Sys.Internal.Public
{
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    internal struct servent
    {
        public string name;
        public int aliases;
        public short port;
        public string protocol;
    }
}
