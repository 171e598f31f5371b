/*
 * Adds a command that closes only the windows showing drawing sheets and leaves every other window
 * open. OnUpdate gates the command with the same LexActivator check used by the other close
 * commands. OnExecute calls CloseDrawing. CloseDrawing picks drawing-sheet windows by comparing
 * the string form of each window's scene root with a fixed type name. It uses that test first to
 * see whether any of them holds unsaved changes, and then, after an optional Yes/No prompt, to
 * close them.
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
    class CloseDrawingCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CloseDrawing";
        /// <summary>
        /// Passes null as the third base argument, where CloseAllCapsule passes a resource.
        /// </summary>
        public CloseDrawingCapsule() :
            base(CommandName,
                 Resources.CloseDrawingText,
                 null,
                 Resources.CloseDrawingHint)
        { }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window wind = Window.ActiveWindow;

            // Reset before checking, so a thrown LexActivator error leaves the command disabled.
            command.IsEnabled = false;

            try
            {
                LexActivator.SetProductData(
                    "PRODUCT_DATA_PLACEHOLDER_B");
                LexActivator.SetProductId("PRODUCT_ID_PLACEHOLDER",
                LexActivator.PermissionFlags.LA_USER);
                int isLicenseGenuine = LexActivator.IsLicenseGenuine();
                int isTrialGenuine = LexActivator.IsTrialGenuine();
                // Both calls run on every update; a 0 from either one enables the command.
                if (isLicenseGenuine == 0 || isTrialGenuine == 0)

                {
                    command.IsEnabled = true;
                }
                else { command.IsEnabled = false; }
            }

            catch (Cryptlex.LexActivatorException e)
            {

                string message = "Error code: " + e.Code.ToString() + " Error message: " + e.Message;
                System.Windows.Forms.MessageBox.Show(message);
            }

        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            CloseDrawing();
        }

        static void CloseDrawing()

        {

            ICollection<Window> wind_all = Window.AllWindows;
            DialogResult rs = DialogResult.None;
            bool checkmodif = false;
            bool isOkToClose = true;

            foreach (Window w in wind_all)
            {
                // Windows whose root string differs are skipped, so their unsaved changes never
                // trigger the prompt.
                if (w.Scene.Root.ToString() == "OblaLio.Api.V241.DrawingSheet")
                {
                    if (w.Document.IsModified)
                    {
                        checkmodif = true;
                    }
                }

            }

            // Answering No keeps every drawing sheet open. When no drawing sheet is modified, the
            // prompt is skipped and all of them close.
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

            if (isOkToClose)
            {
                foreach (Window w in wind_all)
                {
                    // The same string test is repeated here rather than stored, so the check
                    // happens again at closing time.
                    if (w.Scene.Root.ToString() == "OblaLio.Api.V241.DrawingSheet")
                    {
                        w.Close();
                    }
                }

            }




        }

    }



}
