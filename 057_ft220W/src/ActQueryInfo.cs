/*
 * Makes MM assign a new ActQueryParser to Y.
 */
namespace ft220W {
	internal class ActQueryInfo : JoinQueryEvaluationBase {
		public override void MM() {
			Y = new ActQueryParser();
		}
	}
}
