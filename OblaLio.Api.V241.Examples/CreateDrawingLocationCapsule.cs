/*
 * Runs a location-drawing command that builds one template-formatted sheet for the selected
 * components. OnUpdate enables the command when the Cryptlex licence or trial check returns 0 and
 * at least one face or component is selected. For each distinct component template in the
 * selection, OnExecute places a small isometric thumbnail, fitted by halving its scale, in a row
 * along the top of the sheet. Sheet-metal components also get flat views in a second row. A
 * component with no unfolded descendant is opened, unfolded on its largest face and fitted; one
 * that already has unfolded parts has them placed at a fixed scale. Each flat view gets a note,
 * and counters shared across the whole selection track placement and note numbering.
 */
using System;
using System.Drawing;
using OblaLio.Api.V241;
using Geo = OblaLio.Api.V241.Geometry;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using OblaLio.Api.V241.Extensibility;
using Cryptlex;
using System.Globalization;

namespace OblaLio.Api.V241.Examples
{
    internal class CreateDrawingLocationCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDrawingLocation";

        public CreateDrawingLocationCapsule()
            : base(CommandName, Properties.Resources.CreateDrawingLocationText, Properties.Resources.CreateDrawing, Properties.Resources.CreateDrawingLocationHint)
        {

        }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            command.IsEnabled = false;
            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                int genuineStatutLicence = LexActivator.IsLicenseGenuine();
                int genuineStatutTrial = LexActivator.IsTrialGenuine();
                // Either check returning 0 enables the command, subject to the selection; the
                // licence check returning 20 then disables it regardless. A LexActivatorException
                // leaves the command disabled.
                if ((genuineStatutLicence == 0 | genuineStatutTrial == 0))
                {
                    command.IsEnabled = (SelectedFace.Count >= 1) | (SelectedComponent.Count >= 1 ) ;
                }
                if (genuineStatutLicence == 20)
                {
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException)
            {
            }
        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            Window window = Window.ActiveWindow;
            Document document = window.Document;
            window.InteractionMode = InteractionMode.Solid;
            Part mainPart = document.MainPart;
            DrawingSheet drawingSheet = null;
            string link_template = Properties.Settings.Default.txt_drawing_template;
            // Only an empty template setting stops the command here, before any sheet is created.
            if (link_template == "")
            {
                MessageBox.Show("Renseigner un format dans les options");
                return;
            }
            Document docFormat = Document.Load(link_template);
            var drawingSheets = docFormat.DrawingSheets;
            // The first sheet of the template document supplies the format.
            DrawingSheet sheetFormat = drawingSheets.ToList()[0];
            drawingSheet = DrawingSheet.Create(document, 0.42, 0.297);
            drawingSheet.SetFormat(sheetFormat);
            double width = 0.42;
            double height = 0.297;
            double width_miniature = 0.02;
            double height_miniature = 0.02;
            double position_X_vue = 0.1;
            // position_X_vue is advanced after every flat view, so flat views from all selected
            // sheet-metal components share one row at V = 0.
            double position_Y_vue = 0;
            double position_X_note = 0;
            // cpt_n numbers the flat-view notes across the whole selection and is never reset per
            // component.
            int cpt_n = 0;
            // Thumbnails start near the top-left corner, at (0.05, 0.297 - 0.02 = 0.277).
            Geo.PointUV pos = Geo.PointUV.Create(0.05, height - height_miniature);
            ICollection<IDocObject> objs = Window.ActiveWindow.ActiveContext.Selection;
            IComponent comDef = null;
            // Holds the templates already drawn, so two selected objects that share a template
            // produce one thumbnail and one set of flat views.
            List<Part> listpart_done = new List<Part>();
            if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)
            {
                foreach (IDocObject obj in objs)
                {
                    // The type is matched by runtime class name, and a selected face maps to its
                    // ancestor component. comDef is not reset between objects, so an object of
                    // another type keeps the previous component, whose template is already listed
                    // and is therefore skipped.
                    if (obj.GetType().Name == "DesignFaceGeneral")
                    {
                        var designFace = obj as IDesignFace;
                        comDef = designFace.GetAncestor<IComponent>();
                    }
                    if (obj.GetType().Name == "Component" | obj.GetType().Name == "ComponentGeneral")
                    {
                        comDef = obj as IComponent;
                    }
                    if (comDef != null)
                    {
                        if (listpart_done.Contains((comDef.Master.Template)))
                        {
                            continue;
                        }
                        else
                        {
                            if (!listpart_done.Contains((comDef.Master.Template)))
                            {
                                listpart_done.Add(comDef.Master.Template);
                            }

                            DrawingView drawingViewMiniature = DrawingView.CreateGeneralView(drawingSheet, comDef.Content.Master, ViewProjection.Isometric, pos);
                            var extent = drawingViewMiniature.Extent;
                            int scaleDenominator = 1;
                            // The scale goes 1:1, 1:2, 1:4 and so on until both spans are at most
                            // 0.060. For example, a view spanning 0.2 at 1:1 gives 0.1 at 1:2 and
                            // 0.05 at 1:4, where the loop stops with scaleDenominator at 8.
                            while (extent.RangeU.Span > 0.060 || extent.RangeV.Span > 0.060)
                            {
                                drawingViewMiniature.ViewScale = new FractionalViewScale(1, scaleDenominator);
                                extent = drawingViewMiniature.Extent;
                                scaleDenominator *= 2;
                            }
                            // The next thumbnail starts 0.05 to the right of this one's fitted
                            // width, on the same row.
                            pos = Geo.PointUV.Create(pos.U + extent.RangeU.Span + 0.05, pos.V);
                            // Only sheet-metal masters get flat views; other components end with
                            // their thumbnail.
                            if (comDef.Content.Master.Type == PartType.SheetMetal)
                            {
                                List<IPart> listPartDepliee = new List<IPart>();
                                ICollection<IPart> descendants = comDef.Content.Master.GetDescendants<IPart>();
                                foreach (IPart part in descendants)
                                {
                                    if (part.Master.Type == PartType.Unfolded)
                                    {
                                        MessageBox.Show("déplié");
                                        listPartDepliee.Add(part);
                                    }
                                }
                                // With no unfolded descendant, the master is opened so it can be
                                // unfolded; otherwise the existing unfolded parts are drawn in the
                                // branch below.
                                if (listPartDepliee.Count() == 0)
                                {
                                    Window edite = Window.Create(comDef.Content.Master, true);
                                    Window winActive = Window.ActiveWindow;
                                    IPart pas = Window.ActiveWindow.ActiveContext.ActivePart;

                                    ICollection<IDesignBody> bodies = pas.Bodies;
                                    // The unfold runs only when the part has exactly one body.
                                    if (bodies.Count == 1)
                                    {
                                        foreach (IDesignBody dos in bodies)
                                        {
                                            ICollection<IDesignFace> df = dos.Faces;
                                            double aireMax = 0;
                                            IDesignFace dfMax;
                                            {
                                                ICollection<IDocObject> tm = new List<IDocObject>();
                                                foreach (IDesignFace d_f in df)
                                                {
                                                    double aire = d_f.Area;
                                                    // The comparison is strict, so among faces of equal
                                                    // area the first one found is kept; tm holds only
                                                    // the current largest face.
                                                    if (aire > aireMax)
                                                    {
                                                        tm.Clear();
                                                        dfMax = d_f;
                                                        aireMax = aire;
                                                        tm.Add(d_f);
                                                    }
                                                }
                                                if (tm.Count > 0)
                                                {
                                                    // If every face has zero area, tm stays empty and
                                                    // the selection is left as it was, so
                                                    // SingleSelection then reads whatever was selected
                                                    // before.
                                                    Window.ActiveWindow.ActiveContext.Selection = tm;
                                                }
                                                DesignFace selectedDesignFace = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;
                                                IPart part = dos.Parent;

                                                // The unfold is driven by the largest face, read
                                                // back through the selection as a DesignFace.
                                                IDocObject unfoldedBody = part.Master.SheetMetal.Unfold(selectedDesignFace);

                                                ICollection<IComponent> childplatejunct2 = Window.ActiveWindow.ActiveContext.ActivePart.Components;
                                            }
                                        }
                                        // The descendants are read after the unfold, and each one
                                        // gets its own window, flat view and note.
                                        ICollection<IPart> descendant = pas.GetDescendants<IPart>();
                                        foreach (IPart partt in descendant)
                                        {
                                            Window bodred = Window.Create(partt.Master, true);
                                            Window winAct = Window.ActiveWindow;
                                            IPart p = winAct.ActiveContext.ActivePart;
                                            ICollection<IDatumPlane> planPart = p.DatumPlanes;
                                            IDatumPlane datumPlane = null;
                                            // The last datum plane in the collection sets the
                                            // viewing frame; a part without datum planes leaves
                                            // datumPlane null and keeps the window's own projection.
                                            foreach (IDatumPlane pla in planPart)
                                            {
                                                datumPlane = pla;
                                            }
                                            if (datumPlane != null)
                                            {
                                                Geo.Frame planeFrame = datumPlane.Shape.Geometry.Frame;
                                                Window.ActiveWindow.SetProjection(planeFrame, 0.1);
                                            }
                                            Window.ActiveWindow.ZoomExtents();
                                            cpt_n += 1;
                                            // The view is created isometric, then its projection
                                            // is replaced by the rotation of the window's
                                            // projection. That projection follows the datum plane,
                                            // if one was set, and the zoom to extents.
                                            Geo.Matrix projectionActive = Window.ActiveWindow.Projection;
                                            Geo.Matrix ISO = ViewProjection.Isometric;
                                            DrawingViewScale viewScaleDef = null;
                                            Geo.PointUV posVue = Geo.PointUV.Create(position_X_vue, position_Y_vue);
                                            DrawingView flatView = DrawingView.CreateGeneralView(drawingSheet, partt.Master, ISO, posVue);
                                            flatView.Projection = projectionActive.Rotation;
                                            extent = flatView.Extent;
                                            // Each flat view is fitted on its own, from 1:1.
                                            scaleDenominator = 1;
                                            while (extent.RangeU.Span > 0.060 || extent.RangeV.Span > 0.060)
                                            {
                                                flatView.ViewScale = new FractionalViewScale(1, scaleDenominator);
                                                extent = flatView.Extent;
                                                scaleDenominator *= 2;
                                            }
                                            // The next flat view starts 0.05 to the right of this one.
                                            position_X_vue = posVue.U + extent.RangeU.Span + 0.05;

                                            string nom = "";
                                            CultureInfo myCI = CultureInfo.CurrentCulture;
                                            string quantity = "";
                                            // The quantity comes from the component's "Qty"
                                            // property and stays empty when there is none.
                                            if (comDef.Content.Master.CustomProperties.ContainsKey("Qty"))
                                            {
                                                quantity = comDef.Content.Master.CustomProperties["Qty"].Value.ToString();
                                            }
                                            // Note text is filled in only for a French culture and
                                            // a flat pattern; otherwise the note is created with
                                            // empty text.
                                            if(myCI.ThreeLetterWindowsLanguageName == "FRA" && Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern != null)
                                            {
                                                string nameLine = ("Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString());
                                                // The thickness is multiplied by 1000 and rounded to
                                                // two decimals; for example, 0.0015 gives 1.5.
                                                string thicknessLine = ("Epaisseur: " + Math.Round((Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000), 2).ToString());
                                                string quantityLine = ("Quantité: " + quantity);
                                                // With cpt_n at 3, the first line reads "Rep: 3",
                                                // followed by the name, thickness and quantity
                                                // lines.
                                                nom = "Rep: " + (cpt_n).ToString() +
                                                "\r\n" + nameLine + "\r\n" + thicknessLine + "\r\n" + quantityLine;
                                            }
                                            // The note sits 0.05 to the left of the view position,
                                            // with text height 0.004.
                                            Geo.PointUV pos_note = Geo.PointUV.Create(posVue.U - 0.05, posVue.V);
                                            Note note = Note.Create(drawingSheet, pos_note, 0, 0.004, nom);
                                            winAct.Close();

                                        }

                                    }
                                    // Closes the window opened on the component's master once all
                                    // its descendants are drawn.
                                    winActive.Close();
                                }

                                // Decoupe de la forme
                                if (listPartDepliee.Count() > 0)
                                {
                                    foreach (IPart part in listPartDepliee)
                                    {
                                        // Each existing unfolded part is opened so that the
                                        // projection can be taken from its last datum plane, as in
                                        // the branch above.
                                        Window strip = Window.Create(part.Master, true);
                                        Window winActive = Window.ActiveWindow;
                                        IPart p = winActive.ActiveContext.ActivePart;
                                        ICollection<IDatumPlane> planPart = p.DatumPlanes;
                                        IDatumPlane datumPlane = null;
                                        foreach (IDatumPlane pla in planPart)
                                        {
                                            datumPlane = pla;
                                        }
                                        if (datumPlane != null)
                                        {
                                            Geo.Frame planeFrame = datumPlane.Shape.Geometry.Frame;
                                            winActive.SetProjection(planeFrame, 0.1);
                                        }
                                        winActive.ZoomExtents();
                                        Geo.Matrix projectionActive = Window.ActiveWindow.Projection;
                                        Geo.Matrix ISO = ViewProjection.Isometric;
                                        Geo.PointUV posVue = Geo.PointUV.Create(position_X_vue, position_Y_vue);
                                        DrawingView flatView = DrawingView.CreateGeneralView(drawingSheet, part.Master, ISO, posVue);
                                        flatView.Projection = projectionActive.Rotation;
                                        // No fitting loop runs here; every existing unfolded part
                                        // is placed at a fixed decimal scale of 0.5, and the row
                                        // advances by its resulting width plus 0.05.
                                        flatView.ViewScale = new DecimalViewScale(0.5);
                                        position_X_vue = posVue.U + flatView.Extent.RangeU.Span + 0.05;
                                        string txt = "";
                                        // This branch tests the installed UI culture, not the
                                        // current culture used above, and fills in only the name
                                        // and thickness.
                                        CultureInfo myCI = CultureInfo.InstalledUICulture;
                                        if(myCI.ThreeLetterWindowsLanguageName == "FRA")
                                        {
                                            string nom = ("Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString());
                                            string ep = ("Epaisseur: " + Math.Round((Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000), 2).ToString());

                                            txt = (nom + "\r\n" + ep);
                                        }
                                        Geo.PointUV pos_letxt = Geo.PointUV.Create(posVue.U, posVue.V);
                                        // This note sits at the view position itself, with text
                                        // height 0.003.
                                        Note note = Note.Create(drawingSheet, pos_letxt, 0, 0.003, txt);
                                        // Notes on the datum plane's master are made visible in
                                        // the scene of the window active at the start of
                                        // OnExecute; without a datum plane, the empty list makes
                                        // this loop do nothing.
                                        var planeNotes = datumPlane != null ? datumPlane.Master.Notes : new List<Note>();
                                        var appearanceContext2 = window.Scene as IAppearanceContext;
                                        foreach (Note planeNote in planeNotes)
                                        {
                                            planeNote.SetVisibility(appearanceContext2, true);
                                        }
                                        winActive.Close();
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // inclus window de format de feuille
            if (Properties.Settings.Default.checkBoxOpenSheet.Equals(true))
            {
                Window drawing = Window.Create(drawingSheet);

            }
        }
        /// <summary>
        /// Reports whether obj is visible in the appearance context of the window's scene.
        /// </summary>
        static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext appearanceContext = window.Scene as IAppearanceContext;
            return obj.IsVisible(appearanceContext);
        }

        /// <summary>
        /// Returns an empty array when no window is active, so OnUpdate can take Count without a
        /// null check.
        /// </summary>
        static ICollection<IDesignFace> SelectedFace
        {
            get
            {
                Window window1 = Window.ActiveWindow;
                if (window1 != null)
                    return window1.ActiveContext.GetSelection<IDesignFace>();
                else
                    return new IDesignFace[0];
            }
        }
        /// <summary>
        /// Like SelectedFace, returns an empty array when no window is active.
        /// </summary>
        static ICollection<IComponent> SelectedComponent
        {
            get
            {
                Window window1 = Window.ActiveWindow;
                if (window1 != null)
                    return window1.ActiveContext.GetSelection<IComponent>();
                else
                    return new IComponent[0];
            }
        }

    }
}
