/*
 * Command builder for this provider, typed to its insert, update and delete commands.
 */
using System.ComponentModel;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Soap
{
   [DesignerCategory("Code")]
   public class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
   {
      internal DataCommandBuilder(int maxItems) : base(maxItems)
      {
      }
   }
}
