// Stand-in for the licensing SOAP service: it refuses every request with a SOAP fault.
namespace ServiceStandIns
{
    public static class LicensingStandIn
    {
        public static Reply Handle(string action)
        {
            return Reply.SoapFault("Server", "The licensing service stand-in issues no licences (" + action.Trim('"') + ").");
        }
    }
}
