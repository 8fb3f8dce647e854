using System;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
    /// <summary>Represents a SQL delete operation to perform against the Source.</summary>
    /// <remarks>For more information, see the article Writing a .NET Framework Data Provider.</remarks>
    public class DeleteCommand : BaseDataCommand
    {
        /// <summary>Not supported by this provider; always throws a <see cref="NotSupportedException"/>.</summary>
        public override int ExecuteNonQuery ()
        {
            // This type must exist as a type argument of the provider and command builder, even
            // though deletes are rejected.
            throw new NotSupportedException("Delete against source is not supported.");
        }
    }
}
