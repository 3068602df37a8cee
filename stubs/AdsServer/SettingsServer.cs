// Stand-in for the ads settings web service: answers the game's getAppData.php request from the
// JSON files in the data folder and serves blank placeholder PNG images.
using System;
using System.Buffers.Binary;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace AdsServer
{
    public class SettingsServer
    {
        const string HashSalt = "HASH_SALT_PLACEHOLDER";

        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        string dataFolder;

        public int Port { get; private set; }

        public static SettingsServer Start(string dataFolder)
        {
            var server = new SettingsServer { dataFolder = dataFolder };
            server.listener.Start();
            server.Port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            }
            catch (SocketException)
            {
            }
        }

        void Answer(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                string path = reader.ReadLine().Split(' ')[1].Split('?')[0];
                int length = 0;
                for (string line = reader.ReadLine(); line != ""; line = reader.ReadLine())
                {
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(line.Substring(15));
                    }
                }
                var body = new char[length];
                reader.ReadBlock(body, 0, length);

                bool image = path.EndsWith(".png"), settings = path.EndsWith("getAppData.php");
                byte[] content = image ? BlankPng(64, 64)
                    : settings ? Encoding.UTF8.GetBytes(Settings(HttpUtility.ParseQueryString(new string(body))))
                    : new byte[0];
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + (image || settings ? "200 OK" : "404 Not Found") +
                    "\r\nContent-Type: " + (image ? "image/png" : "application/json") +
                    "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n"));
                stream.Write(content);
            }
        }

        string Settings(NameValueCollection form)
        {
            string bundle = form["gameBundle"];
            string file = Path.Combine(dataFolder, bundle + ".json");
            string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(bundle + HashSalt)));
            return form["hash"] == hash && File.Exists(file) ? File.ReadAllText(file) : "{\"ok\":0}";
        }

        // 8-bit RGBA, no interlace, each row with filter 0 and opaque white pixels.
        static byte[] BlankPng(int width, int height)
        {
            var pixels = new byte[(width * 4 + 1) * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (byte)(i % (width * 4 + 1) == 0 ? 0 : 255);
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal))
            {
                zlib.Write(pixels);
            }
            var header = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0 };
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(data.Length + 8), ~crc);
            png.Write(chunk);
        }
    }
}
