/*
 * Creates a new A3-sized drawing sheet in the active document and fills its top row with views of
 * the parts behind the selected faces. OnUpdate enables the command only after a passing license
 * or trial check and a non-empty face or component selection. OnExecute resolves each selected
 * design face to its component and draws either a new unfold of a sheet-metal part or the master
 * of a standard part. It turns each view to match the window, shrinks it to fit and puts a red
 * note beneath it. Drawingspace_center_1 carries the placement point along the row. Afterwards it
 * opens windows for sheets that have none, shows the datum planes of every view, and activates the
 * new sheet's window.
 */
using System;

using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Modeler;
using OblaLio.Api.V241.Geometry;

using Color = System.Drawing.Color;
using DrawingSheet = OblaLio.Api.V241.DrawingSheet;
using DrawingView = OblaLio.Api.V241.DrawingView;
using Rectangle = System.Drawing.Rectangle;
using Plane = OblaLio.Api.V241.Geometry.Plane;
using System.Globalization;
using Cryptlex;




namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command registered under CommandName with its own text, the drawing image and the shared
    /// selection hint.
    /// </summary>
    class CreateDrawingSheetMetalSelectionCapsule : CommandCapsule
    {
        /// <summary>
        /// Differs from the Add command's name, so both commands can be registered together.
        /// </summary>
        public const string CommandName = "Drawing_v25r1.CreateDrawingSheetMetalSelection";
        public CreateDrawingSheetMetalSelectionCapsule()
            : base(CommandName, Properties.Resources.CreateDrawingSheetMetalSelectionText, Properties.Resources.CreateDrawing, Properties.Resources.CreateDrawingSheetMetalSelectionHint)
        {
        }

        /// <summary>
        /// Disabled from the start until OnUpdate has checked the license.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            // Cleared first so that a LexActivatorException, caught and ignored below, leaves the
            // command off.
            command.IsEnabled = false;
            try
            {
                // Set on every update, before IsLicenseGenuine and IsTrialGenuine are queried.
                LexActivator.SetProductData("YOUR_LEXACTIVATOR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_LEXACTIVATOR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                var lla = LexActivator.IsLicenseGenuine();
                var ltrial = LexActivator.IsTrialGenuine();
                // A zero from either check lets the selection decide; at least one face or
                // component must be selected.
                if (lla == 0 || ltrial == 0)
                {
                    command.IsEnabled = SelectedFace.Count >= 1 || SelectedComponent.Count >= 1;
                }
                // Checked after the enable step, so this status wins over a passing trial.
                if (lla == 20)
                {
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException)
            {
            }
        }
        /// <summary>
        /// Always adds a new sheet, even when nothing usable is selected. Each component gets one
        /// view and one note along the top row, and the method ends with the new sheet's window
        /// active.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // get references
            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            
            window.InteractionMode = InteractionMode.Solid;

            // create a drawing
            Part part = doc.MainPart;
            DrawingSheet sheet = null;

            // The template path is read from the application settings and loaded as a separate
            // document.
            String learnedpath = Properties.Settings.Default.txt_drawing_template;


            Document Modele = Document.Load(learnedpath);
            
            // A3 landscape in meters, 420 by 297 millimeters.
            double A3_width = 0.420;
            double A3_height = 0.297;

            // The new sheet becomes the target of every view and note created below.
            sheet = DrawingSheet.Create(doc, A3_width, A3_height);

            // Distance of the first view center below the sheet's top edge: 0.297 - 0.03 gives V
            // 0.267.
            double marge_drawing = 0.03;

            double anchor_x = 0.05;

            double Nop = 0;

            // First view center at U 0.05, V 0.267; later views move right along the same V.
            PointUV Drawingspace_center_1 = PointUV.Create(anchor_x, A3_height - marge_drawing);

            ICollection<IDocObject> selection = Window.ActiveWindow.ActiveContext.Selection;
            if (selection.Count() != 0)
            {
                
                // Reset for each selected object, so one that is not a design face is skipped.
                IComponent selectedComponent = null;
                // Shared by all iterations and written only under a French culture, so a note
                // whose branch writes nothing repeats the last text.
                string datadisplay = "";
                System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
                foreach (var selectedobject in selection)
                {
                    selectedComponent = null;
                    //Find the selected component
                    if (selectedobject.GetType().Name == "DesignFaceGeneral") {
                        
                        // Reached only when the runtime class name matches exactly; other selected
                        // objects leave selectedComponent null and are skipped.
                        IDesignFace selectedobject_converted = selectedobject as IDesignFace;
                        selectedComponent = selectedobject_converted.GetAncestor<IComponent>(); //Getting the component
                    }
                    if (selectedComponent != null)
                    {
                        // Denominator of the 1:n scale; it doubles on each pass of the fitting
                        // loop.
                        int scale_size = 1;
                        // Stays empty when no view is made, yet the note and next position still
                        // use it.
                        BoxUV view_extent = BoxUV.Empty;
                        
                        if (selectedComponent.Content.Master.Type == PartType.SheetMetal)
                        {
                            Nop++;
                            // An existing unfolded descendant blocks a new unfold, so such a part
                            // gets a note but no view.
                            List <IPart> unfolded_parts = new List<IPart>();
                            ICollection<IPart> descendant_list = selectedComponent.Content.Master.GetDescendants<IPart>();
                            foreach (IPart descendant_part in descendant_list)
                            {
                                if (descendant_part.Master.Type == PartType.Unfolded)
                                {
                                    unfolded_parts.Add(descendant_part);
                                }
                            }
                            
                            if (unfolded_parts.Count() == 0)
                            {
                                IDesignFace selectedobject_converted = selectedobject as IDesignFace;
                                // The selected face's master is passed to Unfold; the unfolded
                                // part is the Part ancestor of the result.
                                IDocObject unfolded_object = selectedComponent.Content.Master.SheetMetal.Unfold(selectedobject_converted.Master);
                                Part unfolded_part = unfolded_object.GetAncestor<Part>();
                                ICollection<DatumPlane> collected_datum = unfolded_part.DatumPlanes;
                                DatumPlane top_view_plane = null;
                                // The last datum plane in enumeration order decides the window's
                                // facing direction.
                                foreach (DatumPlane one_datum in collected_datum)
                                {
                                    top_view_plane = one_datum;
                                }
                                Frame top_plane_frame = top_view_plane.Shape.Geometry.Frame;
                                Window.ActiveWindow.SetProjection(top_plane_frame, 0.1);
                                Window.ActiveWindow.ZoomExtents();
                                // Read after SetProjection and ZoomExtents, so the view rotation
                                // below copies the window's current orientation.
                                Matrix view_projection = Window.ActiveWindow.Projection;
                                Matrix Isometric_projection = ViewProjection.Isometric;

                                // Starts isometric at the running position; the next line replaces
                                // its rotation with the window's.
                                DrawingView part_view = DrawingView.CreateGeneralView(sheet, unfolded_part, Isometric_projection, Drawingspace_center_1);
                                part_view.Projection = view_projection.Rotation;
                                view_extent = part_view.Extent;
                                // Halves the size per pass after a first 1:1 setting, until both
                                // sides are at most 0.06. A view 0.2 wide that scales linearly
                                // stops at 1:4, 0.05 wide.
                                while (view_extent.RangeU.Span > 0.06 || view_extent.RangeV.Span > 0.06)
                                {
                                    part_view.ViewScale = new FractionalViewScale(1, scale_size);
                                    view_extent = part_view.Extent;
                                    scale_size *=2;
                                }

                                string distinct_quantity_str = "";
                                // A missing Qty custom property leaves the quantity blank.
                                if (selectedComponent.Content.Master.CustomProperties.ContainsKey("Qty"))
                                {
                                    distinct_quantity_str = selectedComponent.Content.Master.CustomProperties["Qty"].Value.ToString();
                                }

                                if (ci.ThreeLetterWindowsLanguageName == "FRA")
                                {
                                    // Thickness times 1000, rounded to two decimals: 0.002 prints
                                    // as 2.
                                    datadisplay = "Nom: " + selectedComponent.Content.Master.Name.ToString() + "\r\n"
                                                    + "Epaisseur: " + Math.Round(selectedComponent.Content.Master.SheetMetal.Thickness*1000, 2).ToString() + "\r\n"
                                                    + "Quantité: " + distinct_quantity_str;
                                }
                            }

                        }
                        // Standard parts are drawn from their own master with no unfolding.
                        if (selectedComponent.Content.Master.Type == PartType.Standard)
                        {
                            Nop++;
                            IDesignFace selectedobject_converted = selectedobject as IDesignFace;
                            // A planar face turns the window to face it; other surfaces leave the
                            // window's own projection.
                            Plane large_surface = (selectedobject_converted.Shape as IHasTrimmedSurface).GetGeometry<Plane>();
                            // GetGeometry returns null for a non-planar face, which skips
                            // SetProjection.
                            if (large_surface != null)
                            {
                                Frame surface_frame = large_surface.Frame;

                                Window.ActiveWindow.SetProjection(surface_frame, 0.1);
                            }
                            Window.ActiveWindow.ZoomExtents();

                            Matrix view_projection = Window.ActiveWindow.Projection;
                            Matrix Isometric_projection = ViewProjection.Isometric;
                            // Views the component's master part at the same running position the
                            // sheet-metal branch uses.
                            DrawingView part_view = DrawingView.CreateGeneralView(sheet, selectedComponent.Content.Master, Isometric_projection, Drawingspace_center_1);
                            IDictionary<string, string> allowed_texts = part_view.TextAttributes;
                            part_view.Projection = view_projection.Rotation;
                            view_extent = part_view.Extent;
                            while (view_extent.RangeU.Span > 0.06 || view_extent.RangeV.Span > 0.06)
                            {
                                part_view.ViewScale = new FractionalViewScale(1, scale_size);
                                view_extent = part_view.Extent;
                                scale_size *=2;
                            }

                            string distinct_quantity_str = "";
                            if (selectedComponent.Content.Master.CustomProperties.ContainsKey("Qty"))
                            {
                                distinct_quantity_str = selectedComponent.Content.Master.CustomProperties["Qty"].Value.ToString();
                            }
                            
                            if (ci.ThreeLetterWindowsLanguageName == "FRA")
                            {
                                // Name and quantity only; standard parts get no thickness line.
                                datadisplay = "Nom: " + selectedComponent.Content.Master.Name.ToString() + "\r\n"
                                                            + "Quantité: " + distinct_quantity_str;
                            }
                        }

                        //Adding note at right location
                        PointUV anchor_note_up = PointUV.Create(Drawingspace_center_1.U, Drawingspace_center_1.V - (view_extent.RangeV.Span)/2 - 0.01);
                        // Text height 0.004, hung by its top center 0.01 below the view. The first
                        // view, 0.06 tall at V 0.267, gives an anchor at V 0.227.
                        Note data_note = Note.Create(sheet, anchor_note_up, LocationPoint.TopCenter, 0.004, datadisplay);
                        data_note.SetColor(sheet, Color.Red);

                        // Moves right by the view width plus 0.05. The first view at U 0.05 and
                        // 0.06 wide sends the next one to U 0.16.
                        Drawingspace_center_1 = PointUV.Create(Drawingspace_center_1.U + view_extent.RangeU.Span + 0.05, Drawingspace_center_1.V);

                        // Resets the window to isometric before the next selected object.
                        window.SetProjection(ViewProjection.Isometric, true, false);

                    }                    

                }
            }

            bool enabled = true;
            if(enabled == true)
            {
                // Open Drawings
                ICollection<DrawingSheet> drawing_list_3 = doc.DrawingSheets;
                // Opens a window for every sheet in the document that has none yet, not only the
                // new one, and makes datum planes of their views visible.
                foreach (DrawingSheet drawing_sheet in drawing_list_3)
                {
                    // A sheet counts as open when any window of the document has it as its scene.
                    if (!Window.GetWindows(doc).Any(w => w.Scene == drawing_sheet))
                    {
                        Window.Create(drawing_sheet);
                    }

                    ICollection<DrawingView> views = drawing_sheet.Views;
                    foreach (DrawingView view in views)
                    {
                        // Visibility is set for the datum planes of each view's master, in the
                        // context of that sheet.
                        ICollection<DatumPlane> datum_planes = view.Content.Master.DatumPlanes;
                        foreach (DatumPlane datum in datum_planes)
                        {
                            datum.SetVisibility(drawing_sheet, true);

                            ICollection<Note> notes_to_remove = datum.Notes;
                        }
                    }

                }

            }
            // The loop above opens a window for every sheet without one, the new sheet included,
            // so First finds a match.
            var windows_view = Window.GetWindows(doc);
            List<Window> input = new List<Window>();
            foreach (var window_v in windows_view)
            {
                input.Add(window_v);
            }
            // Activates the window of the new sheet.
            Window.ActiveWindow = input.First(w => w.Scene == sheet);
        }

        /// <summary>
        /// Looks up visibility through the window's scene, cast to an appearance context.
        /// </summary>
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }

   

        /// <summary>
        /// Returns an empty array without an active window, so OnUpdate's count test reads zero.
        /// </summary>
        static ICollection<IDesignFace> SelectedFace
        {
            get
            {
                
                Window window = Window.ActiveWindow;
                if (window != null)
                    return window.ActiveContext.GetSelection<IDesignFace> ();
                else
                    return new IDesignFace[0];
            }
        }

        /// <summary>
        /// Same empty fallback as SelectedFace, for components.
        /// </summary>
        static ICollection<IComponent> SelectedComponent
        {
            get
            {
                Window window = Window.ActiveWindow;
                if (window != null)
                    return window.ActiveContext.GetSelection<IComponent>();
                else
                    return new IComponent[0];
            }
        }
    }
}
