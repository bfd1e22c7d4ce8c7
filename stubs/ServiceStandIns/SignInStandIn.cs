// Stand-in for Google's OAuth 2 sign-in service: authorization page (shows the code), token, refresh, profile, revoke, token check.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace ServiceStandIns
{
    public class SignInStandIn
    {
        public const int Lifetime = 3600;

        private class Grant
        {
            public string Email, ClientId, Scope, RedirectUri, RefreshToken;
        }

        private class Issued
        {
            public Grant Grant;
            public DateTime Expires;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<string, Issued> _codes = new Dictionary<string, Issued>();
        private readonly Dictionary<string, Grant> _refreshTokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Issued> _accessTokens = new Dictionary<string, Issued>();

        public Reply Handle(HttpListenerRequest request, string body)
        {
            NameValueCollection query = Parse(request.Url.Query.TrimStart('?'));
            NameValueCollection args = request.HttpMethod == "POST" ? Parse(body) : query;
            lock (_lock)
            {
                switch (request.Url.AbsolutePath.TrimEnd('/'))
                {
                    case "/o/oauth2/auth": return Authorize(args);
                    case "/o/oauth2/token": return Token(args);
                    case "/o/oauth2/revoke": return Revoke(args["token"] ?? query["token"]);
                    case "/oauth2/v1/userinfo": return Profile(AccessToken(request, args));
                    case "/tokeninfo": return TokenInfo(AccessToken(request, args));
                }
            }
            return Error(404, "not_found");
        }

        // The page signs in the account named by login_hint and shows the code, as Google's
        // out-of-band page does.
        private Reply Authorize(NameValueCollection q)
        {
            // Google's page asks the user to sign in and consent and does not require login_hint;
            // this stub requires it and signs that address in at once, with no password or consent
            // step.
            foreach (string name in new[] { "response_type", "client_id", "redirect_uri", "scope", "login_hint" })
                if (string.IsNullOrEmpty(q[name]))
                    return new Reply(400, "text/html", "<html><head><title>Error: invalid_request</title></head><body>Missing " + name + "</body></html>");
            if (q["response_type"] != "code")
                return new Reply(400, "text/html", "<html><head><title>Error: unsupported_response_type</title></head></html>");
            string code = NewToken();
            _codes[code] = new Issued
            {
                Grant = new Grant { Email = q["login_hint"], ClientId = q["client_id"], Scope = q["scope"], RedirectUri = q["redirect_uri"] },
                Expires = DateTime.UtcNow.AddMinutes(10)
            };
            return new Reply(200, "text/html", "<html><head><title>Success code=" + code + "</title></head><body>"
                + "<p>Signed in as " + WebUtility.HtmlEncode(q["login_hint"]) + ". Copy this code into the application:</p>"
                + "<input id=\"code\" readonly value=\"" + code + "\"></body></html>");
        }

        private Reply Token(NameValueCollection f)
        {
            // Only the presence of client_id and client_secret is checked; the secret's value is
            // never compared, whereas Google rejects a wrong secret with invalid_client.
            if (string.IsNullOrEmpty(f["client_id"]) || string.IsNullOrEmpty(f["client_secret"]))
                return Error(401, "invalid_client");
            Grant grant;
            JObject answer = new JObject();
            switch (f["grant_type"])
            {
                case "authorization_code":
                    Issued issued;
                    if (f["code"] == null || !_codes.TryGetValue(f["code"], out issued))
                        return Error(400, "invalid_grant");
                    _codes.Remove(f["code"]);
                    grant = issued.Grant;
                    if (issued.Expires < DateTime.UtcNow || grant.ClientId != f["client_id"] || grant.RedirectUri != f["redirect_uri"])
                        return Error(400, "invalid_grant");
                    grant.RefreshToken = NewToken();
                    _refreshTokens[grant.RefreshToken] = grant;
                    answer["refresh_token"] = grant.RefreshToken;
                    break;
                case "refresh_token":
                    if (f["refresh_token"] == null || !_refreshTokens.TryGetValue(f["refresh_token"], out grant) || grant.ClientId != f["client_id"])
                        return Error(400, "invalid_grant");
                    break;
                default:
                    return Error(400, "unsupported_grant_type");
            }
            string accessToken = NewToken();
            _accessTokens[accessToken] = new Issued { Grant = grant, Expires = DateTime.UtcNow.AddSeconds(Lifetime) };
            answer["access_token"] = accessToken;
            answer["token_type"] = "Bearer";
            answer["expires_in"] = Lifetime;
            answer["scope"] = grant.Scope;
            return Json(200, answer);
        }

        // Revoking either token ends the whole grant: its refresh token and every access token.
        private Reply Revoke(string token)
        {
            Grant grant;
            Issued issued;
            if (token != null && _refreshTokens.TryGetValue(token, out grant)) { }
            else if (token != null && _accessTokens.TryGetValue(token, out issued))
                grant = issued.Grant;
            else
                return Error(400, "invalid_token");
            if (grant.RefreshToken != null)
                _refreshTokens.Remove(grant.RefreshToken);
            foreach (var key in _accessTokens.Where(a => a.Value.Grant == grant).Select(a => a.Key).ToList())
                _accessTokens.Remove(key);
            return Json(200, new JObject());
        }

        private Reply Profile(Issued issued)
        {
            if (issued == null)
                return Json(401, new JObject { ["error"] = new JObject { ["code"] = 401, ["message"] = "Invalid Credentials" } });
            string email = issued.Grant.Email;
            return Json(200, new JObject
            {
                ["id"] = AccountId(email),
                ["email"] = email,
                ["name"] = email.Split('@')[0],
                ["picture"] = "http://127.0.0.1/picture/" + AccountId(email),
                ["link"] = "http://127.0.0.1/profile/" + AccountId(email)
            });
        }

        private Reply TokenInfo(Issued issued)
        {
            if (issued == null)
                return Json(400, new JObject { ["error"] = "invalid_token", ["error_description"] = "Invalid Value" });
            return Json(200, new JObject
            {
                ["issued_to"] = issued.Grant.ClientId,
                ["audience"] = issued.Grant.ClientId,
                ["user_id"] = AccountId(issued.Grant.Email),
                ["scope"] = issued.Grant.Scope,
                ["expires_in"] = SecondsLeft(issued),
                ["email"] = issued.Grant.Email,
                ["verified_email"] = true,
                ["access_type"] = "offline"
            });
        }

        // A known, unexpired access token from the query or a Bearer header, or null.
        private Issued AccessToken(HttpListenerRequest request, NameValueCollection args)
        {
            string token = args["access_token"];
            string header = request.Headers["Authorization"];
            if (token == null && header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                token = header.Substring(7).Trim();
            Issued issued;
            if (token == null || !_accessTokens.TryGetValue(token, out issued) || issued.Expires <= DateTime.UtcNow)
                return null;
            return issued;
        }

        // Parsed here rather than by System.Web, whose loading would replace this process's
        // configuration system (the tests run the stand-in in their own process).
        private static NameValueCollection Parse(string text)
        {
            var result = new NameValueCollection();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                result[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return result;
        }

        private static int SecondsLeft(Issued issued)
        {
            return (int)(issued.Expires - DateTime.UtcNow).TotalSeconds;
        }

        private static string AccountId(string email)
        {
            using (var sha = SHA1.Create())
                return string.Concat(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(email.ToLowerInvariant())).Take(8).Select(b => (b % 10).ToString()));
        }

        private static string NewToken()
        {
            var bytes = new byte[24];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static Reply Error(int status, string error)
        {
            return Json(status, new JObject { ["error"] = error });
        }

        private static Reply Json(int status, JObject body)
        {
            return new Reply(status, "application/json; charset=utf-8", body.ToString());
        }
    }
}
