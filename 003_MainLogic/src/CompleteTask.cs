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
        writer.SetMaximum(2);
        writer.SetValue(0);
        writer.SetText(Resources.LogStrings.Cj());
        Reporter.RunScript(Labels.MessageFour);
        writer.SetValue(1);
        writer.SetText(Resources.LogStrings.CK());
        Reporter.IncrementVersion();
        writer.SetValue(2);
    }
}
