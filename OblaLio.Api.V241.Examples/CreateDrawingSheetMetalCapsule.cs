/*
 * Builds drawing sheets for sheet metal parts. Each sheet gets a flat-pattern view scaled to fit,
 * a red note with the part's name, thickness and quantity, and a datum plane made visible before
 * ShowDimension runs. OnUpdate enables the command only when a license or trial check passes and a
 * window is active. OnExecute works on the selected faces and components, or on the main part's
 * components when nothing is selected. For each item it opens the part in its own window, runs
 * NewDrawingSheet there and fills the new sheet. It then closes the part window and, depending on
 * a saved setting, the sheet window too. Window.ActiveWindow is read again after each command call
 * because those commands change which window is active.
 */
using System;
using System.Linq;
using Cryptlex;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command whose enabled state is refreshed in OnUpdate and whose work runs in OnExecute.
    /// </summary>
    class CreateDrawingSheetMetalCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDrawingSheetMetal";

        /// <summary>
        /// Text, icon and hint come from the project resources, so they change in the resource
        /// file, not here.
        /// </summary>
        public CreateDrawingSheetMetalCapsule()
            : base(
            CommandName,
            Properties.Resources.CreateDrawingSheetMetalText, // Command Text
            Properties.Resources.CreateDrawing, // Icon
            Properties.Resources.CreateDrawingSheetMetalHint) // Hint
        {
        }

        /// <summary>
        /// Starts disabled; only OnUpdate can turn it on.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            // Disable by default
            command.IsEnabled = false;
        }

        /// <summary>
        /// Recomputes the enabled state on every call starting from disabled, so any path that
        /// never reaches an enabling line leaves the command off. That includes a
        /// LexActivatorException swallowed below.
        /// </summary>
        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;

            // Disable by default
            command.IsEnabled = false;

            // Product data and ID are set first, because LexActivator needs them before any status
            // call.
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
                // A genuine license or a genuine trial is enough, and the command is then enabled
                // only when a window is active.
                if (ldisp == LexStatusCodes.LA_OK | tdisp == LexStatusCodes.LA_OK)
                {
                    // Enable the command
                    command.IsEnabled = window != null;
                }
                // Runs after the enabling test, so an expired license turns the command off even
                // when the trial is genuine. For example, ldisp = LA_EXPIRED and tdisp = LA_OK
                // gives enabled, then disabled.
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

        /// <summary>
        /// Relies on an active window, which OnUpdate requires before enabling. Picks the
        /// per-selection path or the main-part path by whether anything is selected.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;
            
            // Get main part
            Part mainPart = doc.MainPart;

            // Get components which are members of our mainPart
            System.Collections.Generic.ICollection<IComponent> components = mainPart.GetDescendants<IComponent>();

            IDesignFace designFace = null;
            IComponent designComponent = null;
            // Templates already handled in the main-part path; only the first component of each
            // template gets a sheet.
            System.Collections.Generic.List<Part> templates = new System.Collections.Generic.List<Part>();

            System.Collections.Generic.ICollection<IDocObject> selection = Window.ActiveWindow.ActiveContext.Selection;
            // Datum planes made the selection just before ShowDimension runs. It is cleared for
            // each selected item.
            System.Collections.Generic.List<IDocObject> planesToShow = new System.Collections.Generic.List<IDocObject>();
            // Where the flat view is placed. It carries over between items, so a sheet with no
            // views reuses the previous item's position.
            PointUV positionVueDepliee = PointUV.Create(0, 0);

            // Note text, filled only on French-culture systems; otherwise it keeps an earlier
            // item's text or stays empty.
            string meta = "";
            string qty = "";

            // Is face or body selected ?
            if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)
            {
                foreach (IDocObject dispObj in selection)
                {
                    // Matched by runtime type name, so a face or component wrapped in another type
                    // leaves designComponent null and is skipped.
                    designComponent = null;
                    if (dispObj.GetType().Name == "DesignFaceGeneral")
                    {
                        // A selected face makes its owning component the one to draw, and the face
                        // is later used to unfold from.
                        designFace = dispObj as IDesignFace;
                        designComponent = designFace.GetAncestor<IComponent>();
                    }
                    if (dispObj.GetType().Name == "Component" || dispObj.GetType().Name == "ComponentGeneral")
                    {
                        designComponent = dispObj as IComponent;
                    }
                    if (designComponent == null)
                    {
                        continue;
                    }
                    // Only the datum planes drawn on this item's sheet are shown by ShowDimension.
                    planesToShow.Clear();
                    
                    // Opens the component's master part in its own window. NewDrawingSheet then
                    // acts on it and makes the new sheet window active, which is why the active
                    // scene is read as a DrawingSheet.
                    Window dispWindow = Window.Create(designComponent.Content.Master, true);
                    Window newWindow = Window.ActiveWindow;
                    Command.Execute("NewDrawingSheet");
                    DrawingSheet sheet = (DrawingSheet)Window.ActiveWindow.Scene;

                    // Scale denominator, doubled by the fitting loop below.
                    int denominateur = 1;

                    BoxUV enveloppeRecu = BoxUV.Empty;
                    PointUV positionRegle;
                    Note cartouche;
                    Window regleWindow;

                    // Sheet Metal
                    if (designComponent.Content.Master.Type == PartType.SheetMetal)
                    {

                        double coteCarreau = 0.02; // 2cm
                        double posX0 = 0.02; // 20 mm
                        double posY0 = 0.1; // 100 mm
                        double posX = 0;
                        double posY = 0;
                        double entraxe = 0;
                        int compteur = 0;

                        // On récupere la positon de la premiere vue géneral (celle du part)
                        foreach (DrawingView view in sheet.Views)
                        {
                            // Only the first view's extent and centre are used; the break stops
                            // after it. With no views, enveloppeRecu stays empty and the earlier
                            // position is kept.
                            enveloppeRecu = view.Extent;
                            positionVueDepliee = view.Extent.Center;
                            break;
                        }

                        // position de la vue depliee (elle sera positionnée à coté de la vue général du corps)
                        positionVueDepliee = PointUV.Create(positionVueDepliee.U + enveloppeRecu.RangeU.Span + 0.2, positionVueDepliee.V);

                        // Replacer chaque élément déplié sur la feuille
                        System.Collections.Generic.List<IPart> foldParts = new System.Collections.Generic.List<IPart>();
                        // Every unfolded descendant gets its own view at the same position, and
                        // foldView ends up being the last one created.
                        System.Collections.Generic.ICollection<IPart> allParts = designComponent.Content.Master.GetDescendants<IPart>();
                        DrawingView foldView = null;
                        foreach (IPart part in allParts)
                        {
                            // Look for sheet metal component
                            if (part.Master.Type == PartType.Unfolded)
                            {
                                // Shows a message for each unfolded part found; the command waits
                                // until it is closed.
                                System.Windows.Forms.MessageBox.Show("déplié");
                                foldParts.Add(part);

                                // Création de la vue dépliée
                                foldView = DrawingView.CreateGeneralView(sheet, part.Master, window.HomeProjection, positionVueDepliee);

                                // Outline style applies to views of unfolded parts found here. The
                                // view made in the branch below keeps its default style.
                                foldView.Style = DrawingViewStyle.Outline;

                                // Créer un plan de vue en fonction du datum plane (coté du spleat)
                                DatumPlane datumplane = part.Master.DatumPlanes.ToArray<DatumPlane>()[0];
                                // Orients the view to face the unfolded part's first datum plane,
                                // so the part needs at least one. The window projection is set
                                // from the plane's frame, and only the rotation of the resulting
                                // matrix is copied to the view.
                                Frame projectionOrientation = datumplane.Shape.Geometry.Frame;
                                Window.ActiveWindow.SetProjection(projectionOrientation, 0.1);
                                Window.ActiveWindow.ZoomExtents();
                                Matrix planeProjection = Window.ActiveWindow.Projection;
                                Matrix isometricProjection = ViewProjection.Isometric;
                                foldView.Projection = planeProjection.Rotation;
                                // Extent is read after reorienting, since the rotation changes the
                                // view's size on the sheet.
                                enveloppeRecu = foldView.Extent;
                                datumplane.SetVisibility(sheet, true);
                                // Add plane to selection to hide it
                                planesToShow.Add(datumplane);
                            }
                        }

                        // No unfolded part exists yet, so one is made from the selected face, or
                        // without a face when a component is selected.
                        if (foldParts.Count().Equals(0))
                        {
                            // A selected component is not a face, so Unfold gets null; a selected
                            // face unfolds from that face's master.
                            IDesignFace selectedFace = dispObj as IDesignFace;
                            IDocObject unfoldResult = designComponent.Content.Master.SheetMetal.Unfold(selectedFace == null ? null : selectedFace.Master);
                            // The new unfolded part is the Part that owns the object returned by
                            // Unfold.
                            Part foldPart = unfoldResult.GetAncestor<Part>();

                            // Create the drawing view
                            System.Collections.Generic.ICollection<DatumPlane> planes = foldPart.DatumPlanes;
                            DatumPlane plane = null;
                            // Keeps the last datum plane of the unfolded part; at least one is
                            // needed, since plane is used right after.
                            foreach (DatumPlane datumplane in planes)
                            {
                                plane = datumplane;
                            }

                            Frame projectionOrientation = plane.Shape.Geometry.Frame;
                            Window.ActiveWindow.SetProjection(projectionOrientation, 0.1);
                            Window.ActiveWindow.ZoomExtents();
                            Matrix planeProjection = Window.ActiveWindow.Projection;
                            Matrix isometricProjection = ViewProjection.Isometric;

                            DrawingViewScale viewScale = null;
                            // Created with an isometric projection and then turned to the plane's
                            // rotation, as in the branch above.
                            foldView = DrawingView.CreateGeneralView(sheet, foldPart, isometricProjection, positionVueDepliee);
                            foldView.Projection = planeProjection.Rotation;

                            enveloppeRecu = foldView.Extent;
                            plane.SetVisibility(sheet, true);

                            planesToShow.Add(plane);

                            System.Collections.Generic.ICollection<Note> notes = plane.Notes;
                        }
                        // The unfolded view, found or just made, is fitted and noted the same way.
                        Layer dimLayer = doc.GetLayer("Dimension");
                        Layer bendDimensionLayer = doc.GetLayer("Cotes de pliage");

                        // Both layers are made visible on this sheet only.
                        dimLayer.SetVisible(sheet, true);
                        bendDimensionLayer.SetVisible(sheet, true);

                        // Fits the view within 0.06 in both directions by trying 1:1, 1:2, 1:4 and
                        // so on, reading the extent after each scale. Say the view is 0.2 wide at
                        // 1:1 and shrinks with the scale: 1:2 gives 0.1 and 1:4 gives 0.05. The
                        // loop stops there with denominateur left at 8. A view already within 0.06
                        // keeps its scale.
                        while (enveloppeRecu.RangeU.Span > 0.06 | enveloppeRecu.RangeV.Span > 0.06)
                        {

                            FractionalViewScale viewScaleScale = new FractionalViewScale(1, denominateur);

                            foldView.ViewScale = viewScaleScale;
                            enveloppeRecu = foldView.Extent;

                            denominateur = denominateur * 2;


                            DrawingViewScale viewScaleScaleOld = viewScaleScale;

                        }


                        qty = "";
                        // Qty is optional; without it the note shows an empty quantity.
                        if (designComponent.Content.Master.CustomProperties.ContainsKey("Qty"))
                        {
                            qty = designComponent.Content.Master.CustomProperties["Qty"].Value.ToString();
                        }

                        System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
                        // The note text is built only when the culture's Windows language code is
                        // FRA. Elsewhere meta keeps its last value, which is empty for the first
                        // item.
                        if (ci.ThreeLetterWindowsLanguageName == "FRA")
                        {
                            string nomPiece = "Nom: " + designComponent.Content.Master.Name.ToString();
                            // Thickness in metres times 1000, rounded to two places: 0.0015 gives
                            // 1.5.
                            string epaisseur = "Epaisseur: " + Math.Round(designComponent.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                            string qte = "Quantité: " + qty;
                            meta = nomPiece + "\r\n" + epaisseur + "\r\n" + qte;
                        }
                        // Puts the note below the flat view, at the view centre's U and with V
                        // lowered by half the view height plus 0.025. A view centred at (0.38,
                        // 0.15) and 0.05 high gives (0.38, 0.1).
                        positionRegle = PointUV.Create(positionVueDepliee.U, positionVueDepliee.V - enveloppeRecu.RangeV.Span / 2 - 0.025);
                        cartouche = Note.Create(sheet, positionRegle, LocationPoint.BottomLeft, 0.004, meta); // Dit et regle les parametres du txt (valeur, taille, position)
                        cartouche.SetColor(sheet, System.Drawing.Color.Red);
                    }

                    // The active window here is the sheet window; it is kept so it can be closed
                    // after the part window.
                    regleWindow = Window.ActiveWindow;
                    // For parts that aren't sheet metal, planesToShow is empty, so ShowDimension
                    // runs with an empty selection.
                    Window.ActiveWindow.ActiveContext.Selection = planesToShow;
                    
                    Command.Execute("ShowDimension");
                    // Closes the part window opened for this item; the sheet window stays open
                    // unless the setting below is unchecked.
                    dispWindow.Close();

                    if (Properties.Settings.Default.checkBoxOpenSheet.Equals(false))
                    {
                        regleWindow.Close();
                    }
                }
            }

            // Whole body selected
            else if (Window.ActiveWindow.ActiveContext.Selection.Count() == 0)
            {
                foreach (IComponent component in components)
                {
                    // Components that share a template are handled once: the first adds the
                    // template and later ones skip.
                    if (!templates.Contains(component.Master.Template))
                    {
                        if (!templates.Contains(component.Master.Template))
                        {
                            templates.Add(component.Master.Template);
                        }
                    }
                    else
                    {
                        continue;
                    }
                    // Flat-pattern parts are skipped and get no sheet.
                    if (component.Content.Master.Type == PartType.Unfolded)
                    {
                        continue;
                    }

                    // Opens the component's master in its own window, which becomes active. Calls
                    // through Window.ActiveWindow act on it until NewDrawingSheet switches to the
                    // sheet.
                    Window dispWindow = Window.Create(component.Content.Master, true);
                    Window newWindow = Window.ActiveWindow;

                    IDocObject selectedObject = null;
                    IPart foldPart = null;

                    // Sheet Metal
                    if (component.Content.Master.Type == PartType.SheetMetal)
                    {
                        System.Collections.Generic.List<IPart> foldParts = new System.Collections.Generic.List<IPart>();
                        System.Collections.Generic.ICollection<IPart> allParts = component.Content.Master.GetDescendants<IPart>();
                        foreach (IPart part in allParts)
                        {
                            // Look for sheet metal component
                            if (part.Master.Type == PartType.Unfolded)
                            {
                                foldParts.Add(part);
                            }
                        }
                        // With no unfolded part yet, each body of the active part is unfolded. The
                        // face used is the largest face of the first body that yields one.
                        if (foldParts.Count().Equals(0))
                        {
                            IPart p = Window.ActiveWindow.ActiveContext.ActivePart;
                            DesignFace selectedFace = null;

                            foreach (IDesignBody body in p.Bodies)
                            {
                                if (selectedFace == null)
                                {
                                    // on recupere la plus grande face avec les iface
                                    double areaMax = 0;
                                    IDesignFace faceMax = null;

                                    System.Collections.Generic.ICollection<IDocObject> faceElementMax = new System.Collections.Generic.List<IDocObject>();

                                    // With a single face, that face is taken and the selection is
                                    // left alone, so selectedFace then comes from whatever is
                                    // already selected.
                                    if (body.Faces.Count() == 1)
                                    {
                                        foreach (IDesignFace face in body.Faces)
                                        {
                                            faceMax = face;
                                        }
                                    }
                                    else
                                    {
                                        // Keeps the face with the strictly largest area, and the
                                        // first one wins on ties. For areas 3, 5, 5 the second
                                        // face is chosen.
                                        foreach (IDesignFace face in body.Faces)
                                        {
                                            double area = face.Area;

                                            if (area > areaMax)
                                            {
                                                faceElementMax.Clear();
                                                faceMax = face;
                                                areaMax = area;
                                                faceElementMax.Add(face);
                                            }
                                        }
                                        // The largest face becomes the window's selection, and
                                        // SingleSelection reads it back as the face to unfold
                                        // from.
                                        if (faceElementMax.Count > 0) Window.ActiveWindow.ActiveContext.Selection = faceElementMax;
                                    }

                                    // The cast gives null when the selection is not a DesignFace,
                                    // and then the next body is searched again.
                                    selectedFace = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;
                                }
                                IPart foldParent = body.Parent;

                                // Unfolds the body's parent part; once a face is found it is
                                // reused for every later body.
                                IDocObject foldResult = foldParent.Master.SheetMetal.Unfold(selectedFace);
                            }
                        }
                        // Créer une nouvelle feuille
                        Command.Execute("NewDrawingSheet");

                        // Initier les settings

                        double coteCarreau = 0.02; // 2cm
                        double posX0 = 0.02; // 20 mm
                        double posY0 = 0.1; // 100 mm
                        double posX = 0;
                        double posY = 0;
                        double entraxe = 0;
                        int compteurVue = 0;

                        // The sheet created by NewDrawingSheet is now the active scene.
                        DrawingSheet drawingSheet = (DrawingSheet)Window.ActiveWindow.Scene;

                        //Create the drawing view
                        int denominateur = 1;

                        BoxUV enveloppeRecu = BoxUV.Empty;
                        PointUV positionRegle;
                        Note cartouche;

                        // On récupere la positon de la premiere vue géneral (celle du part)
                        foreach (DrawingView view in drawingSheet.Views)
                        {
                            enveloppeRecu = view.Extent;
                            positionVueDepliee = view.Extent.Center;
                            break;
                        }

                        // position de la vue depliee (elle sera positionnée à coté de la vue général du corps)
                        foldPart = component.Content.Master.GetDescendants<IPart>().First(part => part.Master.Type == PartType.Unfolded);
                        // Places the flat view to the right of the first view by that view's width
                        // plus 0.2: centre (0.1, 0.15) and width 0.08 give (0.38, 0.15). foldPart,
                        // just above, is the first unfolded descendant, and First throws if the
                        // part still has none.
                        positionVueDepliee = PointUV.Create(positionVueDepliee.U + enveloppeRecu.RangeU.Span + 0.2, positionVueDepliee.V);

                        // Creation de la vue dépliée
                        DrawingView foldView = DrawingView.CreateGeneralView(drawingSheet, foldPart.Master, window.HomeProjection, positionVueDepliee);

                        foldView.Style = DrawingViewStyle.Outline;

                        // Créer un plan de vue en fonction du datum plane (coté du spleat)
                        DatumPlane datumplane = (foldPart.Master.DatumPlanes.ToArray<DatumPlane>()[0]);
                        // Same orientation as the selection path: the first datum plane's frame
                        // sets the window projection, and its rotation goes to the view.
                        Frame projectionOrientation = datumplane.Shape.Geometry.Frame;
                        Window.ActiveWindow.SetProjection(projectionOrientation, 0.1);
                        Window.ActiveWindow.ZoomExtents();
                        Matrix planeProjection = Window.ActiveWindow.Projection;
                        Matrix isometricProjection = ViewProjection.Isometric;
                        foldView.Projection = planeProjection.Rotation;

                        // Extent is read after reorienting, since the scale loop below starts from
                        // the current size.
                        enveloppeRecu = foldView.Extent;
                        datumplane.SetVisibility(drawingSheet, true);

                        // Add plane to selection to hide it
                        planesToShow.Add(datumplane);

                        System.Collections.Generic.ICollection<Note> notes = datumplane.Notes;
                        Layer dimLayer = doc.GetLayer("Dimension");
                        Layer bendDimensionLayer = doc.GetLayer("Cotes de pliage");

                        dimLayer.SetVisible(drawingSheet, true);
                        bendDimensionLayer.SetVisible(drawingSheet, true);

                        // Same fitting loop as the selection path: the scale halves until both
                        // spans are within 0.06.
                        while (enveloppeRecu.RangeU.Span > 0.06 | enveloppeRecu.RangeV.Span > 0.06)
                        {

                            FractionalViewScale viewScaleScale = new FractionalViewScale(1, denominateur);

                            foldView.ViewScale = viewScaleScale;
                            enveloppeRecu = foldView.Extent;

                            denominateur = denominateur * 2;


                            DrawingViewScale viewScaleScaleOld = viewScaleScale;

                        }

                        // Reset for each component so one part's quantity is not carried to the
                        // next.
                        qty = "";
                        if (component.Content.Master.CustomProperties.ContainsKey("Qty"))
                        {
                            qty = component.Content.Master.CustomProperties["Qty"].Value.ToString();
                        }

                        System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
                        // Note text is built only on French culture; elsewhere meta keeps its
                        // previous value.
                        if (ci.ThreeLetterWindowsLanguageName == "FRA")
                        {
                            string nomPiece = "Nom: " + component.Content.Master.Name.ToString();
                            string epaisseur = "Epaisseur: " + Math.Round(component.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                            string qte = "Quantité: " + qty;
                            meta = nomPiece + "\r\n" + epaisseur + "\r\n" + qte;
                        }

                        // Same placement rule as the selection path: below the flat view by half
                        // its height plus 0.025.
                        positionRegle = PointUV.Create(positionVueDepliee.U, positionVueDepliee.V - enveloppeRecu.RangeV.Span / 2 - 0.025);

                        cartouche = Note.Create(drawingSheet, positionRegle, LocationPoint.BottomLeft, 0.004, meta); // Dit et regle les parametres du txt (valeur, taille, position)
                        cartouche.SetColor(drawingSheet, System.Drawing.Color.Red);
                    }
                    
                    // Creation FEUILLE SI PART
                    if (component.Content.Master.Type == PartType.Standard)
                    {
                        Command.Execute("NewDrawingSheet");
                    }


                    // On instancie la feuille ou on a creer la vue
                    DrawingSheet sheet = Window.ActiveWindow.Scene as DrawingSheet;

                    // On selectionne la nouvelle fenetre
                    Window regleWindow = Window.ActiveWindow;


                    // On ferme la fenetre ou on a recuperer le part
                    dispWindow.Close();

                    // Si la case est décochée on ferme le document (par default il reste ouvert)
                    if (Properties.Settings.Default.checkBoxOpenSheet.Equals(false))
                    {
                        // Closes the sheet window when the setting is unchecked.
                        regleWindow.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Asks whether obj is visible in the window's scene, passing the scene as an
        /// IAppearanceContext, or null when it is not one.
        /// </summary>
        static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext appearance = window.Scene as IAppearanceContext;
            return obj.IsVisible(appearance);
        }
    }
}
