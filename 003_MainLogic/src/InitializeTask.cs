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
        writer.SetMaximum(2);
        writer.SetValue(0);
        writer.SetText(Resources.LogStrings.Cl());
        Reporter.ExecuteStatement(Resources.LogStrings.CM());
        writer.SetValue(1);
        writer.SetText(Resources.LogStrings.CK());
        Reporter.IncrementVersion();
        writer.SetValue(2);
    }
}
