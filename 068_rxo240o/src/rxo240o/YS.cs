/*
 * A YN subtype whose text comes from a YJ built from itself and its Count.
 */
namespace rxo240o {
    internal class YS : YN {
        internal int Count = 1;

        internal YS() {
        }

        public override string ToString() {
            // Count is read when ToString is called, so changes made before that show up in the
            // text.
            YJ formatter = new YJ(this, Count);
            string text = formatter.ToString();
            return text;
        }
    }
}
