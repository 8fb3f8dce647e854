/*
 * Builds a tree of JsonNode objects from a series of open and close calls and renders it as text.
 * The first OpenBlock or AddText creates the root, as an array or an object. Later opens attach a
 * child to the current node and move down into it, and the matching close moves back up to the
 * parent. Closing at the root leaves current in place and marks the writer empty. Attributes
 * become row nodes on whatever node is current, so a block or text must be open first.
 */
namespace ActiveDirectoryProvider.Settings {
    internal sealed class NodeWriter {
        public static int Text = 0;
        public static int Element = 1;
        public static int Mixed = 2;
        private JsonNode current;
        private string name = "";
        /// <summary>
        /// Records the shape of the root: Element for an array root, Text for an object root, and
        /// Mixed once text opens directly under an array root.
        /// </summary>
        private int kind = Element;
        private bool empty = true;
        private bool writeFlag = true;
        private bool suppressEmpty = true;

        public NodeWriter( string name, bool writeFlag, bool suppressEmpty) {
            this.name = name;
            this.writeFlag = writeFlag;
            this.suppressEmpty = suppressEmpty;
        }

        public string GetName() {
            return name;
        }

        public bool IsEmpty() {
            return empty;
        }
        public override string ToString() {
            TextBuilder b = new TextBuilder();
            current.WriteTo("", b, writeFlag);
            // When suppressEmpty is set, the comparisons against '[' ']' and '{' '}' decide
            // whether an empty string replaces the builder's text.
            if (suppressEmpty && b.e() == 2){
                if (b.P(0) == '[' && b.P(1) == ']') {
                    return "";
                }
                if (b.P(0) == '{' && b.P(1) == '}') {
                    return "";
                }
            }
            return b.ToString();
        }

        public void Finish() {
            // Clears the children of the current node only, not of the whole chain, so this
            // empties the root only after every level has been closed.
            current.ClearChildren();
        }

        public void OpenBlock(string name) {
            if (current == null) {
                current = new JsonNode(JsonTypeCodes.ArrayKind);
                this.kind = Element;
            } else {
                JsonNode child = new JsonNode(JsonTypeCodes.ArrayKind);
                child.SetParent(current);
                current.AddChild(child);
                current = child;
            }
            current.SetName(name);
            this.empty = false;
        }

        public void CloseBlock() {
            if (current.GetParent() != null) {
                current = current.GetParent();
                return;
            }
            this.empty = true;
        }

        public void AddText(string name) {
            if (current == null) {
                current = new JsonNode(JsonTypeCodes.ObjectKind);
                this.kind = Text;
            } else {
                // Example: OpenBlock("a") followed by AddText("b") sets kind to Mixed, while text
                // opened deeper inside the array leaves kind unchanged.
                if (current.GetParent() == null && current.GetNodeType() == JsonTypeCodes.ArrayKind) {
                    this.kind = Mixed;
                }
                JsonNode child = new JsonNode(JsonTypeCodes.ObjectKind);
                child.SetParent(current);
                current.AddChild(child);
                current = child;
            }
            current.SetName(name);
            this.empty = false;
        }

        public void CloseText() {
            if (current.GetParent() != null) {
                current = current.GetParent();
                return;
            }
            this.empty = true;
        }

        public void AddAttribute(string name, string value) {
            JsonNode attribute = new JsonNode(JsonTypeCodes.RowKind, name, value);
            current.AddChild(attribute);
        }


    }
}
