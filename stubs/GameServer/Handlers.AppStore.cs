using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>The application store's (010) data, from data/appstore/appstore.json; "{url}" stands for this server.</summary>
        public JObject AppStoreData;

        /// <summary>
        /// The application store (010), all GET on /appstore with tp and tn: cmd=E0000098 (server addresses),
        /// cmd=1 (categories), cmd=JyzzMkAll (ln a page, of category ty or all, after the app ed; rtn "E0000096" = none),
        /// cmd=GetRecommend (the recommended apps; rtn "E0000096" alone = none), cmd=GetApplyMsg (detail of id; with ty=E0000098 its videos, rtn "404" =
        /// none). rtn "1" = success. The packages (yydz) are under /files/appstore/.
        /// </summary>
        private void RegisterAppStore()
        {
            AppStoreData = (JObject)JToken.Parse(Data("appstore/appstore.json").ToString().Replace("{url}", Url));
            Route(r => r.Path == "/appstore", r =>
            {
                var apps = AppStoreData["apps"].Cast<JObject>().ToList();
                switch (r["cmd"])
                {
                    case "E0000098":
                        return Response.Json(new JObject { ["rtn"] = "1", ["info"] = AppStoreData["servers"] });
                    case "1":
                        return AppStoreList(AppStoreData["categories"].Children(), -1);
                    case "JyzzMkAll":
                        var chosen = apps.Where(a => r["ty"] == null || (string)a["yyflid"] == r["ty"]).ToList();
                        var page = chosen.Where(a => (int)a["yymkid"] > r.Int("ed")).Take(r.Int("ln", 20)).ToList();
                        return page.Count == 0 ? Response.Json(new JObject { ["rtn"] = "E0000096" }) : AppStoreList(page, chosen.Count);
                    case "GetRecommend":
                        var recommended = apps.Where(a => a["tjsj"] != null).ToList();
                        return recommended.Count == 0 ? Response.Json(new JObject { ["rtn"] = "E0000096" }) : AppStoreList(recommended.Select(a => new JObject
                        {
                            ["yymkid"] = a["yymkid"], ["cpmc"] = a["yymkmc"], ["tjsj"] = a["tjsj"], ["cpdx"] = a["yymkdx"], ["zhpj"] = a["zhpj"], ["tpdz"] = a["cphbxdml"]
                        }), -1);
                    case "GetApplyMsg" when r["ty"] == "E0000098":
                        var videos = AppStoreData["videos"].Where(v => (string)v["cpid"] == r["id"]).ToList();
                        return videos.Count == 0 ? Response.Json(new JObject { ["rtn"] = "404" }) : AppStoreList(videos, -1);
                    case "GetApplyMsg":
                        return AppStoreList(apps.Where(a => (string)a["yymkid"] == r["id"]), -1);
                }
                return Response.Json(new JObject { ["rtn"] = "E0000098" });
            });
        }

        private static Response AppStoreList(IEnumerable<JToken> items, int total)
        {
            var p = new JArray(items);
            var info = new JObject { ["len"] = p.Count, ["p"] = p };
            if (total >= 0)
            {
                info["total"] = total;
            }
            return Response.Json(new JObject { ["rtn"] = "1", ["info"] = info });
        }
    }
}
