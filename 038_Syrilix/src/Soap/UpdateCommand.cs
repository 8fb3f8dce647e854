/*
 * Concrete command that adds nothing to the inherited command-text parsing.
 */
namespace Syrilix.Soap
{
    class UpdateCommand : SoapBaseDataCommand
    {
        public UpdateCommand() : base() { }
    }
}
