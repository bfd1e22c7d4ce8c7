// Test helper: starts the stand-in Burn host in an application domain that reads BootstrapperCore.config and refuses control access from other threads, and works the wizard's window.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// One run of BurnHost.exe with the wizard: its window and its exit code.
/// </summary>
sealed class WizardRun
{
    private static readonly string s_dir = AppDomain.CurrentDomain.BaseDirectory;
    private static AppDomain s_domain;
    private readonly Thread m_host;
    private int m_exitCode;

    public readonly WizardWindow Window;

    public WizardRun(params string[] args)
    {
        if (s_domain == null)
        {
            s_domain = AppDomain.CreateDomain("BootstrapperApplication", null,
                new AppDomainSetup { ApplicationBase = s_dir, ConfigurationFile = Path.Combine(s_dir, "BootstrapperCore.config") });
            s_domain.DoCallBack(() => Control.CheckForIllegalCrossThreadCalls = true);
        }
        Window = (WizardWindow)s_domain.CreateInstanceAndUnwrap(typeof(WizardWindow).Assembly.FullName, typeof(WizardWindow).FullName);
        m_host = new Thread(() => m_exitCode = s_domain.ExecuteAssembly(Path.Combine(s_dir, "BurnHost.exe"), args));
        m_host.Start();
    }

    public int ExitCode()
    {
        Assert.True(m_host.Join(10000), "the wizard did not close");
        return m_exitCode;
    }
}

/// <summary>
/// The wizard's window, found and worked by its controls' names on its own thread.
/// </summary>
public class WizardWindow : MarshalByRefObject
{
    private static T Wait<T>(Func<T> read, Func<T, bool> done)
    {
        T value = read();
        for (int i = 0; i < 100 && !done(value); i++)
        {
            Thread.Sleep(100);
            value = read();
        }
        return value;
    }

    private T OnForm<T>(string name, Func<Control, T> work)
    {
        Form form = Wait(() => Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null, f => f != null && f.Visible);
        return (T)form.Invoke(new Func<T>(() => work(form.Controls.Find(name, true)[0])));
    }

    /// <summary>The control's text once it reads <paramref name="expected"/>, or after 10 seconds.</summary>
    public string WaitText(string name, string expected)
    {
        return Wait(() => Text(name), text => text == expected);
    }

    public string Text(string name)
    {
        return OnForm(name, c => c.Text);
    }

    public bool Visible(string name)
    {
        return OnForm(name, c => c.Visible);
    }

    public void Click(string name)
    {
        OnForm(name, c =>
        {
            if (c is CheckBox box) box.Checked = !box.Checked;
            else ((Button)c).PerformClick();
            return true;
        });
    }
}
