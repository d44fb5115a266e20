// Stand-in for the web server that hosts CarsDomainService: answers
// GET <address>DiagramRIA-Web-CarsDomainService.svc/GetBrands with the rows of a JSON data file.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

namespace DiagramRIA.Web
{
    public sealed class CarsDomainService : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string getBrandsPath;
        readonly string dataFile;

        /// <summary>
        /// Listens on the address (such as http://127.0.0.1:5080/) until disposed.
        /// </summary>
        public CarsDomainService(string address, string dataFile)
        {
            this.dataFile = dataFile;
            getBrandsPath = new Uri(address).AbsolutePath + "DiagramRIA-Web-CarsDomainService.svc/GetBrands";
            listener.Prefixes.Add(address);
            listener.Start();
            Serve();
        }

        async void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                using (HttpListenerResponse response = context.Response)
                {
                    // Only the GetBrands query is answered; a real domain service endpoint also
                    // takes SubmitChanges posts, which get 404 here.
                    if (context.Request.HttpMethod != "GET" || context.Request.Url.AbsolutePath != getBrandsPath)
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    try
                    {
                        // Read when asked, so the answer is the file's content now.
                        string rows = File.ReadAllText(dataFile);
                        int count = JsonDocument.Parse(rows).RootElement.GetArrayLength();
                        byte[] body = Encoding.UTF8.GetBytes("{\"TotalCount\":" + count + ",\"RootResults\":" + rows + "}");
                        response.ContentType = "application/json";
                        response.OutputStream.Write(body);
                    }
                    catch (Exception ex)
                    {
                        response.StatusCode = 500;
                        response.StatusDescription = ex.Message;
                    }
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
