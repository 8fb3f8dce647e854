/*
 * Sets Y to a new ActQueryParser when MM runs.
 */
namespace ft220W {
	internal class ActQueryInfo : Ezo {
		public override void MM() {
			Y = new ActQueryParser();
		}
	}
}
