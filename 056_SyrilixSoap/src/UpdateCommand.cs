/*
 * Update command type; adds nothing to the SOAP command base.
 */
namespace Syrilix.Soap
{
    public class UpdateCommand : SoapBaseDataCommand
    {
    }
}
