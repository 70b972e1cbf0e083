using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>
        /// The avatar library (009): POST /user/avatar with op=1 (server addresses; with tb=1 the avatar categories)
        /// and op=3 (the avatars of category ty, at most cn). This server answers rtn "0" on success, "1" on failure.
        /// </summary>
        private void RegisterUser()
        {
            Route(r => r.Path == "/user/avatar", r =>
            {
                var data = Data("user/user.json");
                if (r["op"] == "1" && r["tb"] == "1")
                {
                    var categories = (JArray)data["categories"];
                    return Response.Json(new JObject { ["rtn"] = "0", ["info"] = new JObject { ["len"] = categories.Count, ["p"] = categories } });
                }
                if (r["op"] == "1")
                {
                    return Response.Json(new JObject { ["rtn"] = "0", ["info"] = JToken.Parse(data["servers"].ToString().Replace("{url}", Url)) });
                }
                if (r["op"] == "3")
                {
                    var all = ((JArray)data["avatars"]).Where(a => r["ty"] == null || (string)a["flid"] == r["ty"]).ToList();
                    var p = new JArray(all.Take(r.Int("cn", 20)));
                    return Response.Json(new JObject { ["rtn"] = "0", ["info"] = new JObject { ["len"] = p.Count, ["total"] = all.Count, ["p"] = p } });
                }
                return Response.Json(new JObject { ["rtn"] = "1" });
            });
        }
    }
}
