// Stand-in for the app's PHP content server: an HttpListener on 127.0.0.1 that computes every reply
// from content/content.json (counts, payments and feedback kept in memory) and serves content/uploads/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ContentServer
{
	public class Server
	{
		public static string DefaultContentDir => Path.Combine(AppContext.BaseDirectory, "content");
		static readonly string[] Faces = { "front", "back", "up", "down", "right", "left" };
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly string uploads;
		HttpListener listener;

		// The content model; "{base}" in its strings becomes http://HOST/app/ in a reply.
		public JsonObject Content { get; }
		public List<string> Feedback = new List<string>();

		public Server(string contentDir)
		{
			uploads = Path.Combine(contentDir, "uploads");
			Content = JsonNode.Parse(File.ReadAllText(Path.Combine(contentDir, "content.json"))).AsObject();
		}

		public string Start(int port)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			string url = "http://127.0.0.1:" + port + "/app/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
			return url;
		}

		public int ViewCount(string id) { lock (Content) return (int)Vr(id)["viewCount"]; }
		public IEnumerable<string> Payments(string device)
		{
			lock (Content) return PaidIds(device).ToList();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				Handle(ctx);
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			var req = ctx.Request;
			string path = req.Url.AbsolutePath;
			Console.WriteLine(req.HttpMethod + " " + path);
			int status = 200;
			string type = "text/plain; charset=utf-8";
			byte[] body;
			try
			{
				string rest = path.StartsWith("/app/") ? path.Substring(5) : "";
				string file = rest.StartsWith("uploads/") ? Path.Combine(uploads, Uri.UnescapeDataString(rest.Substring(8))) : null;
				if (file != null && File.Exists(file))
				{
					body = File.ReadAllBytes(file);
					type = MimeOf(file);
				}
				else
				{
					object reply;
					lock (Content) reply = Reply(rest, Form(req));
					if (reply == null)
					{
						status = 404;
						reply = "not found: " + path;
					}
					else if (reply is JsonNode node)
					{
						reply = node.ToJsonString(Json);
						type = "application/json; charset=utf-8";
					}
					string baseUrl = "http://" + req.Url.Authority + "/app/";
					body = Encoding.UTF8.GetBytes(((string)reply).Replace("{base}", baseUrl));
				}
			}
			catch (Exception e)
			{
				status = 500;
				body = Encoding.UTF8.GetBytes(e.Message);
				Console.WriteLine("error: " + e.Message);
			}
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception e) { Console.WriteLine("reply failed: " + e.Message); }
		}

		// A string is a text reply, a JsonNode a JSON reply, null an unknown route.
		object Reply(string rest, Dictionary<string, string> form)
		{
			string[] s = rest.Split('/').Select(Uri.UnescapeDataString).ToArray();
			bool api = rest.StartsWith("index.php/AppInterface/");
			string route = api ? s[2] : s[0] + "/" + (s.Length > 1 ? s[1] : "");
			string[] a = s.Skip(api ? 3 : 2).ToArray();
			string Arg(int i) => i < a.Length ? a[i] : "";
			switch (route)
			{
				// index.php/AppInterface/: most replies are an array whose first element is the list.
				case "GetSplashData":
					return new JsonArray(WithFaces(Content["splash"]));
				case "GetStartPageData":
					return Wrap(List("start").Select(Flat));
				case "GetAuto":
					return Content["featured"]["key"].ToString();
				case "GetVRData":
					if (Arg(0) == "")
						return Wrap(List("vr").Select(Flat));
					var keys = Arg(0) == Content["featured"]["key"].ToString() ? Content["featured"]["vr"].AsArray() : new JsonArray();
					return Wrap(keys.Select(k => Flat(Vr(k.ToString()))));
				case "GetVRImageData":
					return Wrap(Vr(Arg(0))["images"].AsArray().Select(WithFaces));
				case "GetVRIntroImages":
					return Wrap(Vr(Arg(0))["intro"].AsArray().Select(p => new JsonObject { ["imageFilePath"] = p.ToString() }));
				case "GetVR3DData":
					return Wrap(Vr(Arg(0))["items3d"].AsArray().Select(WithFaces));
				case "GetItemData":
					return Wrap(List("events").Select(Flat));
				case "GetEventData":
					return Wrap(Find("events", "Id", Arg(0))["images"].AsArray().Select(Clone));
				case "GetARUrl":
					return Content["arUrl"].ToString();
				case "GetARData":
					return Wrap(List("ar").Select(Flat));
				case "GetARImageData":
					return Wrap(Find("ar", "Id", Arg(0))["images"].AsArray().Select(Clone));
				case "GetARScanData":
					return new JsonArray(Content["scan"][Arg(0)]?.DeepClone() ?? new JsonObject());
				case "GetPayData":
					return Wrap(PaidIds(Arg(0)).Select(id => new JsonObject { ["vrID"] = int.Parse(id) }));
				case "AddPayData":
					Content["payments"].AsArray().Add(new JsonObject { ["device"] = Arg(0), ["vrID"] = int.Parse(Arg(1)) });
					Console.WriteLine("payment: device " + Arg(0) + " paid VR " + Arg(1));
					goto case "GetPayData";
				case "IncViewCount":
				case "IncLikeCount":
					var vr = Vr(Arg(0));
					string field = route == "IncViewCount" ? "viewCount" : "likeCount";
					vr[field] = (int)vr[field] + 1;
					return vr[field].ToString();

				case "App/getVersion":
					var ver = Content["version"];
					string appVer = form["appVer"];
					return new JsonObject
					{
						["hasNewVer"] = Older(appVer, ver["latest"].ToString()),
						["NewVersion"] = ver["latest"].ToString(),
						["Url"] = ver["url"].ToString(),
						["forceUpgrade"] = Older(appVer, ver["minimum"].ToString()),
						["msg"] = ver["msg"].ToString(),
					};
				case "VrContent/userQuestionList":
					string words = form.GetValueOrDefault("keywords", "");
					var found = List("questions").Where(q => q["question"].ToString().Contains(words, StringComparison.OrdinalIgnoreCase));
					return new JsonObject { ["list"] = new JsonArray(found.Select(q => (JsonNode)new JsonObject { ["Id"] = (int)q["Id"], ["question"] = q["question"].ToString() }).ToArray()) };
				case "VrContent/getUserAnswer":
					var qa = Find("questions", "Id", form.GetValueOrDefault("Id", ""));
					return qa == null ? new JsonArray() : new JsonArray(qa.DeepClone());
				case "feedback/send":
					Feedback.Add(form.GetValueOrDefault("content", ""));
					Console.WriteLine("feedback from " + form.GetValueOrDefault("uid", "?") + ": " + Feedback[^1]);
					return new JsonObject { ["code"] = 200, ["count"] = Feedback.Count };
				case "VrThumbnails/getVrThumbnails":
					string vrId = form.GetValueOrDefault("Id", "");
					var pics = Find("vr", "Id", vrId)?["gallery"].AsArray().Select(p => { var c = Flat(p); c["vrId"] = int.Parse(vrId); return (JsonNode)c; });
					return new JsonObject { ["List"] = new JsonArray((pics ?? Enumerable.Empty<JsonNode>()).ToArray()) };
				case "antiques/getAll":
					return Content["antiques"].DeepClone();
				case "iBeacon/getContent":
					var poi = Find("pois", "iBeaconID", Arg(0));
					if (poi == null)
						return new JsonObject { ["code"] = 404, ["msg"] = "no iBeacon " + Arg(0) };
					var r = new JsonObject { ["code"] = 200 };
					foreach (var p in poi.AsObject())
						r[p.Key] = p.Value?.DeepClone();
					return r;
				case "iBeacon/getAllContent":
					// One entry a POI: its first picture and its narration in that language.
					var all = List("pois").Where(o => o["mp3"][Arg(0)] != null).Select(o => (JsonNode)new JsonObject
					{
						["Image"] = o["content"].AsArray().First(c => c["type"].ToString() == "img")["url"].ToString(),
						["Mp3"] = o["mp3"][Arg(0)].ToString(),
					});
					return new JsonArray(all.ToArray());
			}
			return null;
		}

		IEnumerable<JsonNode> List(string key) => Content[key].AsArray();

		JsonNode Find(string key, string idField, string id) => List(key).FirstOrDefault(o => o[idField]?.ToString() == id);

		JsonNode Vr(string id) => Find("vr", "Id", id) ?? throw new ArgumentException("no VR entry " + id);

		IEnumerable<string> PaidIds(string device) =>
			List("payments").Where(p => p["device"].ToString() == device).Select(p => p["vrID"].ToString());

		static JsonArray Wrap(IEnumerable<JsonNode> items) => new JsonArray(new JsonArray(items.ToArray()));

		static JsonNode Clone(JsonNode n) => n.DeepClone();

		// The entry's own values without its nested lists.
		static JsonObject Flat(JsonNode o)
		{
			var r = new JsonObject();
			foreach (var p in o.AsObject())
				if (p.Value is JsonValue || p.Value == null)
					r[p.Key] = p.Value?.DeepClone();
			return r;
		}

		// "faces": "cube/a/" gives frontImage "cube/a/front.png" and so on; "" gives empty paths.
		static JsonNode WithFaces(JsonNode o)
		{
			var r = Flat(o);
			string dir = r["faces"].ToString();
			r.Remove("faces");
			foreach (string f in Faces)
				r[f + "Image"] = dir == "" ? "" : dir + f + ".png";
			return r;
		}

		static bool Older(string version, string than) => Version.Parse(version).CompareTo(Version.Parse(than)) < 0;

		static Dictionary<string, string> Form(HttpListenerRequest req)
		{
			var form = new Dictionary<string, string>();
			if (!req.HasEntityBody)
				return form;
			string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				form[WebUtility.UrlDecode(key)] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}

		static string MimeOf(string file) => Path.GetExtension(file) switch
		{
			".png" => "image/png",
			".mp3" => "audio/mpeg",
			".mp4" => "video/mp4",
			".html" => "text/html; charset=utf-8",
			_ => "application/octet-stream",
		};
	}
}
