// Stand-in for the game's server (part of GameServer.Server): the asset host. It serves the asset
// bundles of the shipped data at /DownloadContent/<platform>/<url> and the characters' pictures at
// /images/<faces|faces_big|pedestals>/<character id>.png; anything else is not found. No asset files
// ship, so each answer is made from the record it names: a bundle's body is its record as JSON for
// that platform, a picture is a blank PNG of PICTURE_SIZE pixels square.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        const int PICTURE_SIZE = 128;
        static readonly string[] PLATFORMS = { "ios", "android", "common" };
        static readonly string[] PICTURES = { "faces", "faces_big", "pedestals" };

        void Asset(HttpListenerContext context, string path)
        {
            string[] parts = path.Split('/');
            byte[] body = null;
            string contentType = null;
            if (parts.Length == 4 && parts[1] == "DownloadContent" && PLATFORMS.Contains(parts[2]))
            {
                JsonObject bundle = data.All("asset_bundle").FirstOrDefault(b => b["u"] != null && b["u"].ToString() == parts[3]);
                if (bundle != null)
                {
                    bool ios = parts[2] == "ios";
                    JsonObject content = new JsonObject
                    {
                        ["id"] = bundle["id"].ToString(),
                        ["platform"] = parts[2],
                        ["version"] = GameData.Int(bundle, ios ? "ibv" : "abv"),
                        ["crc"] = GameData.Int(bundle, ios ? "ibc" : "abc"),
                    };
                    body = Encoding.UTF8.GetBytes(content.ToJsonString());
                    contentType = "application/octet-stream";
                }
            }
            else if (parts.Length == 4 && parts[1] == "images" && PICTURES.Contains(parts[2]) && parts[3].EndsWith(".png", StringComparison.Ordinal))
            {
                if (data.Find("character", parts[3].Substring(0, parts[3].Length - 4)) != null)
                {
                    body = Png(PICTURE_SIZE, PICTURE_SIZE);
                    contentType = "image/png";
                }
            }

            if (body == null)
            {
                Write(context, 404, "text/plain", "not found: " + path);
                return;
            }
            context.Response.StatusCode = 200;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>A blank greyscale PNG.</summary>
        static byte[] Png(int width, int height)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });

            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8; // bit depth; colour type, compression, filter and interlace stay 0
            Chunk(png, "IHDR", header);

            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++)
                    zlib.Write(new byte[width + 1]); // filter byte 0, then the row
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] content)
        {
            byte[] length = new byte[4];
            BigEndian(length, 0, content.Length);
            png.Write(length);
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(content).ToArray();
            png.Write(typed);
            byte[] crc = new byte[4];
            BigEndian(crc, 0, (int)Crc32(typed));
            png.Write(crc);
        }

        static void BigEndian(byte[] bytes, int offset, int value)
        {
            bytes[offset] = (byte)(value >> 24);
            bytes[offset + 1] = (byte)(value >> 16);
            bytes[offset + 2] = (byte)(value >> 8);
            bytes[offset + 3] = (byte)value;
        }

        static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
