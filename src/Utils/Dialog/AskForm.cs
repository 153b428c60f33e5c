/*
 * Provides the shared layout for small fixed-size dialogs: a subclass builds its own positioned
 * controls and passes them to Ask, which adds them above OK and Cancel and sets the title.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Utils.Dialog
{
    // a small modal dialog: the asking controls above OK and Cancel
    public class AskForm : Form
    {
        protected void Ask(string text, params Control[] controls)
        {
            Text = text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            // The 300 by 80 area fits one row of controls at the top above the buttons at 45.
            ClientSize = new Size(300, 80);
            // Each button's DialogResult closes a dialog opened with ShowDialog and reports which
            // was pressed; AcceptButton and CancelButton map Enter and Esc to them.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(130, 45, 75, 25) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(215, 45, 75, 25) };
            Controls.AddRange(controls);
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
