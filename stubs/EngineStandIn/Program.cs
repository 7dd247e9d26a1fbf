// Stand-in for the exercise engine ("推演引擎", whose address the app reads from setting WEENGINEIP):
// serves /Home/RefreshClient and /Home/Send over HTTP and publishes to the MQTT broker.
// Usage: mono EngineStandIn.exe [httpPort=5026] [brokerHost=127.0.0.1] [brokerPort=1883]
using System;
using System.Net;
using System.Text;

namespace EngineStandIn
{
    public static class Program
    {
        private static readonly object MqttLock = new object();

        public static int Main(string[] args)
        {
            int httpPort = args.Length > 0 ? int.Parse(args[0]) : 5026;
            string brokerHost = args.Length > 1 ? args[1] : "127.0.0.1";
            int brokerPort = args.Length > 2 ? int.Parse(args[2]) : 1883;

            var mqtt = new MqttClient.MqttClient(brokerHost, brokerPort, "GartaRixEngine");
            mqtt.Connect();

            var prefix = "http://127.0.0.1:" + httpPort + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Engine stand-in listening on " + prefix);

            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context, mqtt);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    try
                    {
                        Answer(context, 500, e.Message);
                    }
                    catch (Exception)
                    {
                        // 响应已被关闭（例如 Mono 已对无 Content-Length 的 POST 回了 411）。
                    }
                }
            }
        }

        /// <summary>
        /// 处理一个请求：RefreshClient 重连 MQTT，Send 发布测试消息，其他路径返回 404。
        /// </summary>
        private static void Handle(HttpListenerContext context, MqttClient.MqttClient mqtt)
        {
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (string.Equals(path, "/Home/RefreshClient", StringComparison.OrdinalIgnoreCase))
            {
                lock (MqttLock)
                {
                    mqtt.Disconnect();
                    mqtt.Connect();
                }
                Answer(context, 200, "OK");
            }
            else if (string.Equals(path, "/Home/Send", StringComparison.OrdinalIgnoreCase))
            {
                var topic = context.Request.QueryString["topic"];
                var id = context.Request.QueryString["id"];
                lock (MqttLock)
                {
                    if (!mqtt.IsConnected)
                    {
                        mqtt.Connect();
                    }
                    mqtt.Publish(string.IsNullOrEmpty(topic) ? "GartaRix" : topic, "引擎发送测试消息：" + id);
                }
                Answer(context, 200, "OK");
            }
            else
            {
                Answer(context, 404, "Not Found");
            }
        }

        private static void Answer(HttpListenerContext context, int status, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
