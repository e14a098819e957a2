/*
 * Builds and shows a modal WinForms dialog that lists the names of all Material elements in a
 * Revit document. The list is filled from a FilteredElementCollector, the old name is selected,
 * and the OK button, Enter or a double-click closes the dialog as OK. The selection is read only
 * after ShowDialog returns, and the method reports success only when an item is still selected.
 */
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Form = System.Windows.Forms.Form;
using Point = System.Drawing.Point;

namespace HYArchMethodLibrary.Utils.SelectMaterial
{
    /// <summary>
    /// 材质选择
    /// </summary>
    public class MaterialSelectManager
    {
        /// <summary>
        /// 列出文档中的材质，先选中原材质；确定时返回true并给出所选材质名称，取消时返回false
        /// </summary>
        public static bool MaterialSelect(Document doc, string oldName, ref string newName)
        {
            using (Form selectForm = new Form())
            {
                ListBox materialList = new ListBox();
                materialList.Location = new Point(12, 12);
                materialList.Size = new Size(236, 264);
                // Names appear in collector order because the ListBox is not sorted, and a name
                // used by two materials gets two rows.
                foreach (Element material in new FilteredElementCollector(doc).OfClass(typeof(Material)).ToElements())
                {
                    materialList.Items.Add(material.Name);
                }
                // If oldName is null or not in the list, nothing is selected, so pressing OK at
                // once returns false and leaves newName unchanged.
                materialList.SelectedItem = oldName;
                // Setting DialogResult on a modal form closes it, so a double-click accepts the
                // current selection just as the OK button does.
                materialList.DoubleClick += (sender, e) => selectForm.DialogResult = DialogResult.OK;
                Button okButton = new Button();
                okButton.DialogResult = DialogResult.OK;
                okButton.Location = new Point(92, 285);
                okButton.Text = "确定";
                Button cancelButton = new Button();
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.Location = new Point(173, 285);
                cancelButton.Text = "取消";
                selectForm.AcceptButton = okButton;
                selectForm.CancelButton = cancelButton;
                selectForm.ClientSize = new Size(260, 320);
                selectForm.Controls.Add(materialList);
                selectForm.Controls.Add(okButton);
                selectForm.Controls.Add(cancelButton);
                selectForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                selectForm.MaximizeBox = false;
                selectForm.MinimizeBox = false;
                selectForm.ShowInTaskbar = false;
                selectForm.StartPosition = FormStartPosition.CenterScreen;
                selectForm.Text = "材质选择";
                // Cancel, Esc or closing the window all give a result other than OK. OK with no
                // selection also returns false, and in both cases newName keeps the value the
                // caller passed in.
                if (selectForm.ShowDialog() != DialogResult.OK || materialList.SelectedItem == null)
                {
                    return false;
                }
                newName = materialList.SelectedItem.ToString();
                return true;
            }
        }
    }
}
