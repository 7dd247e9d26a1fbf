/*
 * Keeps one MQTT connection for the site, created on demand. SendMessage connects first when there
 * is no client or the link has dropped, and RefreshClient forces a new connection. Both share one
 * lock, so publishing and reconnecting never overlap.
 */
using System.Configuration;
using Abp.Dependency;
using Mqtt = global::MqttClient.MqttClient;

namespace GartaRix.CommonManager.MqttClient
{
    /// <summary>
    /// 网站的 MQTT 客户端（单例），连接 Web.config 中 MqttBrokerHost:MqttBrokerPort 的消息服务器
    /// </summary>
    public class GartaRixMsgClientManager : ISingletonDependency
    {
        private readonly object _lock = new object();
        private Mqtt _client;

        private static string Host => ConfigurationManager.AppSettings["MqttBrokerHost"] ?? "127.0.0.1";

        private static int Port => int.TryParse(ConfigurationManager.AppSettings["MqttBrokerPort"], out var port) ? port : 1883;

        /// <summary>发送消息（未连接时先连接）</summary>
        public void SendMessage(string topic, string message)
        {
            lock (_lock)
            {
                if (_client == null || !_client.IsConnected)
                {
                    Connect();
                }
                _client.Publish(topic, message);
            }
        }

        /// <summary>断开并重新连接</summary>
        public void RefreshClient()
        {
            lock (_lock)
            {
                Connect();
            }
        }

        private void Connect()
        {
            // The previous client is disposed before the new one is built and connected.
            _client?.Dispose();
            _client = new Mqtt(Host, Port, "GartaRixWeb");
            _client.Connect();
        }
    }
}
