/*
 * Builds one drawing sheet in the active document from a template file named in the settings, then
 * places one isometric view per distinct component template on it. The views come from the
 * selected faces or components, or from all the main part's descendants when nothing is selected.
 * Each view is shrunk by halving its scale until it fits 0.06 in both directions. Views are then
 * moved left to right along rows, and a new row starts when the running x position passes the
 * right margin. Settings flags then optionally open every sheet with its datum planes shown, and
 * delete the notes on the new sheet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using System.Collections;
using Cryptlex;
using OblaLio.Api.V241.Modeler;
using Application = OblaLio.Api.V241.Application;
using Color = System.Drawing.Color;
using LineStyle = OblaLio.Api.V241.LineStyle;
using Rectangle = System.Drawing.Rectangle;

namespace OblaLio.Api.V241.Examples
{
    class CreateDrawingTranslateCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDrawingTranslate";

        public CreateDrawingTranslateCapsule()
            : base(CommandName, Resources.CreateDrawingTranslateText, Resources.CreateDrawingMultiple,
                Resources.CreateDrawingTranslateHint)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        /// <summary>
        /// Applies the same licence gate as the other capsules: the command is disabled first, is
        /// enabled by a genuine licence or trial when a window is active, and is disabled again by
        /// an expired licence.
        /// </summary>
        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            command.IsEnabled = false;
            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                int genuineLic = LexActivator.IsLicenseGenuine();
                int genuineTrial = LexActivator.IsTrialGenuine();
                if (genuineLic == LexStatusCodes.LA_OK | genuineTrial == LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = (window != null);
                }

                if (genuineLic == LexStatusCodes.LA_EXPIRED)
                {
                    command.IsEnabled = false;
                }
                
            }
            catch (LexActivatorException e)
            {
            }
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            Document document = window.Document;
            window.InteractionMode = InteractionMode.Solid;
            Part mainPart = document.MainPart;
            DrawingSheet theSheet = null;
            // When the template path setting is empty, a message is shown and the method returns
            // before any sheet is created.
            string selectedFileName = OblaLio.Api.V241.Examples.Properties.Settings.Default.txt_drawing_template;
            if (selectedFileName=="") 
            {
                MessageBox.Show("Renseigner un format dans les options");
                return;
            }
            var myDoc = Document.Load(selectedFileName);
            // Only the first sheet of the loaded template document is used, and ToList()[0] throws
            // if that document has no drawing sheets.
            var existingSheet = myDoc.DrawingSheets.ToList()[0];
            // All the layout numbers below use the same units as this 0.42 by 0.297 sheet size:
            // margins of 0.05, and view cells of 0.06.
            double width = 0.42;
            double heigth = 0.297;
            theSheet = DrawingSheet.Create(document, width, heigth);
            // Only the title contents are copied from the template sheet onto the new sheet.
            theSheet.SetFormat(existingSheet, DrawingSheetContents.Title);
            // Every view is created at the origin and then moved into place with TranslateViews.
            var pt_first = PointUV.Create(0, 0);
            var selected_objects = Window.ActiveWindow.ActiveContext.Selection;
            double xOffset2 = 0.05;
            double yOffset2 = 0.05;
            double X_shift = 0;
            // The first row sits at 0.297 - 0.05 = 0.247, and each later row is computed from
            // nbRow.
            double Y_shift = heigth - yOffset2;

            // nbRow counts rows from 1, so the row formula offsets row 1 by zero.
            int nbRow = 1;

            IComponent compo_ = null;
            // Holds the templates that already have a view, so each template is drawn only once.
            List<Part> recordedTemplates = new List<Part>();
            if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)
            {
                foreach (IDocObject selected_object in selected_objects)
                {
                    // compo_ is not reset for each object. An object of another type therefore
                    // keeps the previous component, whose template is already recorded, so the
                    // continue below skips it.
                    if (selected_object.GetType().Name == "DesignFaceGeneral")
                    {
                        var selected_des_face = selected_object as IDesignFace;
                        compo_ = selected_des_face.GetAncestor<IComponent>();
                    }
                    if (selected_object.GetType().Name == "Component" |
                        selected_object.GetType().Name == "ComponentGeneral")
                    {
                        compo_ = selected_object as IComponent;
                    }

                    // The list holds only the view just created, so TranslateViews moves that view
                    // alone.
                    List<DrawingView> viewMove = new List<DrawingView>();

                    if(compo_ != null)
                    {
                        if (recordedTemplates.Contains(compo_.Master.Template))
                        {
                            continue;
                        }
                        if (!recordedTemplates.Contains(compo_.Master.Template))
                        {
                            recordedTemplates.Add(compo_.Master.Template);
                        }
                        DrawingView newViewGeneral = DrawingView.CreateGeneralView(theSheet, compo_.Content.Master,
                            ViewProjection.Isometric, pt_first);
                        var extent = newViewGeneral.Extent;
                        var denominateur = 1;
                        // If the extent halves as the scale halves, a view 0.2 wide at 1/1 becomes
                        // 0.1 at 1/2 and 0.05 at 1/4, where the loop stops. A view that already
                        // fits keeps its scale.
                        while (extent.RangeU.Span > 0.06 || extent.RangeV.Span > 0.06)
                        {

                            newViewGeneral.ViewScale = new FractionalViewScale(1, denominateur);
                            extent = newViewGeneral.Extent;
                            // The denominator doubles after each use, giving the scales 1/1, 1/2,
                            // 1/4 and so on.
                            denominateur *= 2;
                        }


                        viewMove.Add(newViewGeneral);

                        // Selected views are laid out as the parts of the main part are below.
                        X_shift = X_shift + xOffset2 + extent.RangeU.Span / 2;

                        // Worked example: a first view 0.05 wide gives X_shift = 0 + 0.05 + 0.025
                        // = 0.075, far below the 0.37 limit.
                        if (X_shift > width - xOffset2)
                        {
                            nbRow += 1;
                            Y_shift = heigth - yOffset2 - (yOffset2 + 0.06) * (nbRow - 1);
                            X_shift = xOffset2;
                        }

                        // The vector is added to the view's position at the origin, so it is also
                        // the view's final offset.
                        VectorUV vec_to_shift = VectorUV.Create(X_shift, Y_shift);

                        theSheet.TranslateViews(viewMove, vec_to_shift);

                    }

                }

            }
            // This runs only when the selection is empty, so the two branches never both add
            // views.
            if (Window.ActiveWindow.ActiveContext.Selection.Count() == 0)
            {
                ICollection<IComponent> compos = mainPart.GetDescendants<IComponent>();
                foreach (var compo in compos)
                {
                    if (recordedTemplates.Contains(compo.Master.Template))
                    {
                        continue;
                    }
                    if (!recordedTemplates.Contains(compo.Master.Template))
                    {
                        recordedTemplates.Add(compo.Master.Template);
                    }
                    List<DrawingView> viewMove = new List<DrawingView>();


                    DrawingView newViewGeneral = DrawingView.CreateGeneralView(theSheet, compo.Content.Master,
                        ViewProjection.Isometric, pt_first);
                    var extent = newViewGeneral.Extent;
                    var denominateur = 1;
                    while (extent.RangeU.Span > 0.06 || extent.RangeV.Span > 0.06)
                    {
                        newViewGeneral.ViewScale = new FractionalViewScale(1, denominateur);
                        extent = newViewGeneral.Extent;
                        denominateur *= 2;

                    }

                    viewMove.Add(newViewGeneral);
                    // A view whose x would pass 0.37 is not placed there. It goes to x 0.05 on the
                    // next row instead.
                    X_shift = X_shift + xOffset2 + extent.RangeU.Span / 2;

                    // Past 0.37 a new row begins 0.11 lower per row, the 0.06 of the tallest view
                    // and a 0.05 gap, for example 0.137 for row 2, and restarts at x 0.05.
                    if (X_shift > width - xOffset2)
                    {
                        nbRow += 1;
                        Y_shift = heigth - yOffset2 - (yOffset2 + 0.06) * (nbRow - 1);
                        X_shift = xOffset2;

                    }

                    VectorUV vec_to_shift = VectorUV.Create(X_shift, Y_shift);

                    theSheet.TranslateViews(viewMove, vec_to_shift);
                }
            }
            // Every drawing sheet of the document gets a window, not only the one created here.
            if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxOpenSheet.Equals(true)) 
            {
                var ResultSheet = document.DrawingSheets;
                foreach (DrawingSheet currentSheet in ResultSheet)
                {
                    Window.Create(currentSheet);
                    var sheetViews = currentSheet.Views;
                    foreach (DrawingView sheetView in sheetViews)
                    {
                        ICollection<DatumPlane> datums = sheetView.Content.Master.DatumPlanes;
                        foreach (DatumPlane datum in datums)
                        {
                            // The active scene is read for each datum, which relies on
                            // Window.Create having made that sheet's window active. Each view's
                            // master datum planes are then made visible on that sheet.
                            var activeSheet = (DrawingSheet)Window.ActiveWindow.Scene;
                            datum.SetVisibility(activeSheet, true);
                        }
                    }
                }
            }
            if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxDeleteScale.Equals(true))
            {
                // Only the notes returned as children of the new sheet are deleted, and other
                // sheets keep theirs.
                var all_notes = theSheet.GetChildren<INote>();
                foreach (var note3 in all_notes)
                {
                    note3.Delete();
                }
            }

        }
    }
}
