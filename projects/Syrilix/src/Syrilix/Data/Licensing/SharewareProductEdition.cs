namespace Syrilix.Data.Licensing
{
    /// <summary>
    /// The edition of a server without a valid licence file: the shareware restrictions apply, so the
    /// items per synchronization are limited.
    /// </summary>
    internal class SharewareProductEdition : BaseProductEdition
    {
        public override string Name
        {
            get { return "Shareware"; }
        }

        public override bool IsItemCountRestricted
        {
            get { return true; }
        }
    }
}
