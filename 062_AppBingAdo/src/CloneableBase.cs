/*
 * Base class whose Clone makes a shallow member-wise copy, and whose Equals and GetHashCode keep
 * object identity.
 */
namespace App.BingAdo {
	internal abstract class CloneableBase: TextConstants, System.ICloneable {
		public virtual object Clone() {
			return this.MemberwiseClone();
		}
		public override bool Equals(object o) {
			return base.Equals(o);
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
}
