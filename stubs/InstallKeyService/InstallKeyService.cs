// Stand-in for the install-key web service, which is a licence check: a small SOAP responder on
// 127.0.0.1 that answers every CheckInstallKey call with ValidInstallId false, always.
using System;
using System.Net;
using System.Text;

namespace InstallKeyService
{
    public static class InstallKeyService
    {
        private const string Refusal =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
            "<CheckInstallKeyResponse xmlns=\"http://tempuri.org/\"><CheckInstallKeyResult>" +
            "<ValidInstallId>false</ValidInstallId>" +
            "<ValidationError>This installation code is not valid.</ValidationError>" +
            "</CheckInstallKeyResult></CheckInstallKeyResponse></soap:Body></soap:Envelope>";

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:8085/");
            listener.Start();
            Console.WriteLine("Install-key stand-in listening on " + string.Join(" ", listener.Prefixes));
            while (true)
            {
                var context = listener.GetContext();
                var body = Encoding.UTF8.GetBytes(Refusal);
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
