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
        get { return Resources.LogStrings.Cn(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.CO(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.SetMaximum(2);
        writer.SetValue(0);
        writer.SetText(Resources.LogStrings.Cl());
        Reporter.RunScript(Labels.MessageTwo);
        writer.SetValue(1);
        writer.SetText(Resources.LogStrings.CK());
        Reporter.IncrementVersion();
        writer.SetValue(2);
    }
}
