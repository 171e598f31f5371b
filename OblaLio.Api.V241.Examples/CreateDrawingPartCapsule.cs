/*
 * Builds sheet-metal drawings in the active document. OnUpdate enables the command only when a
 * LexActivator license or trial check passes and a window is open. OnExecute then runs up to three
 * cases, chosen by how the active part relates to the document's main part and by the active
 * part's type. Each case creates a 420 by 297 mm sheet, formats it from the first sheet of a
 * template document and places an isometric view of the main part. For each part it draws, a case
 * opens that part in its own window, orients the window to the part's last datum plane, copies
 * that orientation into a view at the sheet centre, adds a note and closes the window. At the end
 * a window is opened for every drawing sheet of the document.
 */
namespace OblaLio.Api.V241.Examples
{
    using OblaLio.Api.V241;
    using OblaLio.Api.V241.Extensibility;
    using OblaLio.Api.V241.Examples.Properties;
    using Cryptlex;
    using System.Windows.Forms;
    using OblaLio.Api.V241.Modeler;
    using System;
    using System.IO;
    using System.Windows;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Globalization;
    using OblaLio.Api.V241.Geometry;
    using System.Security.Principal;




    /// <summary>
    /// The only member data is the CommandName constant. Each run of OnExecute works from
    /// Window.ActiveWindow and the document that window shows.
    /// </summary>
    class CreateDrawingPartCapsule : CommandCapsule
    {
        /// <summary>
        /// Identifier handed to the base capsule, together with the resource text, the
        /// CreateDrawing resource and the hint.
        /// </summary>
        public const string CommandName = "Drawing_v25r1.CreateDrawingPart";
#region Initialization
        /// <summary>
        /// Passes the command name and three resource values to CommandCapsule; no other setup
        /// happens here.
        /// </summary>
        public CreateDrawingPartCapsule()
            : base(CommandName, Resources.CreateDrawingPartText, Resources.CreateDrawing, Resources.CreateDrawingPartHint)
        {
        }
#endregion

        #region CommandCapsule overrides
        /// <summary>
        /// The command starts disabled. Only OnUpdate can enable it, and only when the license
        /// check and the open-window test both pass.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;

        }

        /// <summary>
        /// Recomputes the enabled state on every update. The state is cleared before the try block,
        /// so any path that does not enable it leaves the command disabled, including a swallowed
        /// LexActivatorException.
        /// </summary>
        protected override void OnUpdate(Command command)
        {
            Window activeWindow = Window.ActiveWindow;
            command.IsEnabled = false;
            try
            {
                // The product data and id are set on every update, ahead of the two queries below;
                // LA_USER is the permission flag passed with the id.
                LexActivator.SetProductData("YOUR_PRODUCT_DATA"); //Access the Cryptlex website in order to retreive the secret key
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                // Both results are kept as plain integers and compared directly below; no other
                // return values are examined.
                int isLicenseGenuine = LexActivator.IsLicenseGenuine();
                int genuineTrial = LexActivator.IsTrialGenuine();
                // A result of 0 from either query is enough. The single | evaluates both operands,
                // but both values are already computed. Even when licensed, the command stays
                // disabled if no window is active.
                if (isLicenseGenuine == 0 | genuineTrial == 0)
                {
                    command.IsEnabled = activeWindow != null; //trial OR licensed
                }
                // This test runs after the enabling step. A license result of 20 therefore
                // overrides a trial result of 0 and turns the command off again.
                if (isLicenseGenuine == 20) //expired
                {
                    command.IsEnabled = false; //expired
                }

            }


            catch (LexActivatorException) { }

        }



        /// <summary>
        /// The window that is active when the command starts is the reference. Its document
        /// supplies the main part and receives the sheets, and its scene is used later for note
        /// visibility, after part windows have been opened and closed. A non-null active window is
        /// assumed, which OnUpdate requires before enabling.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            Window activeWindow = Window.ActiveWindow;
            Document doc = activeWindow.Document;

            // Only the starting window is switched to solid mode. The part windows opened later
            // keep their own mode.
            activeWindow.InteractionMode = InteractionMode.Solid;

            // myPart is the document's root part and activePart is the part in the user's current
            // context. The three cases below compare these two, by name and by type.
            Part myPart = doc.MainPart;
            IPart activePart = activeWindow.ActiveContext.ActivePart;



            //**************************************************************Creation drawing ******************************************************************************

