/*
 * Gates a toolbar command on licensing. Each update sets the product data and ID, then enables the
 * command only when the full license or the trial reports genuine. Activation errors are shown in
 * a message box and leave the command disabled. Executing opens the export dialog.
 */
namespace OblaLio.Api.V241.Examples
{
    using System.Windows.Forms;

    using Cryptlex;
    using Extensibility;
    using OblaLio.Api.V241;

    class ExportCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.Export";

        public ExportCapsule() :
            base(
                CommandName,
                "Export",
                Properties.Resources.ExportImage,
                Properties.Resources.ExportHint)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            // Disabling before the try means a thrown activation error leaves the command
            // disabled.
            command.IsEnabled = false;

            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                int ret = LexActivator.IsLicenseGenuine();
                int ret1 = LexActivator.IsTrialGenuine();

                // Either check passing is enough, so an active trial enables export without a full
                // license.
                if (ret == LexStatusCodes.LA_OK || ret1 == LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = true;
                }
                else
                {
                    command.IsEnabled = false;
                }

            }
            catch (LexActivatorException e)
            {
                string msg = "Error code: " + e.Code + " Error message: " + e.Message;
                MessageBox.Show(msg);
                
            }
        }

        //Handler for command execution event
        protected override void OnExecute(
            Command command,
            ExecutionContext context,
            System.Drawing.Rectangle buttonRect)
        {
            Export dialog1 = new Export();
            // ShowDialog blocks until the user closes the dialog.
            dialog1.ShowDialog();
        }

        #region Private methods

        static bool IsVisible(IHasVisibility obj, Window window)
        {
            // The as cast yields null when the scene is not an appearance context.
            IAppearanceContext app = window.Scene as IAppearanceContext;
            return obj.IsVisible(app);
        }
        #endregion
    }
}
