/*
 * A modal dialog to enter or correct the licences' owner. It builds one label and one text box per
 * FIELDS entry, prefilled from the given owner. When Aceptar is pressed, the trimmed box texts are
 * turned back into a LicenseOwner. GetOwnerInfo is meant for work running off the UI thread and
 * moves the dialog onto the wait form's thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALVILIO.POS.Common;
using CALVILIO.POS.Common.Licensing;
using CALVILIO.POS.Common.Restaurant;
using CALVILIO.POS.Setup.Common.UI;

namespace CALVILIO.POS.Updater.Licensing
{
    /// <summary>
    /// Asks for the licences' owner; Aceptar is enabled once the CIF and the business type are filled.
    /// </summary>
    public class OwnerInfoForm : Form
    {
        /// <summary>
        /// Each name becomes the Name of its text box, which the indexer looks up. The order must
        /// match the values array in the constructor.
        /// </summary>
        private static readonly (string name, string label)[] FIELDS =
        {
            ("FiscalName", "Razón social"), ("BusinessName", "Nombre comercial"), ("Cif", "CIF"),
            ("Street", "Dirección"), ("City", "Población"), ("Region", "Provincia"), ("ZipCode", "Código postal"),
            ("Email", "Correo electrónico"), ("Phone", "Teléfono"), ("Contact", "Persona de contacto"),
            ("Web", "Web"), ("BusinessType", "Tipo de negocio")
        };

        private readonly Button okButton;

        private OwnerInfoForm(LicenseOwner owner)
        {
            this.Text = "Datos del propietario de las licencias";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            // Each field row takes 28 pixels, plus room for the buttons: 12 fields give 12 * 28 +
            // 56 = 392.
            this.ClientSize = new Size(440, FIELDS.Length * 28 + 56);
            // A null Address gives empty address boxes instead of an exception.
            var address = owner.Address ?? new Address();
            var values = new[]
            {
                owner.FiscalName, owner.BusinessName, owner.Cif, address.Street, address.City, address.Region, address.ZipCode,
                owner.Email, owner.Phone, owner.Contact, owner.Web, owner.BusinessType
            };
            for (var i = 0; i < FIELDS.Length; i++)
            {
                this.Controls.Add(new Label { Text = FIELDS[i].label, Location = new Point(12, 15 + i * 28), AutoSize = true });
                var box = new TextBox { Name = FIELDS[i].name, Text = values[i], Location = new Point(160, 12 + i * 28), Width = 268 };
                // Every edit rechecks the two required fields.
                box.TextChanged += (sender, e) => this.UpdateOkButton();
                this.Controls.Add(box);
            }

            // The buttons sit just below the last row, at 12 * 28 + 20 = 356.
            this.okButton = new Button { Text = "Aceptar", DialogResult = DialogResult.OK, Location = new Point(272, FIELDS.Length * 28 + 20) };
            var cancelButton = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel, Location = new Point(353, FIELDS.Length * 28 + 20) };
            this.Controls.Add(this.okButton);
            this.Controls.Add(cancelButton);
            // Enter and Escape press these buttons, and each button's DialogResult closes the form
            // with that result.
            this.AcceptButton = this.okButton;
            this.CancelButton = cancelButton;
            // The boxes got their text before their handlers were attached, so the first check
            // runs here. A prefilled owner without a CIF or business type therefore starts with
            // Aceptar disabled.
            this.UpdateOkButton();
        }

        /// <summary>
        /// Controls[field] finds the box by its Name. An entry of only spaces counts as empty.
        /// </summary>
        private string this[string field] => this.Controls[field].Text.Trim();

        private void UpdateOkButton()
        {
            this.okButton.Enabled = this["Cif"].Length > 0 && this["BusinessType"].Length > 0;
        }

        private LicenseOwner GetOwner()
        {
            return new LicenseOwner
            {
                FiscalName = this["FiscalName"],
                BusinessName = this["BusinessName"],
                Cif = this["Cif"],
                Address = new Address(this["Street"], this["City"], this["Region"], this["ZipCode"]),
                Email = this["Email"],
                Phone = this["Phone"],
                Contact = this["Contact"],
                Web = this["Web"],
                BusinessType = this["BusinessType"]
            };
        }

        /// <summary>
        /// Shows the form on the wait form's thread, owned by it, filled from owner; Empty when cancelled.
        /// </summary>
        public static Maybe<LicenseOwner> GetOwnerInfo(WaitForm waitForm, LicenseOwner owner)
        {
            // Invoke runs the lambda on the wait form's thread and blocks the worker until the
            // dialog closes, then hands back its result.
            return (Maybe<LicenseOwner>)waitForm.Invoke(new Func<Maybe<LicenseOwner>>(() =>
            {
                using (var form = new OwnerInfoForm(owner))
                {
                    // Passing the wait form as owner keeps the dialog in front of it.
                    return form.ShowDialog(waitForm) == DialogResult.OK ? form.GetOwner() : Maybe<LicenseOwner>.Empty;
                }
            }));
        }
    }
}
