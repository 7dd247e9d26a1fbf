// Stand-in for IIS: maps one HttpListener request/response onto the HttpWorkerRequest that HttpRuntime expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    public class ListenerWorkerRequest : SimpleWorkerRequest
    {
        readonly HttpListenerContext context;
        readonly string appPath;
        readonly string appPhysicalPath;
        readonly string rawUrl;
        readonly string path;
        readonly string query;
        readonly byte[] body;
        readonly string[] knownHeaders = new string[RequestHeaderMaximum];
        readonly string[][] unknownHeaders;
        int ended;
        bool disconnected;

        public ListenerWorkerRequest(HttpListenerContext context)
            : base(string.Empty, string.Empty, TextWriter.Null)
        {
            this.context = context;
            appPath = HttpRuntime.AppDomainAppVirtualPath;
            appPhysicalPath = HttpRuntime.AppDomainAppPath;

            HttpListenerRequest request = context.Request;
            rawUrl = request.RawUrl.StartsWith("/") ? request.RawUrl : request.Url.PathAndQuery;
            int q = rawUrl.IndexOf('?');
            path = Uri.UnescapeDataString(q < 0 ? rawUrl : rawUrl.Substring(0, q));
            query = q < 0 ? string.Empty : rawUrl.Substring(q + 1);

            var unknown = new List<string[]>();
            foreach (string name in request.Headers.AllKeys)
            {
                string value = request.Headers[name];
                int index = GetKnownRequestHeaderIndex(name);
                if (index >= 0)
                {
                    knownHeaders[index] = value;
                }
                else
                {
                    unknown.Add(new[] { name, value });
                }
            }
            unknownHeaders = unknown.ToArray();

            body = new byte[0];
            if (request.HasEntityBody)
            {
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                // Chunked uploads carry no Content-Length, but HttpRequest needs one.
                knownHeaders[HeaderContentLength] = body.Length.ToString();
                knownHeaders[HeaderTransferEncoding] = null;
            }
        }

        public void Fail()
        {
            try
            {
                context.Response.StatusCode = 500;
            }
            catch (Exception)
            {
            }
            EndOfRequest();
        }

        // Request line and addresses

        public override string GetHttpVerbName()
        {
            return context.Request.HttpMethod;
        }

        public override string GetHttpVersion()
        {
            return "HTTP/" + context.Request.ProtocolVersion;
        }

        public override string GetRawUrl()
        {
            return rawUrl;
        }

        public override string GetUriPath()
        {
            return path;
        }

        public override string GetQueryString()
        {
            return query;
        }

        public override string GetFilePath()
        {
            return path;
        }

        public override string GetPathInfo()
        {
            // Path info is always empty here, so for /page.aspx/extra the whole path is the file
            // path, unlike IIS, which gives "/extra" as PathInfo.
            return string.Empty;
        }

        public override string MapPath(string virtualPath)
        {
            string relative = virtualPath ?? string.Empty;
            if (relative.StartsWith(appPath, StringComparison.OrdinalIgnoreCase))
            {
                relative = relative.Substring(appPath.Length);
            }
            // Every virtual path maps below the one physical app root; IIS virtual directories
            // that point elsewhere have no counterpart here.
            relative = relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(appPhysicalPath, relative);
        }

        public override string GetRemoteAddress()
        {
            return context.Request.RemoteEndPoint.Address.ToString();
        }

        public override int GetRemotePort()
        {
            return context.Request.RemoteEndPoint.Port;
        }

        public override string GetLocalAddress()
        {
            return context.Request.LocalEndPoint.Address.ToString();
        }

        public override int GetLocalPort()
        {
            return context.Request.LocalEndPoint.Port;
        }

        public override string GetServerName()
        {
            return context.Request.Url.Host;
        }

        public override bool IsSecure()
        {
            return context.Request.IsSecureConnection;
        }

        public override bool IsClientConnected()
        {
            // This turns false only after a write or flush has failed, not when an idle client
            // goes away, whereas IIS asks the live connection.
            return !disconnected;
        }

        // Request headers and body

        public override string GetKnownRequestHeader(int index)
        {
            return knownHeaders[index];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            foreach (string[] header in unknownHeaders)
            {
                if (string.Equals(header[0], name, StringComparison.OrdinalIgnoreCase))
                {
                    return header[1];
                }
            }
            return null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return unknownHeaders;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            // The constructor read the whole body into memory whatever its size, whereas IIS hands
            // ASP.NET a first part and reads the rest on demand.
            return true;
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return body;
        }

        // Response

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            if (!string.IsNullOrEmpty(statusDescription))
            {
                context.Response.StatusDescription = statusDescription;
            }
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            HttpListenerResponse response = context.Response;
            switch (name.ToLowerInvariant())
            {
                case "content-length":
                    response.ContentLength64 = long.Parse(value);
                    break;
                case "content-type":
                    // Mono leaves the charset off pages; IIS would send it.
                    if ((value == "text/html" || value == "text/plain") && HttpContext.Current != null)
                    {
                        value += "; charset=" + HttpContext.Current.Response.ContentEncoding.WebName;
                    }
                    response.ContentType = value;
                    break;
                case "location":
                    response.RedirectLocation = value;
                    break;
                case "connection":
                    if (string.Equals(value, "close", StringComparison.OrdinalIgnoreCase))
                    {
                        response.KeepAlive = false;
                    }
                    break;
                case "transfer-encoding":
                case "keep-alive":
                case "date":
                case "server":
                    break;
                default:
                    // Add keeps each Set-Cookie on its own header line.
                    response.Headers.Add(name, value);
                    break;
            }
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            Write(data, 0, length);
        }

        public override void SendResponseFromMemory(IntPtr data, int length)
        {
            var buffer = new byte[length];
            Marshal.Copy(data, buffer, 0, length);
            Write(buffer, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                SendFile(file, offset, length);
            }
        }

        void SendFile(FileStream file, long offset, long length)
        {
            if (length < 0)
            {
                length = file.Length - offset;
            }
            file.Seek(offset, SeekOrigin.Begin);
            var buffer = new byte[64 * 1024];
            while (length > 0)
            {
                int read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                if (read <= 0)
                {
                    break;
                }
                Write(buffer, 0, read);
                length -= read;
            }
        }

        void Write(byte[] data, int offset, int count)
        {
            if (count <= 0 || disconnected)
            {
                return;
            }
            try
            {
                context.Response.OutputStream.Write(data, offset, count);
            }
            catch (Exception)
            {
                disconnected = true;
            }
        }

        public override void FlushResponse(bool finalFlush)
        {
            if (disconnected)
            {
                return;
            }
            try
            {
                context.Response.OutputStream.Flush();
            }
            catch (Exception)
            {
                disconnected = true;
            }
        }

        public override void EndOfRequest()
        {
            if (Interlocked.Exchange(ref ended, 1) != 0)
            {
                return;
            }
            try
            {
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
