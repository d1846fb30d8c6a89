// Stand-in for the game's server functions behind Lambda: config, user data and receipt checks over the folder network.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Amazon.Lambda
{
    /// <summary>
    /// Answers by the last '-' part of the function name. The game config is read from
    /// STANDIN_NET/server/gameConfig.json (no item without it); the profile is kept in persistentDataPath/server/userData.json.
    /// </summary>
    internal static class GameServer
    {
        public static string Invoke(string functionName, string payload)
        {
            string net = StandIn.Net;
            if (net == null)
            {
                throw new Exception("No network");
            }
            string userData = Path.Combine(Application.persistentDataPath, "server", "userData.json");
            JsonObject answer;
            try
            {
                switch (functionName.Substring(functionName.LastIndexOf('-') + 1))
                {
                    case "getConfig":
                        string config = Path.Combine(net, "server", "gameConfig.json");
                        answer = Found(File.Exists(config) ? new JsonObject { ["config"] = Read(config), ["id"] = "gameConfig" } : null);
                        break;
                    case "saveUserData":
                        JsonNode profile = JsonNode.Parse(payload);
                        Directory.CreateDirectory(Path.GetDirectoryName(userData));
                        File.WriteAllText(userData, profile.ToJsonString());
                        answer = Answer("saved", new JsonObject { ["Item"] = profile, ["TableName"] = "users" }, true, 200);
                        break;
                    case "getUserData":
                        answer = Found(File.Exists(userData) ? Read(userData) : null);
                        break;
                    case "validateReceipt":
                        answer = Answer("message", "Receipt is invalid", false, 400);
                        break;
                    default:
                        throw new Exception("Function not found: " + functionName);
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException)
            {
                return new JsonObject { ["errorMessage"] = e.Message }.ToJsonString();
            }
            answer["ts"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return answer.ToJsonString();
        }

        private static JsonNode Read(string path)
        {
            return JsonNode.Parse(File.ReadAllText(path));
        }

        private static JsonObject Found(JsonNode item)
        {
            JsonArray items = item == null ? new JsonArray() : new JsonArray(item);
            var result = new JsonObject { ["Items"] = items, ["Count"] = items.Count, ["ScannedCount"] = items.Count };
            return Answer("result", result, true, 200);
        }

        private static JsonObject Answer(string key, JsonNode value, bool response, int responseCode)
        {
            return new JsonObject { [key] = value, ["response"] = response, ["responseCode"] = responseCode };
        }
    }
}
