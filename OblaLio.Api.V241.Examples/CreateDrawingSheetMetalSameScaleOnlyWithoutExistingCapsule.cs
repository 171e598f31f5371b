/*
 * Adds a command that creates drawing sheets for parts of the active document, and enables it only
 * while the Cryptlex license or trial checks as genuine. On execute it takes one of two paths.
 * With a selection, each selected component or component face gets its own sheet. With nothing
 * selected, it collects the main part's masters that have no sheet yet, or draws the main part
 * itself when it has no components. For each part it opens a part window, runs the host's
 * NewDrawingSheet command and reads the new sheet from the active window's scene; for sheet-metal
 * parts it adds a flat-pattern view, an isometric view, a red information note and visible
 * dimension and bend layers. Settings.Default decides whether most branches add notes, whether
 * parts marked "no" in a drawing property are skipped, and whether sheet windows stay open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cryptlex;
using OblaLio.Api.V241.Examples.Properties;

using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;

using OblaLio.Api.V241;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Command that builds drawing sheets for sheet-metal parts: one sheet per selected component
    /// or component face, or, with nothing selected, one per part master in the main part that has
    /// no drawing yet.
    /// </summary>
    internal class CreateDrawingSheetMetalSameScaleOnlyWithoutExistingCapsule : CommandCapsule
     {
         public const string CommandName = "Drawing_v25r1.CreateDrawingSheetMetalSameScaleOnlyWithoutExisting";

         /// <summary>
         /// Registers the command under CommandName, with its displayed text and image from
         /// Properties.Resources and the sheet-metal hint string as its tooltip text.
         /// </summary>
         public CreateDrawingSheetMetalSameScaleOnlyWithoutExistingCapsule() : base(CommandName, Properties.Resources.CreateDrawingSheetText, Properties.Resources.CreateDrawing, Resources.CreateDrawingSheetMetalHint) { }

         protected override void OnInitialize(Command command)
         {
             // The command starts disabled; only the license check in OnUpdate turns it on.
             command.IsEnabled = false;
         }

         /// <summary>
         /// Repeats the license check on each call: it sets the product data and the product id
         /// with user-level permission, then asks Cryptlex whether the license and the trial are
         /// genuine.
         /// </summary>
         protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;

            // Disabled is the default here, so any path that does not reach an LA_OK status leaves
            // the command off, including an exception thrown by a Cryptlex call.
            command.IsEnabled = false;
            try
            {

                // Initialise LexActivator.
                Cryptlex.LexActivator.SetProductData("PRODUCT_DATA_PLACEHOLDER");
                // Specify which product this application is functioning as.
                Cryptlex.LexActivator.SetProductId("PRODUCT_ID_PLACEHOLDER", Cryptlex.LexActivator.PermissionFlags.LA_USER);

                // check if either the license is genuine or in trial period
                int genuine = LexActivator.IsLicenseGenuine();
                int genuineTrial = LexActivator.IsTrialGenuine();
                // Either check returning LA_OK is enough; a license check returning any other
                // status alongside a genuine trial still enables the command.
                if (genuine == LexStatusCodes.LA_OK || genuineTrial == LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = true;
                }
                else
                {
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException ex)
            {
                // The error code and message are shown in a message box; the command stays
                // disabled because IsEnabled was set to false before the try.
                string error = "Error code: " + ex.Code + " Error message: " + ex.Message;
                MessageBox.Show(error);
            }
        }

        /// <summary>
        /// Two paths: with a selection, each selected component or component face gets a sheet;
        /// without one, every part master not yet drawn gets a sheet, or the main part itself when it
        /// has no components.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // This is the window active when the command starts; later, in the no-selection paths,
            // its HomeProjection seeds flat views even after other windows have been opened and
            // made active.
            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;
            Part mainPart = doc.MainPart;

            IDesignFace SelectedFace = null;

            IComponent comp = null;

            // Holds the templates met so far in the no-selection walk, so each template is taken
            // from its first component only.
            List<Part> existantMasterPart = new List<Part>();



            // on recupere les objets selectionnes dans l'arbre ou dans la vue
            ICollection<IDocObject> currentSelection = Window.ActiveWindow.ActiveContext.Selection;
            // on les integre dans une collection
            List<IDocObject> currentSelectList = new List<IDocObject>();

            // These positions, views, the note and partUnfold are declared once for the whole
            // method and overwritten for each part drawn, while currentSelectList above only grows
            // across parts.
            PointUV notePosition = PointUV.Create(0, 0);

            string quantity = "";
            string noteText = "";

            PointUV flatViewPosition = PointUV.Create(0, 0);

            Note noteCreate = null;

            PointUV isometricViewPosition = PointUV.Create(0, 0);

            DrawingView isometricView = null;

            ICollection<DrawingView> currentViews = null;

            IPart partUnfold = null;


            List<Component> uniCompMasters = new List<Component>();

            // Work list of the no-selection path: it is filled from the components, then pruned by
            // the sheets already in the document, and each remaining master is drawn.
            List<Part> partsWithoutDrawing = new List<Part>();


            // je verifie si il y a une selection
            if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)

            {
                // s'il y a une selection, je boucle dans la selection
                foreach (IDocObject selectedObject in currentSelection)

                {

                    // The type is matched by its runtime class name. Any other object type leaves
                    // comp null, and the object is skipped.
                    SelectedFace = null;
                    comp = null;
                    quantity = "";

                    // A face is recognised by its exact class name, and its owning component comes
                    // from its ancestors, so a face that sits outside any component leaves comp
                    // null.
                    if (selectedObject.GetType().Name == "DesignFaceGeneral")
                    {
                        SelectedFace = selectedObject as IDesignFace;

                        comp = SelectedFace.GetAncestor<IComponent>();
                    }

                    // A selected component whose master is sheet metal ends the whole command with
                    // a message. Sheets already made for earlier selected objects remain. Only a
                    // selected face can bring a sheet-metal part into the flat-pattern drawing
                    // below.
                    if (selectedObject.GetType().Name == "Component" | selectedObject.GetType().Name == "ComponentGeneral")
                    {
                        comp = selectedObject as IComponent;

                        if (comp.Content.Master.Type == PartType.SheetMetal)
                        {
                            MessageBox.Show(Resources.messageDrawingPieceTolerie);
                            return;
                        }
                    }

                    if (comp == null)
                    {
                        continue;
                    }

                    // j'active la fenetre de la piece trouvee
                    Window.Create(comp.Content.Master, true);

                    // je prend la fenetre active
                    Window partWindow = Window.ActiveWindow;

                    // je cree un nouveau dessin

                    OblaLio.Api.V241.Command.Execute("NewDrawingSheet");

                    // je recupere le nouveau dessin
                    DrawingSheet drawingSheet = (DrawingSheet)Window.ActiveWindow.Scene;
                    // j'initialise l'echelle
                    int scaleBigView = 1;

                    // j'initialise la dimension des vues
                    BoxUV flatViewExtent = BoxUV.Empty;


                    // si composant est toletie
                    if (comp.Content.Master.Type == PartType.SheetMetal)
                    {
                        // This block runs only for sheet-metal parts, which are reached through a
                        // selected face. A component of another type keeps the sheet as
                        // NewDrawingSheet made it, and then goes straight to the selection and
                        // ShowDimension steps.
                        double decalage1 = 0.02;
                        double decalage2 = 0.02;

                        int drag = 0;

                        // je calcul les points d'emplacement de création
                        ICollection<DrawingView> currentViewsList = drawingSheet.Views;

                        // The new sheet must already hold at least three views, since zero-based
                        // items 1 and 2 of its view list give the coordinates: the isometric point
                        // takes view 1's centre U and view 2's centre V.
                        isometricViewPosition = PointUV.Create(currentViewsList.ToArray()[1].Extent.Center.U, currentViewsList.ToArray()[2].Extent.Center.V);

                        // flatViewExtent is still the empty box here, so the offset comes from
                        // view 2's centre and the fixed 0.2.
                        flatViewPosition = PointUV.Create(currentViewsList.ToArray()[2].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, currentViewsList.ToArray()[2].Extent.Center.V);





                        // je cree les vues iso de la puce deroulée sur le dessin
                        List<IPart> unfoldedParts = new List<IPart>();

                        ICollection<IPart> descendantParts = comp.Content.Master.GetDescendants<IPart>();

                        // The nested loop adds each unfolded descendant once per descendant part.
                        // With three descendants of which one is unfolded, the list holds that
                        // part three times; only the count and the first entry are read.
                        foreach (IPart part in descendantParts)
                        {



                            foreach (IPart descendant in descendantParts)

                            {
                                if (descendant.Master.Type == PartType.Unfolded)
                                {
                                    unfoldedParts.Add(descendant);
                                }
                            }

                        }

                        // There is no flat pattern yet, so one is unfolded from the selected face.
                        // selectedObject must be a face here.
                        if (unfoldedParts.Count().Equals(0))
                        {
                            // face.Master is unfolded through the component master's sheet-metal
                            // data, and the Part that holds the returned face becomes the flat
                            // pattern to draw.
                            IDesignFace face = selectedObject as IDesignFace;
                            IDocObject unfoldedface = comp.Content.Master.SheetMetal.Unfold(face.Master);

                            partUnfold = unfoldedface.GetAncestor<Part>();

                            ICollection<DatumPlane> datumPlanes = partUnfold.Master.DatumPlanes;



                            DatumPlane myDatum = null;

                            // The loop leaves myDatum on the last datum plane of the flat pattern,
                            // so the flat pattern needs at least one datum plane.
                            foreach (DatumPlane plane in datumPlanes)
                            {
                                myDatum = plane;
                            }

                            // je definis mon repere
                            Frame framePlan = myDatum.Shape.Geometry.Frame;

                            // The active window is turned to face the datum plane's frame and
                            // zoomed to fit. Its resulting rotation replaces the isometric
                            // projection the flat view is created with.
                            Window.ActiveWindow.SetProjection(framePlan, 0.1);

                            Window.ActiveWindow.ZoomExtents();

                            Matrix matriceCurrentView = Window.ActiveWindow.Projection;

                            Matrix isometric = ViewProjection.Isometric;

                            DrawingViewScale viewScaleOne = null;


                            // Here U comes from view 1's centre and V from view 2's. With view 1
                            // at U 0.15 and view 2 at V 0.10, the flat view is placed at (0.35
                            // plus the empty box's U span, 0.10).
                            flatViewPosition = PointUV.Create(currentViewsList.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, currentViewsList.ToArray()[2].Extent.Center.V);

                            DrawingView flatView = DrawingView.CreateGeneralView(drawingSheet, partUnfold.Master, isometric, flatViewPosition);

                            flatView.Projection = matriceCurrentView.Rotation;
                            // The extent is read now and read again after the scale change, so the
                            // note below uses the extent at the final scale.
                            flatViewExtent = flatView.Extent;

                            // The datum plane is shown on this sheet and stored so that
                            // ShowDimension later receives it as part of the selection.
                            myDatum.SetVisibility(drawingSheet, true);

                            // je stock les elements à rendre visible
                            currentSelectList.Add(myDatum);

                            // on initialise l'echelle à mettre sur la derniere vue en 1/2
                            double scalevalue = drawingSheet.ViewScale.Scale;

                            // Half the sheet's current scale: 0.5 becomes 0.25. It is applied only
                            // after every view is placed and shifted.
                            DecimalViewScale decscale = new DecimalViewScale(scalevalue / 2);


                            // Every view in the list moves 0.05 in negative U. View 2 and the new
                            // isometric view then move a further 0.1, so view 2 ends 0.15 from
                            // where NewDrawingSheet put it.
                            drawingSheet.TranslateViews(currentViewsList, VectorUV.Create(-0.05, 0));

                            // Read after the first shift: view 2's shifted centre U and view 1's
                            // centre V give the isometric view's starting point.
                            isometricViewPosition = PointUV.Create(currentViewsList.ToArray()[2].Extent.Center.U, currentViewsList.ToArray()[1].Extent.Center.V);

                            isometricView = DrawingView.CreateGeneralView(drawingSheet, comp.Content.Master, ViewProjection.Isometric, isometricViewPosition);



                            currentViews = new List<DrawingView>();

                            currentViews.Add(currentViewsList.ToArray()[2]);
                            currentViews.Add(isometricView);

                            drawingSheet.TranslateViews(currentViews, VectorUV.Create(-0.1, 0));


                            // Setting the scale after the translations means the offsets above are
                            // applied at the sheet's original scale.
                            drawingSheet.ViewScale = decscale;
                            flatViewExtent = flatView.Extent;

                        ICollection<Note> allNotesTole = myDatum.Notes;





                        // j'active les calques
                        Layer layerBlue = doc.GetLayer(Resources.LayerNameDimensionText);
                        // The four layers are looked up in the document by their resource names
                        // and made visible on this sheet only.
                        Layer layerGreen = doc.GetLayer(Resources.LayerNameCotePliageText);
                        Layer layerPinkUp = doc.GetLayer(Resources.LayerNameBendUpText);
                        Layer layerIndigoDown = doc.GetLayer(Resources.LayerNameBendDownText);

                        layerBlue.SetVisible(drawingSheet, true);
                        layerGreen.SetVisible(drawingSheet, true);
                        layerIndigoDown.SetVisible(drawingSheet, true);
                        layerPinkUp.SetVisible(drawingSheet, true);


                        // je recupere la quatité de dessin dans les proprietes
                        if (comp.Content.Master.CustomProperties.ContainsKey("Qty"))
                        {
                            // The quantity is kept as text. When the part has no Qty property,
                            // quantity stays the empty string set for this object.
                            quantity = comp.Content.Master.CustomProperties["Qty"].Value.ToString();
                        }

                        // je cree les notes d'informations

                        string nameLine = Resources.NameText + " : " + comp.Content.Master.Name.ToString();
                        // Thickness is multiplied by 1000 and rounded to two decimals: 0.00123456
                        // gives 1.23.
                        string thicknessLine = Resources.ThicknessText + " : " + Math.Round(comp.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                        string currentQty = Resources.QtyText + " : " + quantity;

                        // Three lines joined by CRLF give name, thickness and quantity; the
                        // quantity line ends empty when the part has no Qty property.
                        noteText = nameLine + "\r\n" + thicknessLine + "\r\n" + currentQty;

                        // The note goes below the flat view: its V is the placement V minus half
                        // the flat view's V span minus 0.025. A placement at 0.20 with a span of
                        // 0.10 gives 0.125.
                        notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - (flatViewExtent.RangeV.Span / 2) - 0.025);

                        noteCreate = Note.Create(drawingSheet, notePosition, LocationPoint.MiddleCenter, 0.004, noteText);
                        // The note is anchored at its middle centre and coloured red on this
                        // sheet. This branch adds it whatever the notes setting says.
                        noteCreate.SetColor(drawingSheet, Color.Red);

                    }


                        // A flat pattern already exists. The first unfolded part found above is
                        // drawn.
                        if (unfoldedParts.Count() != 0)
                        {
                            // A flat pattern already exists. The face is still passed to Unfold,
                            // but partUnfold is taken from unfoldedParts[0], from the list built
                            // before this call.
                            IDesignFace face = selectedObject as IDesignFace;
                            IDocObject unfoldedface = comp.Content.Master.SheetMetal.Unfold(face.Master);

                            partUnfold = unfoldedParts[0];

                            ICollection<DatumPlane> datumPlanes = partUnfold.Master.DatumPlanes;



                            DatumPlane myDatum = null;

                            // As in the other branch, myDatum ends on the last datum plane, so at
                            // least one is needed.
                            foreach (DatumPlane plane in datumPlanes)
                            {
                                myDatum = plane;
                            }

                            // je definis mon repere
                            Frame framePlan = myDatum.Shape.Geometry.Frame;

                            Window.ActiveWindow.SetProjection(framePlan, 0.1);

                            Window.ActiveWindow.ZoomExtents();

                            Matrix matriceCurrentView = Window.ActiveWindow.Projection;

                            Matrix isometric = ViewProjection.Isometric;

                            DrawingViewScale viewScaleOne = null;



                            // The flat view is placed the same way as in the branch without a flat
                            // pattern: U from view 1's centre plus 0.2 and the empty box's span, V
                            // from view 2's centre.
                            flatViewPosition = PointUV.Create(currentViewsList.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, currentViewsList.ToArray()[2].Extent.Center.V);

                            DrawingView flatView = DrawingView.CreateGeneralView(drawingSheet, partUnfold.Master, isometric, flatViewPosition);

                            flatView.Projection = matriceCurrentView.Rotation;
                            // The first extent read is at the old scale; it is read again after
                            // the halved scale is applied further down.
                            flatViewExtent = flatView.Extent;

                            myDatum.SetVisibility(drawingSheet, true);

                            // je stock les elements à rendre visible
                            currentSelectList.Add(myDatum);

                            // on initialise l'echelle à mettre sur la derniere vue en 1/2
                            double scalevalue = drawingSheet.ViewScale.Scale;

                            DecimalViewScale decscale = new DecimalViewScale(scalevalue / 2);


                            // The same two-step shift applies: all views move 0.05, then view 2
                            // and the isometric view move another 0.1.
                            drawingSheet.TranslateViews(currentViewsList, VectorUV.Create(-0.05, 0));

                            isometricViewPosition = PointUV.Create(currentViewsList.ToArray()[2].Extent.Center.U, currentViewsList.ToArray()[1].Extent.Center.V);




                            // The isometric view shows the whole component master, not the flat
                            // pattern.
                            isometricView = DrawingView.CreateGeneralView(drawingSheet, comp.Content.Master, ViewProjection.Isometric, isometricViewPosition);



                            currentViews = new List<DrawingView>();

                            currentViews.Add(currentViewsList.ToArray()[2]);
                            currentViews.Add(isometricView);

                            drawingSheet.TranslateViews(currentViews, VectorUV.Create(-0.1, 0));


                            // The halved scale takes effect only after the views have been placed.
                            drawingSheet.ViewScale = decscale;

                            flatViewExtent = flatView.Extent;

                            ICollection<Note> allNotesTole = myDatum.Notes;



                            // j'active les calques
                            Layer layerBlue = doc.GetLayer(Resources.LayerNameDimensionText);
                            // As above, the layers are found by resource name and shown on this
                            // sheet only.
                            Layer layerGreen = doc.GetLayer(Resources.LayerNameCotePliageText);
                            Layer layerPinkUp = doc.GetLayer(Resources.LayerNameBendUpText);
                            Layer layerIndigoDown = doc.GetLayer(Resources.LayerNameBendDownText);

                            layerBlue.SetVisible(drawingSheet, true);
                            layerGreen.SetVisible(drawingSheet, true);
                            layerIndigoDown.SetVisible(drawingSheet, true);
                            layerPinkUp.SetVisible(drawingSheet, true);


                            // je recupere la quantité de dessin dans les proprietes
                            if (comp.Content.Master.CustomProperties.ContainsKey("Qty"))
                            {
                                // The quantity stays as the Qty property's text; without the
                                // property it is the empty string reset for this object.
                                quantity = comp.Content.Master.CustomProperties["Qty"].Value.ToString();
                            }

                            // Unlike the branch without a flat pattern, this branch adds the note
                            // only when the notes setting is on.
                            if (Settings.Default.checkBoxAddUnfolNotes.Equals(true))
                            {
                                // je cree les notes d'informations
                                string nameLine = Resources.NameText + " : " + comp.Content.Master.Name.ToString();
                                string thicknessLine = Resources.ThicknessText + " : " + Math.Round(comp.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                                string currentQty = Resources.QtyText + " : " + quantity;

                                noteText = nameLine + "\r\n" + thicknessLine + "\r\n" + currentQty;

                                notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - (flatViewExtent.RangeV.Span / 2) - 0.025);

                                noteCreate = Note.Create(drawingSheet, notePosition, LocationPoint.MiddleCenter, 0.004, noteText);
                                noteCreate.SetColor(drawingSheet, Color.Red);
                            }

                        }

                    }




                    // je recupere la fenetre active
                    Window sheetWindow = Window.ActiveWindow;




                    // je garde la selection en memoire
                    Window.ActiveWindow.ActiveContext.Selection = currentSelectList;

                    // je lance la commande d'affichage de toutes les dimensions et propriétés
                    OblaLio.Api.V241.Command.Execute("ShowDimension");

                    // je ferme la fenetre du prototype
                    partWindow.Close();

                    // currentSelectList was set as the selection just before ShowDimension and is
                    // never cleared, so each run receives every datum plane stored for earlier
                    // parts as well. The part window is then closed, and the sheet window too when
                    // the open-sheet setting is off.
                    if (Settings.Default.checkBoxOpenSheet.Equals(false))
                    {
                        sheetWindow.Close();
                    }

                }
                    //fin boucle
                
            }


            // s'il n'y a pas de selection
            else

            if (Window.ActiveWindow.ActiveContext.Selection.Count() == 0)

            {


                // je recupere les composants de piece de toute la liste de fond
                ICollection<IComponent> componentsMasterPart = mainPart.GetDescendants<IComponent>();

                // With at least one component, each component is filtered into
                // partsWithoutDrawing, the list is pruned by this document's sheets, and every
                // master left gets drawn.
                if (!(componentsMasterPart.Count < 1))
                {

                    // je boucle dans les composants
                    foreach (IComponent c in componentsMasterPart)
                    {

                        // A master that lives in another document is skipped when that document
                        // has any drawing sheet; masters of this document are checked against its
                        // sheets further down.
                        if (c.Content.Master.Document != doc)
                        {
                            if (c.Content.Master.Document.DrawingSheets.Count > 0)
                            {
                                continue;
                            }
                        }

                        // je teste si la liste des documents pieces existe deja dans la Liste
                        if (existantMasterPart.Contains(c.Master.Template))
                        {
                            // Only the first component of each template goes on. The template is
                            // recorded before the unfolded-type and drawing-property filters, so a
                            // later component with the same template is skipped even when the
                            // first one was filtered out.
                            continue;
                        }

                        // si le document piece n'existe pas, je l'ajoute à la liste
                        if (!existantMasterPart.Contains(c.Master.Template))
                        {
                            existantMasterPart.Add(c.Master.Template);
                        }



                        // Masters of unfolded type never get a sheet of their own here.
                        if (c.Content.Master.Type == PartType.Unfolded)
                        {
                            continue;
                        }

                        // With the drawing-property setting on, a master whose "drawing" property
                        // reads exactly "no" is skipped; a missing property or any other value,
                        // "No" included, keeps it.
                        if (Settings.Default.checkBoxOnlyDrawingProperty.Equals(true))
                        {

                            // je recupere la propriété de dessin du composant
                            if (c.Content.Master.CustomProperties.ContainsKey("drawing"))
                            {
                                var valuedrawingprop = c.Content.Master.CustomProperties["drawing"].Value.ToString();

                                // je test si propriété = "no", sinon je passe (continue)
                                if (valuedrawingprop == "no")
                                {
                                    continue;
                                }
                            }

                        }

                        partsWithoutDrawing.Add(c.Content.Master);


                    }


                    // je recupere les documents reperes existants

                    ICollection<DrawingSheet> drawingsheets = doc.DrawingSheets;

                    List<Part> sehemataParsed = new List<Part>();

                    // Masters already drawn on a sheet of this document are dropped from the work
                    // list. Each sheet's first view is taken as its subject; a sheet without views
                    // draws nothing.
                    foreach (DrawingSheet dsheet in drawingsheets)
                    {
                        ICollection<DrawingView> viewscoll = dsheet.Views;

                        if (viewscoll.Count == 0)
                        {
                            continue;
                        }

                        Part drawnMaster = viewscoll.ToArray()[0].Content.Master;

                        // List.Remove drops only the first matching entry, so a master listed
                        // twice keeps one entry in the work list.
                        if (partsWithoutDrawing.Contains(drawnMaster))
                        {
                            partsWithoutDrawing.Remove(drawnMaster);
                        }

                        sehemataParsed.Add(drawnMaster);
                    }




                    // Each remaining master gets its own part window, and a sheet when its type is
                    // sheet metal or standard.
                    foreach (Part masterpart in partsWithoutDrawing)
                    {
                        // quantity is reset so a Qty read for the previous master does not carry
                        // into this note.
                        quantity = "";

                        // j'active la fenetre de la piece trouvee
                        Window.Create(masterpart, true);

                        // je prend la fenetre active
                        Window partWindow = Window.ActiveWindow;

                        IDocObject curveOffset = null;

                        if (masterpart.Type == PartType.SheetMetal)
                        {
                            // je prend les piece/sous ensemble d'un ensemble NOT Master
                            List<IPart> unfoldedParts = new List<IPart>();

                            // Here each unfolded descendant is added once; only the count decides
                            // whether an unfold is needed.
                            ICollection<IPart> descendantParts = masterpart.GetDescendants<IPart>();

                            foreach (IPart descendant in descendantParts)

                            {
                                if (descendant.Master.Type == PartType.Unfolded)
                                {
                                    unfoldedParts.Add(descendant);
                                }
                            }

                            // With no flat pattern, the part's single body is unfolded from its
                            // largest face. With zero bodies or several, nothing is unfolded and
                            // the sheet later gets no flat view.
                            if (unfoldedParts.Count().Equals(0))
                            {

                                // je recupere les varibale de l'onglet feuille de tole
                                IPart part = Window.ActiveWindow.ActiveContext.ActivePart;

                                DesignFace face = null;

                                ICollection<IDesignBody> bodycoll = part.Bodies;

                                if (bodycoll.Count == 1)
                                {

                                    foreach (IDesignBody body in bodycoll)
                                    {
                                        ICollection<IDesignFace> faceCollection = body.Faces;

                                        if (face == null)
                                        {
                                            //select biggest area face
                                            double maxArea = 0;
                                            IDesignFace retFace;

                                            // The scan keeps the face with the strictly largest
                                            // positive area, and a tie keeps the first: areas
                                            // 0.02, 0.05 and 0.05 select the second face.
                                            ICollection<IDocObject> selection = new List<IDocObject>();

                                            foreach (IDesignFace fa in faceCollection)
                                            {
                                                double value = fa.Area;

                                                if (value > maxArea)
                                                {
                                                    selection.Clear();
                                                    retFace = fa;
                                                    maxArea = value;
                                                    selection.Add(fa);
                                                }
                                            }

                                            // The winning face is put into the active selection
                                            // and read back through SingleSelection cast to
                                            // DesignFace. If no face has a positive area, the
                                            // selection is left as it was and face comes from it.
                                            if (selection.Count > 0) Window.ActiveWindow.ActiveContext.Selection = selection;

                                            face = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;
                                        }

                                        IPart parentpart = body.Parent;

                                        // The unfold runs on the body's parent part master; the
                                        // flat pattern it makes is found afterwards by searching
                                        // the descendants.
                                        IDocObject unfoldedface = parentpart.Master.SheetMetal.Unfold(face);
                                    }

                                }

                            }

                            // je cree un nouveau dessin

                            OblaLio.Api.V241.Command.Execute("NewDrawingSheet");



                            // je recupere le nouveau dessin
                            DrawingSheet drawingSheet = (DrawingSheet)Window.ActiveWindow.Scene;

                            // j'initialise la dimension des vues
                            BoxUV flatViewExtent = BoxUV.Empty;



                            // je calcul les points d'emplacement de création
                            ICollection<DrawingView> currentViewsList = drawingSheet.Views;

                            // The first unfolded descendant part is the flat pattern. Without one
                            // (no unfold was made), the part is drawn without a flat view.
                            partUnfold = masterpart.GetDescendants<IPart>().FirstOrDefault(flat => flat.Master.Type == PartType.Unfolded);

                            // The placement comes before the flat view exists, so with view 1 at U
                            // 0.15 and view 2 at V 0.10 the point is (0.35 plus the empty box's U
                            // span, 0.10).
                            flatViewPosition = PointUV.Create(currentViewsList.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, currentViewsList.ToArray()[2].Extent.Center.V);

                            DrawingView flatView = null;

                            DatumPlane myDatum = null;

                            if (partUnfold != null)
                            {
                                // The flat view starts with the starting window's HomeProjection,
                                // uses the hidden-gray style, and is re-oriented to the datum
                                // frame at the end of this block.
                                flatView = DrawingView.CreateGeneralView(drawingSheet, partUnfold.Master, window.HomeProjection, flatViewPosition);

                                flatView.Style = DrawingViewStyle.HiddenGray;

                                // je definis mon repere

                                myDatum = (partUnfold.Master.DatumPlanes).ToArray()[0];


                                // This path takes the first datum plane, where the selection path
                                // takes the last; the flat pattern still needs at least one.
                                Frame framePlan = myDatum.Shape.Geometry.Frame;

                                Window.ActiveWindow.SetProjection(framePlan, 0.1);

                                Window.ActiveWindow.ZoomExtents();

                                Matrix matriceCurrentView = Window.ActiveWindow.Projection;

                                Matrix isometric = ViewProjection.Isometric;

                                flatView.Projection = matriceCurrentView.Rotation;
                            }

                            // on initialise l'echelle à mettre sur la derniere vue en 1/2
                            double scalevalue = drawingSheet.ViewScale.Scale;

                            // Half the current scale, so 1 becomes 0.5; it is applied only after
                            // all the views are placed.
                            DecimalViewScale decscale = new DecimalViewScale(scalevalue / 2);


                            // All listed views move 0.05 in negative U, and after the isometric
                            // view is added, view 2 and that view move another 0.1.
                            drawingSheet.TranslateViews(currentViewsList, VectorUV.Create(-0.05, 0));

                            isometricViewPosition = PointUV.Create(currentViewsList.ToArray()[2].Extent.Center.U, currentViewsList.ToArray()[1].Extent.Center.V);




                            // The isometric view shows masterpart itself and is placed at view 2's
                            // shifted centre U and view 1's centre V.
                            isometricView = DrawingView.CreateGeneralView(drawingSheet, masterpart, ViewProjection.Isometric, isometricViewPosition);



                            currentViews = new List<DrawingView>();

                            currentViews.Add(currentViewsList.ToArray()[2]);
                            currentViews.Add(isometricView);

                            drawingSheet.TranslateViews(currentViews, VectorUV.Create(-0.1, 0));


                            // The scale changes after the translations, so the offsets act at the
                            // original scale.
                            drawingSheet.ViewScale = decscale;

                            // The datum plane is shown and stored only when a flat view exists; a
                            // part drawn without one adds nothing to currentSelectList.
                            if (partUnfold != null)
                            {
                                flatViewExtent = flatView.Extent;


                                myDatum.SetVisibility(drawingSheet, true);

                                // je stock les elements à rendre visible
                                currentSelectList.Add(myDatum);
                            }


                            // Without a flat view, flatViewExtent stays the empty box, so the note
                            // position depends on flatViewPosition and the fixed 0.025 alone.
                            notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - (flatViewExtent.RangeV.Span / 2) - 0.025);

                            // The note is added only with the notes setting on, and Qty is read
                            // only in that case.
                            if (Settings.Default.checkBoxAddUnfolNotes.Equals(true))
                            {
                                // je cree les notes d'informations

                                string nameLine = Resources.NameText + " : " + masterpart.Name.ToString();
                                string thicknessLine = Resources.ThicknessText + " : " + Math.Round(masterpart.SheetMetal.Thickness * 1000, 2).ToString();
                                if (masterpart.CustomProperties.ContainsKey("Qty"))
                                {
                                    quantity = masterpart.CustomProperties["Qty"].Value.ToString();
                                }
                                string currentQty = Resources.QtyText + " : " + quantity;

                                noteText = nameLine + "\r\n" + thicknessLine + "\r\n" + currentQty;



                                noteCreate = Note.Create(drawingSheet, notePosition, LocationPoint.MiddleCenter, 0.004, noteText);
                                noteCreate.SetColor(drawingSheet, Color.Red);
                            }






                            // j'active les calques
                            Layer layerBlue = doc.GetLayer(Resources.LayerNameDimensionText);
                            // The dimension and bend layers are fetched by resource name and made
                            // visible on this sheet.
                            Layer layerGreen = doc.GetLayer(Resources.LayerNameCotePliageText);
                            Layer layerPinkUp = doc.GetLayer(Resources.LayerNameBendUpText);
                            Layer layerIndigoDown = doc.GetLayer(Resources.LayerNameBendDownText);

                            layerBlue.SetVisible(drawingSheet, true);
                            layerGreen.SetVisible(drawingSheet, true);
                            layerIndigoDown.SetVisible(drawingSheet, true);
                            layerPinkUp.SetVisible(drawingSheet, true);

                        }


                        // A standard part gets a bare sheet as NewDrawingSheet makes it, with no
                        // views added by this code.
                        if (masterpart.Type == PartType.Standard)
                        {
                            // je cree un nouveau dessin

                            OblaLio.Api.V241.Command.Execute("NewDrawingSheet");
                        }

                        // je recupere le nouveau dessin. A part of another type gets no sheet, and
                        // its own window is still the active one.
                        DrawingSheet drawingSheetBis = Window.ActiveWindow.Scene as DrawingSheet;

                        // je recupere la fenetre active
                        Window sheetWindow = Window.ActiveWindow;







                        // je ferme la fenetre du prototype
                        partWindow.Close();

                        // The part window is always closed; the sheet window is closed as well
                        // when the open-sheet setting is off.
                        if (Settings.Default.checkBoxOpenSheet.Equals(false))
                        {
                            sheetWindow.Close();
                        }
                    }
                }

                // s'il n'y a pas de composant dans la masterPart

                if (componentsMasterPart.Count == 0)

                {
                    // With no components, an unfolded main part gets nothing; otherwise the main
                    // part is drawn like one master, with itself in the isometric view.
                    if (mainPart.Type == PartType.Unfolded)
                    {
                        return;
                    }

                    IDocObject curveOffset = null;

                    if (mainPart.Type == PartType.SheetMetal)
                    {
                        // je prend les piece/sous ensemble d'un ensemble NOT Master
                        List<IPart> unfoldedParts = new List<IPart>();

                        // Unfolded descendants of the main part decide whether an unfold is needed
                        // before the sheet is made.
                        ICollection<IPart> descendantParts = mainPart.GetDescendants<IPart>();

                        foreach (IPart descendant in descendantParts)

                        {
                            if (descendant.Master.Type == PartType.Unfolded)
                            {
                                unfoldedParts.Add(descendant);
                            }
                        }

                        if (unfoldedParts.Count().Equals(0))
                        {

                            // je recupere les varibale de l'onglet feuille de tole
                            IPart part = Window.ActiveWindow.ActiveContext.ActivePart;

                            DesignFace face = null;

                            ICollection<IDesignBody> bodycoll = part.Bodies;

                            // As in the component path, only a single body is unfolded, from its
                            // largest positive-area face; other body counts leave the part without
                            // a flat pattern.
                            if (bodycoll.Count == 1)
                            {

                                foreach (IDesignBody body in bodycoll)
                                {
                                    ICollection<IDesignFace> faceCollection = body.Faces;

                                    if (face == null)
                                    {
                                        //select biggest area face
                                        double maxArea = 0;
                                        IDesignFace retFace;

                                        ICollection<IDocObject> selection = new List<IDocObject>();

                                        foreach (IDesignFace fa in faceCollection)
                                        {
                                            double value = fa.Area;

                                            if (value > maxArea)
                                            {
                                                selection.Clear();
                                                retFace = fa;
                                                maxArea = value;
                                                selection.Add(fa);
                                            }
                                        }

                                        if (selection.Count > 0) Window.ActiveWindow.ActiveContext.Selection = selection;

                                        face = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;
                                    }

                                    IPart parentpart = body.Parent;

                                    IDocObject unfoldedface = parentpart.Master.SheetMetal.Unfold(face);
                                }

                            }

                        }

                        // je cree un nouveau dessin

                        OblaLio.Api.V241.Command.Execute("NewDrawingSheet");



                        // je recupere le nouveau dessin
                        DrawingSheet drawingSheet = (DrawingSheet)Window.ActiveWindow.Scene;

                        // j'initialise la dimension des vues
                        BoxUV flatViewExtent = BoxUV.Empty;



                        // je calcul les points d'emplacement de création
                        ICollection<DrawingView> currentViewsList = drawingSheet.Views;

                        // The main part's first unfolded descendant part is its flat pattern.
                        // Without one (no unfold was made), the part is drawn without a flat view.
                        partUnfold = mainPart.GetDescendants<IPart>().FirstOrDefault(flat => flat.Master.Type == PartType.Unfolded);

                        // The flat view's point is derived the same way: U from view 1's centre
                        // plus 0.2 and the empty span, V from view 2's centre.
                        flatViewPosition = PointUV.Create(currentViewsList.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, currentViewsList.ToArray()[2].Extent.Center.V);

                        DrawingView flatView = null;

                        DatumPlane myDatum = null;

                        if (partUnfold != null)
                        {
                            // The flat view starts from the starting window's HomeProjection in
                            // the hidden-gray style and is then turned to the first datum plane's
                            // frame.
                            flatView = DrawingView.CreateGeneralView(drawingSheet, partUnfold.Master, window.HomeProjection, flatViewPosition);

                            flatView.Style = DrawingViewStyle.HiddenGray;

                            // je definis mon repere

                            myDatum = (partUnfold.Master.DatumPlanes).ToArray()[0];


                            Frame framePlan = myDatum.Shape.Geometry.Frame;

                            Window.ActiveWindow.SetProjection(framePlan, 0.1);

                            Window.ActiveWindow.ZoomExtents();

                            Matrix matriceCurrentView = Window.ActiveWindow.Projection;

                            Matrix isometric = ViewProjection.Isometric;

                            flatView.Projection = matriceCurrentView.Rotation;
                        }

                        // on initialise l'echelle à mettre sur la derniere vue en 1/2
                        double scalevalue = drawingSheet.ViewScale.Scale;

                        // Half the sheet's scale is stored now and applied after the views are
                        // placed.
                        DecimalViewScale decscale = new DecimalViewScale(scalevalue / 2);


                        drawingSheet.TranslateViews(currentViewsList, VectorUV.Create(-0.05, 0));

                        isometricViewPosition = PointUV.Create(currentViewsList.ToArray()[2].Extent.Center.U, currentViewsList.ToArray()[1].Extent.Center.V);




                        // The isometric view shows the main part and starts at view 2's shifted
                        // centre U and view 1's centre V.
                        isometricView = DrawingView.CreateGeneralView(drawingSheet, mainPart, ViewProjection.Isometric, isometricViewPosition);



                        currentViews = new List<DrawingView>();

                        currentViews.Add(currentViewsList.ToArray()[2]);
                        currentViews.Add(isometricView);

                        // View 2 and the isometric view move a further 0.1, on top of the 0.05
                        // shift given to all views.
                        drawingSheet.TranslateViews(currentViews, VectorUV.Create(-0.1, 0));


                        drawingSheet.ViewScale = decscale;

                        if (partUnfold != null)
                        {
                            flatViewExtent = flatView.Extent;


                            myDatum.SetVisibility(drawingSheet, true);

                            // je stock les elements à rendre visible
                            currentSelectList.Add(myDatum);
                        }


                        // The note is placed below the flat view, using its extent at the final
                        // scale, or the empty box when there is no flat view.
                        notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - (flatViewExtent.RangeV.Span / 2) - 0.025);

                        // Notes depend on the notes setting; Qty is read from the main part only
                        // here.
                        if (Settings.Default.checkBoxAddUnfolNotes.Equals(true))
                        {
                            // je cree les notes d'informations

                            string nameLine = Resources.NameText + " : " + mainPart.Name.ToString();
                            string thicknessLine = Resources.ThicknessText + " : " + Math.Round(mainPart.SheetMetal.Thickness * 1000, 2).ToString();
                            if (mainPart.CustomProperties.ContainsKey("Qty"))
                            {
                                quantity = mainPart.CustomProperties["Qty"].Value.ToString();
                            }
                            string currentQty = Resources.QtyText + " : " + quantity;

                            noteText = nameLine + "\r\n" + thicknessLine + "\r\n" + currentQty;



                            noteCreate = Note.Create(drawingSheet, notePosition, LocationPoint.MiddleCenter, 0.004, noteText);
                            noteCreate.SetColor(drawingSheet, Color.Red);
                        }






                        // j'active les calques
                        Layer layerBlue = doc.GetLayer(Resources.LayerNameDimensionText);
                        // The four layers are made visible on the main part's sheet only.
                        Layer layerGreen = doc.GetLayer(Resources.LayerNameCotePliageText);
                        Layer layerPinkUp = doc.GetLayer(Resources.LayerNameBendUpText);
                        Layer layerIndigoDown = doc.GetLayer(Resources.LayerNameBendDownText);

                        layerBlue.SetVisible(drawingSheet, true);
                        layerGreen.SetVisible(drawingSheet, true);
                        layerIndigoDown.SetVisible(drawingSheet, true);
                        layerPinkUp.SetVisible(drawingSheet, true);

                    }

                    // A standard main part gets a bare sheet from NewDrawingSheet.
                    if (mainPart.Type == PartType.Standard)
                    {
                        // je cree un nouveau dessin

                        OblaLio.Api.V241.Command.Execute("NewDrawingSheet");
                    }

                    // je recupere le nouveau dessin
                    DrawingSheet drawingSheetBis = (DrawingSheet)Window.ActiveWindow.Scene;

                    // je recupere la fenetre active
                    Window sheetWindow = Window.ActiveWindow;






                    // No part window was opened here, so only the sheet window may be closed, when
                    // the open-sheet setting is off.
                    if (Settings.Default.checkBoxOpenSheet.Equals(false))
                    {
                        sheetWindow.Close();
                    }


                }
                
             }

        }


        /// <summary>
        /// Passes the window's scene, cast with as to IAppearanceContext, to obj.IsVisible; a scene
        /// of another type reaches that call as null.
        /// </summary>
        private static bool IsVisible(IHasVisibility obj, Window window)
         {
             var scene = window.Scene as IAppearanceContext;
             return obj.IsVisible(scene);
         }
     }
}
