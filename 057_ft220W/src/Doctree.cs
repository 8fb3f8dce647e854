/*
 * A plain data holder with twelve public string fields, all starting as empty strings, plus a dQh
 * created along with the object.
 */
namespace ft220W
{
    internal sealed class DocTree
    {
        // Fields
        public string n = "";

        public string q = "";

        public string C = "";

        public string m = "";

        public string h = "";

        public string K = "";

        public string t = "";

        public string x = "";

        public string W = "";

        public string F = "";

        public string o = "";

        public string B = "";

        public dQh I = new dQh();

        public DocTree()
        {
        }
    }
}
