/*
 * Each member returns a fixed literal, so nothing is looked up, cached or translated, and editing
 * a literal here is the whole change to that text. Members ending in Name return control or window
 * identifiers. Members ending in Text return captions. The Format members and SortError carry
 * composite-format placeholders. SortError is a property and the rest are methods, so callers read
 * SortError without parentheses.
 */
using System;

/// <summary>
/// The named texts the list sorter and the dialogs read. The hidden table in App.Strings has only
/// numbered accessors, so these hold their own plain values.
/// </summary>
internal static class ResourceStrings
{
	/// <summary>
	/// The text expects one argument at {0}. If string.Format is given this text with no argument,
	/// it throws a FormatException.
	/// </summary>
	public static string SortError { get { return "Sorting the message list failed: {0}"; } }

	public static string ErrorDialogName() { return "Error"; }
	public static string ErrorDialogButtonName() { return "okButton"; }
	public static string ErrorDialogButtonText() { return "OK"; }
	public static string ErrorDialogPictureName() { return "warningPictureBox"; }
	public static string ErrorDialogMessageText() { return "An error occurred."; }
	public static string MessageTextBoxName() { return "messageTextBox"; }

	public static string FileExistsActionDialogName() { return "File exists"; }
	/// <summary>
	/// The sentence puts {0} where a folder goes and {1} where a file name goes, so callers must
	/// pass the folder first and the name second.
	/// </summary>
	public static string FileExistsMessageFormat() { return "The folder {0} already holds a file named {1}."; }
	public static string FileExistsMessageText() { return string.Empty; }
	public static string SkipButtonName() { return "skipButton"; }
	public static string SkipButtonText() { return "Skip"; }
	public static string OverwriteIfNewerButtonName() { return "overwriteIfNewerButton"; }
	public static string OverwriteIfNewerButtonText() { return "If newer"; }
	public static string OverwriteButtonName() { return "overwriteButton"; }
	public static string OverwriteButtonText() { return "Overwrite"; }
	public static string RenameButtonName() { return "renameButton"; }
	public static string RenameButtonText() { return "Rename"; }
	public static string ApplyToAllCheckBoxName() { return "applyToAllCheckBox"; }
	public static string ApplyToAllCheckBoxText() { return "Apply to all files"; }

	public static string LogViewerName() { return "Log viewer"; }
	public static string LogListViewName() { return "logListView"; }
	public static string LogViewerIconColumnText() { return string.Empty; }
	public static string DateColumnText() { return "Date"; }
	public static string LevelColumnText() { return "Level"; }
	public static string MessageColumnText() { return "Message"; }
	/// <summary>
	/// Splits a log line "date time,ms level message" into its fields.
	/// </summary>
	public static string LogFieldSeparator() { return " "; }
	/// <summary>
	/// Environment.NewLine is CR LF on Windows and LF elsewhere, so text joined with it follows the
	/// platform's line ending.
	/// </summary>
	public static string LogLineJoiner() { return Environment.NewLine; }
}
