internal class InitializeTask : TaskBase
{
    public InitializeTask(IMailArchive archive)
        : base(archive)
    {
    }

    public override int Order
    {
        get { return 1; }
    }

    public override string Title
    {
        get { return Resources.LogStrings.InitializeTaskTitle(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.InitializeTaskDescription(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.A(2);
        writer.a(0);
        writer.A(Resources.LogStrings.CheckingArchive());
        Reporter.CountFolderItems(Resources.LogStrings.CreateMessageIdIndex());
        writer.a(1);
        writer.A(Resources.LogStrings.SavingArchiveVersion());
        Reporter.CountAll();
        writer.a(2);
    }
}
