/*
 * Keeps a stack of NodeWriter objects, each opened by Push under a name, and sends every block,
 * text and attribute call to all writers pushed so far. A writer therefore records everything from
 * the moment it was pushed, so an outer level also holds the nested content of the levels above
 * it. Render and the Current queries read only the top writer, and Pop finishes that writer before
 * dropping it from the stack.
 */
namespace ActiveDirectoryProvider.Settings {
    internal class NestingBuffer {
        private ItemList<NodeWriter> nodes;
        /// <summary>
        /// Index of the top writer; -1 means the stack is empty, which is why Depth returns top +
        /// 1.
        /// </summary>
        private int top = -1;
        /// <summary>
        /// These flags are set only here, so every pushed writer receives true for both.
        /// </summary>
        private bool writeFlag = true;
        private bool suppressEmpty = true;

        public NestingBuffer() {
            nodes = new ItemList<NodeWriter>();
            this.top = -1;
        }

        public bool IsEmpty() {
            return this.top < 0;
        }

        public int Depth() {
            return this.top + 1;
        }

        public void Push(string name) {
            nodes.Add(new NodeWriter(name, writeFlag, suppressEmpty));
            this.top += 1;
        }

        public void Pop() {
            nodes.T(this.top).Finish();
            nodes.X(this.top);
            this.top -= 1;
        }

        public bool IsCurrentEmpty() {
            return nodes.T(this.top).IsEmpty();
        }

        public string CurrentName() {
            return nodes.T(this.top).GetName();
        }

        public string Render() {
            return nodes.T(this.top).ToString();
        }

        public void OpenBlockAll(string name) {
            for (int i = 0; i <= this.top; i++) {
                nodes.T(i).OpenBlock(name);
            }
        }

        public void CloseBlockAll() {
            for (int i = 0; i <= this.top; i++) {
                nodes.T(i).CloseBlock();
            }
        }

        public void AddTextAll(string name) {
            for (int i = 0; i <= this.top; i++) {
                nodes.T(i).AddText(name);
            }
        }

        public void CloseTextAll() {
            for (int i = 0; i <= this.top; i++) {
                nodes.T(i).CloseText();
            }
        }

        public void AddAttributeAll(string name, string value) {
            for (int i = 0; i <= this.top; i++) 
                this.nodes.T(i).AddAttribute(name, value);
        }
    }

}
