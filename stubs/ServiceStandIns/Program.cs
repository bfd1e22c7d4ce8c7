// Runs the sign-in, licensing and feedback stand-ins on one loopback port: ServiceStandIns.exe PORT [FEEDBACK_FILE].
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ServiceStandIns
{
    public class StandInServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public SignInStandIn SignIn { get; } = new SignInStandIn();
        public FeedbackStandIn Feedback { get; }
        public string BaseUrl { get; }
        public bool Verbose { get; set; }

        public StandInServer(int port, string feedbackFile)
        {
            Feedback = new FeedbackStandIn(feedbackFile);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Prefixes.Add("http://localhost:" + port + "/");
            try { _listener.Start(); }
            catch (Exception) { _listener.Close(); throw; }
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            if (Verbose)
                Console.WriteLine("{0} {1}", context.Request.HttpMethod, context.Request.Url.AbsolutePath);
            Reply reply;
            try
            {
                // SOAP calls are told apart by their action, at whatever path they arrive.
                string action = context.Request.Headers["SOAPAction"];
                if (action == null)
                    reply = SignIn.Handle(context.Request, body);
                else if (action.Trim('"').EndsWith("/SendFeedback"))
                    reply = Feedback.Handle(body);
                else
                    reply = LicensingStandIn.Handle(action);
            }
            catch (Exception e)
            {
                reply = new Reply(500, "text/plain", e.ToString());
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ServiceStandIns.exe PORT [FEEDBACK_FILE]");
                Environment.Exit(2);
            }
            string feedbackFile = args.Length > 1 ? args[1] : Path.GetFullPath("feedback-received.xml");
            using (var server = new StandInServer(int.Parse(args[0]), feedbackFile) { Verbose = true })
            {
                Console.WriteLine("Listening at {0}; feedback goes to {1}", server.BaseUrl, feedbackFile);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    public class Reply
    {
        public int Status;
        public string ContentType;
        public string Body;

        public Reply(int status, string contentType, string body)
        {
            Status = status;
            ContentType = contentType;
            Body = body;
        }

        public const string SoapType = "text/xml; charset=utf-8";

        public static string SoapEnvelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + body + "</soap:Body></soap:Envelope>";
        }

        public static Reply SoapFault(string code, string text)
        {
            return new Reply(500, SoapType, SoapEnvelope("<soap:Fault><faultcode>soap:" + code + "</faultcode><faultstring>"
                + System.Security.SecurityElement.Escape(text) + "</faultstring><detail /></soap:Fault>"));
        }
    }
}
