using System.Collections.Generic;
using System.Linq;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command that creates an A3 landscape sheet from the drawing template in settings, with one
    /// isometric view of the main part at half scale.
    /// </summary>
    class CreateDrawingTestCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDrawingTest";

        public CreateDrawingTestCapsule()
            : base(
            CommandName,
            Properties.Resources.CreateDrawingText, // Command Text
            Properties.Resources.CreateDrawing, // Icon
            Properties.Resources.CreateDrawingHint) // Hint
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
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");

                // Set the product ID
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                // Check if license is genuine
                int ldisp = LexActivator.IsLicenseGenuine();
                // Check if trial is gnuine
                int tdisp = LexActivator.IsTrialGenuine();
                // Either a genuine licence or a genuine trial enables the command while a window
                // is open; expiry of the licence overrides this below.
                if (ldisp == LexStatusCodes.LA_OK | tdisp == LexStatusCodes.LA_OK)
                {
                    // Enable the command
                    command.IsEnabled = window != null;
                }
                if (ldisp == LexStatusCodes.LA_EXPIRED)
                {
                    // Disable the command
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException)
            {

            }
        }

        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;

            Part mainPart = doc.MainPart;


            // create the drawing sheet (will use default settings - ISO A3 Landscape)
            double width = 420 / 1000.0;
            double height = 297 / 1000.0;

            DrawingSheet drawingsheet = DrawingSheet.Create(doc, width, height); // Create the sheet
            string templatepath = OblaLio.Api.V241.Examples.Properties.Settings.Default.txt_drawing_template;
            // Loads the template from the path in user settings and uses its first drawing sheet;
            // throws if the document has no sheets.
            Document loadedtemplate = Document.Load(templatepath);
            System.Collections.Generic.ICollection<DrawingSheet> templates = loadedtemplate.DrawingSheets;
            List<DrawingSheet> templatesList = new List<DrawingSheet>();
            templatesList = templates.ToList();
            // then set the format - note this moves the title block, so we did it after the sheet was created so we know the size.
            drawingsheet.SetFormat(templatesList[0], DrawingSheetContents.TitleBlockLocked);

            // create the general view
            PointUV position = PointUV.Create((width - 0.1), (height - 0.1));
            DrawingView isometricView = DrawingView.CreateGeneralView(drawingsheet, mainPart, ViewProjection.Isometric, position); // create view
            isometricView.ViewScale = new DecimalViewScale(.5);

        }
    }
}
