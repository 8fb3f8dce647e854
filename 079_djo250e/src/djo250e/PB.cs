/*
 * Renders the object as text by passing itself and its current level to PP.
 */
namespace djo250e {
    internal class PB : PC {
        internal int level = 1;
        internal PB() {
        }
        public override string ToString() {
            // Reads level at each call.
            PP formatter = new PP((PC)this, level);
            string text = formatter.ToString();
            return text;
        }
    }
}
