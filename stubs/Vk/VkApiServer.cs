// Stand-in for the VK API server (api.vk.com and its photo upload server, not reachable here): a small HTTP server on
// loopback that answers wall.post, photos.getWallUploadServer, the photo upload and photos.saveWallPhoto, storing posts and photos.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Web;

namespace com.playGenesis.VkUnityPlugin
{
	public class VkApiServer : IDisposable
	{
		public class Post { public int id; public string owner, message, attachments; }
		public class Photo { public int id; public string owner; public byte[] data; }

		public readonly List<Post> posts = new List<Post>();
		public readonly List<Photo> photos = new List<Photo>();
		readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();
		readonly HttpListener listener = new HttpListener();
		readonly string root;

		// the address VkSocial.ApiAddress takes: http://127.0.0.1:port/method/
		public string Address { get { return root + "method/"; } }

		public VkApiServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			root = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(root);
			listener.Start();
			listener.BeginGetContext(OnRequest, null);
		}

		void OnRequest(IAsyncResult ar)
		{
			HttpListenerContext ctx;
			try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
			catch (Exception) { return; }
			object answer;
			lock (posts) answer = Answer(ctx.Request);
			byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		object Answer(HttpListenerRequest r)
		{
			string path = r.Url.AbsolutePath;
			if (path == "/upload") return Upload(r);
			NameValueCollection q = HttpUtility.ParseQueryString(r.Url.Query);
			// Any non-empty access_token passes here; the real VK API also checks that the token
			// is valid and answers error 5 when it is not.
			if (string.IsNullOrEmpty(q["access_token"])) return Error(5, "User authorization failed: no access_token passed.");
			switch (path.Substring(path.LastIndexOf('/') + 1))
			{
				case "wall.post":
					var post = new Post { id = posts.Count + 1, owner = q["owner_id"] ?? "1", message = q["message"] ?? "", attachments = q["attachments"] ?? "" };
					if (post.message == "" && post.attachments == "") return Error(100, "One of the parameters specified was missing or invalid: message is empty");
					posts.Add(post);
					return new { response = new { post_id = post.id } };
				case "photos.getWallUploadServer":
					return new { response = new { upload_url = root + "upload", album_id = 1, user_id = q["group_id"] } };
				case "photos.saveWallPhoto":
					byte[] data;
					string key = q["photo"] + ":" + q["hash"];
					if (!uploads.TryGetValue(key, out data)) return Error(100, "One of the parameters specified was missing or invalid: photo is undefined");
					uploads.Remove(key);
					var photo = new Photo { id = photos.Count + 1, owner = q["user_id"], data = data };
					photos.Add(photo);
					return new { response = new[] { new { id = photo.id, owner_id = photo.owner } } };
			}
			return Error(3, "Unknown method passed");
		}

		// multipart/form-data with the image in the field "photo"; answers what photos.saveWallPhoto takes
		object Upload(HttpListenerRequest r)
		{
			string boundary = r.ContentType == null ? null : r.ContentType.Split("boundary=")[^1].Trim('"');
			var buffer = new MemoryStream();
			r.InputStream.CopyTo(buffer);
			string body = Encoding.Latin1.GetString(buffer.ToArray());
			foreach (string part in body.Split("--" + boundary))
			{
				int head = part.IndexOf("\r\n\r\n");
				if (head < 0 || !part.Substring(0, head).Contains("name=photo") && !part.Substring(0, head).Contains("name=\"photo\"")) continue;
				string file = part.Substring(head + 4, part.Length - head - 6);
				if (file.Length == 0) break;
				string photo = Guid.NewGuid().ToString("N"), hash = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.Latin1.GetBytes(file)));
				uploads[photo + ":" + hash] = Encoding.Latin1.GetBytes(file);
				return new { server = 1, photo = photo, hash = hash };
			}
			return new { error = "ERR_UPLOAD_FILE_NOT_UPLOADED: file not uploaded" };
		}

		static object Error(int code, string message) { return new { error = new { error_code = code, error_msg = message } }; }

		public void Dispose() { listener.Close(); }
	}
}
