// Stand-in for the Facebook SDK for Unity: init, login of a local user, the Graph API's /me, feed share and purchase logging.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public interface IResult
    {
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public interface IShareResult : IResult { }

    internal class Result : ILoginResult, IGraphResult, IShareResult
    {
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    /// <summary>
    /// Answers on the next frame. The login is always the same local user, with a fresh token that
    /// lasts until logout or StandIn.Reset; without the network it fails with an error.
    /// </summary>
    public static class FB
    {
        private const string UserId = "100000000000001";
        internal static bool cancelNextLogin;

        static FB()
        {
            StandIn.OnReset += () =>
            {
                IsInitialized = false;
                cancelNextLogin = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(Action onInitComplete)
        {
            StandIn.Later(() =>
            {
                IsInitialized = true;
                Debug.Log("[Facebook] initialised");
                onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] app activated");
        }

        /// <summary>
        /// Permissions are ignored and no dialog is shown; without the network the error goes only
        /// into ResultDictionary under "error", whereas the SDK reports failures through the
        /// result's Error.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            StandIn.Later(() =>
            {
                bool cancelled = cancelNextLogin;
                cancelNextLogin = false;
                var data = new Dictionary<string, object>();
                if (StandIn.Net == null)
                {
                    data["error"] = "network unreachable";
                    Debug.Log("[Facebook] login failed: network unreachable");
                }
                else if (!cancelled)
                {
                    AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString(), UserId);
                    Debug.Log("[Facebook] logged in as " + UserId);
                }
                else
                {
                    Debug.Log("[Facebook] login cancelled");
                }
                callback(new Result { Cancelled = cancelled, ResultDictionary = data });
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logged out");
        }

        /// <summary>
        /// Answers with the user's id and those of the query's fields that the local user has.
        /// </summary>
        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            StandIn.Later(() =>
            {
                var data = new Dictionary<string, object>();
                // When not logged in the SDK answers a Graph call with an error, while this stub
                // gives an empty dictionary with no error and Cancelled false.
                if (IsLoggedIn)
                {
                    data["id"] = UserId;
                    int at = query.IndexOf("fields=", StringComparison.Ordinal);
                    // Only the fields UserField knows are filled, with fixed values, unlike the
                    // Graph API, which returns the account's own data.
                    foreach (string field in at < 0 ? new string[0] : query.Substring(at + 7).Split(','))
                    {
                        object value = UserField(field);
                        if (value != null)
                        {
                            data[field] = value;
                        }
                    }
                }
                Debug.Log("[Facebook] graph " + method + " " + query + (IsLoggedIn ? "" : " refused: not logged in"));
                callback(new Result { ResultDictionary = data });
            });
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, Action<IShareResult> callback)
        {
            // Only logs; the SDK opens a share dialog, and here the callback always gets an empty
            // result that is never cancelled.
            Debug.Log("[Facebook] feed share " + link + " \"" + linkName + "\"");
            if (callback != null)
            {
                StandIn.Later(() => callback(new Result { ResultDictionary = new Dictionary<string, object>() }));
            }
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            string line = "[Facebook] purchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency;
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                line += " " + pair.Key + "=" + pair.Value;
            }
            Debug.Log(line);
        }

        private static object UserField(string field)
        {
            switch (field)
            {
                case "first_name":
                    return "Sam";
                case "last_name":
                    return "Local";
                case "email":
                    return "sam.local@example.com";
                case "age_range":
                    return new Dictionary<string, object> { { "min", "18" }, { "max", "24" } };
                default:
                    return null;
            }
        }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary.TryGetValue(key, out found) && found is T)
            {
                value = (T)found;
                return true;
            }
            value = default(T);
            return false;
        }
    }

    /// <summary>
    /// Test-only control of the Facebook stand-in.
    /// </summary>
    public static class StandInFacebook
    {
        /// <summary>
        /// The next login is cancelled by the user, so no one is signed in.
        /// </summary>
        public static void CancelNextLogin()
        {
            FB.cancelNextLogin = true;
        }
    }
}