            if ((myPart.DisplayName != activePart.Master.Name) && activePart.Type == PartType.SheetMetal)
            {

                // First case: the active part is sheet metal and its master name differs from the
                // main part's display name. Sizes are in metres, so the sheet is 420 mm by 297 mm.
                double SheetSize_X = 0.42;
                double SheetSize_Y = 0.297;

                // Each case creates its own sheet. If more than one case matches in a run, the
                // document gains one new sheet per matching case.
                DrawingSheet sheet = DrawingSheet.Create(doc, SheetSize_X, SheetSize_Y);



                // The template path comes from the user settings, and the template document is
                // loaded again on every run.
                string fileTemplate = Properties.Settings.Default.txt_drawing_template;
                Document docTemplate = Document.Load(fileTemplate);

                ICollection<DrawingSheet> SheetList = docTemplate.DrawingSheets;

                List<DrawingSheet> templateSheets = new List<DrawingSheet>();
                templateSheets = SheetList.ToList();

                // Only the first template sheet is read, so the template must contain at least one
                // sheet. Both its format and its contents are applied to the new sheet.
                sheet.SetFormat(templateSheets[0], DrawingSheetContents.Both);


                // Places the overall view at (0.32, 0.197), 0.1 m inside both sheet sizes.
                PointUV currentPoint = PointUV.Create(SheetSize_X - 0.1, SheetSize_Y - 0.1);
                // The overall view of the main part is created once per case, before any part
                // window is opened.
                DrawingView view = DrawingView.CreateGeneralView(sheet, myPart, ViewProjection.Isometric, currentPoint);//positions views

                // Every part view in this case is centred at (0.21, 0.1485), so all parts drawn in
                // one run share this point.
                double sheet_middle_X = SheetSize_X / 2;
                double sheet_middle_Y = SheetSize_Y / 2;

                #region seek views paralleles
                // number counts only the parts drawn in this case, and each case starts again from
                // 0.
                int number = 0;//nombre de vues viewparallelesnearstplan
                #region Creation liste childPart dépliés
                // Gathers descendants whose master is a flat pattern. An empty list means the part
                // is unfolded here; a non-empty list means the existing flat patterns are drawn
                // instead.
                List<IPart> listIParts_unfold = new List<IPart>();
                var activePartDescendants = activePart.GetDescendants<IPart>();
                foreach (var childPart in activePartDescendants)//Affiche que les parts pliés
                {
                    if (childPart.Master.Type == PartType.Unfolded)
                    {
                        // A modal message is shown for each flat pattern found, which pauses the
                        // command until the user dismisses it.
                        MessageBox.Show("déplié");
                        listIParts_unfold.Add(childPart);

                    }

                }
                #endregion
                // No flat pattern exists yet. The active part is unfolded only when it has exactly
                // one body; with zero or several bodies this case draws nothing beyond the overall
                // view.
                if (listIParts_unfold.Count() == 0)
                {

                    var bodies = activePart.Bodies;
                    if (bodies.Count == 1)
                    {
                        foreach (var body in bodies)
                        {

                            var faces = body.Faces;
                            // Starting from 0 with a strict comparison, the first face of the
                            // largest area wins, a later face of equal area does not replace it,
                            // and if every area is 0 no face is kept.
                            double maxArea = 0;
                            IDesignFace area_face;
                            ICollection<IDocObject> face_list = new List<IDocObject>();
                            foreach (var face in faces)
                            {
                                // collect the face list from the body here

                                var area = face.Area;
                                if (area > maxArea)
                                {
                                    // face_list holds at most one face, because it is cleared
                                    // before each new largest face is added.
                                    face_list.Clear();
                                    area_face = face;
                                    maxArea = area;
                                    face_list.Add(face);
                                }
                            }
                            // When no face was kept the selection is left unchanged, so the
                            // SingleSelection read below returns whatever was selected before.
                            if (face_list.Count > 0)
                                Window.ActiveWindow.ActiveContext.Selection = face_list;


                            // The face reaches Unfold through the selection. If the single
                            // selection is not a DesignFace, the as cast gives null.
                            DesignFace largestFace = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;

                            IPart ip = body.Parent;


                            // Unfolds through the master of the body's parent part, passing the
                            // largest face selected above.
                            IDocObject unfolded = ip.Master.SheetMetal.Unfold(largestFace);

                            var comps = Window.ActiveWindow.ActiveContext.ActivePart.Components;
                        }
                        // Descendants are read only after the unfold call, and each one is drawn
                        // on the same sheet with the same centre point.
                        var parts = activePart.GetDescendants<IPart>();
                        foreach (var ipart in parts)
                        {
                            //*******************************************ouvre windows drawings///////////////////////

                            Window currentWindow = Window.Create(ipart.Master, true);//windows - true : ouvre windows


                            #region activContext

                            // Everything up to Close reads Window.ActiveWindow and relies on the
                            // window just created for this part being the active one.
                            Window partWindow = Window.ActiveWindow;
                            IPart windowPart = partWindow.ActiveContext.ActivePart;
                            ICollection<IDatumPlane> datumPlanes = windowPart.DatumPlanes;
                            // Starts as null, so a part with no datum planes keeps null and the
                            // plane-based steps below are skipped.
                            IDatumPlane planeSheet = null;

                            #endregion


                            // After this loop planeSheet is the last datum plane of the part
                            // opened in the new window. The notes and the projection frame are
                            // taken from that plane; a part without datum planes has neither.
                            foreach (IDatumPlane plane in datumPlanes)
                            {
                                planeSheet = plane;

                            }

                            #region SeekDimension


                            // Notes are matched by layer object, so only notes on the layer named
                            // "Dimension" in this part master's document count.
                            Layer calqueCote = ipart.Master.Document.GetLayer("Dimension");
                            // Without a datum plane an empty list is used, which leaves mydim
                            // empty and the view scale null.
                            var planeNotes = planeSheet != null ? planeSheet.Notes : new List<INote>();
                            List<string> myTexte = new List<string>();
                            List<double> mydim = new List<double>();

                            // Notes are collected in the order the plane returns them, and only
                            // their text is kept.
                            foreach (var planeNote in planeNotes)
                            {
                                if (planeNote.Master.Layer == calqueCote)
                                {
                                    myTexte.Add(planeNote.Text);
                                }

                            }
                            if (myTexte.Count >= 2)
                            {
                                myTexte[0] = myTexte[0].TrimEnd('m');
                                myTexte[1] = myTexte[1].TrimEnd('m');

                                // After the ascending sort, mydim[1] is the larger size. For
                                // example, notes of 620 and 380 give [380, 620].
                                mydim.Clear();
                                mydim.Add(Convert.ToDouble(myTexte[0]));
                                mydim.Add(Convert.ToDouble(myTexte[1]));

                                //on trie les valeurs.

                                mydim.Sort();
                            }

                            #endregion


                            #region Geometry + Scale seek + drawing generation +  Window close

                            // get Plane from pice for define projection
                            if (planeSheet != null)
                            {
                                OblaLio.Api.V241.Geometry.Frame MyFrame = planeSheet.Shape.Geometry.Frame;
                                // Orients the part window to the frame of the chosen datum plane.
                                // Without a plane, the window keeps its default projection and
                                // only the zoom below changes.
                                Window.ActiveWindow.SetProjection(MyFrame, 0.1);
                            }
                            // The zoom is applied either way. Only the rotation part of the
                            // projection is carried over to the drawing.
                            Window.ActiveWindow.ZoomExtents();

                            // Incremented before the note is written, so the note for the nth part
                            // drawn reads "Rep: n".
                            number++;//numéro des WindowActif

                            #region Vue Match ****************************************************
                            // Read after SetProjection and ZoomExtents, so it holds the
                            // datum-plane orientation of the part window.
                            OblaLio.Api.V241.Geometry.Matrix windowProjection = Window.ActiveWindow.Projection;
                            OblaLio.Api.V241.Geometry.Matrix isometric = ViewProjection.Isometric;

                            DrawingViewScale viewScale = null;
                            // The longer side of the flat pattern is read in millimetres, so
                            // multiplying by 0.001 gives metres. For example, 620 mm gives 0.62 >
                            // 0.5, so the scale is 0.5. 380 mm or 500 mm gives the scale 1. Without
                            // two sizes the view keeps the sheet's scale.
                            if (mydim.Count >= 2 && (mydim[1]) * 0.001 > 0.5)
                            {
                                viewScale = new DecimalViewScale(0.5);
                            }
                            if (mydim.Count >= 2 && (mydim[1]) * 0.001 <= 0.5)
                            {
                                viewScale = new DecimalViewScale(1);
                            }

                            // Reassigns currentPoint to the sheet centre. The overall view already
                            // created keeps its own position.
                            currentPoint = PointUV.Create(sheet_middle_X, sheet_middle_Y);

                            // The view is created isometric and then given the rotation of the
                            // window's projection, so its orientation matches the part window
                            // rather than staying isometric.
                            DrawingView flatView = DrawingView.CreateGeneralView(sheet, ipart.Master, isometric, currentPoint);
                            flatView.Projection = windowProjection.Rotation;

                            flatView.ViewScale = viewScale;
                            // view is shared by every iteration, so the overall view ends up with
                            // the scale of the last part drawn. When mydim had fewer than two
                            // values, that scale is null.
                            view.ViewScale = viewScale;

                            #endregion


                            #region Write note

                            string textnote = "";

                            // InstalledUICulture is the language of the Windows installation, not
                            // the user's current UI language. Only a flat pattern on a French
                            // installation gets note text; otherwise the note is created empty.
                            CultureInfo currentCulture = CultureInfo.InstalledUICulture;
                            string qtynote = "";
                            // Qty is read from the main part, not from the part being drawn, so
                            // every note in the run shows the same quantity. If the property is
                            // absent, the quantity line ends after its label.
                            if (myPart.CustomProperties.ContainsKey("Qty"))
                            { qtynote = myPart.CustomProperties["Qty"].Value.ToString(); }
                            // FlatPattern is read from the part window's active part. For a part
                            // without a flat pattern, the note is still created, with empty text.
                            if (currentCulture.ThreeLetterWindowsLanguageName == "FRA" && Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern != null)
                            {

                                string name = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                                // Thickness is in metres, so 0.0015 times 1000 rounds to 1.5.
                                // ToString uses the current culture's decimal separator.
                                string thick = "Epaisseur: " + System.Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();
                                string qty = "Quantité: " + qtynote;
                                // Lines are joined with CRLF: "Rep: 1" first, then name, thickness
                                // and quantity on separate lines.
                                textnote = "Rep: " + number.ToString() + "\r\n" + name + "\r\n" + thick + "\r\n" + qty;
                            }




                            // Every note in this path is placed at (0.05, 0.1) with height 0.004,
                            // so notes from several parts share that position.
                            PointUV position = PointUV.Create(0.05, 0.1);

                            Note note = Note.Create(sheet, position, LocationPoint.Origin, 0.004, textnote);
                            // The part window is closed after its projection has been read and its
                            // note written, before the next part's window is created.
                            partWindow.Close();

                            #endregion


                            #endregion

                            #endregion
                        };

                    }
                }
                //########################corps hybrides####################################################
                if (listIParts_unfold.Count() > 0)//plan greffé
                {
                    // Flat patterns already exist, so each one is drawn as found. No Dimension
                    // notes are read and no Rep index is kept.
                    foreach (var ipart in listIParts_unfold)
                    {
                        //*******************************************ouvre windows drawings///////////////////////

                        Window currentWindow = Window.Create(ipart.Master, true);//windows - true : ouvre windows


                        #region activContext

                        // As in the unfolding path, the newly created window is taken to be the
                        // active one.
                        Window partWindow = Window.ActiveWindow;
                        IPart windowPart = partWindow.ActiveContext.ActivePart;
                        ICollection<IDatumPlane> datumPlanes = windowPart.DatumPlanes;
                        IDatumPlane planeSheet = null;

                        #endregion


                        // The last datum plane is kept, as in the unfolding path, and a part
                        // without planes leaves planeSheet null.
                        foreach (IDatumPlane plane in datumPlanes)
                        {
                            planeSheet = plane;

                        }



                        #region Geometry + Scale seek + drawing generation +  Window close

                        // get Plane from pice for define projection
                        if (planeSheet != null)
                        {
                            OblaLio.Api.V241.Geometry.Frame MyFrame = planeSheet.Shape.Geometry.Frame;
                            Window.ActiveWindow.SetProjection(MyFrame, 0.1);
                        }
                        Window.ActiveWindow.ZoomExtents();


                        #region Vue Match ********************
                        OblaLio.Api.V241.Geometry.Matrix windowProjection = Window.ActiveWindow.Projection;
                        OblaLio.Api.V241.Geometry.Matrix isometric = ViewProjection.Isometric;

                        // The scale is fixed at 0.5 here, whatever the part's size, and is also
                        // applied to the overall view.
                        DrawingViewScale viewScale = new DecimalViewScale(0.5);


                        currentPoint = PointUV.Create(sheet_middle_X, sheet_middle_Y);

                        DrawingView flatView = DrawingView.CreateGeneralView(sheet, ipart.Master, isometric, currentPoint);
                        flatView.Projection = windowProjection.Rotation;

                        flatView.ViewScale = viewScale;
                        view.ViewScale = viewScale;

                        #endregion

                        #region Write note

                        string textnote = "";

                        CultureInfo currentCulture = CultureInfo.InstalledUICulture;


                        // The note holds only the name and thickness, without Rep or quantity, and
                        // it stays empty on non-French installations.
                        if (currentCulture.ThreeLetterWindowsLanguageName == "FRA")
                        {

                            string name = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                            string thick = "Epaisseur: " + System.Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();
                            textnote = name + "\r\n" + thick;
                        }
                      




                        // Placed at (0.1, 0.1) with height 0.003, smaller than the 0.004 notes of
                        // the unfolding path.
                        PointUV position = PointUV.Create(0.1, 0.1);
                        Note note = Note.Create(sheet, position, LocationPoint.Origin, 0.003, textnote);

                        // Notes come from the datum plane's master, and an empty list is used when
                        // the part has no plane.
                        ICollection<Note> listnote = planeSheet != null ? planeSheet.Master.Notes : new List<Note>();

                        // The scene of the window active at the start is used, not the part
                        // window, which is closed right after. The as cast yields null if that
                        // scene is not an IAppearanceContext.
                        IAppearanceContext appearanceContext = activeWindow.Scene as IAppearanceContext;

                        foreach (Note planeNote in listnote)
                        {
                            // Each note of the plane's master is made visible in that starting
                            // scene.
                            planeNote.SetVisibility(appearanceContext, true);
                        }

                        partWindow.Close();

                        #endregion


                        #endregion

                       
                    };

                }

            }
            #endregion

