namespace rqo220f
{
	using XnL;

	internal class KXt : KXM, Xzf {

		/// <summary>Constructor.</summary>
		public KXt() {
		}

		/// <summary>Constructor.</summary>
		/// <param name="elem">The element to construct this object from.</param>
		public KXt(OperationItem elem) {
			// Fills this object's fields from the element.
			XzD.Wi(elem, this);
		}
	}
}
