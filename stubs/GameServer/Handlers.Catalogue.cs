/*
 * Answers catalogue requests, keyed by the cmd, act or c parameter, from catalogue.json, which is
 * fetched through Data on each request; replies carry rtn plus an info object of len, total and p.
 * list_new pages newest id first, starting below ed and taking rn items (20 by default). An
 * unknown game gives rtn "2" for item and "14" for getVideo and getGameHelper, and a request that
 * nothing matches gives "0". Torrent lists (.bt) are served with "{files}" filled in, through a
 * route put ahead of the plain file server.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The game catalogue server of Plugin_DrabeTor (005), at /catalogue (its SelfConfig's ServiceURL
    /// plus ServiceCmd), answered from data/catalogue/catalogue.json; its files (posters, torrent
    /// lists, torrents, packages) are under data/files/catalogue/. "{files}" in the data stands for
    /// this server's file-server address.
    /// </summary>
    public partial class GameServer
    {
        private void RegisterCatalogue()
        {
            // A torrent list names the torrents by full address, so it is served with "{files}"
            // filled in; this route goes before the plain file server.
            routes.Insert(0, (r => r.Path.StartsWith("/files/catalogue/") && r.Path.EndsWith(".bt"), (Func<Request, Response>)(r =>
            {
                var path = Path.Combine(DataDirectory, "files", r.Path.Substring("/files/".Length));
                return File.Exists(path) ? Response.File(Encoding.UTF8.GetBytes(Files(File.ReadAllText(path)))) : Response.NotFound();
            })));
            Route(r => r.Path == "/catalogue", Catalogue);
        }

        private string Files(string text) => text.Replace("{files}", Url + "files/");

        private Response Catalogue(Request r)
        {
            var data = (JObject)Data("catalogue/catalogue.json");
            var games = ((JArray)data["games"]).Cast<JObject>().ToList();
            JObject Game(string id) => games.FirstOrDefault(g => (string)g["cpid"] == id);
            object List(object p, int len, int total = 0) => new { rtn = "1", info = new { len, total, p } };

            switch (r["cmd"] ?? r["act"] ?? r["c"])
            {
                case "GetTuiJianGameType":
                    {
                        // A game entry takes the game's fields; a topic (id 1000000 and up) brings its own.
                        var list = data["recommend"].Select(t =>
                        {
                            var item = Game((string)t["cpid"]) is JObject g ? ListItem(g) : Images(new JObject { ["cpdx"] = "", ["zhpj"] = "0" });
                            item.Merge(t);
                            return item;
                        }).ToList();
                        return Response.Json(List(list, list.Count));
                    }
                case "SearchGameBiaoQian":
                    return Response.Json(List(data["tags"], data["tags"].Count()));
                case "RecordGameActive":
                    return Response.Json(new { rtn = "1" });
                case "GetGameType":
                    return Response.Json(List(data["categories"], data["categories"].Count()));
                case "structs":
                    return Response.Json(new
                    {
                        rtn = "1",
                        info = new
                        {
                            len = games.Count.ToString(),
                            p = games.Select(g => new { cpid = (string)g["cpid"], cpjc = (string)g["cpjc"], cpqc = (string)g["cpqc"], cpmc = (string)g["cpmc"],
                                cpcc = (string)g["cpcc"], zhpj = (string)g["zhpj"], hbdz = (string)Images(g)["cphbxdml"] }),
                            classify_list = data["categories"],
                            tag_list = data["tags"],
                            recommend_list = data["recommend"]
                        }
                    });
                case "list_new":
                    {
                        // Newest (highest id) first; ed is the id of the last item already shown.
                        var cl = (r["cl"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                        var bq = (r["bq"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                        var found = games.Where(g => (cl.Length == 0 || g["fl"].Any(x => cl.Contains((string)x)))
                                                  && (bq.Length == 0 || g["bq"].Any(x => bq.Contains((string)x))))
                                         .OrderByDescending(g => (int)g["cpid"]).ToList();
                        var page = found.Where(g => r["ed"] == null || (int)g["cpid"] < r.Int("ed")).Take(r.Int("rn", 20)).Select(ListItem).ToList();
                        return Response.Json(List(page, page.Count, found.Count));
                    }
                case "item":
                    {
                        var g = Game(r["id"]);
                        if (g == null)
                        {
                            return Response.Json(new { rtn = "2", info = new { len = 0, total = 0, p = new object[0] } });
                        }
                        var detail = Images((JObject)g.DeepClone());
                        detail["cpflms"] = string.Join("|", g["fl"].Select(x => (string)data["categories"].First(c => (string)c["flid"] == (string)x)["flmc"]));
                        detail["cpbqms"] = string.Join("|", g["bq"].Select(x => (string)data["tags"].First(c => (string)c["bqid"] == (string)x)["bqmc"]));
                        return Response.Json(List(new[] { detail }, 1, 1));
                    }
                case "getVideo":
                    {
                        var videos = (Game(r["flid"])?["videos"] ?? new JArray()).Select(v => new JObject((JObject)v) { ["cpid"] = r["flid"], ["spdz"] = Files((string)v["spdz"]) }).ToList();
                        return Response.Json(new { rtn = Game(r["flid"]) == null ? "14" : "1", info = new { len = videos.Count, p = videos } });
                    }
                case "getGameHelper":
                    {
                        // The download addresses go out encrypted, as the client's Downloader decrypts them.
                        var list = (Game(r["flid"])?["accelerators"] ?? new JArray()).Select(a => new JObject(EncryptedAccelerator(a, Files)) { ["cpid"] = int.Parse(r["flid"]) }).ToList();
                        return Response.Json(new { rtn = Game(r["flid"]) == null ? "14" : "1", info = new { len = list.Count, total = 1, p = list } });
                    }
            }
            if (r["n"] == "game" && r["flid"] != null)
            {
                // A topic's games, or the games of one category.
                var ids = data["topics"][r["flid"]]?.Select(x => (string)x).ToList();
                var list = games.Where(g => ids != null ? ids.Contains((string)g["cpid"]) : g["fl"].Any(x => (string)x == r["flid"])).Select(ListItem).ToList();
                return Response.Json(List(list, list.Count, list.Count));
            }
            if (r["n"] == "game" && r["id"] == "1")
            {
                return Response.Json(List(data["categories"], data["categories"].Count()));
            }
            if (r["cmd"] == null && r["tpvalue"] != null)
            {
                // The server-address lookup.
                return Response.Json(new { rtn = "1", info = new { defaultserver = Url + "catalogue", fileserver = Url + "files/", newconfigurl = "" } });
            }
            return Response.Json(new { rtn = "0" });
        }

        /// <summary>The poster, background and picture paths, the blank picture where the data gives none.</summary>
        private static JObject Images(JObject g)
        {
            foreach (var name in new[] { "cphbxdml", "cpqzxdml", "cpjtxdml1", "cpjtxdml2", "cpjtxdml3", "cpjtxltml1", "cpjtxltml2", "cpjtxltml3" })
            {
                g[name] = (string)g[name] ?? "catalogue/blank.png";
            }
            return g;
        }

        private static JObject ListItem(JObject g)
        {
            return Images(new JObject(g.Properties().Where(x => new[] { "cpid", "cpmc", "cpdx", "zhpj", "cpjs" }.Contains(x.Name))));
        }
    }
}
