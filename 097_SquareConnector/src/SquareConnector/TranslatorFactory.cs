/*
 * Sets the factory's translator a to a new QueryTranslator each time tm runs.
 */
using System.Data.Common;
using System.Security.Cryptography;
using EvdeFen.Sql;
namespace SquareConnector
{
    internal class TranslatorFactory : TranslatorFactoryBase
    {
        public override void tm()
        {
            this.a = new QueryTranslator();
        }
    }
}
