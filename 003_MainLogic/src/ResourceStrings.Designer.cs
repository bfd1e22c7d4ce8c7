public static class ResourceStrings
{
    public static string PrimaryText 
    {
        get 
        { 
            return Resources.LogStrings.MailScope(); 
        }
    }

    public static string SecondaryText 
    {
        get 
        { 
            return Resources.LogStrings.EmailScope();
        }
    }

    public static string TertiaryText 
    {
        get 
        { 
            return Resources.LogStrings.ProfileScope(); 
        }
    }

    public static string QuaternaryText
    {
        get 
        { 
            return Resources.LogStrings.AuthorizationUrl(); 
        }
    }

    public static string FifthText
    {
        get 
        { 
            return Resources.LogStrings.UserInfoUrl();
        }
    }

    public static string SixthText 
    {
        get 
        { 
            return Resources.LogStrings.OutOfBandRedirectUri(); 
        }
    }

    public static string SeventhText
    {
        get 
        { 
            return Resources.LogStrings.TokenUrl(); 
        }
    }

    public static string EighthText 
    {
        get 
        { 
            return Resources.LogStrings.TokenUrl(); 
        }
    }
}
