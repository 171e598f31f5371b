/*
 * Adds a command that closes every window except the active one. OnUpdate enables it when either
 * LexActivator check passes, and OnExecute calls CloseOthers. CloseOthers copies the window
 * collection into a list and drops the active window from it. It then uses that list both for the
 * unsaved-changes check and for closing, so changes in the active window's own document never
 * cause the prompt.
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
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    class CloseOtherCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CloseOther";
        public CloseOtherCapsule() :
            base(CommandName,
                 Resources.CloseOtherText,
                 null,
                 Resources.CloseOtherHint)
        { }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window wind = Window.ActiveWindow;

            // Unlike the other close commands there is no else branch, so this reset is what keeps
            // the command off when both checks fail.
            command.IsEnabled = false;

            // A LexActivator exception is caught and dropped without any message, leaving the
            // command disabled.
            try
            {
                LexActivator.SetProductData(
                    "PRODUCT_DATA_PLACEHOLDER_B");
                LexActivator.SetProductId("PRODUCT_ID_PLACEHOLDER",
                LexActivator.PermissionFlags.LA_USER);
                int isLicenseGenuine = LexActivator.IsLicenseGenuine();
                int isTrialGenuine = LexActivator.IsTrialGenuine();
                // The non-short-circuit | evaluates both comparisons; a 0 from either check
                // enables the command.
                if (isLicenseGenuine == 0 | isTrialGenuine == 0)

                {
                    command.IsEnabled = true;
                }
            }

            catch (Cryptlex.LexActivatorException)
            {
            }

        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            CloseOthers();
        }

        static void CloseOthers()

        {

            // Copied into a list so the active window can be taken out of the working set without
            // touching Window.AllWindows.
            List<Window> list_window = new List<Window>();
            Window wind_current = Window.ActiveWindow;
            ICollection<Window> wind_all = Window.AllWindows;
            DialogResult rs = DialogResult.None;
            bool checkmodif = false;

            bool isOkToClose = true;


            foreach (Window w in wind_all)
            {
                list_window.Add(w);
            }

            // With only one window open, and that window active, the list ends up empty, so no
            // prompt appears and nothing is closed.
            list_window.Remove(wind_current);

            foreach (Window w in list_window)
            {
                if (w.Document.IsModified)
                {
                    checkmodif = true;
                }
            }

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

            // A No answer closes nothing, not even the unmodified windows in the list.
            if (isOkToClose)
            {
                foreach (Window w in list_window)
                {
                    w.Close();
                }

            }


        }

    }



}
