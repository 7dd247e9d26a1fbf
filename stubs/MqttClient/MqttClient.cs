// Stand-in for an MQTT client library (none is served for .NET Framework here): a minimal MQTT 3.1.1 client
// over TcpClient — CONNECT/CONNACK (no keep-alive), PUBLISH QoS 0, DISCONNECT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace MqttClient
{
    /// <summary>
    /// 最小的 MQTT 3.1.1 客户端：只发布（QoS 0），不订阅
    /// </summary>
    public class MqttClient : IDisposable
    {
        private readonly string _host;
        private readonly int _port;
        private readonly string _clientId;
        private TcpClient _tcp;

        public MqttClient(string host, int port, string clientId)
        {
            _host = host;
            _port = port;
            _clientId = clientId;
        }

        public bool IsConnected { get; private set; }

        /// <summary>发送 CONNECT（清除会话，不保活），等待 CONNACK，被拒绝时抛出异常</summary>
        public void Connect()
        {
            Disconnect();
            _tcp = new TcpClient(_host, _port);
            var body = new List<byte>();
            AddString(body, "MQTT");
            body.AddRange(new byte[] { 4, 0x02, 0, 0 });
            AddString(body, _clientId);
            Write(0x10, body);
            var stream = _tcp.GetStream();
            stream.ReadTimeout = 10000;
            var ack = new byte[4];
            for (var read = 0; read < 4; read += Math.Max(0, stream.Read(ack, read, 4 - read)))
            {
                if (!_tcp.Connected)
                {
                    throw new IOException("MQTT: connection closed by broker");
                }
            }
            if (ack[0] != 0x20 || ack[3] != 0)
            {
                Disconnect();
                throw new IOException("MQTT: connection refused, return code " + ack[3]);
            }
            IsConnected = true;
        }

        /// <summary>以 QoS 0 发布一条 UTF-8 消息</summary>
        public void Publish(string topic, string message)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("MQTT client is not connected.");
            }
            var body = new List<byte>();
            AddString(body, topic);
            body.AddRange(Encoding.UTF8.GetBytes(message ?? ""));
            Write(0x30, body);
        }

        /// <summary>发送 DISCONNECT 并关闭连接</summary>
        public void Disconnect()
        {
            if (IsConnected)
            {
                Write(0xE0, new List<byte>());
            }
            IsConnected = false;
            _tcp?.Close();
            _tcp = null;
        }

        public void Dispose()
        {
            Disconnect();
        }

        private void Write(byte firstByte, List<byte> body)
        {
            var packet = new List<byte> { firstByte };
            var length = body.Count;
            do
            {
                packet.Add((byte)(length % 128 | (length >= 128 ? 0x80 : 0)));
                length /= 128;
            }
            while (length > 0);
            packet.AddRange(body);
            _tcp.GetStream().Write(packet.ToArray(), 0, packet.Count);
        }

        private static void AddString(List<byte> buffer, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? "");
            buffer.Add((byte)(bytes.Length >> 8));
            buffer.Add((byte)(bytes.Length & 0xFF));
            buffer.AddRange(bytes);
        }
    }
}
