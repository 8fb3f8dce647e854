/*
 * Adjusts the SQL rebuild options inherited from Ch so that parameters use a "?" marker,
 * identifiers are wrapped in backticks, and limit and offset use is turned off.
 */
namespace djo250e
{
    internal class CE : Ch
    {
        public override EvdeFen.Sql.RebuildOptions lZ()
        {
            EvdeFen.Sql.RebuildOptions options = base.lZ();
            options.SetParaNamePattern("?");
            options.SetUseLimit(false);
            options.SetUseOffset(false);
            options.SetIdentifierQuotePattern("`{0}`");
            EvdeFen.Sql.RebuildOptions result = options;
            return result;
        }
    }
}
