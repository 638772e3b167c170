// Stands in for every remote server the scripts name (the quiz backend, the sign-in service, the
// screenshot upload, the content and form hosts): an HttpListener on 127.0.0.1 that answers from
// a data folder. DIR/files/ static files, DIR/update.json and DIR/questions.json the quiz
// catalogue, DIR/users.json the accounts, DIR/forms.txt every other form posted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public class StandInServer : IDisposable
{
	readonly int port;
	readonly string dataDir;
	readonly string filesDir;
	readonly object fileLock = new object();
	HttpListener listener;

	public StandInServer(int port, string dataDir)
	{
		this.port = port;
		this.dataDir = Path.GetFullPath(dataDir);
		filesDir = Path.Combine(this.dataDir, "files");
	}

	public string Url { get { return "http://127.0.0.1:" + port + "/"; } }

	public void Start()
	{
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		HttpListener l = listener;
		Thread loop = new Thread(() => Accept(l));
		loop.IsBackground = true;
		loop.Start();
	}

	public void Dispose()
	{
		if (listener == null)
			return;
		listener.Stop();
		listener.Close();
		listener = null;
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int free = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return free;
	}

	void Accept(HttpListener l)
	{
		while (l.IsListening) {
			HttpListenerContext context;
			try {
				context = l.GetContext();
			} catch (Exception) {
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Handle(context));
		}
	}

	void Handle(HttpListenerContext context)
	{
		try {
			Route(context.Request, context.Response);
		} catch (ObjectDisposedException) {
			// HttpListener already answered (411 for a POST without a length) and closed it.
		} catch (Exception e) {
			Console.Error.WriteLine("server: " + context.Request.Url + ": " + e.Message);
			try {
				Send(context.Response, 500, "text/plain; charset=utf-8", e.Message);
			} catch (Exception) {
			}
		}
	}

	void Route(HttpListenerRequest request, HttpListenerResponse response)
	{
		string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimEnd('/');
		MemoryStream body = new MemoryStream();
		request.InputStream.CopyTo(body);
		PostedForm form = new PostedForm();
		form.ReadUrlEncoded(request.Url.Query.TrimStart('?'));
		PostedForm posted = PostedForm.Parse(request.ContentType, body.ToArray());
		form.Fields.AddRange(posted.Fields);
		form.Files.AddRange(posted.Files);

		if (Ends(path, "/options/getCurrentUpdate"))
			CurrentUpdate(response);
		else if (Ends(path, "/options/getAllQuestions"))
			AllQuestions(response);
		else if (Ends(path, "/users/register"))
			Register(form, response);
		else if (Ends(path, "/users/login"))
			Login(form, response);
		else if (Ends(path, "/redessociales/api_fb.php"))
			Upload(request, form, response);
		else if (request.HttpMethod == "POST")
			RecordForm(request, posted, path, response);
		else if (Ends(path, "index.php"))
			ServeFile(form.Get("archivo"), response);
		else
			ServeFile(path, response);
	}

	static bool Ends(string path, string end)
	{
		return path.EndsWith(end, StringComparison.OrdinalIgnoreCase);
	}

	// ---- static files ----

	// The file under files/ for that path, or null.
	string FileFor(string relative)
	{
		string full = relative == null ? null : Path.GetFullPath(Path.Combine(filesDir, relative.TrimStart('/', '\\')));
		return full == null || !full.StartsWith(filesDir + Path.DirectorySeparatorChar) || !File.Exists(full) ? null : full;
	}

	void ServeFile(string relative, HttpListenerResponse response)
	{
		string full = FileFor(relative);
		if (full == null) {
			Send(response, 404, "text/plain; charset=utf-8", "not found: " + relative);
			return;
		}
		using (FileStream file = File.OpenRead(full)) {
			response.StatusCode = 200;
			response.ContentType = ContentType(full);
			response.ContentLength64 = file.Length;
			file.CopyTo(response.OutputStream);
		}
		response.Close();
	}

	static string ContentType(string file)
	{
		switch (Path.GetExtension(file).ToLowerInvariant()) {
		case ".html": case ".htm": return "text/html; charset=utf-8";
		case ".txt": return "text/plain; charset=utf-8";
		case ".json": return "application/json; charset=utf-8";
		case ".xml": return "text/xml; charset=utf-8";
		case ".png": return "image/png";
		case ".jpg": case ".jpeg": return "image/jpeg";
		case ".gif": return "image/gif";
		case ".mp4": return "video/mp4";
		case ".mp3": return "audio/mpeg";
		case ".wav": return "audio/wav";
		case ".ogg": return "audio/ogg";
		default: return "application/octet-stream";
		}
	}

	// ---- quiz backend ----

	void CurrentUpdate(HttpListenerResponse response)
	{
		string updateFile = Path.Combine(dataDir, "update.json");
		if (!File.Exists(updateFile)) {
			Send(response, 404, "text/plain; charset=utf-8", "no update.json in the data folder");
			return;
		}
		List<JsonElement> questions = LoadQuestions();
		HashSet<string> cards = new HashSet<string>();
		foreach (JsonElement q in questions) {
			string card = Scalar(q, "card");
			if (card != "")
				cards.Add(card);
		}
		using (JsonDocument update = JsonDocument.Parse(File.ReadAllText(updateFile))) {
			SendJson(response, w => {
				w.WriteStartObject();
				w.WriteString("update_id", Scalar(update.RootElement, "update_id"));
				w.WriteString("update_date", Scalar(update.RootElement, "update_date"));
				w.WriteString("current_questions", questions.Count.ToString());
				w.WriteString("current_cards", cards.Count.ToString());
				w.WriteEndObject();
			});
		}
	}

	// Every scalar is answered as a string, as a PHP backend over MySQL does.
	void AllQuestions(HttpListenerResponse response)
	{
		List<JsonElement> questions = LoadQuestions();
		SendJson(response, w => {
			w.WriteStartArray();
			foreach (JsonElement q in questions) {
				w.WriteStartObject();
				foreach (JsonProperty p in q.EnumerateObject()) {
					if (p.Value.ValueKind == JsonValueKind.Object || p.Value.ValueKind == JsonValueKind.Array) {
						w.WritePropertyName(p.Name);
						p.Value.WriteTo(w);
					} else {
						w.WriteString(p.Name, Scalar(q, p.Name));
					}
				}
				w.WriteEndObject();
			}
			w.WriteEndArray();
		});
	}

	// DIR/questions.json: an array of question objects; missing means no questions.
	List<JsonElement> LoadQuestions()
	{
		List<JsonElement> list = new List<JsonElement>();
		string file = Path.Combine(dataDir, "questions.json");
		if (!File.Exists(file))
			return list;
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
			foreach (JsonElement q in doc.RootElement.EnumerateArray())
				if (q.ValueKind == JsonValueKind.Object)
					list.Add(q.Clone());
		}
		return list;
	}

	// A property as text: strings as they are, numbers as written, missing or null as "".
	static string Scalar(JsonElement obj, string name)
	{
		JsonElement v;
		if (obj.ValueKind != JsonValueKind.Object || !obj.TryGetProperty(name, out v))
			return "";
		switch (v.ValueKind) {
		case JsonValueKind.String: return v.GetString();
		case JsonValueKind.Number: return v.GetRawText();
		case JsonValueKind.True: return "true";
		case JsonValueKind.False: return "false";
		default: return "";
		}
	}

	// ---- sign-in ----

	class User
	{
		public string name;
		public string username;
		public string email;
		public string password;
	}

	static readonly JsonSerializerOptions userJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	List<User> LoadUsers()
	{
		string file = Path.Combine(dataDir, "users.json");
		if (!File.Exists(file))
			return new List<User>();
		return JsonSerializer.Deserialize<List<User>>(File.ReadAllText(file), userJson) ?? new List<User>();
	}

	void Register(PostedForm form, HttpListenerResponse response)
	{
		User user = new User { name = form.Get("name"), username = form.Get("username"), email = form.Get("email"), password = form.Get("password") };
		string answer;
		if (string.IsNullOrEmpty(user.name) || string.IsNullOrEmpty(user.username) || string.IsNullOrEmpty(user.email) || string.IsNullOrEmpty(user.password)) {
			answer = "reg-fail-allfields";
		} else {
			lock (fileLock) {
				List<User> users = LoadUsers();
				if (users.Exists(u => Same(u.username, user.username) || Same(u.email, user.email))) {
					answer = "reg-fail-repeat";
				} else {
					users.Add(user);
					Directory.CreateDirectory(dataDir);
					File.WriteAllText(Path.Combine(dataDir, "users.json"), JsonSerializer.Serialize(users, userJson));
					answer = "reg-ok";
				}
			}
		}
		SendResponse(response, answer, answer == "reg-ok" ? user.username : null);
	}

	void Login(PostedForm form, HttpListenerResponse response)
	{
		string who = form.Get("username");
		string password = form.Get("password");
		User found = null;
		if (!string.IsNullOrEmpty(who) && !string.IsNullOrEmpty(password)) {
			lock (fileLock)
				found = LoadUsers().Find(u => (Same(u.username, who) || Same(u.email, who)) && u.password == password);
		}
		if (found != null)
			SendResponse(response, "login-ok", found.username);
		else
			SendResponse(response, "login-fail", null);
	}

	static bool Same(string a, string b)
	{
		return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	void SendResponse(HttpListenerResponse response, string answer, string username)
	{
		SendJson(response, w => {
			w.WriteStartObject();
			w.WriteString("response", answer);
			if (username != null)
				w.WriteString("username", username);
			w.WriteEndObject();
		});
	}

	// ---- screenshot upload and other forms ----

	void Upload(HttpListenerRequest request, PostedForm form, HttpListenerResponse response)
	{
		PostedFile file = form.GetFile("Captura") ?? (form.Files.Count > 0 ? form.Files[0] : null);
		if (file == null) {
			Send(response, 400, "text/plain; charset=utf-8", "no file posted");
			return;
		}
		string dir = Path.Combine(filesDir, "uploads");
		string name = SafeName(file.FileName);
		lock (fileLock) {
			Directory.CreateDirectory(dir);
			string stem = Path.GetFileNameWithoutExtension(name), ext = Path.GetExtension(name);
			for (int n = 1; File.Exists(Path.Combine(dir, name)); n++)
				name = stem + "-" + n + ext;
			File.WriteAllBytes(Path.Combine(dir, name), file.Data);
		}
		string host = request.Headers["Host"] ?? request.Url.Authority;
		Send(response, 200, "text/plain; charset=utf-8", "http://" + host + "/uploads/" + Uri.EscapeDataString(name));
	}

	static string SafeName(string fileName)
	{
		string name = Path.GetFileName((fileName ?? "").Replace('\\', '/'));
		StringBuilder safe = new StringBuilder();
		foreach (char c in name)
			safe.Append(char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_' ? c : '_');
		string result = safe.ToString().TrimStart('.');
		return result == "" ? "upload.bin" : result;
	}

	// One line: [original host]path?query, a space, then the fields url-encoded (files as name=@file(N bytes)).
	// Answered with the file that files/ holds for that path, else "OK".
	void RecordForm(HttpListenerRequest request, PostedForm posted, string path, HttpListenerResponse response)
	{
		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, string> f in posted.Fields)
			parts.Add(WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
		foreach (PostedFile f in posted.Files)
			parts.Add(WebUtility.UrlEncode(f.Name) + "=@" + WebUtility.UrlEncode(f.FileName) + "(" + f.Data.Length + " bytes)");
		string line = (request.Headers["X-Original-Host"] ?? "") + request.Url.PathAndQuery + " " + string.Join("&", parts);
		lock (fileLock) {
			Directory.CreateDirectory(dataDir);
			File.AppendAllText(Path.Combine(dataDir, "forms.txt"), line + "\n");
		}
		if (FileFor(path) != null)
			ServeFile(path, response);
		else
			Send(response, 200, "text/plain; charset=utf-8", "OK");
	}

	// ---- answers ----

	static void SendJson(HttpListenerResponse response, Action<Utf8JsonWriter> write)
	{
		MemoryStream buffer = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			write(w);
		Send(response, 200, "application/json; charset=utf-8", buffer.ToArray());
	}

	static void Send(HttpListenerResponse response, int status, string type, string text)
	{
		Send(response, status, type, Encoding.UTF8.GetBytes(text));
	}

	static void Send(HttpListenerResponse response, int status, string type, byte[] bytes)
	{
		response.StatusCode = status;
		response.ContentType = type;
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.Close();
	}
}
