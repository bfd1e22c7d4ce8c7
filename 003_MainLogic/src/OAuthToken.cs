/*
 * Handles an OAuth 2 token lifecycle over HTTP: BuildAuthorizationUrl produces the address a user
 * visits, RequestToken exchanges the returned code for a token, and Authorize or
 * RefreshAccessToken obtain a fresh access token from a stored refresh token. Form-encoded POST
 * bodies are built from resource patterns and sent through SendRequest. The JSON replies are read
 * with Json.NET into the instance properties. IssuedAt is stamped locally after each successful
 * exchange so that IsExpired can compare elapsed time against ExpiresIn. GetUserProfile uses the
 * current access token to fetch and parse the user's profile, and Revoke or RevokeToken invalidate
 * a token.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class OAuthToken
{
    /// <summary>
    /// Read-only profile whose private setters are filled only by Parse from a JSON reply.
    /// </summary>
    public class UserProfile
    {
        public string Id { get; private set; }
        public string Email { get; private set; }
        public string Name { get; private set; }
        public string Picture { get; private set; }
        public int ExpiresIn { get; private set; }
        public string HostedDomain { get; private set; }
        public bool VerifiedEmail { get; private set; }
        public string ProfileUrl { get; private set; }

        /// <summary>
        /// Only the hosted-domain and lifetime entries are tested for absence. The verified-email flag
        /// is read only when a hosted domain is present.
        /// </summary>
        public static UserProfile Parse(string p_serializedProfile)
        {
            JObject __profile = (JObject)JsonConvert.DeserializeObject(p_serializedProfile);
            var __result = new UserProfile();
            __result.Id = __profile[Resources.LogStrings.IdKey()].Value<string>();
            __result.Email = __profile[Resources.LogStrings.EmailKey()].Value<string>();
            __result.Name = __profile[Resources.LogStrings.NameKey()].Value<string>();
            __result.Picture = __profile[Resources.LogStrings.PictureKey()].Value<string>();
            // A missing lifetime entry yields 0 instead of an exception.
            __result.ExpiresIn = __profile.Value<int?>(Resources.LogStrings.ExpiresInKey()) ?? 0;

            JToken __hostedDomain = __profile[Resources.LogStrings.HostedDomainKey()];
            // Without a hosted domain, HostedDomain stays null and VerifiedEmail keeps its default
            // of false.
            if (__hostedDomain != null)
            {
                __result.HostedDomain = __hostedDomain.Value<string>();
                __result.VerifiedEmail = __profile[Resources.LogStrings.VerifiedEmailKey()].Value<bool>();
            }

            __result.ProfileUrl = __profile[Resources.LogStrings.ProfileUrlKey()].Value<string>();

            return __result;
        }
    }


    #region Public Vars

    public string AccessToken { get; private set; }
    public string RefreshToken { get; private set; }
    public string TokenType { get; private set; }
    public int ExpiresIn { get; private set; }
    public string Scope { get; private set; }
    public DateTime IssuedAt { get; private set; }


    /// <summary>
    /// Elapsed seconds since the local issue time are compared with the lifetime. With a lifetime
    /// of 3600, the token is valid at 3599 seconds and expired from 3600 on. An instance whose
    /// IssuedAt was never stamped starts from DateTime.MinValue and so reports expired.
    /// </summary>
    public bool IsExpired { get { return ((DateTime.Now - IssuedAt).TotalSeconds >= ExpiresIn); } }
    #endregion

    /// <summary>
    /// Uses the refresh token to obtain a new access token and updates the instance with the received values.
    /// </summary>
    /// <param name="p_clientId">The client id of the application.</param>
    /// <param name="p_clientSecret">The client secret of the application.</param>
    /// <returns>True if the access token was received.</returns>
    public bool RefreshAccessToken(string p_clientId, string p_clientSecret)
    {
        HttpWebRequest __request = (HttpWebRequest)WebRequest.Create(ResourceStrings.TokenRefreshUrl);
        __request.Method = Resources.LogStrings.PostMethod();
        __request.ContentType = Resources.LogStrings.RequestContentType();

        StringBuilder __requestBody = new StringBuilder();

        __requestBody.AppendFormat(Resources.LogStrings.ClientIdPattern(), p_clientId);
        __requestBody.AppendFormat(Resources.LogStrings.ClientSecretPattern(), p_clientSecret);
        // Uses the refresh token already held by this instance, which Authorize sets before
        // calling.
        __requestBody.AppendFormat(Resources.LogStrings.RefreshTokenPattern(), RefreshToken);
        __requestBody.AppendFormat(Resources.LogStrings.RefreshGrantTypePattern());

        // Disposing the writer and the request stream completes the body before SendRequest asks
        // for the response.
        using (var streamWriter = __request.GetRequestStream())
        using (StreamWriter __writer = new StreamWriter(streamWriter, Encoding.UTF8))
        {
            __writer.Write(__requestBody.ToString());
            __writer.Flush();
        }

        string __jsonResponse;
        // SendRequest returns true on failure, so a failed refresh leaves every property,
        // including IssuedAt, unchanged.
        if (SendRequest(__request, out __jsonResponse))
            return false;

        UpdateAccountInfo(__jsonResponse);
        // The lifetime is counted from when the reply was processed, not from when the request was
        // sent.
        IssuedAt = DateTime.Now;
        return true;
    }

    /// <summary>
    /// Sends HTTP request and returns the result
    /// </summary>
    /// <param name="p_request">HTTP request to be sent</param>
    /// <param name="p_requestResult">The answer from the server</param>
    /// <returns>True if the request failed.</returns>
    /// 
    private static bool SendRequest(HttpWebRequest p_request, out string p_requestResult)
    {
        // In case of error quit the method with result of this call
        try
        {
            // An error status surfaces as a WebException from GetResponse and is handled below.
            // Only WebException is caught, so any other exception reaches the caller.
            using (var response = (HttpWebResponse)p_request.GetResponse())
            using (var strm = response.GetResponseStream())
            {
                var sr = new StreamReader(strm);
                p_requestResult = sr.ReadToEnd();
                return false;
            }

        }
        catch (WebException e)
        {
            p_requestResult = string.Empty;
            // The server's error body, when present, is read so it appears in the warning log.
            // With no response, as on a connection failure, the logged text is empty.
            if (e.Response != null)
            {
                using (var errorResultStream = e.Response.GetResponseStream())
                {
                    p_requestResult = new StreamReader(errorResultStream).ReadToEnd();
                }
            }
            AppLog.LogWarningException(Resources.LogStrings.InvalidTokenResponseMessage() + p_requestResult, e);
            return true;
        }
    }

    /// <summary>
    /// Updates the instance with received values.
    /// </summary>
    /// <param name="p_jsonResponse">The json string with requested values</param>
    private void UpdateAccountInfo(string p_jsonResponse)
    {
        JObject __accessResult = (JObject)JsonConvert.DeserializeObject(p_jsonResponse);

        // Only the access token, type and lifetime are replaced, so RefreshToken and Scope keep
        // their earlier values across a refresh.
        AccessToken = __accessResult[Resources.LogStrings.AccessTokenKey()].Value<string>();
        TokenType = __accessResult[Resources.LogStrings.TokenTypeKey()].Value<string>();
        ExpiresIn = __accessResult[Resources.LogStrings.ExpiresInKey()].Value<int>();
    }

    /// <summary>
    /// Builds a token from a JSON token reply but leaves IssuedAt at its default, so a caller must
    /// stamp it or IsExpired reports true.
    /// </summary>
    public static OAuthToken FromJson(string p_serializedToken)
    {
        JObject __deserializedToken = (JObject)JsonConvert.DeserializeObject(p_serializedToken);
        var __result = new OAuthToken();
        __result.AccessToken = __deserializedToken[Resources.LogStrings.AccessTokenKey()].Value<string>();
        __result.TokenType = __deserializedToken[Resources.LogStrings.TokenTypeKey()].Value<string>();
        __result.ExpiresIn = __deserializedToken[Resources.LogStrings.ExpiresInKey()].Value<int>();
        __result.Scope = __deserializedToken[Resources.LogStrings.ScopeKey()].Value<string>();
        // A response without a refresh token (consent given earlier) leaves RefreshToken null.
        __result.RefreshToken = __deserializedToken.Value<string>(Resources.LogStrings.RefreshTokenKey());

        return __result;
    }

    /// <summary>
    /// Retrieves the account profile obtained from the access token.
    /// </summary>
    /// <param name="clientUser">obtained profile.</param>
    /// <returns>True if everything is ok.</returns>
    public bool GetUserProfile(out UserProfile clientUser)
    {
        // The access token is appended as a query value to the profile URL.
        string requestUri = ResourceStrings.UserInfoUrl + Resources.LogStrings.AccessTokenParameter() + this.AccessToken;

        WebRequest request = HttpWebRequest.Create(requestUri);

        string _ClientResponse;
        // An error status makes GetResponse throw, so failures escape as exceptions and the method
        // never returns false.
        using (WebResponse response = request.GetResponse())
        using (Stream stream = response.GetResponseStream())
        {
            StreamReader sr = new StreamReader(stream);
            _ClientResponse = sr.ReadToEnd();
        }

        clientUser = UserProfile.Parse(_ClientResponse);
        return true;
    }

    /// <summary>
    /// Builds the URL for initializing oauth2 flow for the specified user
    /// </summary>
    /// <param name="p_userEmail">The email of the user, it can't be empty</param>
    /// <param name="p_scopesList">List of requested scopes</param>
    /// <returns></returns>
    public static string BuildAuthorizationUrl(string p_userEmail, params string[] p_scopesList)
    {
        if (String.IsNullOrEmpty(p_userEmail))
        {
            throw new ArgumentException(Resources.LogStrings.EmptyEmailMessage());
        }

        // A null list and an empty list raise different exception types but carry the same
        // message.
        if (p_scopesList == null)
        {
            throw new ArgumentNullException(Resources.LogStrings.EmptyScopeListMessage());
        }

        if (p_scopesList.Length == 0)
        {
            throw new ArgumentException(Resources.LogStrings.EmptyScopeListMessage());
        }

        var __requttedScopes = new StringBuilder();
        bool __firstScope = true;

        // Each scope is URI-encoded and a separator goes before every scope but the first. Three
        // scopes give s1, sep, s2, sep, s3, with no leading or trailing separator.
        foreach (string scope in p_scopesList)
        {
            if (!__firstScope)
            {
                __requttedScopes.Append(Resources.LogStrings.ScopeSeparator());
            }
            else
                __firstScope = false;

            string __item = TextEncoding.EncodeUriComponent(scope);
            __requttedScopes.Append(__item);
        }

        // The URL is the authorization address, then the scope parameter and the joined scopes,
        // then the redirect parameter and redirect URI, then the login-hint parameter and the
        // email. Only the scopes and the email are encoded here; the redirect URI is appended as
        // stored.
        return (ResourceStrings.AuthorizationUrl + Resources.LogStrings.ScopeParameter() + __requttedScopes
                + Resources.LogStrings.RedirectUriParameter() + ResourceStrings.RedirectUri + Resources.LogStrings.LoginHintParameter() + TextEncoding.EncodeUriComponent(p_userEmail));
    }

    /// <summary>
    /// Exchanges an authorization code for a token and returns null when the request fails, after
    /// SendRequest has logged the reply.
    /// </summary>
    public static OAuthToken RequestToken(string p_OauthCode, string p_clientId, string p_clientSecret)
    {
        HttpWebRequest __request = (HttpWebRequest)HttpWebRequest.Create(ResourceStrings.TokenUrl);
        __request.Method = Resources.LogStrings.PostMethod();
        __request.ContentType = Resources.LogStrings.RequestContentType();

        StringBuilder __requestBody = new StringBuilder();
        __requestBody.AppendFormat(Resources.LogStrings.ClientIdPattern(), p_clientId);
        __requestBody.AppendFormat(Resources.LogStrings.ClientSecretPattern(), p_clientSecret);
        __requestBody.AppendFormat(Resources.LogStrings.CodePattern(), p_OauthCode);
        // The redirect URI sent here is the same stored value that BuildAuthorizationUrl puts into
        // the authorization URL.
        __requestBody.AppendFormat(Resources.LogStrings.RedirectUriPattern(), ResourceStrings.RedirectUri);
        __requestBody.AppendFormat(Resources.LogStrings.AuthorizationGrantTypePattern());

        using (var streamWriter = __request.GetRequestStream())
        using (StreamWriter __writer = new StreamWriter(streamWriter, Encoding.UTF8))
        {
            __writer.Write(__requestBody.ToString());
            __writer.Flush();
        }

        string __jsonResponse;
        if (SendRequest(__request, out __jsonResponse))
            return null;

        var __oauthData = OAuthToken.FromJson(__jsonResponse);
        // Stamped here because FromJson leaves IssuedAt unset.
        __oauthData.IssuedAt = DateTime.Now;
        return __oauthData;
    }

    /// <summary>
    /// Revokes the refresh token held by this instance, not the current access token.
    /// </summary>
    public void Revoke()
    {
        RevokeToken(this.RefreshToken);
    }

    /// <summary>
    /// Requests the revoke address with the token appended. I/O and web failures are logged as
    /// warnings and swallowed, so the caller cannot tell whether revocation succeeded.
    /// </summary>
    public static void RevokeToken(string token)
    {
        try
        {
            string address = Resources.LogStrings.RevokeAddress() + token;

            WebRequest request = HttpWebRequest.Create(address);
            // Closing the response releases the connection without reading its content.
            request.GetResponse().Close();
        }
        catch (IOException ex)
        {
            AppLog.LogWarningException(Resources.LogStrings.RevokeErrorMessage(), ex);
        }
        catch (WebException ex)
        {
            AppLog.LogWarningException(Resources.LogStrings.RevokeErrorMessage(), ex);
        }
    }

    /// <summary>
    /// Protected, so outside code obtains instances only through the static factories or a
    /// subclass.
    /// </summary>
    protected OAuthToken()
    {
    }

    /// <summary>
    /// Starts from only a refresh token and performs one refresh, returning null if it fails. Scope
    /// stays null because the refresh reply is not read for it.
    /// </summary>
    public static OAuthToken Authorize(string refreshToken, string clientId, string clientSecret)
    {
        var access = new OAuthToken();
        access.RefreshToken = refreshToken;

        bool refreshed = access.RefreshAccessToken(clientId, clientSecret);
        if (refreshed)
        {
            return access;
        }

        return null;
    }
}
