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
        writer.SetMaximum(2);
        writer.SetValue(0);
        writer.SetText(Resources.LogStrings.Cj());
        Reporter.RunScript(Labels.MessageThree);
        writer.SetValue(1);
        writer.SetText(Resources.LogStrings.CK());
        Reporter.IncrementVersion();
        writer.SetValue(2);
    }
}
