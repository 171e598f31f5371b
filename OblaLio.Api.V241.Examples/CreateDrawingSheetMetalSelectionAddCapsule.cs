/*
 * Adds views of the parts behind the selected faces to the last drawing sheet of the active
 * document, continuing the row to the right of that sheet's last view. OnUpdate enables the
 * command only when a license or trial check passes and something is selected, using SelectedFace
 * and SelectedComponent. OnExecute takes each selected design face up to its component. It either
 * unfolds a sheet-metal part or uses a standard part's master, and creates a view turned to match
 * the window. It shrinks that view until it fits, then puts a red note under it. The placement
 * point drawing_view_position is carried from one selected object to the next, so the views form
 * one horizontal row.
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
    /// Command registered under CommandName with the Add text, no image and the shared selection
    /// hint.
    /// </summary>
    class CreateDrawingSheetMetalSelectionAddCapsule : CommandCapsule
    {
        /// <summary>
        /// Differs from the command that builds a new sheet, so both can be registered side by
        /// side.
        /// </summary>
        public const string CommandName = "Drawing_v25r1.CreateDrawingSheetMetalSelectionAdd";
        public CreateDrawingSheetMetalSelectionAddCapsule()
            : base(CommandName, Properties.Resources.AddText, null, Properties.Resources.CreateDrawingSheetMetalSelectionHint)
        {
        }

        /// <summary>
        /// Starts disabled so the button stays off until OnUpdate has run the license checks at
        /// least once.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            // Cleared before the checks so that a LexActivatorException, swallowed by the empty
            // catch below, leaves the command disabled.
            command.IsEnabled = false;
            try
            {
                // Product data and id are set on every update, before the two status queries that
                // follow.
                LexActivator.SetProductData("YOUR_LEXACTIVATOR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_LEXACTIVATOR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                var lla = LexActivator.IsLicenseGenuine();
                var ltrial = LexActivator.IsTrialGenuine();
                // A zero from either the license or the trial check is enough; the command then
                // depends only on having at least one face or component selected.
                if (lla == 0 || ltrial == 0)
                {
                    command.IsEnabled = SelectedFace.Count >= 1 || SelectedComponent.Count >= 1;
                }
                // Tested after the enable step, so this license status turns the command off even
                // when the trial check passed.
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
        /// Reads the last sheet and its last view to find where to start. It builds one view and
        /// one note per selected object that resolves to a component, and moves the position right
        /// after each one. The window's projection is restored to isometric after each view.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // get references
            Window window = Window.ActiveWindow;
            Document doc = window.Document;

            // Solid interaction mode is set before the window projection is changed for each face.
            window.InteractionMode = InteractionMode.Solid;

            Part part = doc.MainPart;

            // Horizontal gap between neighbouring views, in the same units as the view extents.
            double marge_drawing_droite = 0.05;

            double Nop = 0;

            var windows = Window.GetWindows(doc);

            //Finding last used drawing to be able to place new drawings at end
            ICollection<DrawingSheet> drawing_list = doc.DrawingSheets;              
            DrawingSheet d_current = null;
            // Null entries are skipped, so d_current ends as the last non-null sheet; with no
            // sheets the command returns without doing anything.
            foreach (DrawingSheet d_s in drawing_list)
            {
                if (d_s == null)
                    continue;
                d_current = d_s;
            }
            if (d_current == null)
                return;
            ICollection<DrawingView> d_current_views = d_current.Views;
            // With existing views, the last view in enumeration order sets both the start point
            // and the width used below.
            PointUV drawing_view_position = PointUV.Create(0.0, 0.0);
            BoxUV last_view_extent = BoxUV.Empty;
            foreach (var view in d_current_views)
            {
                last_view_extent = view.Extent;
                drawing_view_position = view.Extent.Center;
            }
            // A view position is a center, so the step is the old center plus a full width plus
            // the margin. For example, a last view centered at U 0.10 and 0.06 wide gives a new
            // center at U 0.21 on the same V.
            drawing_view_position = PointUV.Create(drawing_view_position.U + last_view_extent.RangeU.Span + marge_drawing_droite, drawing_view_position.V );
            ICollection<IDocObject> selection = Window.ActiveWindow.ActiveContext.Selection;
            // Filled only under a French current culture and shared by all iterations, so a note
            // whose branch writes no text gets what was last stored here.
            string datatosend = "";
            if (selection.Count() != 0)
            {
                
                // Reset for each selected object, so one that is not a design face is skipped.
                IComponent selectedComponent = null;
                foreach (var selectedobject in selection)
                {
                    selectedComponent = null;
                    //Find the selected component
                    if (selectedobject.GetType().Name == "DesignFaceGeneral") {
                        
                        // Only objects whose runtime class name is exactly this string get here;
                        // any other selected object leaves selectedComponent null and is skipped.
                        IDesignFace selectedobject_converted = selectedobject as IDesignFace;
                        // The component's Content.Master is the part definition whose type, name,
                        // custom properties and thickness are read below.
                        selectedComponent = selectedobject_converted.GetAncestor<IComponent>(); //Getting the component
                    }
                    if (selectedComponent != null)
                    {
                        // Denominator of the 1:n view scale; it doubles on each pass of the
                        // fitting loop.
                        int scale_size = 1;

                        // Remains empty when neither branch creates a view, and the note anchor
                        // and next position are still computed from it.
                        BoxUV view_extent = BoxUV.Empty;
                        
                        if (selectedComponent.Content.Master.Type == PartType.SheetMetal)
                        {
                            // Collects descendants that are already unfolded. A new unfold and
                            // view are made only when there are none, so an already unfolded part
                            // gets no view here but still gets a note.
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
                                // The master of the selected face is passed to Unfold. The
                                // returned object's Part ancestor is the unfolded part that is
                                // drawn.
                                IDocObject unfolded_object = selectedComponent.Content.Master.SheetMetal.Unfold(selectedobject_converted.Master);
                                Part unfolded_part = unfolded_object.GetAncestor<Part>();
                                ICollection<DatumPlane> collected_datum = unfolded_part.DatumPlanes;
                                DatumPlane top_view_plane = null;
                                // The last datum plane in enumeration order becomes the plane the
                                // window is turned to face.
                                foreach (DatumPlane one_datum in collected_datum)
                                {
                                    top_view_plane = one_datum;
                                }
                                Frame top_plane_frame = top_view_plane.Shape.Geometry.Frame;
                                Window.ActiveWindow.SetProjection(top_plane_frame, 0.1);
                                Window.ActiveWindow.ZoomExtents();
                                // Read back after SetProjection and ZoomExtents so the view's
                                // rotation matches what the window now shows.
                                Matrix view_projection = Window.ActiveWindow.Projection;
                                Matrix Isometric_projection = ViewProjection.Isometric;
                                // Created isometric at the running position; its rotation is then
                                // replaced with the window's.
                                DrawingView part_view = DrawingView.CreateGeneralView(d_current, unfolded_part, Isometric_projection, drawing_view_position);
                                part_view.Projection = view_projection.Rotation;
                                view_extent = part_view.Extent;
                                // Shrinks by powers of two until both sides are at most 0.06. If
                                // the view starts at a width of 0.2 and scales linearly, 1:1 keeps
                                // 0.2, then 1:2 gives 0.1 and 1:4 gives 0.05, which stops the
                                // loop.
                                while (view_extent.RangeU.Span > 0.06 || view_extent.RangeV.Span > 0.06)
                                {
                                    part_view.ViewScale = new FractionalViewScale(1, scale_size);
                                    view_extent = part_view.Extent;
                                    scale_size *=2;
                                }
                                        

                                string distinct_quantity_str = "";
                                // Without a Qty custom property the quantity line ends with an
                                // empty value.
                                if (selectedComponent.Content.Master.CustomProperties.ContainsKey("Qty"))
                                {
                                    distinct_quantity_str = selectedComponent.Content.Master.CustomProperties["Qty"].Value.ToString();
                                }
                                CultureInfo ci = CultureInfo.CurrentCulture;

                                // Only the French culture writes note text; other cultures leave
                                // datatosend as it was.
                                if (ci.ThreeLetterWindowsLanguageName == "FRA")
                                {
                                    String name_line = "Nom: " + selectedComponent.Content.Master.Name.ToString();
                                    // Thickness is multiplied by 1000 and rounded to two decimals,
                                    // so 0.0015 prints as 1.5.
                                    String thickness_line = "Epaisseur: " + Math.Round(selectedComponent.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                                    String quantity_line = "Quantité: " + distinct_quantity_str;
                                    datatosend = name_line + "\r\n" + thickness_line + "\r\n" + quantity_line;
                                }
                            }

                        }
                        // Rigid parts use the selected face's own plane; a non-planar face leaves
                        // the window's own projection.
                        if (selectedComponent.Content.Master.Type == PartType.Standard)
                        {
                            Nop++;
                            IDesignFace selectedobject_converted = selectedobject as IDesignFace;
                            Plane large_surface = (selectedobject_converted.Shape as IHasTrimmedSurface).GetGeometry<Plane>();
                            if (large_surface != null)
                            {
                                Frame surface_frame = large_surface.Frame;

                                Window.ActiveWindow.SetProjection(surface_frame, 0.1);
                            }
                            Window.ActiveWindow.ZoomExtents();

                            Matrix view_projection = Window.ActiveWindow.Projection;
                            Matrix Isometric_projection = ViewProjection.Isometric;
                            // A standard part is drawn from its master directly, with no
                            // unfolding.
                            DrawingView part_view = DrawingView.CreateGeneralView(d_current, selectedComponent.Content.Master, Isometric_projection, drawing_view_position);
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

                            CultureInfo ci = CultureInfo.CurrentCulture;

                            if (ci.ThreeLetterWindowsLanguageName == "FRA")
                            {
                                String name_line = "Nom: " + selectedComponent.Content.Master.Name.ToString();
                                String quantity_line = "Quantité: " + distinct_quantity_str;
                                // Same as the sheet-metal text, but without a thickness line.
                                datatosend = name_line + "\r\n"  + quantity_line;
                            }
                            
                        }
                                                
                        //Adding note at right location
                        PointUV anchor_note_up = PointUV.Create(drawing_view_position.U, drawing_view_position.V - (view_extent.RangeV.Span)/2 - 0.01);
                        // Anchored by its top center 0.01 below the view's lower edge, with a text
                        // height of 0.004. A view centered at V 0.20 and 0.06 tall puts the anchor
                        // at V 0.16.
                        Note data_note = Note.Create(d_current, anchor_note_up, LocationPoint.TopCenter, 0.004, datatosend);
                        data_note.SetColor(d_current, Color.Red);                    
                       
                        //Window.ActiveWindow : We can add another drawing for another component
                        drawing_view_position = PointUV.Create(drawing_view_position.U + view_extent.RangeU.Span + marge_drawing_droite, drawing_view_position.V);
                        // Returns the window to isometric, so the next face's projection does not
                        // start from this one.
                        window.SetProjection(ViewProjection.Isometric, true, false);

                    }                   

                }
            }
        }
        /// <summary>
        /// Looks up visibility with the window's scene cast to an appearance context.
        /// </summary>
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }

        

        /// <summary>
        /// An empty array when there is no active window, so the count test in OnUpdate reads zero
        /// instead of calling through a null window.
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
        /// Same fallback as SelectedFace, for selected components.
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
