internal class ProcessTask : TaskBase
{
    public ProcessTask(IMailArchive archive)
        : base(archive)
    {
    }

    public override int Order
    {
        get { return 3; }
    }

    public override string Title
    {
        get { return Resources.LogStrings.ProcessTaskTitle(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.ProcessTaskDescription(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.A(2);
        writer.a(0);
        writer.A(Resources.LogStrings.CheckingArchive());
        Reporter.CreateFolder(Labels.CreateMessageUidIndex);
        writer.a(1);
        writer.A(Resources.LogStrings.SavingArchiveVersion());
        Reporter.CountAll();
        writer.a(2);
    }
}
