/*
 * Declares an empty internal type with no members or behaviour.
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYP
	{
	}

}
