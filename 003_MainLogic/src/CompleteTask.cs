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
        get { return Resources.LogStrings.Cp(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.CQ(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.A(2);
        writer.a(0);
        writer.A(Resources.LogStrings.Cj());
        Reporter.CreateFolder(Labels.MessageFour);
        writer.a(1);
        writer.A(Resources.LogStrings.CK());
        Reporter.CountAll();
        writer.a(2);
    }
}