            #region part & CATProduct **********************************************


            // This branch runs when the active part is the document's main part. Unlike the branch
            // above, it unfolds bodies of myPart when that is sheet metal, while the flat-pattern
            // search still walks activePart.
            if ((myPart.DisplayName == activePart.Master.Name))
            {

                // Second case: sheet, template format and overall view are set up as in the first
                // case, with the same 420 by 297 mm size.
                double SheetSize_X = 0.42;
                double SheetSize_Y = 0.297;

                DrawingSheet sheet = DrawingSheet.Create(doc, SheetSize_X, SheetSize_Y);

                string fileTemplate = Properties.Settings.Default.txt_drawing_template;
                Document docTemplate = Document.Load(fileTemplate);
                ICollection<DrawingSheet> SheetList = docTemplate.DrawingSheets;

                List<DrawingSheet> templateSheets = new List<DrawingSheet>();
                templateSheets = SheetList.ToList();

                // The first template sheet is again applied with both format and contents, so the
                // template needs at least one sheet here too.
                sheet.SetFormat(templateSheets[0], DrawingSheetContents.Both);


                PointUV currentPoint = PointUV.Create(SheetSize_X - 0.1, SheetSize_Y - 0.1);
                DrawingView view = DrawingView.CreateGeneralView(sheet, myPart, ViewProjection.Isometric, currentPoint);//positions views

                double sheet_middle_X = SheetSize_X / 2;
                double sheet_middle_Y = SheetSize_Y / 2;

                #region seek views paralleles
                int number = 0;//nombre de vues viewparallelesnearstplan
                #region Creation liste childPart dépliés
                // The flat-pattern scan still walks activePart, but unlike the first case it shows
                // no message per match.
                List<IPart> listIParts_unfold = new List<IPart>();
                var activePartDescendants = activePart.GetDescendants<IPart>();
                foreach (var childPart in activePartDescendants)//Affiche que les parts pliés
                {
                    if (childPart.Master.Type == PartType.Unfolded)

                        listIParts_unfold.Add(childPart);

                }
                #endregion
                if (listIParts_unfold.Count() == 0)
                {

                    // The unfold requires myPart to have one body and be sheet metal. Otherwise,
                    // with no flat pattern among the descendants, only the overall view is drawn.
                    var bodies = myPart.Bodies;
                    if (bodies.Count == 1 && myPart.Type == PartType.SheetMetal)
                    {
                        foreach (var body in bodies)
                        {

                            var faces = body.Faces;
                            double maxArea = 0;
                            IDesignFace area_face;
                            ICollection<IDocObject> face_list = new List<IDocObject>();
                            foreach (var face in faces)
                            {
                                // collect the face list from the body here

                                var area = face.Area;
                                // The largest face is picked by strict comparison, as in the first
                                // case, so ties keep the earlier face.
                                if (area > maxArea)
                                {
                                    face_list.Clear();
                                    area_face = face;
                                    maxArea = area;
                                    face_list.Add(face);
                                }
                            }
                            if (face_list.Count > 0)
                                Window.ActiveWindow.ActiveContext.Selection = face_list;


                            // Reads back the face selected just above; a failed cast gives null
                            // here as well.
                            DesignFace largestFace = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;

                            IPart ip = body.Parent;


                            // Unfolds through the master of the body's parent part, passing the
                            // largest face.
                            IDocObject unfolded = ip.Master.SheetMetal.Unfold(largestFace);

                            var comps = Window.ActiveWindow.ActiveContext.ActivePart.Components;
                        }
                        // Descendants of myPart are walked here, whereas listIParts_unfold was
                        // built from activePart.
                        var parts = myPart.GetDescendants<IPart>();
                        foreach (var ipart in parts)
                        {
                            //*******************************************ouvre windows drawings///////////////////////

                            Window currentWindow = Window.Create(ipart.Master, true);//windows - true : ouvre windows


                            #region activContext

                            // The part window created for this descendant is expected to be the
                            // active window.
                            Window partWindow = Window.ActiveWindow;
                            IPart windowPart = partWindow.ActiveContext.ActivePart;
                            ICollection<IDatumPlane> datumPlanes = windowPart.DatumPlanes;
                            IDatumPlane planeSheet = null;

                            #endregion


                            // The last datum plane of the part wins, as before.
                            foreach (IDatumPlane plane in datumPlanes)
                            {
                                planeSheet = plane;

                            }

                            #region SeekDimension


                            // The Dimension layer is looked up in each part master's own document.
                            Layer calqueCote = ipart.Master.Document.GetLayer("Dimension");
                            var planeNotes = planeSheet != null ? planeSheet.Notes : new List<INote>();
                            List<string> myTexte = new List<string>();
                            List<double> mydim = new List<double>();

                            foreach (var planeNote in planeNotes)
                            {
                                if (planeNote.Master.Layer == calqueCote)
                                {
                                    myTexte.Add(planeNote.Text);
                                }

                            }
                            // Fewer than two Dimension notes leave mydim empty, so the scale
                            // further down stays null.
                            if (myTexte.Count >= 2)
                            {
                                myTexte[0] = myTexte[0].TrimEnd('m');
                                myTexte[1] = myTexte[1].TrimEnd('m');

                                mydim.Clear();
                                mydim.Add(Convert.ToDouble(myTexte[0]));
                                mydim.Add(Convert.ToDouble(myTexte[1]));

                                //on trie les valeurs.

                                mydim.Sort();
                            }

                            #endregion


                            #region Geometry + Scale seek + drawing generation +  Window close

                            // get Plane from pice for define projection
                            if (planeSheet != null)
                            {
                                OblaLio.Api.V241.Geometry.Frame MyFrame = planeSheet.Shape.Geometry.Frame;
                                // The plane frame sets the orientation that the flat view copies
                                // below.
                                Window.ActiveWindow.SetProjection(MyFrame, 0.1);
                            }
                            Window.ActiveWindow.ZoomExtents();

                            // Counts from 0 within this case, so its notes restart at "Rep: 1".
                            number++;//numéro des WindowActif

                            #region Vue Match ****************************************************
                            OblaLio.Api.V241.Geometry.Matrix windowProjection = Window.ActiveWindow.Projection;
                            OblaLio.Api.V241.Geometry.Matrix isometric = ViewProjection.Isometric;

                            DrawingViewScale viewScale = null;
                            // A longer side of exactly 500 mm gives 0.5, which fails > 0.5 and
                            // passes <= 0.5, so the scale is 1. A side of 501 mm gives the scale
                            // 0.5.
                            if (mydim.Count >= 2 && (mydim[1]) * 0.001 > 0.5)
                            {
                                viewScale = new DecimalViewScale(0.5);
                            }
                            if (mydim.Count >= 2 && (mydim[1]) * 0.001 <= 0.5)
                            {
                                viewScale = new DecimalViewScale(1);
                            }

                            currentPoint = PointUV.Create(sheet_middle_X, sheet_middle_Y);

                            // Created isometric and then rotated to match the part window, as in
                            // the first case.
                            DrawingView flatView = DrawingView.CreateGeneralView(sheet, ipart.Master, isometric, currentPoint);
                            flatView.Projection = windowProjection.Rotation;

                            flatView.ViewScale = viewScale;
                            // The overall view again takes the scale of the last part drawn.
                            view.ViewScale = viewScale;

                            #endregion


                            #region Write note

                            string textnote = "";

                            CultureInfo currentCulture = CultureInfo.InstalledUICulture;
                            string qtynote = "";
                            // Quantity comes from the main part's custom properties, so it is the
                            // same in every note.
                            if (myPart.CustomProperties.ContainsKey("Qty"))
                            { qtynote = myPart.CustomProperties["Qty"].Value.ToString(); }
                            // An empty note is still created when the culture is not French or the
                            // part has no flat pattern.
                            if (currentCulture.ThreeLetterWindowsLanguageName == "FRA" && Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern != null)
                            {

                                string name = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                                string thick = "Epaisseur: " + System.Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();
                                string qty = "Quantité: " + qtynote;
                                textnote = "Rep: " + number.ToString() + "\r\n" + name + "\r\n" + thick + "\r\n" + qty;
                            }


                            PointUV position = PointUV.Create(0.05, 0.1);

                            // Same position and height as the first case's notes.
                            Note note = Note.Create(sheet, position, LocationPoint.Origin, 0.004, textnote);
                            // Closed before the next descendant's window is opened.
                            partWindow.Close();

                            #endregion


                            #endregion

                            #endregion
                        };



                    }
                }
                //########################corps hybrides####################################################
                if (listIParts_unfold.Count() > 0)//plan greffé
                {
                    // Each existing flat pattern gets its own window, a view at the sheet centre
                    // at scale 0.5, and a two-line note.
                    foreach (var ipart in listIParts_unfold)
                    {
                        //*******************************************ouvre windows drawings///////////////////////

                        Window currentWindow = Window.Create(ipart.Master, true);//windows - true : ouvre windows


                        #region activContext

                        // The flat pattern's newly created window is read as the active one.
                        Window partWindow = Window.ActiveWindow;
                        IPart windowPart = partWindow.ActiveContext.ActivePart;
                        ICollection<IDatumPlane> datumPlanes = windowPart.DatumPlanes;
                        IDatumPlane planeSheet = null;

                        #endregion


                        foreach (IDatumPlane plane in datumPlanes)
                        {
                            planeSheet = plane;

                        }



                        #region Geometry + Scale seek + drawing generation +  Window close

                        // get Plane from pice for define projection
                        if (planeSheet != null)
                        {
                            OblaLio.Api.V241.Geometry.Frame MyFrame = planeSheet.Shape.Geometry.Frame;
                            // Orients the window to the plane frame before the projection is read
                            // below.
                            Window.ActiveWindow.SetProjection(MyFrame, 0.1);
                        }
                        Window.ActiveWindow.ZoomExtents();


                        #region Vue Match ********************
                        OblaLio.Api.V241.Geometry.Matrix windowProjection = Window.ActiveWindow.Projection;
                        OblaLio.Api.V241.Geometry.Matrix isometric = ViewProjection.Isometric;

                        // Half scale regardless of size, as in the first case's flat-pattern path.
                        DrawingViewScale viewScale = new DecimalViewScale(0.5);


                        currentPoint = PointUV.Create(sheet_middle_X, sheet_middle_Y);

                        DrawingView flatView = DrawingView.CreateGeneralView(sheet, ipart.Master, isometric, currentPoint);
                        flatView.Projection = windowProjection.Rotation;

                        flatView.ViewScale = viewScale;
                        view.ViewScale = viewScale;

                        #endregion

                        #region Write note

                        string textnote = "";

                        CultureInfo currentCulture = CultureInfo.InstalledUICulture;


                        // Name and thickness only, written only on a French installation.
                        if (currentCulture.ThreeLetterWindowsLanguageName == "FRA")
                        {

                            string name = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                            string thick = "Epaisseur: " + System.Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();
                            textnote = name + "\r\n" + thick;
                        }

                        PointUV position = PointUV.Create(0.1, 0.1);
                        // Placed at (0.1, 0.1) with height 0.003, matching the first case's
                        // flat-pattern notes.
                        Note note = Note.Create(sheet, position, LocationPoint.Origin, 0.003, textnote);

                        // With no datum plane the list is empty, and no visibility changes.
                        ICollection<Note> listnote = planeSheet != null ? planeSheet.Master.Notes : new List<Note>();

                        // Visibility is set in the starting window's scene, which outlives the
                        // part window.
                        IAppearanceContext appearanceContext = activeWindow.Scene as IAppearanceContext;

                        foreach (Note planeNote in listnote)
                        {
                            planeNote.SetVisibility(appearanceContext, true);
                        }

                        // Closed after the plane's notes have been made visible.
                        partWindow.Close();

                        #endregion


                        #endregion


                    };


                }

            }
            #endregion

