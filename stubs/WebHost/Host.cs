// Stand-in for IIS: lives inside the ASP.NET app domain and feeds HttpListener requests to HttpRuntime.
using System;
using System.Net;
using System.Threading;
using System.Web;

namespace WebHost
{
    /// <summary>
    /// Accepts requests on its own background thread and passes each, on the thread pool, to
    /// HttpRuntime wrapped in a ListenerWorkerRequest.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        HttpListener listener;

        /// <summary>
        /// Null means an infinite remoting lease, so proxies to this object never expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        // HttpListenerContext cannot cross app domains, so the listener runs here.
        public void Start(string prefix)
        {
            // Slow requests should not queue behind each other while the thread pool warms up.
            ThreadPool.SetMinThreads(64, 64);
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Stop();
            new Thread(Accept) { IsBackground = true, Name = "WebHost accept" }.Start();
        }

        public bool IsAlive()
        {
            return listener.IsListening;
        }

        void Stop()
        {
            try
            {
                listener.Close();
            }
            catch (Exception)
            {
            }
        }

        void Accept()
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
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Process(context));
            }
        }

        static void Process(HttpListenerContext context)
        {
            ListenerWorkerRequest request = null;
            try
            {
                request = new ListenerWorkerRequest(context);
                HttpRuntime.ProcessRequest(request);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                if (request != null)
                {
                    request.Fail();
                }
                else
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }
    }
}
