/*
 * A dialog for editing one suffix name. It refuses to close with OK while the typed text matches
 * any name in the list it was given. The caller passes the starting text and the names to check
 * against, then reads SuffixName after ShowDialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelviVio;
using WelviVio.Controls;
using WelviVio.LIB;

namespace WallNaming
{
    public class SetSuffixNameForm : Form
    {
        private List<string> m_ExistsString;
        private IContainer components = null;
        private Label label1;
        private TextBox txtSuffixName;
        private Button btnCancel;
        private Button btnOK;

        public SetSuffixNameForm(string oldName, List<string> nameList)
        {
            m_ExistsString = new List<string>();
            InitializeComponent();
            Icon = Resource.WelviVioIcon;
            // The caller's list replaces the empty one created above. It is held by reference, not
            // copied.
            m_ExistsString = nameList;
            txtSuffixName.Text = oldName;
        }

        public string SuffixName { get { return txtSuffixName.Text; } }

        private void SetSuffixNameFormFormClosing(Object sender, FormClosingEventArgs e)
        {
            // Only an OK close is checked; Cancel closes without looking at the list.
            if (((Form)sender).DialogResult == DialogResult.OK)
            {
                foreach (string item in m_ExistsString)
                {
                    // CompareTo is a culture-sensitive comparison, so any name it rates equal to
                    // the typed text counts as a duplicate.
                    if (item.CompareTo(SuffixName) == 0)
                    {
                        HYMessageBox.Show("后缀名称已存在！请重新组合！");
                        // Cancelling the close keeps the dialog open so the user can change the
                        // text and try again.
                        e.Cancel = true;
                        return;
                    }
                }
            }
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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetSuffixNameForm));
            this.label1 = new System.Windows.Forms.Label();
            this.txtSuffixName = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "名字：";
            // 
            // txtSuffixName
            // 
            this.txtSuffixName.Location = new System.Drawing.Point(72, 18);
            this.txtSuffixName.Name = "txtSuffixName";
            this.txtSuffixName.Size = new System.Drawing.Size(100, 21);
            this.txtSuffixName.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(112, 60);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(12, 60);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确认";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // SetSuffixNameForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(199, 98);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtSuffixName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetSuffixNameForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设置后缀名称";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SetSuffixNameFormFormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
