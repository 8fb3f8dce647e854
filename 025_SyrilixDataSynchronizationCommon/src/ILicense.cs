/*
 * Describes a product license: product name and edition, order number, expiration date and
 * connection limit, plus flags for whether it is installed and whether item counts are restricted.
 * Install takes raw bytes, AsBinary returns a byte form, and Validate takes a flag for whether to
 * throw.
 */
using System;

namespace Syrilix.Data.Synchronization.Common
{
    public interface ILicense
    {
        string ProductName
        {
            get;
        }

        string ProductEdition
        {
            get;
        }

        string OrderNumber
        {
            get;
        }

        DateTime ExpirationDate
        {
            get;
        }

        int MaxConnectionCount
        {
            get;
        }

        bool IsInstalled
        {
            get;
        }

        bool IsItemCountRestricted
        {
            get;
        }

        void Validate(bool throwException);

        void Install(byte[] license);

        byte[] AsBinary();
    }
}
