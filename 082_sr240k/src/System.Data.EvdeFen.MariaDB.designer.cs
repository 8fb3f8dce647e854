namespace sr240k {
    internal class IntPair {
        internal int First;
        internal int Second;
        internal IntPair(int first, int second) {
            First = first;
            this.Second = second;
        }
    }
}
