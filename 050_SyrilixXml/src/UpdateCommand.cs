using System;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
    /// <summary>Represents a SQL update operation to perform against the Source.</summary>
    public class UpdateCommand : BaseDataCommand
    {
        /// <summary>Not supported by this provider; always throws a <see cref="NotSupportedException"/>.</summary>
        public override int ExecuteNonQuery ()
        {
            // This is kept as a type argument of the provider and command builder; the provider
            // only reads.
            throw new NotSupportedException("Update against source is not supported");
        }
    }
}
