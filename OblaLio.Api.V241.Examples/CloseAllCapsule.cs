/*
 * Adds a toolbar command that closes every open window after at most one confirmation. OnUpdate
 * enables or disables the command on each host refresh, based on a LexActivator license and trial
 * check. OnExecute hands off to CloseAll. CloseAll reads the window collection once and walks it
 * twice: first to learn whether any document has unsaved changes, then to close each window.
 * Windows are closed only if the user agreed or nothing was modified.
 */
using System.Collections.Generic;
using System.Drawing;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;
using Line = OblaLio.Api.V241.Geometry.Line;
using Point = OblaLio.Api.V241.Geometry.Point;
using System.Xml.XPath;
using System.Windows.Forms;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    class CloseAllCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CloseAll";
        public CloseAllCapsule() :
            base(CommandName,
                 Resources.CloseAllText,
                 Resources.CloseWindows,
                 Resources.CloseAllHint)
        { }

        /// <summary>
        /// Starts disabled, so the command stays unavailable until the first OnUpdate pass has run
        /// the license checks.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window wind = Window.ActiveWindow;

            // Cleared before the checks, so if LexActivator throws, the command is left disabled
            // rather than keeping the state from the previous update.
            command.IsEnabled = false;

            try
            {
                LexActivator.SetProductData(
                    "PRODUCT_DATA_PLACEHOLDER_B");
                LexActivator.SetProductId("PRODUCT_ID_PLACEHOLDER",
                LexActivator.PermissionFlags.LA_USER);
                // Both checks always run, and a result of 0 from either one is enough to enable
                // the command, so a passing trial check alone qualifies.
                int isLicenseGenuine = LexActivator.IsLicenseGenuine();
                int isTrialGenuine = LexActivator.IsTrialGenuine();
                if (isLicenseGenuine == 0 || isTrialGenuine == 0)

                {
                    command.IsEnabled = true;
                }
                else { command.IsEnabled = false; }
            }

            catch (Cryptlex.LexActivatorException e)
            {

                string message = "Error code: " + e.Code.ToString() + " Error message: " + e.Message;
                // This message box appears on every update in which LexActivator throws, and the
                // command stays disabled each time.
                System.Windows.Forms.MessageBox.Show(message);
            }

        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            CloseAll();
        }

        static void CloseAll()

        {


            ICollection<Window> wind_all = Window.AllWindows;
            DialogResult rs = DialogResult.None;
            bool checkmodif = false;
            bool isOkToClose = true;

            foreach (Window w in wind_all)
            {
                if (w.Document.IsModified)
                {
                    checkmodif = true;
                }
            }

            // One prompt covers all modified documents; when none is modified, isOkToClose keeps
            // its initial true and the windows close without asking.
            if (checkmodif)
            {
                rs = MessageBox.Show(Resources.MessageCloseText, Resources.MessageCloseHint, MessageBoxButtons.YesNo);
                if (rs == DialogResult.Yes)
                {
                    isOkToClose = true;
                }
                if (rs == DialogResult.No)
                {
                    isOkToClose = false;
                }
            }

            // A No answer skips the closing loop entirely, so no window is closed, including the
            // unmodified ones.
            if (isOkToClose)
            {
                foreach (Window w in wind_all)
                {
                    w.Close();
                }

            }


        }

    }



}
