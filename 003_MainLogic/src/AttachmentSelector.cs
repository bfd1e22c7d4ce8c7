/// <summary>
/// Selects the direct children of a multipart body whose Content-Disposition marks them as
/// attachments or names a file. A non-multipart body yields an empty array.
/// </summary>
public static class AttachmentSelector {
    /// <summary>
    /// Return Attachment list
    /// </summary>
    public static System.Collections.Generic.IList<MimeKit.MimeEntity> GetAttachments(MimeKit.MimeMessage message) {
        MimeKit.Multipart body = message.Body as MimeKit.Multipart;
        if (body == null) {
            return new MimeKit.MimeEntity[0];
        }
        System.Collections.Generic.List<MimeKit.MimeEntity> attachments = new System.Collections.Generic.List<MimeKit.MimeEntity>();
        MimeKit.ContentDisposition disposition;
        foreach (MimeKit.MimeEntity entity in body) {
            disposition = entity.ContentDisposition;
            if (disposition != null) {
                // Entities without a disposition header are skipped, so SaveEntry can read
                // ContentDisposition without checking for null.
                if (disposition.IsAttachment || !string.IsNullOrEmpty(disposition.FileName)) {
                    attachments.Add(entity);
                }
            }
        }return attachments;
    }
}
