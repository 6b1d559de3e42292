using System.Drawing;
using System.Windows.Forms;

namespace CALVILIO.POS.Setup.Common.UI
{
    /// <summary>
    /// A small form that shows a message while work goes on.
    /// </summary>
    public class WaitForm : Form
    {
        public WaitForm(string message)
        {
            this.Text = message;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(360, 80);
            this.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
