using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	/// <summary>
	/// A dummy "empty" command builder
	/// </summary>
	[System.ComponentModel.DesignerCategory("Code")]
	internal class EmptyCommandBuilder : BaseDataCommandBuilder<EmptyCommand, EmptyCommand, EmptyCommand>
	{
		/// <summary>
		/// maxItems is passed through unchanged to the base builder.
		/// </summary>
		internal EmptyCommandBuilder(int maxItems) : base(maxItems)
		{
		}
	}

	/// <summary>
	/// A dummy command that executes a non-query (reading is defined by the the BaseWebHookProviderReadCommand class).
	/// </summary>
	internal class EmptyCommand : BaseDataCommand
	{
		/// <summary>
		/// Executes this instance.
		/// </summary>
		public override int ExecuteNonQuery()
		{
			// -1 is the usual ADO.NET value for "no affected row count"; nothing is executed.
			return -1;
		}
	}

	/// <summary>
	/// The dummy data connector for webhook web services; do not use for external sources; intended use: sdr internal
	/// </summary>
	internal abstract class BaseWebHookProvider : BaseProvider<EmptyCommand, EmptyCommand, EmptyCommand>
	{
		/// <summary>
		/// All command kinds are EmptyCommand, so inserts, updates and deletes built here do
		/// nothing.
		/// </summary>
		protected override BaseDataCommandBuilder<EmptyCommand, EmptyCommand, EmptyCommand> CreateCommandBuilderInternal()
		{
			return new EmptyCommandBuilder(RetrieveMaxItems());
		}
	}
}
