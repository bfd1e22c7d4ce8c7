/*
 * Handles the license file and support reports. HasValidLicense loads the license, rejects one
 * whose email differs from the current account and otherwise defers to VerifyLicense.
 * RegisterLicense requests a license for the current email and saves it. SubmitSupportReport can
 * zip the log file, the license file and a masked configuration copy into a Base64 attachment,
 * which it sends with the message through FeedbackReporter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

public class LicenseManager
{
    public static bool HasValidLicense
    {
        get
        {
            try
            {
                FreewareLicense license;
                bool loaded = FreewareLicense.TryLoadLicense(Configuration.DefaultLicenseFileName, out license);
                if (!loaded)
                    return false;

                // Only a non-empty current email is compared, ignoring case; with no current email
                // set, the loaded license goes straight to VerifyLicense.
                if (license != null
                    && !string.IsNullOrEmpty(AppConfig.Current().GetCurrentEmail())
                    && !license.Email.Equals(AppConfig.Current().GetCurrentEmail(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // Reading this property can rewrite the license file: a license for another
                    // account loses its email on disk and is reported invalid.
                    license.ClearEmail();
                    license.Save(Configuration.DefaultLicenseFileName);
                    return false;
                }

                if (license.VerifyLicense())
                    return true;
            }
            catch (Exception ex)
            {
                AppLog.LogErrorException(Resources.LogStrings.Cr(), ex);
                return false;
            }
            return false;
        }
    }

    public static string GetLicenseStatus()
    {
        // Each property reads the license file again. A valid license without an email still shows
        // as not registered.
        if (!HasValidLicense || string.IsNullOrEmpty(GetLicensedEmail))
            return Labels.NotRegistered;
        return string.Format(Labels.RegisteredToFormat, GetLicensedEmail);
    }

    public static string GetLicensedEmail
    {
        get
        {
            try
            {
                FreewareLicense license;
                bool loaded = FreewareLicense.TryLoadLicense(Configuration.DefaultLicenseFileName, out license);
                if (!loaded)
                    return string.Empty;
                return license.Email;
            }
            catch (Exception ex)
            {
                // Failures yield an empty string, which GetLicenseStatus treats as not registered.
                AppLog.LogErrorException(Resources.LogStrings.CS(), ex);
                return string.Empty;
            }
        }
    }

    public static void RegisterLicense()
    {
        int resultCode;
        string resultMessage;
        FreewareLicense license = FreewareLicense.RequestLicense(AppConfig.Current().GetCurrentEmail(), Configuration.LicenseProductName,
            new Version(Configuration.ApplicationVersion), out resultCode, out resultMessage);
        license.Save(Configuration.DefaultLicenseFileName);
    }

    public static void SubmitSupportReport(string message, bool includeLogs)
    {
        FreewareLicense license;
        FreewareLicense.TryLoadLicense(Configuration.DefaultLicenseFileName, out license);
        string attachment = null;
        string reportDirectory = Path.Combine(Configuration.LogFilesDirectory, Resources.LogStrings.SupportReportFolderName());

        if (includeLogs)
        {
            // Starting from an empty folder matters because File.Copy below throws if a target
            // file already exists.
            if (Directory.Exists(reportDirectory))
                Directory.Delete(reportDirectory, true);
            Directory.CreateDirectory(reportDirectory);

            string zipPath = Path.Combine(reportDirectory, Resources.LogStrings.SupportReportZipName());
            // Keys are bare file names, so two sources sharing a name make Dictionary.Add throw
            // ArgumentException.
            Dictionary<string, string> files = new Dictionary<string, string>();

            // The casts require Log4Net logging with a file appender; any other configuration
            // throws InvalidCastException here.
            string logFile = ((FileAppender)((Log4NetConfiguration)AppConfig.Current().LoggingParams).LogAppenderConfig).FileName;
            if (File.Exists(logFile))
                files.Add(Path.GetFileName(logFile), logFile);

            string licenseFile = Configuration.DefaultLicenseFileName;
            if (File.Exists(licenseFile))
                files.Add(Path.GetFileName(licenseFile), licenseFile);

            // The configuration file is read unconditionally, so it must exist. Its sensitive
            // elements are masked and the result is written to a temp file with the same name,
            // which is the copy that gets zipped.
            string configText = File.ReadAllText(Configuration.DefaultConfigurationFileName);
            configText = TextEncoding.MaskSensitiveData(configText);
            string configName = Path.GetFileName(Configuration.DefaultConfigurationFileName);
            string maskedConfigPath = Path.Combine(Path.GetTempPath(), configName);
            File.WriteAllText(maskedConfigPath, configText);
            files.Add(configName, maskedConfigPath);

            if (files.Count > 0)
            {
                ZipFile zip = ZipFile.Create(zipPath);
                zip.BeginUpdate();
                zip.NameTransform = new FlatNameTransform();
                foreach (KeyValuePair<string, string> file in files)
                {
                    string target = Path.Combine(reportDirectory, file.Key);
                    File.Copy(file.Value, target);
                    zip.Add(target, file.Key);
                }
                // CommitUpdate writes the entries; Close releases the file so ReadFileBytes can
                // open it.
                zip.CommitUpdate();
                zip.Close();
            }
            File.Delete(maskedConfigPath);

            // The zip is read whole into memory and sent Base64-encoded, about a third larger.
            // Without includeLogs the attachment stays null.
            byte[] content = ReadFileBytes(zipPath);
            attachment = Convert.ToBase64String(content);
        }

        int resultCode;
        string resultMessage;
        FeedbackReporter.SubmitFeedback(license.Email, Configuration.LicenseProductName, new Version(Configuration.ApplicationVersion),
            message, attachment, out resultCode, out resultMessage);
        if (Directory.Exists(reportDirectory))
            Directory.Delete(reportDirectory, true);
    }

    /// <summary>
    /// Reads the whole file in a loop because Stream.Read may return fewer bytes than asked for.
    /// Files over int.MaxValue bytes are refused, and a file that ends early raises
    /// EndOfStreamException.
    /// </summary>
    public static byte[] ReadFileBytes(string path)
    {
        byte[] buffer;
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            int offset = 0;
            long length = stream.Length;
            if (length > int.MaxValue)
                throw new IOException(Resources.LogStrings.FileTooLarge());

            int remaining = (int)length;
            buffer = new byte[remaining];
            while (remaining > 0)
            {
                int read = stream.Read(buffer, offset, remaining);
                if (read == 0)
                    throw new EndOfStreamException(Resources.LogStrings.UnexpectedEndOfFile());
                offset += read;
                remaining -= read;
            }
        }
        return buffer;
    }

    /// <summary>
    /// Keeps only the last path segment of any name, so a path ending in app.log becomes app.log
    /// and entries sit at the zip root.
    /// </summary>
    private class FlatNameTransform : INameTransform
    {
        public string TransformDirectory(string name)
        {
            return StripPath(name);
        }

        public string TransformFile(string name)
        {
            return StripPath(name);
        }

        private string StripPath(string name)
        {
            return Path.GetFileName(name);
        }
    }
}
