namespace reo220X {
	/// <summary>
	/// A table of connection properties: 19 slots a property (name, display name, type, default, allowed values,
	/// description, required, category, documented, ...), as ConnectionPropertyTable gives them.
	/// </summary>
	internal interface IConnectionPropertyTable {
		string[] ro();
	}
}
