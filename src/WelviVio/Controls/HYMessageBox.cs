/*
 * A fixed-size modal message dialog with the product icon, a label showing the given text and a
 * single OK button. Callers use the static Show, which builds the dialog, shows it and disposes
 * it.
 */
using System.Drawing;
using System.Windows.Forms;
using WelviVio.LIB;

namespace WelviVio.Controls
{
    /// <summary>
    /// 产品的提示框：显示一段文字和确定按钮
    /// </summary>
    public class HYMessageBox : Form
    {
        private HYMessageBox(string text)
        {
            Label messageLabel = new Label();
            messageLabel.Location = new Point(12, 12);
            messageLabel.Size = new Size(296, 52);
            messageLabel.Text = text;
            Button okButton = new Button();
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(233, 72);
            okButton.Size = new Size(75, 23);
            okButton.Text = "确定";
            AcceptButton = okButton;
            // The same button serves as both Accept and Cancel, so Enter, Esc and a click all
            // return OK. Only closing the window from its title bar gives Cancel.
            CancelButton = okButton;
            ClientSize = new Size(320, 107);
            Controls.Add(messageLabel);
            Controls.Add(okButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = Resource.WelviVioIcon;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "提示";
        }

        public static DialogResult Show(string text)
        {
            using (HYMessageBox messageBox = new HYMessageBox(text))
            {
                return messageBox.ShowDialog();
            }
        }
    }
}
