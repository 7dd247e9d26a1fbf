// Stand-in for an MQTT client library (none is served for .NET Framework here):
// a minimal MQTT 3.1.1 client over TcpClient — CONNECT/CONNACK, PUBLISH QoS 0, PINGREQ keep-alive, DISCONNECT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MqttClient
{
    /// <summary>
    /// 最小的 MQTT 3.1.1 客户端：只发布（QoS 0），不订阅。
    /// </summary>
    public class MqttClient : IDisposable
    {
        private const ushort KeepAliveSeconds = 60;

        private readonly string _host;
        private readonly int _port;
        private readonly string _clientId;
        private readonly object _writeLock = new object();
        private TcpClient _tcp;
        private NetworkStream _stream;
        private Timer _pingTimer;
        private volatile bool _connected;

        public MqttClient(string host, int port, string clientId)
        {
            _host = host;
            _port = port;
            _clientId = clientId;
        }

        public bool IsConnected => _connected;

        /// <summary>
        /// 发送 CONNECT（清除会话，保活 60 秒），等待 CONNACK，被拒绝时抛出异常。
        /// </summary>
        public void Connect()
        {
            Close();
            _tcp = new TcpClient();
            _tcp.Connect(_host, _port);
            _stream = _tcp.GetStream();

            var body = new List<byte>();
            AddString(body, "MQTT");
            body.Add(4);      // protocol level 3.1.1
            body.Add(0x02);   // clean session
            body.Add((byte)(KeepAliveSeconds >> 8));
            body.Add((byte)(KeepAliveSeconds & 0xFF));
            AddString(body, _clientId);
            Write(0x10, body.ToArray());

            _stream.ReadTimeout = 10000;
            var header = ReadExactly(2);
            if (header[0] != 0x20 || header[1] != 2)
            {
                Close();
                throw new IOException("MQTT: expected CONNACK, got packet type 0x" + header[0].ToString("X2"));
            }
            var ack = ReadExactly(2);
            if (ack[1] != 0)
            {
                Close();
                throw new IOException("MQTT: connection refused, return code " + ack[1] + " (" + RefusalText(ack[1]) + ")");
            }
            _stream.ReadTimeout = Timeout.Infinite;
            _connected = true;

            var reader = new Thread(ReadLoop) { IsBackground = true, Name = "MqttClient reader" };
            reader.Start(_stream);
            var period = TimeSpan.FromSeconds(KeepAliveSeconds / 2);
            _pingTimer = new Timer(_ => Ping(), null, period, period);
        }

        /// <summary>
        /// 以 QoS 0 发布一条 UTF-8 消息。
        /// </summary>
        public void Publish(string topic, string message)
        {
            if (!_connected)
            {
                throw new InvalidOperationException("MQTT client is not connected.");
            }
            var body = new List<byte>();
            AddString(body, topic);
            body.AddRange(Encoding.UTF8.GetBytes(message ?? ""));
            Write(0x30, body.ToArray());
        }

        /// <summary>
        /// 发送 DISCONNECT 并关闭连接。
        /// </summary>
        public void Disconnect()
        {
            if (_connected)
            {
                try
                {
                    Write(0xE0, new byte[0]);
                }
                catch (IOException)
                {
                }
            }
            Close();
        }

        public void Dispose()
        {
            Disconnect();
        }

        private void Ping()
        {
            try
            {
                if (_connected)
                {
                    Write(0xC0, new byte[0]);
                }
            }
            catch (Exception)
            {
                _connected = false;
            }
        }

        /// <summary>
        /// 读取并丢弃服务器发来的包（PINGRESP 等）；连接断开时标记为未连接。
        /// </summary>
        private void ReadLoop(object state)
        {
            var stream = (Stream)state;
            try
            {
                while (true)
                {
                    if (stream.ReadByte() < 0)
                    {
                        break;
                    }
                    int length = 0, shift = 0, b;
                    do
                    {
                        b = stream.ReadByte();
                        if (b < 0)
                        {
                            return;
                        }
                        length |= (b & 0x7F) << shift;
                        shift += 7;
                    }
                    while ((b & 0x80) != 0);
                    for (int i = 0; i < length; i++)
                    {
                        if (stream.ReadByte() < 0)
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (stream == _stream)
                {
                    _connected = false;
                }
            }
        }

        private void Write(byte firstByte, byte[] body)
        {
            var packet = new List<byte> { firstByte };
            int length = body.Length;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                if (length > 0)
                {
                    digit |= 0x80;
                }
                packet.Add(digit);
            }
            while (length > 0);
            packet.AddRange(body);

            lock (_writeLock)
            {
                var stream = _stream;
                if (stream == null)
                {
                    throw new InvalidOperationException("MQTT client is not connected.");
                }
                try
                {
                    stream.Write(packet.ToArray(), 0, packet.Count);
                    stream.Flush();
                }
                catch (Exception)
                {
                    _connected = false;
                    throw;
                }
            }
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    Close();
                    throw new IOException("MQTT: connection closed by broker.");
                }
                read += n;
            }
            return buffer;
        }

        private void Close()
        {
            _connected = false;
            _pingTimer?.Dispose();
            _pingTimer = null;
            lock (_writeLock)
            {
                _stream?.Dispose();
                _tcp?.Close();
                _stream = null;
                _tcp = null;
            }
        }

        private static void AddString(List<byte> buffer, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? "");
            buffer.Add((byte)(bytes.Length >> 8));
            buffer.Add((byte)(bytes.Length & 0xFF));
            buffer.AddRange(bytes);
        }

        private static string RefusalText(byte code)
        {
            switch (code)
            {
                case 1: return "unacceptable protocol version";
                case 2: return "identifier rejected";
                case 3: return "server unavailable";
                case 4: return "bad user name or password";
                case 5: return "not authorized";
                default: return "unknown";
            }
        }
    }
}
