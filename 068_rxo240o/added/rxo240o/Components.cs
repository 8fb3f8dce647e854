namespace rxo240o {
	/// <summary>
	/// The base of the network components and their callbacks (PassphraseCallback): egu is the empty byte array they share; a
	/// component is made for its owner (the object whose events it raises).
	/// </summary>
	internal partial class ComponentBase {
		public static readonly byte[] egu = new byte[0];

		protected readonly object owner;

		public ComponentBase(object owner) {
			this.owner = owner;
		}
	}
}
