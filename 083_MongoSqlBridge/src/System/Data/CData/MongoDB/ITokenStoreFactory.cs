namespace System.Data.CData.MongoDB;

/// <summary>
/// The context string is the only input, so uses that pass the same context cannot be told apart
/// here.
/// </summary>
public interface ITokenStoreFactory
{
  /// <summary>
  /// Returns a token store for the given context
  /// </summary>
  /// <param name="context">The context for the token, which will be something which can be used to identify the current use of a token. This may be a property name, a connection string, or something arbitrary based on the json schema where the token is used</param>
  /// <returns>Token store to be used for the given context</returns>
  ITokenStore GetStore(string context);
}
