/*
 * Exercises OAuthToken against the sign-in service served by the StandIns fixture. It covers
 * argument checks on the authorization URL, the code-to-token flow with profile, refresh and
 * revoke, and the null results and logged warnings of refused calls. CodeFromSignInPage downloads
 * the authorization page for an email and pulls out the code that RequestToken then exchanges. The
 * steps depend on their order: once a refresh token is revoked, it can no longer refresh, and the
 * access token obtained earlier is refused.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using Xunit;

public class OAuthTokenTests : IClassFixture<StandIns>
{
    const string ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com", Secret = "YOUR_CLIENT_SECRET";

    static string CodeFromSignInPage(string email)
    {
        string page = new WebClient().DownloadString(OAuthToken.BuildAuthorizationUrl(email, "https://mail.google.com/", "email"));
        // Takes the text after "code=" up to the next '<' on the downloaded page.
        return Regex.Match(page, "code=([^<]+)<").Groups[1].Value;
    }

    [Fact]
    public void BuildAuthorizationUrlNeedsAnEmailAndScopes()
    {
        // An empty email, null scopes and no scopes at all must each fail before any request;
        // scopes are passed as the trailing arguments.
        Assert.Throws<ArgumentException>(() => OAuthToken.BuildAuthorizationUrl("", "email"));
        Assert.Throws<ArgumentNullException>(() => OAuthToken.BuildAuthorizationUrl("me@example.com", null));
        Assert.Throws<ArgumentException>(() => OAuthToken.BuildAuthorizationUrl("me@example.com"));
    }

    [Fact]
    public void CodeGivesTokensProfileRefreshAndRevoke()
    {
        OAuthToken token = OAuthToken.RequestToken(CodeFromSignInPage("ann@example.com"), ClientId, Secret);
        Assert.False(token.IsExpired);
        OAuthToken.UserProfile profile;
        Assert.True(token.GetUserProfile(out profile));
        Assert.Equal("ann@example.com", profile.Email);
        // A token response without a refresh_token field gives a null RefreshToken.
        Assert.Null(OAuthToken.FromJson("{\"access_token\":\"a\",\"token_type\":\"Bearer\",\"expires_in\":3600,\"scope\":\"email\"}").RefreshToken);

        // Authorizing from the stored refresh token must return a new access token, different from
        // the first.
        OAuthToken stored = OAuthToken.Authorize(token.RefreshToken, ClientId, Secret);
        Assert.NotEqual(token.AccessToken, stored.AccessToken);
        Assert.True(stored.GetUserProfile(out profile));
        Assert.True(stored.RefreshAccessToken(ClientId, Secret));

        stored.Revoke();
        // After Revoke, refreshing returns false. The earlier access token is refused too, and
        // GetUserProfile then throws WebException instead of returning false.
        Assert.False(stored.RefreshAccessToken(ClientId, Secret));
        Assert.Throws<WebException>(() => token.GetUserProfile(out profile));
    }

    [Fact]
    public void RefusedRequestsGiveNullAndAreLogged()
    {
        // Logging is configured so that the warnings below reach the file read afterwards.
        LogConfigurator.Configure((Log4NetConfiguration)TestArchive.Configuration().LoggingParams);
        string code = CodeFromSignInPage("bob@example.com");
        Assert.NotNull(OAuthToken.RequestToken(code, ClientId, Secret));

        // A code already exchanged is refused a second time, giving null and a logged warning that
        // carries the service's JSON reply.
        Assert.Null(OAuthToken.RequestToken(code, ClientId, Secret));
        Assert.Null(OAuthToken.Authorize("unknown", ClientId, Secret));
        // Revoking an unknown token does not throw; it only logs a warning.
        OAuthToken.RevokeToken("unknown");
        string log = File.ReadAllText(LogConfigurator.GetLogFileName());
        Assert.Contains("WARN The sign-in service refused the request: {", log);
        Assert.Contains("WARN Could not revoke the token.", log);
    }
}
