using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>The online games' (011) data; a test points servers.onlineServer at its OnlineServer stand-in.</summary>
        public JObject OnlineGameData;

        /// <summary>
        /// The online games' web API (011), all on /onlinegame: Act=GetServerUrl (server addresses: the file server
        /// and the OnlineServer community server "host:port"), m=SelectPCbyCPZL (the games of column cpzl, PageSize a
        /// page; cpcc, when sent, is the last cpid held: the page after it; total = all the column's games),
        /// m=Online&amp;id (a game's detail) and m=Online&amp;a=Get&amp;id (its accelerator list, zzdz and fxdz encrypted). rtn "1" = success,
        /// "0" = failure (unknown game). /onlinegame/files/&lt;path&gt; serves data/files/onlinegame (the .sgc seed
        /// files, "{files}" in them standing for that address).
        /// </summary>
        private void RegisterOnlineGame()
        {
            OnlineGameData = (JObject)Data("onlinegame/onlinegame.json");
            string files = Url + "onlinegame/files/";
            Route(r => r.Path.TrimEnd('/') == "/onlinegame" && r["Act"] == "GetServerUrl", r =>
                Response.Json(new JObject { ["rtn"] = "0", ["info"] = JToken.Parse(OnlineGameData["servers"].ToString().Replace("{url}", Url)) }));
            Route(r => r.Path.TrimEnd('/') == "/onlinegame", r =>
            {
                var games = OnlineGameData["games"];
                switch (r["m"])
                {
                    case "SelectPCbyCPZL":
                        var column = games.Where(g => (string)g["cpzl"] == r["cpzl"]).ToList();
                        var page = column.Where(g => (int)g["cpid"] > r.Int("cpcc")).Take(r.Int("PageSize", 10));
                        return OnlineGameList("1", page, column.Count);
                    case "Online":
                        var found = games.Where(g => (int)g["cpid"] == r.Int("id")).ToList();
                        if (r["a"] == "Get")
                        {
                            found = OnlineGameData["accelerators"].Where(a => (int)a["cpid"] == r.Int("id"))
                                .Select(a => (JToken)EncryptedAccelerator(a, x => x.Replace("{files}", files))).ToList();
                        }
                        return OnlineGameList(found.Count > 0 ? "1" : "0", found, found.Count);
                }
                return Response.Json(new JObject { ["rtn"] = "0" });
            });
            Route(r => r.Path.StartsWith("/onlinegame/files/"), r =>
            {
                var path = Path.Combine(DataDirectory, "files", "onlinegame", Path.GetFileName(r.Path));
                if (!File.Exists(path))
                {
                    return Response.NotFound();
                }
                return Response.File(path.EndsWith(".sgc") ? Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace("{files}", files)) : File.ReadAllBytes(path));
            });
        }

        private static Response OnlineGameList(string rtn, System.Collections.Generic.IEnumerable<JToken> items, int total)
        {
            var p = new JArray(items);
            return Response.Json(new JObject { ["rtn"] = rtn, ["info"] = new JObject { ["len"] = p.Count, ["total"] = total, ["p"] = p } });
        }
    }
}
