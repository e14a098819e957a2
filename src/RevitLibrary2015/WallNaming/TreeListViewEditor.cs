/*
 * Static helpers that build rows in a TreeListView: root rows shaded light gray, child rows under
 * an existing item, and extra column cells added to an item's SubItems. Expand is called on each
 * new item before it is attached to its parent.
 */
using System.Drawing;
using System.Windows.Forms;
using WelviVio.LIB;

namespace WallNaming
{
    public class TreeListViewEditor
    {
        public static TreeListViewItem AddRootItem(string name, int imageIndex, TreeListView parent)
        {
            TreeListViewItem item = new TreeListViewItem(name, imageIndex);
            item.BackColor = Color.LightGray;
            item.Expand();
            parent.Items.Add(item);
            return item;
        }

        public static TreeListViewItem AddItem(string name, int imageIndex, TreeListViewItem parent)
        {
            TreeListViewItem item = new TreeListViewItem(name, imageIndex);
            item.Expand();
            parent.Items.Add(item);

            return item;
        }

        public static ListViewItem.ListViewSubItem AddColumnItem(string value, TreeListViewItem parent)
        {
            // Returns the new sub-item so the caller can style or update that cell.
            return parent.SubItems.Add(value);
        }
    }
}
