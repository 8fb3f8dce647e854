using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web {
	/// <summary>
	/// Stores a value in a valuestore.
	/// </summary>
	public class StoreAction : IValueStoreAction {
		#region Public and Internal Memebrs

		/// <summary>
		/// The name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The value.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// When the value of the condition evaluates to true, the action will not be executed.
		/// </summary>
		/// <value>
		/// The condition.
		/// </value>
		public string Condition { get; set; }

		#endregion
		
		#region IValueStoreAction Implementation

		/// <summary>
		/// Executes the action on the specified value store.
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		public void Execute(IValueStore valueStore) {
			if (ValueStoreActionHelper.ConditionIsTrue(Condition)) {
				return;
			}

			// A condition that holds skips the action before the null check, so a null store is
			// then accepted.
			ErrorHandling.CheckForNull("valueStore", valueStore);
			valueStore.SetValue(Name, Value);
		}

		#endregion
	}
}
