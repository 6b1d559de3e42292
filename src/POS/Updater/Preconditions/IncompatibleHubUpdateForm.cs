/*
 * A modal dialog that lists workplaces, one row each with name and version, and asks whether to go
 * on. The caller gets OK from Continuar, and Cancel from Cancelar or Escape.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CALVILIO.POS.Updater.Preconditions
{
    /// <summary>
    /// Lists the hub's workplaces whose version this update does not support; Continuar answers OK.
    /// </summary>
    public class IncompatibleHubUpdateForm : Form
    {
        public IncompatibleHubUpdateForm(WorkplaceVersion[] workplaceVersions)
        {
            this.Text = "Locales con versiones incompatibles";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(460, 300);
            this.Controls.Add(new Label
            {
                Text = "Los siguientes locales tienen una versión que no es compatible con esta actualización. ¿Desea continuar?",
                Location = new Point(12, 9),
                Size = new Size(436, 34)
            });
            // The Details view is needed for the two columns to show. Rows keep the order of
            // workplaceVersions.
            var list = new ListView { Name = "Workplaces", View = View.Details, FullRowSelect = true, Location = new Point(12, 46), Size = new Size(436, 206) };
            list.Columns.Add("Local", 280);
            list.Columns.Add("Versión", 140);
            foreach (var workplace in workplaceVersions)
            {
                list.Items.Add(new ListViewItem(new[] { workplace.Name, workplace.Version }));
            }

            this.Controls.Add(list);
            var continueButton = new Button { Text = "Continuar", DialogResult = DialogResult.OK, Location = new Point(292, 264) };
            var cancelButton = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel, Location = new Point(373, 264) };
            this.Controls.Add(continueButton);
            this.Controls.Add(cancelButton);
            // No AcceptButton is set, so Escape cancels but continuing takes a click on Continuar,
            // or Enter while it has focus.
            this.CancelButton = cancelButton;
        }
    }
}
