/*
 * Shows a fixed dialog where a licence key is typed and activated through LexActivator. Clicking
 * the button, or pressing Enter through AcceptButton, runs the click handler. The handler sets up
 * the product, passes the key, activates it, and writes either the resulting status or the caught
 * exception's code and message into the label.
 */
using System;
using System.Windows.Forms;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Small window where the user types a licence key and activates it; the result is shown
    /// under the button.
    /// </summary>
    internal class ActivationForm : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox licenseKeyBox;
        private System.Windows.Forms.Button activateBtn;
        private System.Windows.Forms.Label statusLabel;

        public ActivationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Controls sit at fixed pixel positions in a 330 by 130 client area, and layout is
        /// suspended while they are set up, then resumed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.licenseKeyBox = new System.Windows.Forms.TextBox();
            this.activateBtn = new System.Windows.Forms.Button();
            this.statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.label1ActivationFormText;
            // 
            // licenseKeyBox
            // 
            this.licenseKeyBox.Location = new System.Drawing.Point(12, 35);
            this.licenseKeyBox.Name = "licenseKeyBox";
            this.licenseKeyBox.Size = new System.Drawing.Size(300, 20);
            this.licenseKeyBox.TabIndex = 0;
            // 
            // activateBtn
            // 
            this.activateBtn.Location = new System.Drawing.Point(12, 65);
            this.activateBtn.Name = "activateBtn";
            this.activateBtn.Size = new System.Drawing.Size(100, 23);
            this.activateBtn.TabIndex = 1;
            this.activateBtn.Text = Properties.Resources.activateBtnText;
            this.activateBtn.UseVisualStyleBackColor = true;
            this.activateBtn.Click += new EventHandler(this.activateBtn_Click);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(12, 100);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Text = "";
            // 
            // ActivationForm
            // 
            this.AcceptButton = this.activateBtn;
            this.ClientSize = new System.Drawing.Size(330, 130);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.licenseKeyBox);
            this.Controls.Add(this.activateBtn);
            this.Controls.Add(this.statusLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActivationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Properties.Resources.activationCommandText;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void activateBtn_Click(object sender, EventArgs e)
        {
            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                LexActivator.SetLicenseKey(licenseKeyBox.Text);
                int status = LexActivator.ActivateLicense();
                if (status == LexStatusCodes.LA_OK)
                {
                    statusLabel.Text = "Activated";
                }
                else
                {
                    // Any status other than LA_OK is shown only as its raw number.
                    statusLabel.Text = "Activation failed: status " + status;
                }
            }
            catch (LexActivatorException ex)
            {
                // Same wording as the licence checks of the commands.
                statusLabel.Text = "Error code: " + ex.Code.ToString() + " Error message: " + ex.Message;
            }
        }
    }
}
