/*
 * A Node whose text form comes from a NodeFormatter given the node and its Depth.
 */
namespace HubSpotConnector {
    internal class Label : Node {
        /// <summary>
        /// ToString reads this at each call, so changing it alters later output.
        /// </summary>
        internal int Depth = 1;
        internal Label() {
        }
        public override string ToString() {
            NodeFormatter formatter = new NodeFormatter(this, Depth);
            string text = formatter.ToString();
            return text;
        }
    }
}
