internal class FinalizeTask : TaskBase
{
    public FinalizeTask(IMailArchive archive)
        : base(archive)
    {
    }

    public override int Order
    {
        get { return 4; }
    }

    public override string Title
    {
        get { return Resources.LogStrings.FinalizeTaskTitle(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.FinalizeTaskDescription(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.A(2);
        writer.a(0);
        writer.A(Resources.LogStrings.UpdatingArchive());
        Reporter.CreateFolder(Labels.CreateAttachmentIndex);
        writer.a(1);
        writer.A(Resources.LogStrings.SavingArchiveVersion());
        Reporter.CountAll();
        writer.a(2);
    }
}
