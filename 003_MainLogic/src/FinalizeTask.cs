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
        get { return Resources.LogStrings.Cm(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.CN(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.A(2);
        writer.a(0);
        writer.A(Resources.LogStrings.Cj());
        Reporter.CreateFolder(Labels.MessageThree);
        writer.a(1);
        writer.A(Resources.LogStrings.CK());
        Reporter.CountAll();
        writer.a(2);
    }
}
