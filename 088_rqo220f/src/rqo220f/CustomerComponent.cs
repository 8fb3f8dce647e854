namespace rqo220f
{
	using XnL;

	internal class CustomerComponent : KXM, Xzf {

		/// <summary>Constructor.</summary>
		public CustomerComponent() {
		}

		/// <summary>Constructor.</summary>
		/// <param name="elem">The element to construct this object from.</param>
		public CustomerComponent(OperationItem elem) {
			// Fills this object's fields from the element.
			XzD.Wi(elem, this);
		}
	}
}
