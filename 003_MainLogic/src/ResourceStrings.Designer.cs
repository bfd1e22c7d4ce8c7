public static class ResourceStrings
{
    public static string PrimaryText 
    {
        get 
        { 
            return Resources.LogStrings.aV(); 
        }
    }

    public static string SecondaryText 
    {
        get 
        { 
            return Resources.LogStrings.av();
        }
    }

    public static string TertiaryText 
    {
        get 
        { 
            return Resources.LogStrings.aW(); 
        }
    }

    public static string QuaternaryText
    {
        get 
        { 
            return Resources.LogStrings.aw(); 
        }
    }

    public static string FifthText
    {
        get 
        { 
            return Resources.LogStrings.aX();
        }
    }

    public static string SixthText 
    {
        get 
        { 
            return Resources.LogStrings.ax(); 
        }
    }

    public static string SeventhText
    {
        get 
        { 
            return Resources.LogStrings.aY(); 
        }
    }

    public static string EighthText 
    {
        get 
        { 
            return Resources.LogStrings.aY(); 
        }
    }
}
