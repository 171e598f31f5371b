/*
 * Registers a support command whose enabled state is worked out again on each update from
 * LexActivator's licence and trial checks. When the command runs, it shows the support hint in a
 * message box over the host's main window.
 */
using System.Drawing;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241.Extensibility;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command that tells the user where to get support for the add-in.
    /// </summary>
    class SupportFreshCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.SupportFresh";
        public SupportFreshCapsule()
            : base(CommandName, Resources.SupportFreshText, Resources.Fresh, Resources.SupportFreshHint)
        { }

        /// <summary>
        /// Starts disabled, so the command stays off until an update has checked the licence.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            // Disabled by default; a genuine licence or trial turns it on.
            command.IsEnabled = false;
            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                int isLicenseGenuine = LexActivator.IsLicenseGenuine();
                int isTrialGenuine = LexActivator.IsTrialGenuine();
                // A genuine licence or a genuine trial enables the command, but the expired check
                // after this one wins: an expired licence turns it off even when the trial is
                // genuine.
                if (isLicenseGenuine == LexStatusCodes.LA_OK || isTrialGenuine == LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = true;
                }
                if (isLicenseGenuine == LexStatusCodes.LA_EXPIRED)
                {
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException ex)
            {
                // A licensing error leaves the command disabled and pops a message box, and
                // because this runs on each update, the box can appear again and again.
                string errorMessage = "Error code: " + ex.Code.ToString() + " Error message: " + ex.Message;
                MessageBox.Show(errorMessage);
            }
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The hint is the message and the command text is the caption.
            MessageBox.Show(Application.MainWindow, Resources.SupportFreshHint, Resources.SupportFreshText);
        }
    }
}
