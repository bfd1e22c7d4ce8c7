/// <summary>
/// Runs the script named by Labels.CreateAttachmentIndex through Reporter and then increments the
/// archive version. Progress is reported on a scale of 2: 0 before the script, 1 before the version
/// save and 2 when done. Order is 4.
/// </summary>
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
        writer.SetMaximum(2);
        writer.SetValue(0);
        writer.SetText(Resources.LogStrings.UpdatingArchive());
        Reporter.RunScript(Labels.CreateAttachmentIndex);
        writer.SetValue(1);
        writer.SetText(Resources.LogStrings.SavingArchiveVersion());
        Reporter.IncrementVersion();
        writer.SetValue(2);
    }
}
