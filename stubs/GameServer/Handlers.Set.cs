/*
 * Serves the settings plug-in's requests from set/set.json, loaded once into SetData; the platform
 * routes read that object, and /set/user reads and changes its users under a lock on SetData, so
 * registrations and coin deductions stay in memory for this server's lifetime. SetReply shapes
 * every /set/user answer.
 */
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>The settings plug-in's (001) data: server addresses, update, users; a test may change it by code.</summary>
        public JObject SetData;

        /// <summary>
        /// The settings plug-in (001): GET /set/platform?cmd=0 (server addresses), ?cmd=update (update check);
        /// POST /set/user with cmd=login|reg|checkUserName|checkEmail|dl (user and credit server).
        /// The accelerated download costs "dlcost" coins: a user with fewer answers rtn "2" (too few coins).
        /// </summary>
        private void RegisterSet()
        {
            SetData = (JObject)Data("set/set.json");
            Route(r => r.Path == "/set/platform" && r["cmd"] == "0", r =>
            {
                var info = (JObject)SetData["servers"].DeepClone();
                foreach (var p in info.Properties().Where(p => p.Value.Type == JTokenType.String))
                {
                    p.Value = ((string)p.Value).Replace("{url}", Url);
                }
                return Response.Json(new JObject { ["rtn"] = "1", ["info"] = info });
            });
            Route(r => r.Path == "/set/platform" && r["cmd"] == "update", r => Response.Json(SetData["update"]));
            Route(r => r.Path == "/set/user", r =>
            {
                lock (SetData)
                {
                    var users = (JArray)SetData["users"];
                    var user = users.FirstOrDefault(u => (string)u["name"] == r["name"]);
                    bool known = user != null && (string)user["password"] == r["password"];
                    switch (r["cmd"])
                    {
                        case "login":
                            return SetReply(known ? "1" : "0", known ? user : null);
                        case "checkUserName":
                            return SetReply(user == null ? "1" : "0", null);
                        case "checkEmail":
                            return SetReply(users.Any(u => (string)u["email"] == r["email"]) ? "0" : "1", null);
                        case "reg":
                            if (user != null || string.IsNullOrEmpty(r["name"]))
                            {
                                return SetReply("0", null);
                            }
                            user = new JObject { ["name"] = r["name"], ["password"] = r["password"], ["email"] = r["email"], ["credits"] = 0, ["credits_Inc"] = 0 };
                            users.Add(user);
                            return SetReply("1", user);
                        case "dl":
                            if (!known)
                            {
                                return SetReply("0", null);
                            }
                            int cost = (int)SetData["dlcost"];
                            if ((int)user["credits"] < cost)
                            {
                                return SetReply("2", user);
                            }
                            user["credits"] = (int)user["credits"] - cost;
                            return SetReply("1", user);
                    }
                    return SetReply("0", null);
                }
            });
        }

        private static Response SetReply(string rtn, JToken user)
        {
            var p = new JArray();
            if (user != null)
            {
                p.Add(new JObject { ["email"] = user["email"], ["credits"] = user["credits"], ["credits_Inc"] = user["credits_Inc"] });
            }
            return Response.Json(new JObject { ["rtn"] = rtn, ["info"] = new JObject { ["len"] = p.Count, ["p"] = p } });
        }
    }
}
