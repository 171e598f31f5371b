/*
 * Exports the active window's drawing sheet to a DXF file, behind a licence check. OnUpdate
 * enables the command only when the licence or trial is genuine, the licence has not expired, and
 * the active window shows a drawing sheet. OnExecute relies on that check to cast the scene. It
 * then takes the output folder from the settings, refuses sheet names that contain certain
 * characters, finds a file name not yet used and exports.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241.Extensibility;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command that saves the drawing sheet of the active window as a DXF file in the output folder
    /// chosen in the options.
    /// </summary>
    class SaveAsDXFCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.SaveAsDXF";
        public SaveAsDXFCapsule()
            : base(CommandName, Resources.SaveAsDXFText, Resources.SaveAsDXF, Resources.SaveAsDXFHint)
        { }

        protected override void OnInitialize(Command command)
        {
            // The command stays off until the first OnUpdate has checked the licence and the
            // scene.
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            // Disabled by default; a genuine licence or trial and an active drawing sheet turn it on.
            command.IsEnabled = false;
            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                int isLicenseGenuine = LexActivator.IsLicenseGenuine();
                int isTrialGenuine = LexActivator.IsTrialGenuine();
                if (isLicenseGenuine == LexStatusCodes.LA_OK || isTrialGenuine == LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = (window != null && window.Scene is DrawingSheet);
                }
                // This runs after the enabling step, so an expired licence disables the command
                // even when the trial is genuine: a licence status of 20 with a trial status of 0
                // ends as false.
                if (isLicenseGenuine == LexStatusCodes.LA_EXPIRED)
                {
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException ex)
            {
                string errorMessage = "Error code: " + ex.Code.ToString() + " Error message: " + ex.Message;
                // IsEnabled was set to false before the try, so after an activation error the
                // command stays off.
                MessageBox.Show(errorMessage);
            }
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            Window window = Window.ActiveWindow;
            // The cast needs the scene to be a drawing sheet, which OnUpdate required before
            // enabling the command; any other scene makes the cast throw.
            DrawingSheet sheet = (DrawingSheet)window.Scene;

            // Same output folder rules as the DXF export.
            string docPath = window.Document.Path;
            string folder = "";
            if (Properties.Settings.Default.radioButtonFilePath)
            {
                if (docPath == "")
                {
                    MessageBox.Show(Resources.MessageSaveText);
                    return;
                }
                folder = System.IO.Path.GetDirectoryName(docPath);
            }
            // This check runs after the document-folder one, so the chosen folder wins when both
            // settings are true, though an unsaved document has already stopped the command above.
            if (Properties.Settings.Default.radioButtonChooseFolder)
            {
                folder = Properties.Settings.Default.TextBoxPathFolder;
            }
            if (Properties.Settings.Default.checkBoxSubFolder)
            {
                folder = folder + "\\DXF";
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
            }

            // These characters cannot be used in a file name.
            if (sheet.Name.Contains("?") | sheet.Name.Contains("\"") | sheet.Name.Contains("/") | sheet.Name.Contains("|"))
            {
                // The message joins the syntax-issue text, a count of 1 and the sheet name, and no
                // file is written.
                MessageBox.Show(Resources.messageNbDrawingSyntaxIssue + "1\n" + sheet.Name);
                return;
            }

            // An existing file is kept; the new one gets the first free suffix, e.g. "A_1.dxf".
            string dxfPath = folder + "/" + sheet.Name + ".dxf";
            int count = 0;
            // Suffixes are tried from 1 upward and the first free one is taken: with A.dxf and
            // A_2.dxf present, the new file becomes A_1.dxf.
            while (File.Exists(dxfPath))
            {
                count++;
                dxfPath = folder + "/" + sheet.Name + "_" + count.ToString() + ".dxf";
            }

            Window.ActiveWindow.Export(WindowExportFormat.DXF, dxfPath);
            MessageBox.Show(Application.MainWindow, dxfPath, Resources.messageExportComplete);
        }
    }
}