            #region single part *********************************



            // A flat pattern has no descendants to walk, so its own master is opened and drawn
            // directly. Its last datum plane carries the two "Dimension" notes that set the scale.
            if (activePart.Type == PartType.Unfolded)
            {
                // This test is independent of the two above. When the active part is the main part
                // and is itself a flat pattern, both this case and the second case create sheets.
                double SheetSize_X = 0.42;
                double SheetSize_Y = 0.297;

                DrawingSheet sheet = DrawingSheet.Create(doc, SheetSize_X, SheetSize_Y);

                string fileTemplate = Properties.Settings.Default.txt_drawing_template;
                Document docTemplate = Document.Load(fileTemplate);
                ICollection<DrawingSheet> SheetList = docTemplate.DrawingSheets;

                List<DrawingSheet> templateSheets = new List<DrawingSheet>();
                templateSheets = SheetList.ToList();

                // The first template sheet formats this sheet as in the other cases.
                sheet.SetFormat(templateSheets[0], DrawingSheetContents.Both);


                PointUV currentPoint = PointUV.Create(SheetSize_X - 0.1, SheetSize_Y - 0.1);
                // The overall view shows the main part even though only the flat pattern is drawn
                // below.
                DrawingView view = DrawingView.CreateGeneralView(sheet, myPart, ViewProjection.Isometric, currentPoint);//positions views

                double sheet_middle_X = SheetSize_X / 2;
                double sheet_middle_Y = SheetSize_Y / 2;

                // Only one part is drawn here, so number goes from 0 to 1 and every note in this
                // case reads "Rep: 1".
                int number = 0;
                //*******************************************ouvre windows drawings///////////////////////

                Window currentWindow = Window.Create(activePart.Master, true);//windows - true : ouvre windows


                #region activContext

                // The flat pattern's own window becomes the active one; no other window is opened
                // in this case.
                Window partWindow = Window.ActiveWindow;
                IPart windowPart = partWindow.ActiveContext.ActivePart;
                ICollection<IDatumPlane> datumPlanes = windowPart.DatumPlanes;
                IDatumPlane planeSheet = null;

                #endregion


                foreach (IDatumPlane plane in datumPlanes)
                {
                    planeSheet = plane;

                }

                #region SeekDimension


                // The layer comes from the active part's master document, not from a descendant's
                // document.
                Layer calqueCote = activePart.Master.Document.GetLayer("Dimension");
                var planeNotes = planeSheet != null ? planeSheet.Notes : new List<INote>();
                List<string> myTexte = new List<string>();
                List<double> mydim = new List<double>();

                foreach (var planeNote in planeNotes)
                {
                    if (planeNote.Master.Layer == calqueCote)
                    {
                        myTexte.Add(planeNote.Text);
                    }

                }
                // Fewer than two Dimension notes leave mydim empty and the view scale null.
                if (myTexte.Count >= 2)
                {
                    myTexte[0] = myTexte[0].TrimEnd('m');
                    myTexte[1] = myTexte[1].TrimEnd('m');

                    mydim.Clear();
                    mydim.Add(Convert.ToDouble(myTexte[0]));
                    mydim.Add(Convert.ToDouble(myTexte[1]));

                    //on trie les valeurs.

                    mydim.Sort();
                }

                #endregion


                #region Geometry + Scale seek + drawing generation +  Window close

                // get Plane from pice for define projection
                if (planeSheet != null)
                {
                    OblaLio.Api.V241.Geometry.Frame MyFrame = planeSheet.Shape.Geometry.Frame;
                    // Orients the flat pattern's window to its last datum plane before the
                    // projection is read.
                    Window.ActiveWindow.SetProjection(MyFrame, 0.1);
                }
                Window.ActiveWindow.ZoomExtents();

                number++;//numéro des WindowActif

                #region Vue Match ****************************************************
                OblaLio.Api.V241.Geometry.Matrix windowProjection = Window.ActiveWindow.Projection;
                OblaLio.Api.V241.Geometry.Matrix isometric = ViewProjection.Isometric;

                DrawingViewScale viewScale = null;
                // The same threshold as the other cases: 620 mm gives 0.5, and 380 mm gives 1.
                if (mydim.Count >= 2 && (mydim[1]) * 0.001 > 0.5)
                {
                    viewScale = new DecimalViewScale(0.5);
                }
                if (mydim.Count >= 2 && (mydim[1]) * 0.001 <= 0.5)
                {
                    viewScale = new DecimalViewScale(1);
                }

                currentPoint = PointUV.Create(sheet_middle_X , sheet_middle_Y);

                // The view shows the active flat pattern's master, rotated to match its window.
                DrawingView flatView = DrawingView.CreateGeneralView(sheet, activePart.Master, isometric, currentPoint);
                flatView.Projection = windowProjection.Rotation;

                flatView.ViewScale = viewScale;
                // With only one part, the overall view and the flat view share that part's scale.
                view.ViewScale = viewScale;

                #endregion


                #region Write note

                string textnote = "";

                CultureInfo currentCulture = CultureInfo.InstalledUICulture;
                string qtynote = "";
                // Quantity again comes from the main part's custom properties.
                if (myPart.CustomProperties.ContainsKey("Qty"))
                { qtynote = myPart.CustomProperties["Qty"].Value.ToString(); }
                // Only the culture is tested here; unlike the first two cases, there is no
                // FlatPattern test before the name and thickness are read.
                if (currentCulture.ThreeLetterWindowsLanguageName == "FRA")
                {

                    string name = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                    string thick = "Epaisseur: " + System.Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();
                    string qty = "Quantité: " + qtynote;
                    // Four CRLF-separated lines, the first always "Rep: 1" in this case.
                    textnote = "Rep: " + number.ToString() + "\r\n" + name + "\r\n" + thick + "\r\n" + qty;
                }


                PointUV position = PointUV.Create(0.05, 0.1);

                // Placed at (0.05, 0.1) with height 0.004, like the notes of the unfolding paths.
                Note note = Note.Create(sheet, position, LocationPoint.Origin, 0.004, textnote);
                // The flat pattern's window is closed once the view and note exist.
                partWindow.Close();

                #endregion


                #endregion



            }



            #endregion



            // The flag is set to true just above the test, so the loop below runs whenever
            // execution reaches this point.
            bool closeed = true;
            if (closeed == true)
            {

                ICollection<DrawingSheet> sheets = doc.DrawingSheets;
                foreach (DrawingSheet sheet in sheets)
                {   
                    // Opens a window for each drawing sheet of the document, both the ones created
                    // in this run and any that existed before, so repeated runs also reopen older
                    // sheets.
                    Window drawWin = Window.Create(sheet);
                }

            }

        }

    }
}
