// Stand-ins for Cyvivia.SOA.Framework.Common and Cyvivia.SOA.Framework.Server (the maker's service framework)
// and for the StartOptions of Microsoft.Owin.Hosting, whose packages the NuGet registry here doesn't serve.
// WebApp hosts ASP.NET Web API on System.Net.HttpListener.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Filters;

namespace Cyvivia.SOA.Framework.Common
{
    public class ResponseInfo<T>
    {
        public int Code { get; set; }
        public string Msg { get; set; }
        public T Value { get; set; }
    }

    /// <summary>
    /// Marks a parameter that the caller must give.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Answers an action's plain result as {Code 1, Msg "ok", Value} and its exception as {Code 0, Msg}.
    /// </summary>
    public class SOAResultAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext context)
        {
            object value;
            if (context.Exception != null)
            {
                context.Response = context.Request.CreateResponse(HttpStatusCode.OK, new ResponseInfo<object> { Code = 0, Msg = context.Exception.Message });
            }
            else if (context.Response.TryGetContentValue(out value))
            {
                context.Response = context.Request.CreateResponse(HttpStatusCode.OK, new ResponseInfo<object> { Code = 1, Msg = "ok", Value = value });
            }
        }
    }
}

namespace Cyvivia.SOA.Framework.Server
{
    public abstract class CyviviaApiController : ApiController
    {
        public new ApiRequest Request
        {
            get { return new ApiRequest(base.Request); }
        }

        /// <summary>
        /// The caller's address, as the host hands it on.
        /// </summary>
        public string ClientIp
        {
            get { return (string)base.Request.Properties[WebApp.ClientIpKey]; }
        }
    }

    public class ApiRequest
    {
        private readonly HttpRequestMessage message;

        public ApiRequest(HttpRequestMessage message)
        {
            this.message = message;
        }

        /// <summary>
        /// The query parameter of that name, or null.
        /// </summary>
        public string this[string name]
        {
            get { return message.GetQueryNameValuePairs().Where(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
        }
    }

    public class WebApp
    {
        internal const string ClientIpKey = "ClientIp";

        /// <summary>
        /// The host's Web API configuration, where the routes are registered.
        /// </summary>
        public static readonly HttpConfiguration Configuration = new HttpConfiguration();

        private HttpListener listener;
        private HttpMessageInvoker server;

        public void Start(int port)
        {
            Start(port, "", new Microsoft.Owin.Hosting.StartOptions());
        }

        /// <summary>
        /// Listens on the options' URLs, or else on the host name (every address when empty) and port.
        /// </summary>
        public void Start(int port, string host, Microsoft.Owin.Hosting.StartOptions options)
        {
            listener = new HttpListener();
            foreach (string url in options.Urls)
            {
                listener.Prefixes.Add(url.TrimEnd('/') + "/");
            }
            if (options.Urls.Count == 0)
            {
                listener.Prefixes.Add("http://" + (string.IsNullOrEmpty(host) ? "+" : host) + ":" + (options.Port ?? port) + "/");
            }
            server = new HttpMessageInvoker(new HttpServer(Configuration));
            listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            listener.Close();
        }

        private async Task Listen()
        {
            while (true)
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
                _ = Answer(context);
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(request.HttpMethod), request.Url))
            {
                message.Content = new StreamContent(request.InputStream);
                foreach (string name in request.Headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(name, request.Headers.GetValues(name)))
                    {
                        message.Content.Headers.TryAddWithoutValidation(name, request.Headers.GetValues(name));
                    }
                }
                IPAddress address = request.RemoteEndPoint.Address;
                message.Properties[ClientIpKey] = (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).ToString();
                using (HttpResponseMessage response = await server.SendAsync(message, CancellationToken.None))
                {
                    context.Response.StatusCode = (int)response.StatusCode;
                    if (response.Content != null)
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        context.Response.ContentType = response.Content.Headers.ContentType?.ToString();
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
            }
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    /// <summary>
    /// Owin's StartOptions also carries AppStartup, ServerFactory and Settings; this stub keeps
    /// only Urls and Port, the two that WebApp.Start reads.
    /// </summary>
    public class StartOptions
    {
        public IList<string> Urls { get; } = new List<string>();
        public int? Port { get; set; }
    }
}
