// Stand-in for the game's server (part of GameServer.Server): the asset host. It serves the asset
// bundles of the shipped data at /DownloadContent/<platform>/<url> and the characters' pictures at
// /images/<faces|faces_big|pedestals>/<character id>.png; anything else is not found. No asset files
// ship, so each answer is made from the record it names: a bundle's body is its record as JSON, a
// picture is the start of a PNG of PICTURE_SIZE pixels square (its signature and the size fields of
// its header chunk, all that the client reads of it).
using System;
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
                    body = Encoding.UTF8.GetBytes(bundle.ToJsonString());
                    contentType = "application/octet-stream";
                }
            }
            else if (parts.Length == 4 && parts[1] == "images" && PICTURES.Contains(parts[2]) && parts[3].EndsWith(".png", StringComparison.Ordinal))
            {
                if (data.Find("character", parts[3].Substring(0, parts[3].Length - 4)) != null)
                {
                    body = PngHeader(PICTURE_SIZE, PICTURE_SIZE);
                    contentType = "image/png";
                }
            }

            if (body == null)
            {
                Write(context, 404, "text/plain", "not found: " + path);
                return;
            }
            Write(context, 200, contentType, body);
        }

        /// <summary>The PNG signature, then the IHDR chunk's length and type and the width and height it starts with.</summary>
        static byte[] PngHeader(int width, int height)
        {
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 0, 0, 0, 0, 0 };
            BigEndian(png, 16, width);
            BigEndian(png, 20, height);
            return png;
        }

        static void BigEndian(byte[] bytes, int offset, int value)
        {
            bytes[offset] = (byte)(value >> 24);
            bytes[offset + 1] = (byte)(value >> 16);
            bytes[offset + 2] = (byte)(value >> 8);
            bytes[offset + 3] = (byte)value;
        }
    }
}
