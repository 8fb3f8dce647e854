namespace fbo220A {
	internal class StateFlag {
		/// <summary>
		/// volatile lets a write from Set on one thread be seen by other threads. The flag only
		/// ever goes from false to true.
		/// </summary>
		private volatile bool isSet = false;

		/// <summary>
		/// Internal use only.
		/// </summary>
		public void Set() {
		  this.isSet = true;
		} //End of Method
	} //End of Class
}
