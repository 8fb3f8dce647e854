namespace EvdeFen.Sql;


/// <summary>
/// This interface can be implemented when you need to set a configuration property on the data provider.
/// When you implement this interface, you should call the DbOptions.provider_options_extension_class property with an instance of an implementing class as a property value.
/// </summary>
public interface IProviderOptionsExtension
{
  /// <summary>
  /// This method is called prior calling this.get_config(dboption).
  /// </summary>
  void Initialize();
  /// <summary>
  /// Retrieve the DataConnection object.
  /// </summary>
  IDataConnection GetDataConnection();
  /// <summary>
  /// Returns an untyped object, so each caller casts to the type its option expects, and a wrong
  /// cast fails only at run time.
  /// </summary>
  object GetConfig(DbOptions dboption);
}
