public class CompleteTask : TaskBase
{
    public CompleteTask(IMailArchive archive)
        : base(archive)
    {
    }

    public override int Order
    {
        get { return 5; }
    }

    public override string Title
    {
        get { return Resources.LogStrings.CompleteTaskTitle(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.CompleteTaskDescription(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.A(2);
        writer.a(0);
        writer.A(Resources.LogStrings.UpdatingArchive());
        Reporter.CreateFolder(Labels.AnalyzeStatement);
        writer.a(1);
        writer.A(Resources.LogStrings.SavingArchiveVersion());
        Reporter.CountAll();
        writer.a(2);
    }
}
