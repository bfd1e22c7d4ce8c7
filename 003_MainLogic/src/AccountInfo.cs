/// <summary>
/// Pairs an account email address with its OAuthToken; both properties can be set freely.
/// </summary>
public sealed class AccountInfo
{
  public string Email
  { get; set; }

  public OAuthToken Token
  { get; set; }
}
