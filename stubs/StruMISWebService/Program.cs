// Stand-in for the StruMIS web service, a server that cannot be had here:
// StruMISWebService <address> "<database connection string>"
// Answers each mark-status request (POST <address>?contract=..&entityType=.., body: the GUID XML)
// with the DataSet that ContractMark's SQL path reads, as XML with its schema.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using ACELibrary.ContractManagement.Detailed;

namespace StruMISWebService
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: StruMISWebService <address> \"<database connection string>\"");
                return 2;
            }

            // HttpListener takes only prefixes that end in a slash.
            string address = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            var contractMark = new ContractMark(string.Empty, args[1]);
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            Console.WriteLine("Listening on " + address);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                using (HttpListenerResponse response = context.Response)
                {
                    try
                    {
                        string guidXml;
                        using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                        {
                            guidXml = reader.ReadToEnd();
                        }
                        DataSet dataSet = contractMark.GetMarkStatusForTekla(context.Request.QueryString["contract"],
                            byte.Parse(context.Request.QueryString["entityType"]), guidXml);

                        response.ContentType = "text/xml; charset=utf-8";
                        dataSet.WriteXml(response.OutputStream, XmlWriteMode.WriteSchema);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                        response.StatusCode = 500;
                        byte[] message = Encoding.UTF8.GetBytes(ex.Message);
                        response.OutputStream.Write(message, 0, message.Length);
                    }
                }
            }
        }
    }
}
