/*
 * Lays out drawing views for each selected face or component on the active document's last drawing
 * sheet, but only while a genuine license or trial is found. OnUpdate enables the command from the
 * license status and the SelectedFace and SelectedComponent properties. OnExecute resolves each
 * selected item to its owning component and places an isometric view of the component's master to
 * the right of the sheet's existing views, shrinking it until it fits in 60 mm. For a sheet-metal
 * master it also adds flat views with notes along a separate row that starts at flatViewX. If the
 * master has no unfolded descendant parts, it first opens the master and unfolds its single body
 * about its largest face.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Examples.Properties;
using System.Linq;
using System.Drawing.Imaging;
using Cryptlex;
using System.Globalization;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command object whose enabled state and click handling come from the OnUpdate and OnExecute
    /// overrides.
    /// </summary>
    class CreateDrawingAddViewCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDrawingAddView";
        public CreateDrawingAddViewCapsule()
            : base(
                CommandName,
                Resources.AddText,
                Resources.CreateDrawingAddView,  
                Resources.CreateDrawingLocationHint)
        { }

        /// <summary>
        /// The command starts disabled, and OnUpdate alone decides when it becomes available.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            // The command is disabled first, so a failed check or a LexActivatorException leaves
            // it disabled.
            command.IsEnabled = false;
            try
            {
                // Product data and product ID are set before the genuineness queries below, which
                // check status for this product.
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                int getstatuscode_license = LexActivator.IsLicenseGenuine();
                int getstatuscode_trial = LexActivator.IsTrialGenuine();

                // Either a genuine license or a genuine trial is enough, but the command is
                // enabled only with at least one face or component selected. For example, a
                // license that is not LA_OK, a trial that is LA_OK, no faces and two components
                // selected gives enabled.
                if ((getstatuscode_license == LexStatusCodes.LA_OK) | (getstatuscode_trial == LexStatusCodes.LA_OK))
                {
                    command.IsEnabled = (SelectedFace.Count >= 1) | (SelectedComponent.Count >= 1);
                }
               
                // An expired license wins over the trial: with a license of LA_EXPIRED and a trial
                // of LA_OK, the branch above enables the command and this branch disables it
                // again.
                if (getstatuscode_license == LexStatusCodes.LA_EXPIRED)
                {
                      command.IsEnabled = false;
                }

            }
            catch (LexActivatorException ex)
            { }
}

        protected override void OnExecute( Command command,  ExecutionContext context, Rectangle buttonRect)
        {
            // Counts the flat views made by the unfolding branch and numbers their notes. It is
            // declared outside the selection loop, so the numbering continues across all selected
            // items.
            int repere = 0;
            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;
            // Flat views and their notes start at this position, in metres, and advance like
            // startPos.
            double flatViewX = 0.1;
            double flatViewY = 0d;

            DrawingSheet sheet = null;
            ICollection<DrawingSheet> lsheet = doc.DrawingSheets;

            // Keeps the last non-null sheet in the collection. A document with no drawing sheet
            // leaves sheet null and the command returns without doing anything.
            foreach (DrawingSheet drafting in lsheet)
            {
                if (drafting == null) continue;
                sheet = drafting;
            }
            if (sheet == null) return;
            ICollection<DrawingView> views = sheet.Views;
            PointUV startPos = PointUV.Create(0, 0);
            BoxUV lastBox = BoxUV.Empty;

            // After the loop, startPos is the centre of the last view's extent and lastBox is that
            // extent. With no views they stay at the origin and BoxUV.Empty.
            foreach (DrawingView Myview in views)
            {
                lastBox = Myview.Extent;
                startPos = Myview.Extent.Center;
            }
            // Moves right by the last view's width plus a 50 mm gap. For example, a centre at U =
            // 0.20 and a width of 0.08 give U = 0.33.
            startPos = PointUV.Create(startPos.U + lastBox.RangeU.Span + 0.050, startPos.V);
            // get selected
            ICollection<IDocObject> dataSelect = Window.ActiveWindow.ActiveContext.Selection;
            IComponent partselect = null;
            if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)
            {
                foreach (IDocObject selected in dataSelect)
                {
                    // Reset for each item, so a selected object that is neither a design face nor
                    // a component places no view.
                    partselect = null;
                    // Matches on the runtime class name. A design face is replaced by the
                    // component that contains it.
                    if (selected.GetType().Name == "DesignFaceGeneral")
                    {
                        IDesignFace designFaceSelect = selected as IDesignFace;
                        partselect = designFaceSelect.GetAncestor<IComponent>();
                    }
                    if (selected.GetType().Name == "Component" | selected.GetType().Name == "ComponentGeneral")
                    {
                        partselect = selected as IComponent;
                    }
                    if (partselect != null)
                    {
                        // The view shows the component's master, placed at the current startPos.
                        DrawingView isometricView = DrawingView.CreateGeneralView(sheet, partselect.Content.Master, ViewProjection.Isometric, startPos);
                        lastBox = isometricView.Extent;
                        // Shrinking loop: while either side is over 60 mm, it applies 1:1, then
                        // 1:2, then 1:4 and so on, measuring after each step. A view that is 0.2 m
                        // wide at 1:1 gets 1:1, then 1:2 (0.1 m), then 1:4 (0.05 m), and stays at
                        // 1:4. A view that already fits keeps its scale.
                        int denominateur = 1;
                        while (lastBox.RangeU.Span > 0.060 || lastBox.RangeV.Span > 0.060)
                        {
                            isometricView.ViewScale = new FractionalViewScale(1, denominateur);
                            lastBox = isometricView.Extent;
                            denominateur *= 2;
                        }
                        // The next isometric view goes to the right of this one, after a 50 mm
                        // gap.
                        startPos = PointUV.Create(startPos.U + lastBox.RangeU.Span + 0.050, startPos.V);
                        // Only sheet-metal masters get flat views and notes.
                        if (partselect.Content.Master.Type == PartType.SheetMetal)
                        {
                            List<IPart> partsheets = new List<IPart>();
                            // je verifie que ce sont des sous parts Sheets sinon je fais rien
                            ICollection<IPart> descendantssheetmetal = partselect.Content.Master.GetDescendants<IPart>();
                            // si nb item > 0 sinon passe
                            foreach (IPart item2 in descendantssheetmetal)
                            {
                                // Collects the descendant parts whose master is already an
                                // unfolded part. Which branch runs below depends on whether any
                                // are found.
                                if (item2.Master.Type == PartType.Unfolded)
                                {
                                    partsheets.Add(item2);
                                }
                            }
                            if (partsheets.Count() == 0)
                            {

                                // lancement meilleures faces
                                Window.Create(partselect.Content.Master, true);
                                // Window.Create makes the new window active. windBest keeps a
                                // reference to it so it can be closed after all sub-parts are
                                // done.
                                Window windBest = Window.ActiveWindow;
                                IPart mpart = Window.ActiveWindow.ActiveContext.ActivePart;

                                ICollection<IDesignBody> alterBodies = mpart.Bodies;
                                // avant boucle principale
                                if (alterBodies.Count == 1)
                                {
                                    foreach (IDesignBody body in alterBodies)
                                    {
                                        ICollection<IDesignFace> desfaces = body.Faces;
                                        double maxarea = 0;
                                        ICollection<IDocObject> sheetFaces = new List<IDocObject>();
                                        // Keeps the single face with the largest area. The strict
                                        // comparison keeps the first face when several have the
                                        // same area, so sheetFaces never holds more than one face.
                                        foreach (IDesignFace currentface in desfaces)
                                        {
                                            double myCurrentArea = currentface.Area;
                                            if (myCurrentArea > maxarea)
                                            {
                                                sheetFaces.Clear();
                                                maxarea = myCurrentArea;
                                                sheetFaces.Add(currentface);
                                            }
                                        }
                                        if (sheetFaces.Count > 0)
                                        {
                                            // The face is put into the selection so that
                                            // SingleSelection below returns it. With no faces, the
                                            // selection is left as it was.
                                            Window.ActiveWindow.ActiveContext.Selection = sheetFaces;
                                        }

                                        var selection = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;
                                        var lapart = body.Parent;
                                        // Unfolds the body's parent master about the largest face.
                                        var myRetour = lapart.Master.SheetMetal.Unfold(selection);
                                    }

                                    // boucle pour part 
                                    ICollection<IPart> descendants = mpart.GetDescendants<IPart>();
                                    foreach (IPart subPart in descendants)
                                    {
                                        Window.Create(subPart.Master, true);
                                        Window windMaterial = Window.ActiveWindow;
                                        IPart myipart = windMaterial.ActiveContext.ActivePart;


                                        ICollection<IDatumPlane> datumsPlane = myipart.DatumPlanes;
                                        IDatumPlane currentDatumPlane = null;
                                        // Keeps the last datum plane; a part with none keeps the
                                        // window's own projection.
                                        foreach (IDatumPlane item2 in datumsPlane)
                                        {
                                            currentDatumPlane = item2;

                                        }
                                        // Turns the window to the datum plane's frame before
                                        // ZoomExtents. This makes the projection read below follow
                                        // that plane.
                                        if (currentDatumPlane != null)
                                        {
                                            var newplane = currentDatumPlane.Shape.Geometry.Frame;
                                            Window.ActiveWindow.SetProjection(newplane, 0.100);
                                        }
                                        Window.ActiveWindow.ZoomExtents();
                                        // Incremented before the note is built, so the first flat
                                        // view's note reads "Rep: 1".
                                        repere++;
                                        // get projection frame
                                        Matrix windowProjection = Window.ActiveWindow.Projection;
                                        Matrix iso = ViewProjection.Isometric;
                                        // add view to sheet master
                                        PointUV posFlat = PointUV.Create(flatViewX, flatViewY);
                                        DrawingView flatView = DrawingView.CreateGeneralView(sheet, subPart.Master, iso, posFlat);
                                        // Replaces the isometric orientation with the window's
                                        // rotation about the datum plane.
                                        // rotation 2D
                                        flatView.Projection = windowProjection.Rotation;
                                        lastBox = flatView.Extent;

                                        // Same halving fit as for the isometric view, restarting
                                        // at 1:1.
                                        denominateur = 1;
                                        while (lastBox.RangeU.Span > 0.060 || lastBox.RangeV.Span > 0.060)
                                        {
                                            flatView.ViewScale = new FractionalViewScale(1, denominateur);
                                            lastBox = flatView.Extent;
                                            denominateur *= 2;
                                        }
                                        // Only the U position advances; flatViewY stays 0, so all
                                        // flat views share one row.
                                        flatViewX += lastBox.RangeU.Span + 0.050;

                                        string description = "";
                                        CultureInfo culture = CultureInfo.CurrentCulture;
                                        string quantity = "";

                                        // The quantity comes from the selected component's master,
                                        // not from the sub-part. It stays empty when there is no
                                        // "Qty" property.
                                        if (partselect.Content.Master.CustomProperties.ContainsKey("Qty"))
                                        {
                                            quantity = partselect.Content.Master.CustomProperties["Qty"].Value.ToString();
                                        }
                                        // On non-French cultures, or for a sub-part that is no flat
                                        // pattern, description stays empty and an empty note is
                                        // still created.
                                        if (culture.ThreeLetterWindowsLanguageName == "FRA" && Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern != null)
                                        {
                                            string descNom = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                                            // Multiplies the thickness by 1000 to turn metres into
                                            // millimetres and rounds to two decimals. For example,
                                            // 0.0015 gives 1.5.
                                            string descEpaisseur = "Epaisseur: " + Math.Round((Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000), 2).ToString();
                                            string descQte = "Quantité: " + quantity;
                                            // Lines are joined with CRLF, so the note shows four
                                            // lines: number, name, thickness and quantity.
                                            description = "Rep: " + repere.ToString() + "\r\n" + descNom + "\r\n" + descEpaisseur + "\r\n" + descQte;
                                        }

                                        // The note goes 50 mm left of the view, at the same V.
                                        PointUV startPos0 = PointUV.Create(posFlat.U - 0.05, posFlat.V);
                                        Note viewNote = Note.Create(sheet, startPos0, default(LocationPoint), 0.004, description);
                                        // Closes the sub-part window opened for this iteration
                                        // before moving to the next descendant.
                                        windMaterial.Close();
                                    }
                                }
                                // Closes the master window opened for unfolding, after all its
                                // sub-parts are handled.
                                windBest.Close();




                            }
                            // Parts that are already unfolded are placed directly, without the
                            // unfolding step.
                            if (partsheets.Count() > 0)
                            {
                                foreach (IPart sheetPart in partsheets)
                                {
                                    // nouvelle fenetre
                                    Window.Create(sheetPart.Master, true);
                                    Window windMaterial = Window.ActiveWindow;
                                    IPart myipart = windMaterial.ActiveContext.ActivePart;


                                    ICollection<IDatumPlane> datumsPlane = myipart.DatumPlanes;
                                    IDatumPlane currentDatumPlane = null;
                                    foreach (IDatumPlane item2 in datumsPlane)
                                    {
                                        currentDatumPlane = item2;

                                    }
                                    // A sub-part without datum planes keeps the window's own
                                    // projection and has no plane notes to show.
                                    if (currentDatumPlane != null)
                                    {
                                        var newplane = currentDatumPlane.Shape.Geometry.Frame;
                                        windMaterial.SetProjection(newplane, 0.100);
                                    }
                                    windMaterial.ZoomExtents();
                                    // get projection frame
                                    Matrix windowProjection = Window.ActiveWindow.Projection;
                                    Matrix iso = ViewProjection.Isometric;
                                    // add view to sheet master
                                    PointUV posFlat = PointUV.Create(flatViewX, flatViewY);
                                    DrawingView flatView = DrawingView.CreateGeneralView(sheet, sheetPart.Master, iso, posFlat);
                                    // rotation 2D
                                    flatView.Projection = windowProjection.Rotation;
                                    // Uses a fixed 1:2 scale with no fit loop. The next X position
                                    // is advanced using the extent after this scaling.
                                    flatView.ViewScale = new DecimalViewScale(0.50);
                                    flatViewX += flatView.Extent.RangeU.Span + 0.050;


                                    // create note for each sheet

                                    string description = "";
                                    // Checks the installed UI culture, while the unfolding branch
                                    // checks the current culture. Here the description holds only
                                    // the name and the thickness, with no number or quantity.
                                    CultureInfo culture = CultureInfo.InstalledUICulture;

                                    if (culture.ThreeLetterWindowsLanguageName == "FRA")
                                    {
                                        string descNom = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                                        string descEpaisseur = "Epaisseur: " + Math.Round((Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000), 2).ToString();
                                        description = descNom + "\r\n" + descEpaisseur;

                                    }

                                    startPos = PointUV.Create(startPos.U, startPos.V);
                                    // Unlike the unfolding branch, the note is placed at the flat
                                    // view's own position, not 50 mm to its left.
                                    Note viewNote = Note.Create(sheet, posFlat, default(LocationPoint), 0.003, description);
                                    if (currentDatumPlane != null)
                                    {
                                        // Notes owned by the datum plane's master are made visible
                                        // in the scene of the window that was active when the
                                        // command started.
                                        var listnotefull = currentDatumPlane.Master.Notes;
                                        IAppearanceContext pWindowAppearancenew = window.Scene as IAppearanceContext;
                                        foreach (Note note in listnotefull)
                                        {

                                            note.SetVisibility(pWindowAppearancenew, true);
                                        }
                                    }

                                    // Closes the window opened for this unfolded part before
                                    // handling the next one.
                                    windMaterial.Close();
                                }
                            }
                        }
                    }
                }
            }
        }






        /// <summary>
        /// Checks visibility in the window's scene, used as the appearance context.
        /// </summary>
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext pWindowAppearance = window.Scene as IAppearanceContext;
            return obj.IsVisible(pWindowAppearance);
        }

        /// <summary>
        /// Returns an empty array when there is no active window, otherwise the selected design
        /// faces. OnUpdate reads its count.
        /// </summary>
        static ICollection<IDesignFace> SelectedFace
        {
            get
            {
                Window window = Window.ActiveWindow;
                return window == null ? new IDesignFace[0] : window.ActiveContext.GetSelection<IDesignFace>();
            }
        }

        /// <summary>
        /// Same pattern as SelectedFace, for selected components.
        /// </summary>
        static ICollection<IComponent> SelectedComponent
        {
            get
            {
                Window window = Window.ActiveWindow;
                return window == null ? new IComponent[0] : window.ActiveContext.GetSelection<IComponent>();
            }
        }
    }
}
