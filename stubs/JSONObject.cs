// Stand-in for the JSONObject plug-in: a parsed JSON value, handed on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    readonly JToken token;

    public JSONObject(string json) : this(JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })) { }
    JSONObject(JToken token) { this.token = token; }

    public JSONObject this[int index] { get { return new JSONObject(token[index]); } }
    public JSONObject GetField(string name) { JToken field = token[name]; return field == null ? null : new JSONObject(field); }
    public string str { get { return token.Type == JTokenType.String ? (string)token : null; } }
    public long i { get { return token.Type == JTokenType.Integer ? (long)token : 0; } }
    public override string ToString() { return token.ToString(Formatting.None); }
}
