/*
 * Starts the desktop program. It sets up error reporting, makes sure a settings file exists, loads
 * the shared configuration, sets up logging and runs each archive upgrade task before the main
 * window opens. The upgrade tasks run on a worker thread while a modal progress window stays on
 * the UI thread, and both progress updates and the final close reach that window through
 * BeginInvoke. A failure in these steps goes to ShowError, and Main then returns without opening
 * MainForm.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.Console.Dialogs;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

namespace SelroNix.GoogleApps.GMailBackup.Console
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            // This must be set before any window is created, or WinForms throws
            // InvalidOperationException. With CatchException, exceptions on the UI thread reach
            // the ThreadException handler instead of ending the process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => ShowError(e.Exception);
            try
            {
                Start();
            }
            catch (Exception ex)
            {
                ShowError(ex);
                return;
            }
            Application.Run(new MainForm());
        }

        /// <summary>
        /// The first start creates the folders, the archive and Settings.xml; later starts load them.
        /// Then logging is applied and the archive upgrade steps run.
        /// </summary>
        public static void Start()
        {
            Configuration created = ConfigurationHelper.CreateInitialConfiguration(null);
            // A settings file is written when the helper hands back a configuration or when no
            // file exists yet, so the AppConfig.Current load that follows has a file to read.
            // Otherwise the existing file is left as it is.
            if (created != null || !System.IO.File.Exists(Configuration.DefaultConfigurationFileName))
                (created ?? new Configuration()).Save();
            Configuration configuration = AppConfig.Current();
            LogConfigurator.Configure((Log4NetConfiguration)configuration.LoggingParams);
            Logger.Info("Program started");
            RunUpgradeTasks();
        }

        /// <summary>
        /// Runs the upgrade steps in order in a progress window.
        /// </summary>
        private static void RunUpgradeTasks()
        {
            using (var form = new BaseForm { Text = "Updating the archive", ClientSize = new Size(384, 70), FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, StartPosition = FormStartPosition.CenterScreen })
            {
                var label = new Label { Location = new Point(12, 12), Size = new Size(360, 20) };
                var bar = new ProgressBar { Location = new Point(12, 36), Size = new Size(360, 20) };
                form.Controls.AddRange(new Control[] { label, bar });
                Exception failure = null;
                // The work starts only once the window is shown, so its handle exists for the
                // BeginInvoke calls. The worker never touches the controls directly.
                form.Shown += (s, e) => Task.Run(() =>
                {
                    try
                    {
                        RunUpgradeTasks(ServiceLocator.Instance.Archive, (title, writer) => form.BeginInvoke(new MethodInvoker(() =>
                        {
                            label.Text = title + ": " + writer.Text;
                            // Setting Maximum to at least Value first keeps the ProgressBar from
                            // throwing ArgumentOutOfRangeException. For example, Maximum 0 with
                            // Value 5 becomes Maximum 5.
                            bar.Maximum = Math.Max(writer.Maximum, writer.Value);
                            bar.Value = writer.Value;
                        })));
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    form.BeginInvoke(new MethodInvoker(form.Close));
                });
                form.ShowDialog();
                // A worker failure is rethrown here, on the calling thread after the dialog has
                // closed, so the catch in Main reports it.
                if (failure != null)
                    throw failure;
            }
        }

        public static void RunUpgradeTasks(IMailArchive archive, Action<string, TaskBase.TaskWriter> progress)
        {
            foreach (TaskBase task in TaskBase.CreateAll(archive))
            {
                var writer = new TaskBase.TaskWriter();
                writer.Changed += (s, e) => progress(task.Title, writer);
                task.Execute(writer);
            }
        }

        public static void ShowError(Exception ex)
        {
            Logger.Error("Unexpected error", ex);
            ErrorDialog.ShowError(Form.ActiveForm, Properties.Resources.ProductName, ex.Message);
        }
    }
}
