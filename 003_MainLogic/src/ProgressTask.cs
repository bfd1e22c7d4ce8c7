using System.Threading;

public class ProgressTask : TaskBase
{
    public ProgressTask(IMailArchive archive)
        : base(archive)
    {
    }

    public override string Title
    {
        get { return Resources.LogStrings.Co(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.CP(); }
    }

    public override int Order
    {
        get { return int.MaxValue; }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.SetValue(0);
        writer.SetMaximum(30);
        for (int step = 0; step < 30; step++)
        {
            writer.SetValue(step);
            writer.SetText(step.ToString());
            Thread.Sleep(10);
        }
    }
}
