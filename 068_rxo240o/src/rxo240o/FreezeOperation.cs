using rxo240o;

namespace rxo240o {
	/// <summary>
	/// Freeze operation that passes the request parameters straight to FreezePanesOperation.
	/// </summary>
	internal class FreezeOperation : FileOperationBase, IOperation {
		public string NO() {
			string text = "";
			return text;
		}

		public void Ng(OperationContext info) {
			y(info);
			B.CT(new FreezePanesOperation(), B.vv());
		}
	}
}
