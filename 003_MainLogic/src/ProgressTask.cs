/*
 * Exercises progress reporting without touching the archive. It counts through 30 steps, showing
 * each step number as text with a 10 ms pause; Order is int.MaxValue.
 */
using System.Threading;

public class ProgressTask : TaskBase
{
    public ProgressTask(IMailArchive archive)
        : base(archive)
    {
    }

    public override string Title
    {
        get { return Resources.LogStrings.ProgressTaskTitle(); }
    }

    public override string Description
    {
        get { return Resources.LogStrings.ProgressTaskDescription(); }
    }

    public override int Order
    {
        get { return int.MaxValue; }
    }

    protected override void Run(TaskBase.TaskWriter writer)
    {
        writer.SetValue(0);
        writer.SetMaximum(30);
        // Values run 0 to 29, so the bar stops one short of its maximum of 30.
        for (int step = 0; step < 30; step++)
        {
            writer.SetValue(step);
            writer.SetText(step.ToString());
            Thread.Sleep(10);
        }
    }
}
