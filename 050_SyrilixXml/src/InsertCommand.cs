using System;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
    /// <summary>Represents a SQL insert operation to perform against the Source.</summary>
    public class InsertCommand : BaseDataCommand
    {
        /// <summary>Not supported by this provider; always throws a <see cref="NotSupportedException"/>.</summary>
        public override int ExecuteNonQuery ()
        {
            // This is kept as a type argument of the provider and command builder; the provider
            // only reads.
            throw new NotSupportedException("Insert against source is not supported.");
        }
    }
}
