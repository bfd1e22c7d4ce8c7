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
        get { return Resources.LogStrings.Ck(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.CL(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.A(2);
        writer.a(0);
        writer.A(Resources.LogStrings.Cl());
        Reporter.CountFolderItems(Resources.LogStrings.CM());
        writer.a(1);
        writer.A(Resources.LogStrings.CK());
        Reporter.CountAll();
        writer.a(2);
    }
}
