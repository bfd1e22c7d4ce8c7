/// <summary>
/// Holds one process-wide base URL that, when non-empty, replaces the service proxies' default
/// endpoints.
/// </summary>
public class ServiceEndpoint
{
    private static string serviceBaseUrl;

    public static string ServiceBaseUrl
    {
        get { return ServiceEndpoint.serviceBaseUrl; }
        set { ServiceEndpoint.serviceBaseUrl = value; }
    }
}
