/// <summary>
/// Picks the direct children of a multipart body that are marked as attachments or carry a file
/// name. Nested multiparts are not searched.
/// </summary>
public static class AttachmentSelector {
    /// <summary>
    /// Return Attachment list
    /// </summary>
    public static System.Collections.Generic.IList<Mail.Mime.MimeEntity> GetAttachments(Mail.Mime.MimeMessage message) {
        Mail.Mime.Multipart body = message.Body as Mail.Mime.Multipart;
        if (body == null) {
            // A body that is not multipart has no attachments, so an empty array is returned.
            return new Mail.Mime.MimeEntity[0];
        }
        System.Collections.Generic.List<Mail.Mime.MimeEntity> attachments = new System.Collections.Generic.List<Mail.Mime.MimeEntity>();
        Mail.Mime.ContentDisposition disposition;
        foreach (Mail.Mime.MimeEntity entity in body) {
            disposition = entity.ContentDisposition;
            if (disposition != null) {
                if (disposition.IsAttachment || !string.IsNullOrEmpty(disposition.FileName)) {
                    attachments.Add(entity);
                }
            }
        }return attachments;
    }
}
