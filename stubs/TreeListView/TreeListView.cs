// Replacement for the third-party TreeListView control (outside code that no registry serves).
// A ListView in Details view whose items have child items: an expanded item's children are
// shown under it, indented by their level. With Recursive check boxes, checking an item checks
// its children with it.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Forms
{
    public enum CheckBoxesTypes { None, Simple, Recursive }

    public class TreeListView : ListView
    {
        private CheckBoxesTypes m_CheckBoxes = CheckBoxesTypes.None;

        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            Items = new TreeListViewItemCollection(this, null);
        }

        public new CheckBoxesTypes CheckBoxes
        {
            get { return m_CheckBoxes; }
            set
            {
                m_CheckBoxes = value;
                base.CheckBoxes = value != CheckBoxesTypes.None;
            }
        }

        public new TreeListViewItemCollection Items { get; private set; }

        public new TreeListViewItem[] CheckedItems
        {
            get { return base.CheckedItems.Cast<TreeListViewItem>().ToArray(); }
        }

        public TreeListViewItemCollection.TreeListViewItemCollectionComparer Comparer { get; set; }

        /// <summary>Shows the item where it stands among the visible items.</summary>
        internal void ShowItem(TreeListViewItem item)
        {
            List<TreeListViewItem> visible = new List<TreeListViewItem>();
            foreach (TreeListViewItem root in Items) root.AddVisible(visible);
            int index = visible.IndexOf(item);
            if (index == -1) return;
            item.IndentCount = item.Level;
            base.Items.Insert(index, item);
            foreach (TreeListViewItem child in item.Items) ShowItem(child);
        }

        internal void ClearItems() { base.Items.Clear(); }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);
            if (m_CheckBoxes != CheckBoxesTypes.Recursive) return;
            foreach (TreeListViewItem child in ((TreeListViewItem)e.Item).Items)
            {
                if (child.Checked != e.Item.Checked) child.Checked = e.Item.Checked;
            }
        }
    }

    public class TreeListViewItem : ListViewItem
    {
        private bool m_Expanded;

        public TreeListViewItem(string text, int imageIndex) : base(text, imageIndex)
        {
            Items = new TreeListViewItemCollection(null, this);
        }

        public TreeListViewItemCollection Items { get; private set; }
        public TreeListViewItem Parent { get; internal set; }

        public int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }

        public new TreeListView ListView { get { return Parent == null ? base.ListView as TreeListView : Parent.ListView; } }

        /// <summary>
        /// This only sets the flag, so children added before the call are never shown, while the
        /// real control shows them on expanding; there is no collapse.
        /// </summary>
        public void Expand()
        {
            m_Expanded = true;
        }

        internal void AddVisible(List<TreeListViewItem> visible)
        {
            visible.Add(this);
            if (!m_Expanded) return;
            foreach (TreeListViewItem child in Items) child.AddVisible(visible);
        }
    }

    public class TreeListViewItemCollection : IEnumerable<TreeListViewItem>
    {
        private readonly List<TreeListViewItem> m_Items = new List<TreeListViewItem>();
        private readonly TreeListView m_Owner;
        private readonly TreeListViewItem m_Parent;

        internal TreeListViewItemCollection(TreeListView owner, TreeListViewItem parent)
        {
            m_Owner = owner;
            m_Parent = parent;
        }

        public int Count { get { return m_Items.Count; } }

        public TreeListViewItem this[int index] { get { return m_Items[index]; } }

        public TreeListViewItem Add(TreeListViewItem item)
        {
            item.Parent = m_Parent;
            m_Items.Add(item);
            TreeListView tree = m_Owner ?? m_Parent.ListView;
            if (tree != null) tree.ShowItem(item);
            return item;
        }

        /// <summary>
        /// Only the root collection also empties the list view, so clearing an item's children
        /// leaves any of them that are already shown on screen.
        /// </summary>
        public void Clear()
        {
            m_Items.Clear();
            if (m_Owner != null) m_Owner.ClearItems();
        }

        public IEnumerator<TreeListViewItem> GetEnumerator() { return m_Items.GetEnumerator(); }
        Collections.IEnumerator Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>The sort settings of the tree; the items keep the order they are added in.</summary>
        public class TreeListViewItemCollectionComparer
        {
            public int Column { get; set; }
            public SortOrder SortOrder { get; set; }
        }
    }
}
