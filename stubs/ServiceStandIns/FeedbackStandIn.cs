// Stand-in for the feedback SOAP service: takes SendFeedback and writes the request it received to its file.
using System.IO;
using System.Xml;

namespace ServiceStandIns
{
    public class FeedbackStandIn
    {
        public string File { get; }
        private readonly object _lock = new object();

        public FeedbackStandIn(string file)
        {
            File = file;
        }

        public Reply Handle(string body)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(body);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("s", "http://schemas.xmlsoap.org/soap/envelope/");
            // The reply is written in the namespace the request's SendFeedback element uses.
            XmlNode request = doc.SelectSingleNode("/s:Envelope/s:Body/*[local-name()='SendFeedback']", ns);
            if (request?["message", request.NamespaceURI] == null)
                return Reply.SoapFault("Client", "The request holds no SendFeedback message.");
            lock (_lock)
                System.IO.File.WriteAllText(File, body);
            return new Reply(200, Reply.SoapType, Reply.SoapEnvelope("<SendFeedbackResponse xmlns=\"" + request.NamespaceURI + "\" />"));
        }
    }
}
