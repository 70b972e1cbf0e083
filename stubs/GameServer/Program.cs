// Stand-in for the platform's web servers (server-URL lookup, catalogue, user and credit server, update,
// file server, hardware shop, application store, online-game web API). It answers on 127.0.0.1 the requests
// the plug-ins' services send, computed from the JSON data files in data/. Each part's requests are handled
// in a file of their own (Handlers.<Part>.cs) by a method named Register<Part> that adds routes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>One request: its path and its parameters from the query and the form or JSON body.</summary>
    public class Request
    {
        public string Path;
        public string Method;
        public NameValueCollection Args = new NameValueCollection();
        public string Body;

        public string this[string name] => Args[name];

        public int Int(string name, int fallback = 0) => int.TryParse(Args[name], out var v) ? v : fallback;
    }

    /// <summary>An answer: status, content type and bytes.</summary>
    public class Response
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Bytes = new byte[0];

        public static Response Json(object value) =>
            new Response { Bytes = Encoding.UTF8.GetBytes(value is string s ? s : JsonConvert.SerializeObject(value)) };

        public static Response File(byte[] bytes) =>
            new Response { ContentType = "application/octet-stream", Bytes = bytes };

        public static Response NotFound() => new Response { Status = 404 };
    }

    public partial class GameServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<(Func<Request, bool> Match, Func<Request, Response> Handle)> routes =
            new List<(Func<Request, bool>, Func<Request, Response>)>();

        /// <summary>Where the data files are read from.</summary>
        public string DataDirectory { get; }

        public int Port { get; }

        /// <summary>The base address, http://127.0.0.1:port/.</summary>
        public string Url => "http://127.0.0.1:" + Port + "/";

        public GameServer(int port, string dataDirectory = null)
        {
            Port = port;
            DataDirectory = dataDirectory ?? Path.Combine(AppContext.BaseDirectory, "data");
            foreach (var register in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                         .Where(m => m.Name.StartsWith("Register") && m.GetParameters().Length == 0))
            {
                register.Invoke(this, null);
            }
            listener.Prefixes.Add(Url);
        }

        /// <summary>A port free on 127.0.0.1 at this moment.</summary>
        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Adds a route: the first route whose test fits a request answers it.</summary>
        protected void Route(Func<Request, bool> match, Func<Request, Response> handle) => routes.Add((match, handle));

        /// <summary>Reads data/name as JSON; from the data shipped beside the server when DataDirectory lacks it.</summary>
        public JToken Data(string name) => JToken.Parse(System.IO.File.ReadAllText(System.IO.File.Exists(Path.Combine(DataDirectory, name))
            ? Path.Combine(DataDirectory, name) : Path.Combine(AppContext.BaseDirectory, "data", name)));

        public GameServer Start()
        {
            listener.Start();
            Task.Run(Loop);
            return this;
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Response response;
            try
            {
                var request = Read(context.Request);
                var route = routes.FirstOrDefault(r => r.Match(request));
                response = route.Handle == null ? Response.NotFound() : route.Handle(request);
            }
            catch (Exception ex)
            {
                response = new Response { Status = 500, ContentType = "text/plain", Bytes = Encoding.UTF8.GetBytes(ex.Message) };
            }
            try
            {
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = response.ContentType;
                context.Response.ContentLength64 = response.Bytes.Length;
                context.Response.OutputStream.Write(response.Bytes, 0, response.Bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        private static Request Read(HttpListenerRequest http)
        {
            var request = new Request { Path = http.Url.AbsolutePath, Method = http.HttpMethod };
            request.Args.Add(HttpUtility.ParseQueryString(http.Url.Query));
            using (var reader = new StreamReader(http.InputStream, http.ContentEncoding ?? Encoding.UTF8))
            {
                request.Body = reader.ReadToEnd();
            }
            var body = request.Body.Trim();
            if (body.StartsWith("{"))
            {
                foreach (var property in JObject.Parse(body).Properties())
                {
                    request.Args[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString(Formatting.None);
                }
            }
            else if (body.Length > 0)
            {
                request.Args.Add(HttpUtility.ParseQueryString(body));
            }
            return request;
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (var server = new GameServer(port, args.Length > 1 ? args[1] : null).Start())
            {
                Console.WriteLine("GameServer listening on " + server.Url);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
