/*
 * A dialog that manages a list of suffix marks shown in a ListBox. The list is loaded from a text
 * file in the user's temp folder when the form loads. It is written back only when the form closes
 * with OK. Add and Modify open SetSuffixNameForm, passing the current items as names that may not
 * be reused. The file holds a count line followed by one name per line, and the static
 * ReadSuffixMarkList lets other code read it without opening this form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelviVio;
using WelviVio.Controls;
using WelviVio.LIB;

namespace WallNaming
{
    public class SuffixMarkSettingForm : Form
    {
        private IContainer components = null;
        private ListBox lbSuffixMarkList;
        private Button btnAddSuffixMark;
        private Button btnDeleteSuffixMark;
        private Button btnCancel;
        private Button btnOK;
        private Button btnModifySuffixMark;

        public SuffixMarkSettingForm()
        {
            InitializeComponent();
        }

        private void btnAddSuffixMark_Click(Object sender, EventArgs e)
        {
            List<string> nameList = GetNameList();
            // A new mark starts empty and must differ from every item already in the list.
            SetSuffixNameForm form = new SetSuffixNameForm("", nameList);
            if (form.ShowDialog() == DialogResult.OK)
            {
                lbSuffixMarkList.Items.Add(form.SuffixName);
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is released here.
            form.Dispose();
        }

        private void btnModifySuffixMark_Click(Object sender, EventArgs e)
        {
            int index = lbSuffixMarkList.SelectedIndex;
            // Nothing happens when no item is selected.
            if (index == -1) return;

            string oldName = lbSuffixMarkList.Items[index].ToString();
            List<string> nameList = GetNameList();
            // The edited item's own name is removed from the clash list, so confirming it
            // unchanged is allowed. Remove drops only the first matching entry.
            nameList.Remove(oldName);
            SetSuffixNameForm form = new SetSuffixNameForm(oldName, nameList);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The item is replaced in place, so it keeps its position in the list.
                lbSuffixMarkList.Items[index] = form.SuffixName;
            }
            form.Dispose();
        }

        private void btnDeleteSuffixMark_Click(Object sender, EventArgs e)
        {
            if (lbSuffixMarkList.SelectedIndex == -1) return;
            // Deleting needs no duplicate check and asks for no confirmation.
            lbSuffixMarkList.Items.RemoveAt(lbSuffixMarkList.SelectedIndex);
        }

        private void SuffixMarkSettingFormLoad(Object sender, EventArgs e)
        {
            Icon = Resource.WelviVioIcon;
            List<string> sufixMarkList = ReadSuffixMarkList();
            foreach (string item in sufixMarkList)
            {
                lbSuffixMarkList.Items.Add(item);
            }
        }

        private void SuffixMarkSettingFormFormClosed(Object sender, FormClosedEventArgs e)
        {
            // Any result other than OK leaves the file untouched, so additions, edits and
            // deletions made in this session are discarded.
            if (DialogResult != DialogResult.OK) return;
            List<string> sufixMarkList = GetNameList();
            SaveSuffixMarkList(sufixMarkList);
        }

        /// <summary>
        /// Builds the list from each item's ToString text, in ListBox order. It feeds both the
        /// clash checks and the save.
        /// </summary>
        private List<string> GetNameList()
        {
            List<string> nameList = new List<string>();
            foreach (Object item in lbSuffixMarkList.Items)
            {
                nameList.Add(item.ToString());
            }
            return nameList;
        }

        public static List<string> ReadSuffixMarkList()
        {
            List<string> nameList = new List<string>();
            // GetTempPath ends with a directory separator, so plain concatenation yields a valid
            // file path.
            string fileName = System.IO.Path.GetTempPath() + "SuffixMarkList.txt";
            // A missing file gives an empty list.
            if (!System.IO.File.Exists(fileName)) return nameList;

            FileStream fsm = new FileStream(fileName, FileMode.Open);
            StreamReader sr = new StreamReader(fsm);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            // The first line is the count. On an empty file ReadLine returns null and
            // Convert.ToInt32 gives 0, so the list stays empty. For a file holding "2", "A", "B",
            // the loop reads two lines and returns A and B.
            int count = Convert.ToInt32(sr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                nameList.Add(sr.ReadLine());
            }
            sr.Close();
            fsm.Close();
            return nameList;
        }

        private void SaveSuffixMarkList(List<string> sufixMarkList)
        {
            // FileMode.Create overwrites any existing file, so the saved list fully replaces the
            // old one.
            FileStream fsm = new FileStream(System.IO.Path.GetTempPath() + "SuffixMarkList.txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(fsm);
            // The count goes first because ReadSuffixMarkList reads that line to know how many
            // names follow.
            sw.WriteLine(sufixMarkList.Count);
            foreach (string item in sufixMarkList)
            {
                sw.WriteLine(item);
            }
            sw.Flush();
            sw.Close();
            fsm.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuffixMarkSettingForm));
            this.lbSuffixMarkList = new System.Windows.Forms.ListBox();
            this.btnAddSuffixMark = new System.Windows.Forms.Button();
            this.btnDeleteSuffixMark = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnModifySuffixMark = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbSuffixMarkList
            // 
            this.lbSuffixMarkList.FormattingEnabled = true;
            this.lbSuffixMarkList.ImeMode = System.Windows.Forms.ImeMode.OnHalf;
            this.lbSuffixMarkList.ItemHeight = 12;
            this.lbSuffixMarkList.Location = new System.Drawing.Point(7, 10);
            this.lbSuffixMarkList.Name = "lbSuffixMarkList";
            this.lbSuffixMarkList.Size = new System.Drawing.Size(123, 244);
            this.lbSuffixMarkList.TabIndex = 0;
            // 
            // btnAddSuffixMark
            // 
            this.btnAddSuffixMark.Location = new System.Drawing.Point(137, 9);
            this.btnAddSuffixMark.Name = "btnAddSuffixMark";
            this.btnAddSuffixMark.Size = new System.Drawing.Size(75, 23);
            this.btnAddSuffixMark.TabIndex = 1;
            this.btnAddSuffixMark.Text = "添加";
            this.btnAddSuffixMark.UseVisualStyleBackColor = true;
            this.btnAddSuffixMark.Click += new System.EventHandler(this.btnAddSuffixMark_Click);
            // 
            // btnDeleteSuffixMark
            // 
            this.btnDeleteSuffixMark.Location = new System.Drawing.Point(137, 75);
            this.btnDeleteSuffixMark.Name = "btnDeleteSuffixMark";
            this.btnDeleteSuffixMark.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteSuffixMark.TabIndex = 2;
            this.btnDeleteSuffixMark.Text = "删除";
            this.btnDeleteSuffixMark.UseVisualStyleBackColor = true;
            this.btnDeleteSuffixMark.Click += new System.EventHandler(this.btnDeleteSuffixMark_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(137, 231);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(137, 198);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnModifySuffixMark
            // 
            this.btnModifySuffixMark.Location = new System.Drawing.Point(137, 43);
            this.btnModifySuffixMark.Name = "btnModifySuffixMark";
            this.btnModifySuffixMark.Size = new System.Drawing.Size(75, 23);
            this.btnModifySuffixMark.TabIndex = 7;
            this.btnModifySuffixMark.Text = "修改";
            this.btnModifySuffixMark.UseVisualStyleBackColor = true;
            this.btnModifySuffixMark.Click += new System.EventHandler(this.btnModifySuffixMark_Click);
            // 
            // SuffixMarkSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(218, 262);
            this.Controls.Add(this.btnModifySuffixMark);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnDeleteSuffixMark);
            this.Controls.Add(this.btnAddSuffixMark);
            this.Controls.Add(this.lbSuffixMarkList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuffixMarkSettingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "后缀名称设置";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SuffixMarkSettingFormFormClosed);
            this.Load += new System.EventHandler(this.SuffixMarkSettingFormLoad);
            this.ResumeLayout(false);
        }
    }
}
