/// <summary>
/// Runs the script named by Labels.CreateMessageUidIndex through Reporter and then increments the
/// archive version. Progress is reported on a scale of 2: 0 before the script, 1 before the version
/// save and 2 when done. Order is 3.
/// </summary>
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
        writer.SetMaximum(2);
        writer.SetValue(0);
        writer.SetText(Resources.LogStrings.CheckingArchive());
        Reporter.RunScript(Labels.CreateMessageUidIndex);
        writer.SetValue(1);
        writer.SetText(Resources.LogStrings.SavingArchiveVersion());
        Reporter.IncrementVersion();
        writer.SetValue(2);
    }
}
