/// <summary>
/// Sends the statement text from Resources.LogStrings.CreateMessageIdIndex to
/// Reporter.ExecuteStatement rather than RunScript, then increments the archive version. Progress
/// is reported on a scale of 2, stepping 0, 1, 2 around the two calls. Order is 1.
/// </summary>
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
        get { return Resources.LogStrings.InitializeTaskTitle(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.InitializeTaskDescription(); }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.SetMaximum(2);
        writer.SetValue(0);
        writer.SetText(Resources.LogStrings.CheckingArchive());
        Reporter.ExecuteStatement(Resources.LogStrings.CreateMessageIdIndex());
        writer.SetValue(1);
        writer.SetText(Resources.LogStrings.SavingArchiveVersion());
        Reporter.IncrementVersion();
        writer.SetValue(2);
    }
}
