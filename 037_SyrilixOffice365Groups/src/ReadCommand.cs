/*
 * Declares every requested field as a string column, whatever the source type.
 */
using Syrilix.Data;
using Syrilix.Data.WebHooks;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Office365Groups
{
  public class ReadCommand : BaseWebHookProviderReadCommand
  {
    protected override Dictionary<string, Type> GetColumnDefinitions(IEnumerable<SqlIdentifier> fields)
    {
      // ToDictionary throws if two requested fields share a name.
      return fields.Select(x => x.Name)
                   .ToDictionary(fieldDefinition => fieldDefinition,
                                 fieldDefinition => typeof(string));
    }
  }
}
