using EvdeFen.Sql;

namespace ew220P
{
  /// <summary>
  /// Extends the provider's database options with options that depend on the connection settings.
  /// </summary>
  internal class ProviderOptionsExtension : ProviderOptionsExtensionBase
  {
    public override void Initialize()
    {
      // Create a dboption that sets the flexibleSchema connection string option and then adds it as a type of setting capability.
      var options = new DbOptionBuilder();
      options.Copy(ProviderSetup.U);
      options.Config(DbOptions.FlexibleSchema, true);
      Q("flexibleschema", options);
    }

    protected internal override string pB()
    {
      string optionName;

      // Only when the connection's FlexibleSchema setting is true are the options registered in
      // Initialize used.
      if (((ProviderDataConnection)GetConnection()).Bq("FlexibleSchema", false))
      {
        optionName = "flexibleschema";
      }
      else
      {
        optionName = null;
      }

      return optionName;
    }
  }
}
