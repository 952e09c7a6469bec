// The training-data bucket: multipart uploads stored under their keys, an S3-style listing, and the stored files by key.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Servers
{
    public partial class StandIn
    {
        // PUT bucket/svmtraining[/...] (multipart, each part's file name is its key) stores and lists the parts;
        // GET bucket/svmtraining[/...] lists every stored object; GET bucket/files/<key> is the file.
        Reply Bucket(HttpListenerRequest request, string method, string[] p, byte[] data)
        {
            string root = Path.Combine(folder, "bucket");
            if (method == "GET" && p.Length > 2 && p[1] == "files")
            {
                string file = Path.Combine(root, string.Join("/", p.Skip(2)));
                return File.Exists(file) ? new Reply(200, File.ReadAllBytes(file), "application/octet-stream") : Error(404, "No such key");
            }
            if (p.Length < 2 || p[1] != "svmtraining")
                return null;
            if (method == "PUT")
            {
                var stored = new JsonArray();
                string boundary = "--" + request.ContentType.Split("boundary=")[1].Trim('"');
                // Latin-1 maps bytes to chars one to one, so the parts split as text and come back as the same bytes.
                foreach (string part in Encoding.Latin1.GetString(data).Split(boundary))
                {
                    int start = part.IndexOf("\r\n\r\n");
                    string key = start < 0 ? "" : Regex.Match(part.Substring(0, start), "filename=\"?([^\";\r\n]+)").Groups[1].Value;
                    if (key == "")
                        continue;
                    string file = Path.Combine(root, key);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, Encoding.Latin1.GetBytes(part.Substring(start + 4, part.Length - start - 6)));
                    stored.Add(BucketObject(root, file));
                }
                return stored.Count == 0 ? Error(400, "No file in the upload") : Ok(stored);
            }
            if (method != "GET")
                return null;
            var all = Directory.Exists(root) ? Directory.GetFiles(root, "*", SearchOption.AllDirectories).Order() : Enumerable.Empty<string>();
            return Ok(new JsonArray(all.Select(f => (JsonNode)BucketObject(root, f)).ToArray()));
        }

        static JsonObject BucketObject(string root, string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            return new JsonObject
            {
                ["Key"] = Path.GetRelativePath(root, file).Replace('\\', '/'),
                ["LastModified"] = File.GetLastWriteTimeUtc(file).ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                ["ETag"] = "\"" + Convert.ToHexStringLower(MD5.HashData(bytes)) + "\"",
                ["Size"] = bytes.Length,
                ["StorageClass"] = "STANDARD",
                ["Owner"] = new JsonObject { ["DisplayName"] = "stand-in", ["ID"] = "0" }
            };
        }
    }
}
