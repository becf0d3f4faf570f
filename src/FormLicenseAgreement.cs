/*
 * Builds the dialog's controls once, in the constructor. The agreement text comes from the form's
 * resources. Each button carries a DialogResult and is also the form's AcceptButton or
 * CancelButton, so Enter and Esc close the dialog too.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quavarel.Resilver.Installer
{
    /// <summary>
    /// Shows the licence agreement read-only. Accept closes it with DialogResult.OK, Cancel with
    /// DialogResult.Cancel.
    /// </summary>
    public class FormLicenseAgreement : Form
    {
        private IContainer components;
        private TextBox tbAgreement;
        private Button btnAccept;
        private Button btnCancel;

        public FormLicenseAgreement()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FormLicenseAgreement));
            tbAgreement = new TextBox();
            btnAccept = new Button();
            btnCancel = new Button();
            SuspendLayout();

            // tbAgreement
            tbAgreement.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbAgreement.BackColor = SystemColors.Window;
            tbAgreement.Location = new Point(12, 12);
            tbAgreement.Multiline = true;
            tbAgreement.Name = "tbAgreement";
            tbAgreement.ReadOnly = true;
            tbAgreement.ScrollBars = ScrollBars.Vertical;
            tbAgreement.Size = new Size(460, 288);
            tbAgreement.TabIndex = 2;
            tbAgreement.TabStop = false;
            tbAgreement.Text = resources.GetString("tbAgreement.Text");

            // btnAccept
            btnAccept.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnAccept.DialogResult = DialogResult.OK;
            btnAccept.Location = new Point(266, 312);
            btnAccept.Name = "btnAccept";
            btnAccept.Size = new Size(100, 32);
            btnAccept.TabIndex = 0;
            btnAccept.Text = "Accept";
            btnAccept.UseVisualStyleBackColor = true;

            // btnCancel
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(372, 312);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(100, 32);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            // FormLicenseAgreement
            AcceptButton = btnAccept;
            CancelButton = btnCancel;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            ClientSize = new Size(484, 356);
            Controls.Add(btnCancel);
            Controls.Add(btnAccept);
            Controls.Add(tbAgreement);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormLicenseAgreement";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "License Agreement";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
