using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One archive upgrade step. The steps run in Order against the archive, reporting their progress
/// through a TaskWriter.
/// </summary>
public abstract class TaskBase
{
    protected TaskBase(IMailArchive archive)
    {
        Reporter = archive;
    }

    protected IMailArchive Reporter { get; private set; }

    public abstract int Order { get; }

    public abstract string Title { get; }

    public abstract string Description { get; }

    protected abstract void Run(TaskWriter writer);

    public void Execute(TaskWriter writer)
    {
        Run(writer);
    }

    /// <summary>
    /// Every step of this library, in Order.
    /// </summary>
    public static IList<TaskBase> CreateAll(IMailArchive archive)
    {
        return typeof(TaskBase).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(TaskBase)) && !t.IsAbstract)
            .Select(t => (TaskBase)Activator.CreateInstance(t, archive))
            .OrderBy(t => t.Order)
            .ToList();
    }

    /// <summary>
    /// A step's progress: SetMaximum sets the number of steps, SetValue the current one, SetText the
    /// text; Changed fires after each.
    /// </summary>
    public class TaskWriter
    {
        public int Maximum { get; private set; }
        public int Value { get; private set; }
        public string Text { get; private set; }

        public event EventHandler Changed;

        public void SetMaximum(int maximum)
        {
            Maximum = maximum;
            OnChanged();
        }

        public void SetValue(int value)
        {
            Value = value;
            OnChanged();
        }

        public void SetText(string text)
        {
            Text = text;
            OnChanged();
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
