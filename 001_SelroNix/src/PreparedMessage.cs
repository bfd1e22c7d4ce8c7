using System.Net;
using MimeKit;

/// <summary>
/// A message as HTML for the preview: its HTML body, else its text body escaped.
/// </summary>
public class PreparedMessage
{
	public string HtmlMessage { get; private set; }

	public void PrepareHtml(MimeMessage message)
	{
		HtmlMessage = message.HtmlBody
			?? "<html><body><pre>" + WebUtility.HtmlEncode(message.TextBody ?? string.Empty) + "</pre></body></html>";
	}
}
