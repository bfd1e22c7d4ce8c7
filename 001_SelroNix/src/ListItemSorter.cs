using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

public class ListItemSorter : IComparer<ListRow>
{
	/// <summary>
	/// Column 3 is Sent, so a new sorter orders by date sent, latest first.
	/// </summary>
	private int sortColumn = 3;
	private System.Windows.Forms.SortOrder sortOrder = System.Windows.Forms.SortOrder.Descending;

	public int SortColumn { get { return sortColumn; } set { sortColumn = value; } }
	public System.Windows.Forms.SortOrder SortDirection { get { return sortOrder; } set { sortOrder = value; } }

	/// <summary>
	/// Compares two list rows, and returns an integer telling whether 
	/// one row is greater than, less than or equal to the second row.
	/// </summary>
	/// <param name="v1"></param>
	/// <param name="v2"></param>
	/// <returns>A negative value, 0 or a positive value signifying less than, equal to, or greater than</returns>
	public int Compare(ListRow v1, ListRow v2)
	{
		try {
			int returnVal;

			switch (SortColumn) {
				case 0:
					returnVal = CompareText(v1.From, v2.From);
					break;
				case 1:
					returnVal = CompareText(v1.Subject, v2.Subject);
					break;
				case 2:
					returnVal = CompareText(v1.To, v2.To);
					break;
				case 3:
					returnVal = DateTimeOffset.Compare(v1.Sent, v2.Sent);
					break;
				case 4:
					// Comparing as long keeps the size order without subtracting values, which
					// could overflow.
					returnVal = LongCompare(v1.MsgLength, v2.MsgLength);
					break;
				default:
					returnVal = CompareText(v1.ToString(), v2.ToString());
					break;
			}
			if (sortOrder == System.Windows.Forms.SortOrder.Ascending) {
				return returnVal;
			} else if (sortOrder == System.Windows.Forms.SortOrder.Descending) {
				// Negating a result of int.MinValue would overflow back to itself; the comparisons
				// used here return small values, commonly -1, 0 or 1.
				return (-returnVal);
			}
		}  catch (Exception ex) {
			// A failed comparison is logged and treated as equal rather than stopping the sort.
			Logger.LogError(ResourceStrings.SortError, new object[] { ex });
		}
		// Also reached when SortDirection is None or any value other than Ascending or Descending,
		// so every pair then counts as equal and the list keeps no particular order.
		return 0;
	}

	private static int CompareText(string s1, string s2)
	{
		return string.Compare(s1, s2, StringComparison.InvariantCultureIgnoreCase);
	}

	/// <summary>		
	/// Returns 1 if the first value is greater, 0 if they are the same, and -1 if the second value is greater.
	/// </summary>
	/// <param name="s1"></param>
	/// <param name="s2"></param>
	private static int LongCompare(long s1, long s2)
	{
		if (s1 < s2) {
			return -1;
		} else if (s1 == s2) {
			return 0;
		} else {
			return 1;
		}
	}
}
