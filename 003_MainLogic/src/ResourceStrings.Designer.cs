public static class ResourceStrings
{
    public static string MailScope 
    {
        get 
        { 
            return Resources.LogStrings.MailScope(); 
        }
    }

    public static string EmailScope 
    {
        get 
        { 
            return Resources.LogStrings.EmailScope();
        }
    }

    public static string ProfileScope 
    {
        get 
        { 
            return Resources.LogStrings.ProfileScope(); 
        }
    }

    public static string AuthorizationUrl
    {
        get 
        { 
            return Resources.LogStrings.AuthorizationUrl(); 
        }
    }

    public static string UserInfoUrl
    {
        get 
        { 
            return Resources.LogStrings.UserInfoUrl();
        }
    }

    public static string RedirectUri 
    {
        get 
        { 
            return Resources.LogStrings.OutOfBandRedirectUri(); 
        }
    }

    public static string TokenUrl
    {
        get 
        { 
            return Resources.LogStrings.TokenUrl(); 
        }
    }

    public static string TokenRefreshUrl 
    {
        get 
        { 
            return Resources.LogStrings.TokenUrl(); 
        }
    }
}
