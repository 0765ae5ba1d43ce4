// Stand-in for the update web service: serves the WHSAdminUpdateCheck SOAP 1.1 operation over HttpListener.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace UpdateServiceStub
{
    public sealed class UpdateServiceStandIn : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Ns = "http://updates.example/";

        readonly HttpListener listener = new HttpListener();
        readonly string version;
        readonly string infoUrl;

        public UpdateServiceStandIn(int port, string version, string infoUrl)
        {
            this.version = version;
            this.infoUrl = infoUrl;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped by Dispose
                }
                try
                {
                    byte[] body = Encoding.UTF8.GetBytes(Answer(XDocument.Load(context.Request.InputStream)).ToString(SaveOptions.DisableFormatting));
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        // The newest version and its info URL, for the certificate ID that certInfo's first entry names;
        // currentVersion doesn't change the answer: the client compares the versions.
        XDocument Answer(XDocument request)
        {
            XElement call = request.Descendants(Ns + "WHSAdminUpdateCheck").First();
            Guid certId = Guid.Parse(call.Element(Ns + "certInfo").Elements(Ns + "string").First().Value);
            return new XDocument(
                new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body",
                        new XElement(Ns + "WHSAdminUpdateCheckResponse",
                            new XElement(Ns + "WHSAdminUpdateCheckResult",
                                new XElement(Ns + "certID", certId),
                                new XElement(Ns + "InfoURL", infoUrl),
                                new XElement(Ns + "Version", version))))));
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    static class Program
    {
        // UpdateService.exe <port> <newest version> <info URL>
        static void Main(string[] args)
        {
            using (new UpdateServiceStandIn(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine("UpdateService listening on http://127.0.0.1:" + args[0] + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
