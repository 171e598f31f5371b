using System.Linq;
using Cryptlex;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command that makes the first window in Window.AllWindows the active one.
    /// </summary>
    class GoToFirstWindowCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.GoToFirstWindow";

        public GoToFirstWindowCapsule()
            : base(
            CommandName,
            Properties.Resources.GoToFirstWindowText, // Command Text
            Properties.Resources.GoToFirstWindow, // Icon
            Properties.Resources.GoToFirstWindowHint) // Hint
        {
        }

        protected override void OnInitialize(Command command)
        {
            // Disable by default
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;

            // Disable by default
            command.IsEnabled = false;

            try
            {
                // Set the product data
                LexActivator.SetProductData("YOUR_OTHER_PRODUCT_DATA");

                // Set the product ID
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                // Check if license is genuine
                int ldisp = LexActivator.IsLicenseGenuine();
                // Check if trial is gnuine
                int tdisp = LexActivator.IsTrialGenuine();
                // Unlike the other commands, this one does not need an open window and does not
                // check for an expired licence.
                if (ldisp == LexStatusCodes.LA_OK | tdisp == LexStatusCodes.LA_OK)
                {
                    // Enable the command
                    command.IsEnabled = true;
                }
                else
                {
                    // Disable the command
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException lae)
            {
                // A licensing exception is shown in a message box on each UI refresh that raises
                // it, and the command stays disabled.
                string dispLae = "Error code: " + lae.Code + " Error message: " + lae.Message;
                System.Windows.Forms.MessageBox.Show(dispLae);
            }
        }

        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            // With no window open there is no active window and no first window to go to.
            if (window == null)
            {
                return;
            }
            Document doc = window.Document;

            // Select the first window
            
            System.Collections.Generic.ICollection<Window> windows = Window.AllWindows;
            // The order of AllWindows decides which window counts as first.
            Window.ActiveWindow = windows.ToList()[0];
            
        }

        static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext appearance = window.Scene as IAppearanceContext;
            return obj.IsVisible(appearance);
        }
    }
}
