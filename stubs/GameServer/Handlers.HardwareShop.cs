using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>The hardware shop's (006) data; a test may change it by code (e.g. "maintenance").</summary>
        public JObject HardwareShopData;

        /// <summary>
        /// The hardware shop (006), all on /hardwareshop: method=06 (server addresses; rtn "06" = failure);
        /// POST _tt=1 (categories), _tt=3 (products of _ty, 0 = all, 10 a page: after the cursor _ed=cpid, or for all
        /// after _sr=subid/_to=xlid; rtn "-1" = no more), _tt=Hardware_ProductList (recommended: those with a cwid),
        /// _tt=HW_GetProductInfo (_p0=cpid), _tt=4 (_debug=2 images, 1 videos of _p0; rtn "1" and no info = none).
        /// rtn "0" = success, "-9" = maintenance. GET /shop/&lt;cpid&gt; is the shop page.
        /// </summary>
        private void RegisterHardwareShop()
        {
            HardwareShopData = (JObject)Data("hardwareshop/hardwareshop.json");
            Route(r => r.Path == "/hardwareshop" && r["method"] == "06", r =>
                Response.Json(new JObject { ["rtn"] = "0", ["info"] = JToken.Parse(HardwareShopData["servers"].ToString().Replace("{url}", Url)) }));
            Route(r => r.Path == "/hardwareshop", r =>
            {
                if ((bool)HardwareShopData["maintenance"])
                {
                    return Response.Json(new JObject { ["rtn"] = "-9" });
                }
                var products = HardwareShopData["products"].Select(p => JObject.Parse(p.ToString().Replace("{url}", Url))).ToList();
                switch (r["_tt"])
                {
                    case "1":
                        return HardwareShopList("0", HardwareShopData["categories"].ToList(), -1);
                    case "3":
                        var all = r["_ty"] == "0";
                        var page = products.Where(p => all || (string)p["flid"] == r["_ty"]).ToList();
                        int total = page.Count;
                        page = all
                            ? page.Where(p => (int)p["subid"] > r.Int("_sr") || ((int)p["subid"] == r.Int("_sr") && (int)p["xlid"] > r.Int("_to"))).ToList()
                            : page.Where(p => (int)p["cpid"] > r.Int("_ed")).ToList();
                        return HardwareShopList(page.Count == 0 ? "-1" : "0", page.Take(r.Int("_pgs", 10)), total);
                    case "Hardware_ProductList":
                        return HardwareShopList("0", products.Where(p => (string)p["cwid"] != ""), -1);
                    case "HW_GetProductInfo":
                        var one = products.Where(p => (string)p["cpid"] == r["_p0"]).ToList();
                        return HardwareShopList(one.Count == 0 ? "-1" : "0", one, -1);
                    case "4":
                        var media = HardwareShopData[r["_debug"] == "1" ? "videos" : "images"].Where(m => (string)m["cpid"] == r["_p0"]).Select(m => JToken.Parse(m.ToString().Replace("{url}", Url))).ToList();
                        return media.Count == 0 ? Response.Json(new JObject { ["rtn"] = "1" }) : HardwareShopList("0", media, media.Count);
                }
                return Response.Json(new JObject { ["rtn"] = "-1" });
            });
            Route(r => r.Path.StartsWith("/shop/"), r =>
                new Response { ContentType = "text/html; charset=utf-8", Bytes = Encoding.UTF8.GetBytes("<html><body>shop page " + r.Path.Substring(6) + "</body></html>") });
        }

        private static Response HardwareShopList(string rtn, System.Collections.Generic.IEnumerable<JToken> items, int total)
        {
            var p = new JArray(items);
            var info = new JObject { ["len"] = p.Count, ["p"] = p };
            if (total >= 0)
            {
                info["total"] = total;
            }
            return Response.Json(new JObject { ["rtn"] = rtn, ["info"] = info });
        }
    }
}
