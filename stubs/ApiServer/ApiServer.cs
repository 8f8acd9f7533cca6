// ApiServer: a stand-in for the shop REST API that QualaTix.Core (BrideVexCore) calls. The real service
// can't be had here, so this small HttpListener server on 127.0.0.1 answers only the endpoints Core calls,
// in the {meta, data} envelope Core reads, from an in-memory store seeded from ApiData.json beside it.
// Start it alone with `ApiServer.exe PORT` (`mono ApiServer.exe PORT`), or in-process with
// `new ApiServer().Start(port)`. Card deposit is billing: it answers unpaid unless the in-process caller
// switches CardDepositApproval on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace QualaTix.Stubs
{
    public partial class ApiServer : IDisposable
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        readonly string _dataFile;
        readonly object _lock = new object();
        readonly List<Tuple<string, string[], Func<Req, JToken>, bool>> _routes = new List<Tuple<string, string[], Func<Req, JToken>, bool>>();
        readonly Dictionary<string, DateTime> _tokens = new Dictionary<string, DateTime>();
        HttpListener _listener;

        /// <summary>The store: the data file's content, changed by the requests.</summary>
        public JObject Store { get; private set; }
        public string BaseAddress { get; private set; }
        /// <summary>Billing switch: card deposits are refused as unpaid unless a caller in the same process sets this.</summary>
        public bool CardDepositApproval { get; set; }

        public ApiServer(string dataFile = null)
        {
            _dataFile = dataFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApiData.json");
            Reset();
            MapRoutes();
        }

        /// <summary>Seeds the store again from the data file and drops every token.</summary>
        public void Reset()
        {
            lock (_lock)
            {
                Store = JObject.Parse(File.ReadAllText(_dataFile, Encoding.UTF8));
                _tokens.Clear();
                CardDepositApproval = false;
            }
        }

        /// <summary>Makes every token handed out so far expire now.</summary>
        public void ExpireTokens()
        {
            lock (_lock) foreach (var key in _tokens.Keys.ToList()) _tokens[key] = DateTime.Now.AddSeconds(-1);
        }

        public void Start(int port)
        {
            BaseAddress = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseAddress + "/");
            _listener.Start();
            var thread = new Thread(() =>
            {
                while (_listener != null && _listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true, Name = "ApiServer" };
            thread.Start();
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        public void Dispose() => Stop();

        public static void Main(string[] args)
        {
            int port = 0;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: ApiServer.exe PORT [DATAFILE]");
                return;
            }
            var server = new ApiServer(args.Length > 1 ? args[1] : null);
            server.Start(port);
            Console.WriteLine("QualaTix API stand-in listening at {0} (Ctrl+C to stop)", server.BaseAddress);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }

        #region Requests

        /// <summary>One request as the handlers see it.</summary>
        public class Req
        {
            public string Method, Path, Token, Host;
            public string[] Seg;
            public Dictionary<string, string> Query = new Dictionary<string, string>();
            public JToken Body;
            public Dictionary<string, object> Form;
            public JObject Meta = new JObject();
            public string Q(string key) => Query.TryGetValue(key, out var v) ? v : null;
            public string B(string key) => Body is JObject o && o[key] != null && o[key].Type != JTokenType.Null ? o[key].ToString() : null;
        }

        /// <summary>An answer other than success, sent as {meta:{code, message}} with its status.</summary>
        public class ApiError : Exception
        {
            public int Status; public string Code;
            public ApiError(int status, string code, string message) : base(message) { Status = status; Code = code; }
        }

        static ApiError Bad(string code, string message) => new ApiError(400, code, message);
        static ApiError NotFound(string what) => new ApiError(404, "NOT_FOUND", what + "을(를) 찾을 수 없습니다.");

        void On(string method, string pattern, Func<Req, JToken> handler, bool auth = true)
            => _routes.Add(Tuple.Create(method, pattern.Trim('/').Split('/'), handler, auth));

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            int status = 200;
            byte[] bytes;
            string contentType = "application/json; charset=utf-8";
            try
            {
                var req = Parse(request);
                if (req.Method == "GET" && (req.Seg[0] == "map" || req.Seg[0] == "logo"))
                {
                    lock (_lock) bytes = StaticFile(req, out contentType);
                }
                else
                {
                    // A literal path wins over one with a {} segment in its place (/pc/order/list over /pc/order/{}).
                    var route = _routes.Where(r => r.Item1 == req.Method && r.Item2.Length == req.Seg.Length
                        && r.Item2.Zip(req.Seg, (p, s) => p == "{}" || p == s).All(x => x)).OrderBy(r => r.Item2.Count(p => p == "{}")).FirstOrDefault();
                    if (route == null) throw NotFound(req.Method + " " + req.Path);
                    JToken data;
                    lock (_lock)
                    {
                        if (route.Item4) CheckToken(req);
                        data = route.Item3(req);
                    }
                    var meta = new JObject { ["code"] = "SUCCESS", ["message"] = "" };
                    meta.Merge(req.Meta);
                    bytes = Encoding.UTF8.GetBytes(new JObject { ["meta"] = meta, ["data"] = data }.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            catch (Exception ex)
            {
                var error = ex as ApiError ?? new ApiError(500, "SYSTEM_ERROR", ex.Message);
                status = error.Status;
                bytes = Encoding.UTF8.GetBytes(new JObject { ["meta"] = new JObject { ["code"] = error.Code, ["message"] = error.Message } }.ToString(Newtonsoft.Json.Formatting.None));
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        static Req Parse(HttpListenerRequest request)
        {
            var req = new Req { Method = request.HttpMethod.ToUpperInvariant(), Host = request.Url.Authority };
            string raw = request.RawUrl;
            int q = raw.IndexOf('?');
            req.Path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q));
            req.Seg = req.Path.Trim('/').Split('/');
            // Core sends the query raw: a bare "?" or a trailing "&" come with it and mean nothing.
            if (q >= 0)
                foreach (var pair in raw.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    req.Query[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            string auth = request.Headers["Authorization"];
            req.Token = auth != null && auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7) : auth;

            byte[] body;
            using (var ms = new MemoryStream()) { request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string type = request.ContentType ?? "";
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                req.Form = Multipart(body, type.Substring(type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"'));
            else if (body.Length > 0)
            {
                string text = Encoding.UTF8.GetString(body).Trim();
                if (text.Length > 0)
                {
                    try { req.Body = JToken.Parse(text); }
                    catch (Exception) { throw Bad("INVALID_PARAMETER", "요청 형식이 올바르지 않습니다."); }
                }
            }
            return req;
        }

        /// <summary>multipart/form-data: a text part becomes a string, a part with a filename a (name, bytes) pair.</summary>
        static Dictionary<string, object> Multipart(byte[] body, string boundary)
        {
            var form = new Dictionary<string, object>();
            var latin = Encoding.GetEncoding("ISO-8859-1");
            string all = latin.GetString(body);
            foreach (var part in all.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0) continue;
                string head = Encoding.UTF8.GetString(latin.GetBytes(part.Substring(0, split)));
                string content = part.Substring(split + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                string name = HeaderValue(head, "name"), file = HeaderValue(head, "filename");
                if (name == null) continue;
                byte[] bytes = latin.GetBytes(content);
                form[name] = file == null ? (object)Encoding.UTF8.GetString(bytes) : Tuple.Create(file, bytes);
            }
            return form;
        }

        static string HeaderValue(string head, string key)
        {
            int i = head.IndexOf("; " + key + "=\"", StringComparison.OrdinalIgnoreCase);
            if (i < 0) return null;
            i += key.Length + 4;
            return head.Substring(i, head.IndexOf('"', i) - i);
        }

        void CheckToken(Req req)
        {
            if (string.IsNullOrEmpty(req.Token) || !_tokens.TryGetValue(req.Token, out var expiry) || expiry < DateTime.Now)
                throw new ApiError(401, "TOKEN_EXPIRED", "인증이 만료되었습니다. 다시 로그인해 주세요.");
        }

        string NewToken()
        {
            string token = Guid.NewGuid().ToString("N");
            _tokens[token] = DateTime.Now.AddMinutes((int?)Store["tokenMinutes"] ?? 720);
            return token;
        }

        /// <summary>The map page (MapUrl, /group, /locate) and the logo images named in the shop's logo URLs.</summary>
        byte[] StaticFile(Req req, out string contentType)
        {
            string dir = Path.GetDirectoryName(_dataFile);
            if (req.Seg[0] == "map")
            {
                contentType = "text/html; charset=utf-8";
                return File.ReadAllBytes(Path.Combine(dir, "map.html"));
            }
            string name = req.Seg.Last();
            if (req.Seg.Length != 2 || !((JObject)Store["shop"]["logoImgUrls"]).Properties().Any(p => p.Value.ToString() == "/logo/" + name))
                throw NotFound(req.Path);
            byte[] png = Convert.FromBase64String(Store["logoPng"].ToString());
            if (!name.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
            {
                contentType = "image/png";
                return png;
            }
            // An icon file holding the PNG image as its only entry.
            contentType = "image/x-icon";
            var ico = new List<byte> { 0, 0, 1, 0, 1, 0, 1, 1, 0, 0, 1, 0, 32, 0 };
            ico.AddRange(BitConverter.GetBytes(png.Length));
            ico.AddRange(BitConverter.GetBytes(22));
            ico.AddRange(png);
            return ico.ToArray();
        }

        #endregion

        #region Store helpers

        JArray Arr(string name) => (JArray)Store[name];

        long NextSeq(string name)
        {
            var seq = (JObject)Store["seq"];
            long next = ((long?)seq[name] ?? 0) + 1;
            seq[name] = next;
            return next;
        }

        static string Now() => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);

        static DateTime Date(JToken t) => t == null || t.Type == JTokenType.Null ? DateTime.MinValue
            : t.Type == JTokenType.Date ? (DateTime)t : DateTime.Parse(t.ToString(), CultureInfo.InvariantCulture);

        static DateTime QDate(Req req, string key, DateTime fallback)
        {
            string value = req.Q(key);
            if (string.IsNullOrEmpty(value)) return fallback;
            if (DateTime.TryParseExact(value, new[] { "yyyy-MM-dd", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            throw Bad("INVALID_PARAMETER", key + " 형식이 올바르지 않습니다.");
        }

        static int Int(JToken t) => t == null || t.Type == JTokenType.Null || t.ToString() == "" ? 0 : (int)Math.Round(double.Parse(t.ToString(), CultureInfo.InvariantCulture));
        static double Dbl(JToken t) => t == null || t.Type == JTokenType.Null || t.ToString() == "" ? 0 : double.Parse(t.ToString(), CultureInfo.InvariantCulture);
        static string Str(JToken t) => t == null || t.Type == JTokenType.Null ? null : t.ToString();

        /// <summary>Enum values come as "DELIVERY_FINISH", "PICK_UP" or "PickUp": compared upper-case without '_'.</summary>
        static string Norm(JToken t) => (Str(t) ?? "").Replace("_", "").ToUpperInvariant();

        /// <summary>orderDestinationLat → order_destination_lat</summary>
        static string Snake(string camel)
        {
            var sb = new StringBuilder();
            foreach (char c in camel)
            {
                if (char.IsUpper(c) && sb.Length > 0) sb.Append('_');
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>ORDER_DELIVERY_CHARGE → orderDeliveryCharge</summary>
        static string Camel(string snake)
        {
            var parts = snake.ToLowerInvariant().Split('_');
            return parts[0] + string.Concat(parts.Skip(1).Select(p => p.Length == 0 ? p : char.ToUpperInvariant(p[0]) + p.Substring(1)));
        }

        string NameOf(string code) => Str(Store["names"][code]) ?? code;

        /// <summary>perPage/curPage paging (no perPage: everything); meta.totalCount tells the whole count.</summary>
        static JArray Page(Req req, IEnumerable<JToken> items)
        {
            var list = items.ToList();
            req.Meta["totalCount"] = list.Count;
            int perPage = Int(req.Q("perPage")), curPage = Math.Max(1, Int(req.Q("curPage")));
            if (perPage <= 0) return new JArray(list);
            return new JArray(list.Skip((curPage - 1) * perPage).Take(perPage));
        }

        static JObject Pick(JToken source, params string[] keys)
        {
            var o = new JObject();
            foreach (var k in keys) o[k] = source[k]?.DeepClone();
            return o;
        }

        #endregion
    }
}
