// Stand-in for the game's PHP server and its websocket node (a game's server, not rebuilt). It keeps
// its state in memory, seeded from seed.json, and answers on 127.0.0.1: the PHP scripts on port 80,
// the node's login, logout and websocket on port 28285.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

public class GameServer
{
    // The keys of the client's Security and WSNodeDecrypter.
    const string FormKey = "KEY_PLACEHOLDER0", FormIv = "IV_PLACEHOLDER00";
    const string NodeKey = "KEY_PLACEHOLDER_0000000000000000", NodeIv = "IV_PLACEHOLDER00";

    public JObject state;
    // The players logged into the node.
    public readonly HashSet<string> online = new HashSet<string>();
    HttpServer web, node;
    bool roundOpen;
    readonly object sync = new object();

    static void Main()
    {
        new GameServer().Start();
        Console.WriteLine("Game server stand-in on 127.0.0.1, ports 80 and 28285; Ctrl-C stops it.");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Load()
    {
        lock (sync)
        {
            state = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
            roundOpen = false;
            online.Clear();
        }
    }

    public void Start()
    {
        Load();
        web = new HttpServer(IPAddress.Loopback, 80);
        web.OnPost += (s, e) => Reply(e, Answer(ReadForm(e.Request)));
        node = new HttpServer(IPAddress.Loopback, 28285);
        node.OnPost += (s, e) =>
        {
            lock (sync)
            {
                if (e.Request.Url.AbsolutePath == "/login") online.Add(e.Request.QueryString["id"]);
                else online.Remove(e.Request.QueryString["id"]);
            }
            Reply(e, "ok");
        };
        node.AddWebSocketService("/", () => new NodeSession { server = this });
        web.Start();
        node.Start();
    }

    static void Reply(HttpRequestEventArgs e, string text)
    {
        // The client URL-decodes every reply.
        e.Response.WriteContent(Encoding.UTF8.GetBytes(Uri.EscapeDataString(text)));
    }

    static Dictionary<string, string> ReadForm(WebSocketSharp.Net.HttpListenerRequest request)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        string body = new StreamReader(request.InputStream).ReadToEnd();
        foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=');
            form[Uri.UnescapeDataString(kv[0])] = FormValue(Uri.UnescapeDataString(kv[1].Replace('+', ' ')));
        }
        return form;
    }

    // Fields that the client passed through Security.Encrypt are decrypted; the others came plain.
    static string FormValue(string value)
    {
        try
        {
            byte[] data = Convert.FromBase64String(value);
            if (data.Length == 0 || data.Length % 16 != 0) return value;
            using (RijndaelManaged aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(FormKey), IV = Encoding.UTF8.GetBytes(FormIv) })
                return new UTF8Encoding(false, true).GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
        catch (Exception)
        {
            return value;
        }
    }

    // Read by Security.DecryptJSON: no padding, zero-filled, key and IV from the MD5 of the key.
    static string Json(JToken records)
    {
        string hex = string.Concat(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(FormKey)).Select(b => b.ToString("x2")));
        byte[] key = Encoding.UTF8.GetBytes(hex.Substring(0, 16));
        byte[] data = Encoding.UTF8.GetBytes(records.ToString(Formatting.None));
        using (RijndaelManaged aes = new RijndaelManaged { Key = key, IV = key, Padding = PaddingMode.Zeros })
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
    }

    // Read by WSNodeDecrypter.DecryptData.
    static string NodeMessage(JObject message)
    {
        byte[] data = Encoding.UTF8.GetBytes(new JArray(message).ToString(Formatting.None));
        using (RijndaelManaged aes = new RijndaelManaged { Key = Encoding.ASCII.GetBytes(NodeKey), IV = Encoding.ASCII.GetBytes(NodeIv) })
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
    }

    JArray List(string name) { return (JArray)state[name]; }

    JObject Find(string list, string field, string value)
    {
        return List(list).OfType<JObject>().FirstOrDefault(o => (string)o[field] == value);
    }

    JObject Account(string list, string name, string password)
    {
        JObject account = Find(list, "uplay", name);
        return account != null && (string)account["pword"] == password ? account : null;
    }

    // Sets each "field:KEY" from the form, keeping the field when its value comes empty.
    static void Set(JObject record, Dictionary<string, string> form, params string[] pairs)
    {
        foreach (string pair in pairs)
        {
            string[] p = pair.Split(':');
            if (form[p[1]].Length > 0) record[p[0]] = form[p[1]];
        }
    }

    static string Now { get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm"); } }
    static double Number(string text) { return double.Parse(text, CultureInfo.InvariantCulture); }

    JObject LastDraw { get { return (JObject)List("draws").LastOrDefault(); } }

    string Answer(Dictionary<string, string> f)
    {
        lock (sync)
        {
            JObject player;
            switch (f["M"])
            {
                case "LOP":
                    player = Account("players", f["UP"], f["PW"]);
                    return player == null ? "Login Failed: wrong user name or password" : Json(new JArray(player));
                case "LPL":
                case "GSC":
                    player = Find("players", "id", f["ID"]);
                    return player == null ? "Failed: no such player" : Json(new JArray(player));
                case "LTP":
                    return "ok";
                case "RPL":
                    if (Find("players", "uplay", f["UP"]) != null) return "Register Failed: the user name is taken";
                    List("players").Add(new JObject { ["id"] = (List("players").Max(p => (int)p["id"]) + 1).ToString(), ["uplay"] = f["UP"], ["pword"] = f["PW"],
                        ["email"] = f["EM"], ["reffromads"] = f["RU"], ["sldchip"] = "0", ["avatar"] = "0", ["aktf"] = "1", ["regdate"] = Now });
                    return "ok";
                case "PRP":
                    player = Find("players", "email", f["EM"]);
                    if (player == null || f["PW"] != f["CPW"]) return "Reset Failed: unknown email or the passwords differ";
                    player["pword"] = f["PW"];
                    return "ok";
                case "MPP":
                    player = Account("players", f["UP"], f["PW"]);
                    if (player == null) return "Edit Failed: wrong password";
                    Set(player, f, "realname:RN", "avatar:AV", "sex:SE", "age:AG", "city:CI", "province:PR", "country:CO", "buybank:BB", "sellbank:SB",
                        "buyfromacc:BFA", "sellfromacc:SFA", "buyaccname:BAN", "sellaccname:SAN");
                    return "ok";
                case "MPU":
                    player = Account("players", f["UP"], f["OPW"]);
                    if (player == null || f["PW"] != f["CPW"]) return "Edit Failed: wrong old password or the new passwords differ";
                    Set(player, f, "realname:RN", "sex:SE", "age:AG", "country:CO", "pword:PW");
                    return "ok";
                case "MPA":
                    Find("players", "uplay", f["UP"])["avatar"] = f["AV"];
                    return "ok";
                case "DRT": return (string)state["ticker"];
                case "MINF": return (string)state["rules"];
                case "VIPR": return (string)state["vip"];
                case "SER": return (string)state["state"];
                case "SEV": return (string)state["version"];
                case "DLL": return (string)state["download"];
                case "PYT": return (string)state["live"];
                case "PBV": return (string)LastDraw["scurl"] ?? string.Empty;
                case "SCM":
                    List("messages").Add(new JObject { ["id"] = (List("messages").Count + 1).ToString(), ["playerid"] = f["ID"], ["tgl"] = Now,
                        ["keterangan"] = f["KE"], ["sdhbaca"] = "0", ["ketreply"] = "" });
                    return "ok";
                case "LCM": return Json(new JArray(List("messages").Where(m => (string)m["playerid"] == f["ID"])));
                case "RCM":
                    foreach (JToken m in List("messages").Where(m => (string)m["playerid"] == f["ID"] && (string)m["id"] == f["IM"])) m["sdhbaca"] = "1";
                    return "ok";
                case "CNM": return List("messages").Count(m => (string)m["playerid"] == f["ID"] && (string)m["sdhbaca"] == "0").ToString();
                case "RCON":
                    // The four extra balls: each the last digit of the sum of two drawn balls.
                    int[] balls = ((string)LastDraw["hasil"]).Split('-').Select(int.Parse).ToArray();
                    return string.Concat(Enumerable.Range(0, 4).Select(i => (balls[i] + balls[i + 3]) % 10));
                case "LOA": return Account("admins", f["AM"], f["PW"]) == null ? "Login Failed: wrong admin name or password" : "ok";
                case "LRL": return Json(List("regions"));
                case "DAL": return Json(new JArray(List("gamesets").Where(g => (string)g["regid"] == f["RI"])));
                case "PBLA": return Bet(f);
                case "DPB": return Json(new JArray(List("bets").Where(b => (string)b["playerid"] == f["PI"] && (string)b["regid"] == f["RI"])));
                case "PCKL":
                    JObject draw = Find("draws", "id", f["ID"]);
                    JArray mine = new JArray(List("bets").Where(b => (string)b["playerid"] == f["PI"] && (string)b["lotteid"] == f["ID"]).Select(b => b.DeepClone()));
                    foreach (JToken b in mine) b["hasil"] = draw == null ? null : draw["hasil"];
                    return Json(mine);
                case "LAYK": return Json(new JArray(List("draws").Where(d => (string)d["regid"] == f["RI"]).Reverse()));
                case "LATYK": return Json(new JArray(List("draws").Reverse()));
                default: return "Failed: unknown request " + f["M"];
            }
        }
    }

    string Bet(Dictionary<string, string> f)
    {
        JObject player = Find("players", "id", f["PI"]);
        string[] numbers = f["BN"].Split('#'), amounts = f["BA"].Split('#'), pays = f["BP"].Split('#');
        double total = amounts.Sum(Number);
        if (player == null || total > Number((string)player["sldchip"])) return "Bet Failed: not enough balance";
        player["sldchip"] = (Number((string)player["sldchip"]) - total).ToString(CultureInfo.InvariantCulture);
        for (int i = 0; i < numbers.Length; i++)
        {
            List("bets").Add(new JObject
            {
                ["id"] = (List("bets").Count + 1).ToString(), ["lotteid"] = state["session"].ToString(), ["tgltrans"] = Now, ["playerid"] = f["PI"],
                ["regid"] = f["RI"], ["regional"] = Find("regions", "id", f["RI"])?["regional"], ["gamename"] = Find("gamesets", "id", f["GI"])?["gamename"],
                ["betnilai"] = numbers[i], ["betamount"] = amounts[i], ["betpay"] = pays[i], ["diskon"] = "0", ["total"] = amounts[i]
            });
        }
        return "ok";
    }

    JObject CurrentId()
    {
        return new JObject { ["tipe"] = "ADMSENDCURID", ["gameid"] = "LOTTE", ["roomid"] = 1, ["interval"] = 1,
            ["content"] = new JArray(new JObject { ["id"] = (int)state["session"] }) };
    }

    // What a client sends is relayed to every client; the round's messages also change the state.
    void Relay(string data)
    {
        WebSocketSessionManager sessions = node.WebSocketServices["/"].Sessions;
        JObject sent;
        try { sent = JObject.Parse(data); }
        catch (JsonReaderException) { sessions.Broadcast(data); return; }
        string tipe = (string)sent["tipe"];
        lock (sync)
        {
            if (tipe == "ADMSTARTROUND")
            {
                state["session"] = (int)state["session"] + 1;
                roundOpen = true;
            }
            else if (tipe == "ADMSTOPROUND")
            {
                roundOpen = false;
            }
            else if (tipe == "ADMPROCRESLOTTE")
            {
                string id = state["session"].ToString();
                JObject draw = Find("draws", "id", id);
                if (draw == null) List("draws").Add(draw = new JObject { ["id"] = id, ["regid"] = List("regions").First(r => (bool)r["isAktif"])["id"] });
                draw["tgltrans"] = Now;
                draw["hasil"] = sent["content"];
                draw["scurl"] = (string)state["replay"] + id + ".mp4";
            }
        }
        if (tipe == "ADMSTARTROUND") sessions.Broadcast(NodeMessage(CurrentId()));
        sessions.Broadcast(NodeMessage(new JObject { ["tipe"] = sent["tipe"], ["gameid"] = sent["gameid"], ["roomid"] = sent["roomid"],
            ["interval"] = sent["interval"], ["content"] = sent["content"] }));
    }

    class NodeSession : WebSocketBehavior
    {
        public GameServer server;

        protected override void OnOpen()
        {
            // A client that connects during a round learns its session id.
            if (server.roundOpen) Send(NodeMessage(server.CurrentId()));
        }

        protected override void OnMessage(MessageEventArgs e) { server.Relay(e.Data); }
    }
}
