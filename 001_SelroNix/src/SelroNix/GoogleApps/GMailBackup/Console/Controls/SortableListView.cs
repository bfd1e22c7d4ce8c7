using System.Windows.Forms;

namespace SelroNix.GoogleApps.GMailBackup.Console.Controls
{
    /// <summary>
    /// A list view whose column headers show the sort column and direction.
    /// </summary>
    public class SortableListView : ListView
    {
        public void Init()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// True when the rows (plus the header row) are taller than the visible area.
        /// </summary>
        public static bool IsVerticalScrollBarVisible(ListView listView)
        {
            int rows = listView.VirtualMode ? listView.VirtualListSize : listView.Items.Count;
            return rows > 0 && (rows + 1) * (listView.Font.Height + 4) > listView.ClientSize.Height;
        }

        /// <summary>
        /// Marks the header with an arrow up (ascending) or down (descending); None removes it.
        /// The header's own text is kept in its Tag.
        /// </summary>
        public static void SetSortIcon(ListView listView, int columnIndex, SortOrder order)
        {
            ColumnHeader column = listView.Columns[columnIndex];
            if (column.Tag == null)
                column.Tag = column.Text;
            string text = (string)column.Tag + (order == SortOrder.Ascending ? " \u25B2" : order == SortOrder.Descending ? " \u25BC" : string.Empty);
            if (column.Text != text)
                column.Text = text;
        }
    }
}
