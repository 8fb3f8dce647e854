namespace EvdeFen.Sql {
	/// <summary>Gives the text of a message key in a language (the key itself where it holds none).</summary>
	public interface IMessageCatalog {
		string LookupMessage(string language, string key);
	}
}
