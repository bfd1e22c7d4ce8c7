using System;

/// <summary>
/// What the folder sync reports: a stored message, and how many new messages a folder has.
/// </summary>
public static class Events
{
    public class MessageRecord
    {
        private int messageId;

        public string FolderName { get; set; }
        public string StoragePath { get; set; }
        public string AccountName { get; set; }

        public void SetMessageId(int value)
        {
            messageId = value;
        }
    }

    public class MessagesLoadedArgs : EventArgs
    {
        public MessagesLoadedArgs(int count, string folderName)
        {
            Count = count;
            FolderName = folderName;
        }

        public int Count { get; private set; }
        public string FolderName { get; private set; }
    }
}
