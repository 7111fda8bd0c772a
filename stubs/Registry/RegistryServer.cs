// Stand-in for the user registry server that AppUsers posts to: a plain HTTP server on 127.0.0.1,
// on a free port. method=user.register answers {"status":"ok"} when the form has a non-empty email,
// {"status":"error"} otherwise.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Registry
{
    public class RegistryServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        /// <summary>The address to give AppUsers.registryUrl.</summary>
        public string Url { get; private set; }

        public RegistryServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Url = "http://127.0.0.1:" + port + "/appusers/?method=user.register";
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string email = null;
                foreach (string pair in body.Split('&'))
                {
                    string[] kv = pair.Split('=');
                    if (kv.Length == 2 && kv[0] == "email") email = WebUtility.UrlDecode(kv[1]);
                }
                bool ok = context.Request.QueryString["method"] == "user.register" && !string.IsNullOrEmpty(email);
                byte[] answer = Encoding.UTF8.GetBytes(ok ? "{\"status\":\"ok\"}" : "{\"status\":\"error\"}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
