// Stand-in for the Burn engine: loads the bootstrapper application and does detect, plan and apply against a state file of its own.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BurnHost
{
    /// <summary>
    /// Command line: [-state FILE] [-version X.Y.Z.W] [/repair] [Name=Value ...].
    /// The state file holds the versions of the installed bundles, one a line; a version that matches
    /// is this bundle, any other an older or newer related bundle. Name=Value sets a string variable.
    /// Requests of the application run one after another on the thread that called Run.
    /// </summary>
    public class StandInEngine : IBootstrapperEngine
    {
        private const int E_NOTFOUND = unchecked((int)0x80070490);
        private const int E_MOREDATA = unchecked((int)0x800700EA);
        private const int E_FAIL = unchecked((int)0x80004005);

        private readonly BlockingCollection<Action> m_requests = new BlockingCollection<Action>();
        private readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();
        private readonly string m_stateFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BurnHost", "state");
        private readonly Version m_version = new Version(1, 0, 0, 0);
        private readonly LaunchAction m_commandAction = LaunchAction.Install;
        private IBootstrapperApplication m_application;
        private LaunchAction m_plannedAction;
        private int m_exitCode;

        public StandInEngine(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-state") m_stateFile = args[++i];
                else if (args[i] == "-version") m_version = new Version(args[++i]);
                else if (args[i] == "/repair") m_commandAction = LaunchAction.Repair;
                else if (args[i].Contains("=")) m_strings[args[i].Split('=')[0]] = args[i].Substring(args[i].IndexOf('=') + 1);
                else throw new ArgumentException("unknown argument " + args[i]);
            }
        }

        /// <summary>Loads and starts the application, serves its requests until it quits.</summary>
        public int Run()
        {
            // The command is built as the native engine fills it in.
            object command = new Command();
            typeof(Command).GetField("action", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, m_commandAction);
            Command unboxed = (Command)command;
            m_application = new BootstrapperApplicationFactory().Create(this, ref unboxed);
            m_application.OnStartup();
            foreach (Action request in m_requests.GetConsumingEnumerable())
                request();
            m_application.OnShutdown();
            return m_exitCode;
        }

        public void Detect(IntPtr hwndParent)
        {
            m_requests.Add(delegate
            {
                Version[] installed = new Version[0];
                int status = 0;
                try
                {
                    // Detection here reads only the state file, where Burn detects the machine's
                    // packages and related bundles; a missing file counts as nothing installed.
                    if (File.Exists(m_stateFile))
                        installed = Array.ConvertAll(File.ReadAllText(m_stateFile).Trim().Split('\n'), line => new Version(line));
                }
                catch (Exception e)
                {
                    status = e.HResult < 0 ? e.HResult : E_FAIL;
                    Log(LogLevel.Error, "Detect: " + e.Message);
                }
                m_application.OnDetectBegin(Array.IndexOf(installed, m_version) >= 0, 1);
                foreach (Version related in installed)
                    if (related != m_version)
                        m_application.OnDetectRelatedBundle("bundle " + related, RelationType.Upgrade, "", false, Engine.VersionToLong(related),
                            related < m_version ? RelatedOperation.MajorUpgrade : RelatedOperation.Downgrade);
                m_application.OnDetectComplete(status);
            });
        }

        public void Plan(LaunchAction action)
        {
            m_requests.Add(delegate
            {
                m_plannedAction = action;
                m_application.OnPlanBegin(1);
                // Planning raises no per-package callbacks and always completes with status 0, so
                // unlike Burn it never fails.
                m_application.OnPlanComplete(0);
            });
        }

        /// <summary>Reports progress, then records the planned action's outcome in the state file.</summary>
        public void Apply(IntPtr hwndParent)
        {
            m_requests.Add(delegate
            {
                int status = 0;
                m_application.OnApplyBegin();
                // Progress is simulated rather than reported per package as Burn does: 21 reports
                // from 0 to 100 in steps of 5, 100 ms apart, about two seconds.
                for (int percent = 0; percent <= 100; percent += 5)
                {
                    m_application.OnProgress(percent, percent);
                    Thread.Sleep(100);
                }
                try
                {
                    if (m_plannedAction == LaunchAction.Uninstall)
                        File.Delete(m_stateFile);
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_stateFile)));
                        // Every action except Uninstall, repair included, just rewrites the file
                        // with this bundle's version, where Burn installs or repairs packages.
                        File.WriteAllText(m_stateFile, m_version.ToString());
                    }
                }
                catch (Exception e)
                {
                    status = e.HResult < 0 ? e.HResult : E_FAIL;
                    m_application.OnError(ErrorType.Apply, null, status, e.Message, 0, 0, new string[0], 0);
                }
                m_application.OnApplyComplete(status, ApplyRestart.None);
            });
        }

        public void Quit(int dwExitCode)
        {
            m_requests.Add(delegate
            {
                m_exitCode = dwExitCode;
                m_requests.CompleteAdding();
            });
        }

        public void Log(LogLevel level, string wzMessage)
        {
            Console.Error.WriteLine("[" + level + "] " + wzMessage);
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            // Only WixBundleVersion exists here, and any other version variable gives E_NOTFOUND,
            // while Burn also defines other built-in version variables.
            pqwValue = wzVariable == "WixBundleVersion" ? Engine.VersionToLong(m_version) : 0;
            return wzVariable == "WixBundleVersion" ? 0 : E_NOTFOUND;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            string value;
            // String variables come only from the Name=Value arguments; Burn's built-in string
            // variables are absent.
            if (!m_strings.TryGetValue(wzVariable, out value))
                return E_NOTFOUND;
            if (pcchValue <= value.Length)
            {
                pcchValue = value.Length + 1;
                return E_MOREDATA;
            }
            Marshal.Copy((value + "\0").ToCharArray(), 0, wzValue, value.Length + 1);
            pcchValue = value.Length;
            return 0;
        }

        // Not used by the application.
        public void CloseSplashScreen() => throw new NotSupportedException();
        /// <summary>
        /// This member and the ones below throw NotSupportedException, where Burn carries each of
        /// them out.
        /// </summary>
        public int Elevate(IntPtr hwndParent) => throw new NotSupportedException();
        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) => throw new NotSupportedException();
        public void EvaluateCondition(string wzCondition, out bool pf) => throw new NotSupportedException();
        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) => throw new NotSupportedException();
        public void GetPackageCount(out int pcPackages) => throw new NotSupportedException();
        public int GetVariableNumeric(string wzVariable, out long pllValue) => throw new NotSupportedException();
        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) => throw new NotSupportedException();
        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) => throw new NotSupportedException();
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) => throw new NotSupportedException();
        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) => throw new NotSupportedException();
        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) => throw new NotSupportedException();
        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) => throw new NotSupportedException();
        public void SetVariableNumeric(string wzVariable, long llValue) => throw new NotSupportedException();
        public void SetVariableString(string wzVariable, IntPtr wzValue) => throw new NotSupportedException();
        public void SetVariableVersion(string wzVariable, long qwValue) => throw new NotSupportedException();
    }
}
