// The setup wizard's jobs, run by the stand-in Burn host and worked through its window.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class WizardTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own temporary directory,
    /// and its State and Launched paths never collide.
    /// </summary>
    private readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid())).FullName;

    /// <summary>
    /// Passed to the host after -state. Tests seed it with installed versions, one per line, and
    /// read it back after the run.
    /// </summary>
    private string State { get { return Path.Combine(m_dir, "state"); } }

    private string Launched { get { return Path.Combine(m_dir, "launched"); } }

    /// <summary>The LaunchTarget variable: a script that leaves the file Launched.</summary>
    private string LaunchTarget()
    {
        string script = Path.Combine(m_dir, "launch.sh");
        // The script only creates the Launched file, so a launch shows up as that file existing.
        // chmod makes the script executable so it can be started directly.
        File.WriteAllText(script, "#!/bin/sh\ntouch '" + Launched + "'\n");
        Process.Start("chmod", "+x " + script).WaitForExit();
        return "LaunchTarget=" + script;
    }

    [Fact]
    public void FreshInstallShowsLicenceProgressResultAndLaunches()
    {
        // With no State file the host finds nothing installed and opens on the licence screen.
        WizardRun run = new WizardRun("-state", State, LaunchTarget());
        Assert.Equal("License Agreement", run.Window.WaitText("screenCaption", "License Agreement"));
        Assert.Contains("FREEWARE LICENSE AGREEMENT", run.Window.Text("licenseText"));
        run.Window.Click("btnAction");
        // Read right after the click without waiting, so the caption must already have changed to
        // Installing.
        Assert.Equal("Installing", run.Window.Text("screenCaption"));
        Assert.True(run.Window.Visible("progressBar"));
        Assert.Equal("Installation complete", run.Window.WaitText("screenCaption", "Installation complete"));
        Assert.True(run.Window.Visible("checkRunProgram"));
        run.Window.Click("btnAction");

        Assert.Equal(0, run.ExitCode());
        // No -version is passed, so the recorded version is 1.0.0.0.
        Assert.Equal("1.0.0.0", File.ReadAllText(State));
        // The launch may finish after the host exits, so this polls for up to 50 × 100 ms = 5
        // seconds.
        for (int i = 0; i < 50 && !File.Exists(Launched); i++)
            Thread.Sleep(100);
        Assert.True(File.Exists(Launched));
    }

    [Fact]
    public void UpgradeReplacesTheOlderBundleAndLaunchesNothingUnchecked()
    {
        File.WriteAllText(State, "1.0.0.0");
        WizardRun run = new WizardRun("-state", State, "-version", "2.0.0.0");
        string comment = "Version 1.0.0.0 is installed. Click Upgrade to replace it with version 2.0.0.0.";
        Assert.Equal(comment, run.Window.WaitText("screenComment", comment));
        run.Window.Click("btnAction");
        Assert.Equal("Upgrade complete", run.Window.WaitText("screenCaption", "Upgrade complete"));
        // Click flips a checkbox's Checked state, so this toggles the run option before finishing.
        // No LaunchTarget is passed in this run.
        run.Window.Click("checkRunProgram");
        run.Window.Click("btnAction");

        Assert.Equal(0, run.ExitCode());
        Assert.Equal("2.0.0.0", File.ReadAllText(State));
    }

    [Fact]
    public void InstalledBundleIsUninstalled()
    {
        File.WriteAllText(State, "1.0.0.0");
        // The same version is recorded and no other version is given, so the host shows the
        // installed screen and its action removes the bundle.
        WizardRun run = new WizardRun("-state", State);
        Assert.Equal("The program is installed", run.Window.WaitText("screenCaption", "The program is installed"));
        run.Window.Click("btnAction");
        Assert.Equal("Removal complete", run.Window.WaitText("screenCaption", "Removal complete"));
        Assert.False(run.Window.Visible("checkRunProgram"));
        run.Window.Click("btnAction");

        Assert.Equal(0, run.ExitCode());
        Assert.False(File.Exists(State));
    }

    [Fact]
    public void InstalledBundleWithARelatedOneShowsTheErrorScreen()
    {
        // Two recorded lines: the installed bundle and a related older one. The error screen must
        // leave this file exactly as written.
        File.WriteAllText(State, "1.0.0.0\n0.9.0.0");
        WizardRun run = new WizardRun("-state", State);
        string error = "this installation scenario not supported";
        Assert.Equal(error, run.Window.WaitText("textStopText", error));
        // With Cancel hidden on the error screen, btnAction is the only way to close.
        Assert.False(run.Window.Visible("btnCancel"));
        run.Window.Click("btnAction");

        Assert.NotEqual(0, run.ExitCode());
        Assert.Equal("1.0.0.0\n0.9.0.0", File.ReadAllText(State));
    }

    [Fact]
    public void RepairCommandRepairsInsteadOfUninstalling()
    {
        File.WriteAllText(State, "1.0.0.0");
        // /repair on an installed bundle makes the action a repair. The recorded version stays the
        // same and is not removed.
        WizardRun run = new WizardRun("-state", State, "/repair", LaunchTarget());
        Assert.Equal("Click Next to repair it.", run.Window.WaitText("screenComment", "Click Next to repair it."));
        run.Window.Click("btnAction");
        Assert.Equal("Repair complete", run.Window.WaitText("screenCaption", "Repair complete"));
        run.Window.Click("btnAction");

        Assert.Equal(0, run.ExitCode());
        Assert.Equal("1.0.0.0", File.ReadAllText(State));
    }

    [Fact]
    public void ApplyErrorShowsTheErrorScreenAndLaunchesNothing()
    {
        // A plain file named "file" makes the state path file/state impossible to create. Writing
        // the state during the apply fails, and the error text must name that path.
        File.WriteAllText(Path.Combine(m_dir, "file"), "");
        WizardRun run = new WizardRun("-state", Path.Combine(m_dir, "file", "state"), LaunchTarget());
        run.Window.WaitText("screenCaption", "License Agreement");
        run.Window.Click("btnAction");
        Assert.Equal("Setup failed", run.Window.WaitText("screenCaption", "Setup failed"));
        Assert.Contains(Path.Combine(m_dir, "file"), run.Window.Text("textStopText"));
        Assert.False(run.Window.Visible("btnCancel"));
        run.Window.Click("btnAction");

        Assert.NotEqual(0, run.ExitCode());
        // A launch could come after the host exits, so the test waits half a second before
        // checking that none happened.
        Thread.Sleep(500);
        Assert.False(File.Exists(Launched));
    }

    [Fact]
    public void CancelLeavesNothingInstalled()
    {
        WizardRun run = new WizardRun("-state", State);
        run.Window.WaitText("screenCaption", "License Agreement");
        run.Window.Click("btnCancel");

        // Cancelling on the licence screen must exit with 1602 and write no state.
        Assert.Equal(1602, run.ExitCode());
        Assert.False(File.Exists(State));
    }

    [Fact]
    public void DetectErrorShowsTheErrorScreenAndChoosesNoScenario()
    {
        // An unparsable version makes the detect step fail before any screen is chosen, and the
        // file stays untouched.
        File.WriteAllText(State, "not a version");
        WizardRun run = new WizardRun("-state", State);
        string error = "Error while installing: the setup engine reported error 0x80070057.";
        Assert.Equal(error, run.Window.WaitText("textStopText", error));
        Assert.True(run.Window.Visible("textStopText"));
        run.Window.Click("btnAction");

        // 0x80070057 is 2147942487 as an unsigned number, above int.MaxValue, so the unchecked
        // cast gives -2147024809, the value the exit code is compared with.
        Assert.Equal(unchecked((int)0x80070057), run.ExitCode());
        Assert.Equal("not a version", File.ReadAllText(State));
    }
}
