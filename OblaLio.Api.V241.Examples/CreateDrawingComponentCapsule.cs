/*
 * Adds a licensed command that replaces a document's drawing sheets with new sheets based on a
 * template format. OnUpdate enables the command when the LexActivator license or trial check
 * passes and a window is active. OnExecute picks message texts from the installed UI culture and
 * stops if the template has no sheet. It asks before deleting the existing sheets and requires a
 * "Qty" property on every sheet-metal part. It then opens a window on each unmarked part, unfolds
 * single-body sheet-metal parts at their largest face and draws their components on a new sheet,
 * scaled from dimension notes. Last, it adds an isometric view of the main part, shows datum
 * planes in the sheet windows and changes the active window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;
using Point = OblaLio.Api.V241.Geometry.Point;


namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// The constructor passes the command name and the resource text, image and hint to the base
    /// class; the overrides below supply the enabled state and the action.
    /// </summary>
    class CreateDrawingComponentCapsule : CommandCapsule
    {
        /// <summary>
        /// Public and const, so it can be read without an instance of the capsule.
        /// </summary>
        public const string CommandName = "Drawing_v25r1.CreateDrawingComponent";
        public CreateDrawingComponentCapsule() : base(CommandName,
                                                      Properties.Resources.CreateDrawingCompText,
                                                      Properties.Resources.CreateDrawing,
                                                      Properties.Resources.CreateDrawingCompHint)
        {
        }

        /// <summary>
        /// Starts disabled; OnUpdate decides when the command becomes available.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        /// <summary>
        /// The state is set to false first, so a path that never reaches the enabling line,
        /// including a LexActivatorException from the licensing calls, leaves the command disabled.
        /// </summary>
        protected override void OnUpdate(Command command)
        {

            var window = Window.ActiveWindow;
            command.IsEnabled = false;
            try
            {
                // LexActivator needs the product data and product ID set before the genuine checks
                // below can check anything.
                Cryptlex.LexActivator.SetProductData("PRODUCT_DATA_PLACEHOLDER");
                Cryptlex.LexActivator.SetProductId("PRODUCT_ID_PLACEHOLDER", Cryptlex.LexActivator.PermissionFlags.LA_USER);
                // Proceed to licensing routines if not genuine. The function returns LA_OK if called offline with grace license.

                Int32 StatusGNS = Cryptlex.LexActivator.IsLicenseGenuine();
                // Both the license and the trial are checked, and either one returning LA_OK is
                // enough to enable the command.
                Int32 status = Cryptlex.LexActivator.IsTrialGenuine();
                if (StatusGNS == Cryptlex.LexStatusCodes.LA_OK | status == Cryptlex.LexStatusCodes.LA_OK)
                {
                    // Even with a valid license an active window is needed, because OnExecute
                    // starts by reading Window.ActiveWindow.Document.
                    command.IsEnabled = window != null;
                }
                // This check comes after the enabling one and overrides it: a license reporting
                // LA_EXPIRED while the trial returns LA_OK is first enabled, then disabled again
                // here.
                if (StatusGNS == Cryptlex.LexStatusCodes.LA_EXPIRED)
                {
                    command.IsEnabled = false;
                }

            }
            catch (Cryptlex.LexActivatorException)
            {
                // Error in IsLicenseGenuine().
            }

        }

        /// <summary>
        /// Runs in steps: pick texts, check the template, delete the old sheets, check quantities,
        /// build the sheets part by part, add the overview view, show datum planes, then switch
        /// windows.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            var window = Window.ActiveWindow;
            var doc = window.Document;
            // The window active when the command starts is kept in window; the part windows opened
            // later are separate, and window's scene is used below for note visibility.
            window.InteractionMode = InteractionMode.Solid;
            var part = doc.MainPart;


            // On récupère les dessins en place
            String to_quantity = "";
            // Filled by one of the three culture blocks below and shown in the quantity and
            // deletion prompts.
            String to_delete_question = "";
            System.Globalization.CultureInfo mCulture = System.Globalization.CultureInfo.InstalledUICulture;

            // InstalledUICulture is the language of the installed operating system, not the
            // current thread's UI culture, so the texts follow the OS installation.
            if (mCulture.ThreeLetterWindowsLanguageName == "FRA")
            {
                to_quantity = "Ajouter au préalable la quantité";
                to_delete_question = "Des mises en plan existent dans le document. Celles-ci seront supprimées. Souhaitez vous continuer?";
            }
            if (mCulture.ThreeLetterWindowsLanguageName == "ITA")
            {
                to_quantity = "Aggiungere la quantità di";
                to_delete_question = "Il documento contiene una serie di layout. Questi saranno rimossi. Vuole continuare?";
            }
            // Covers every language other than the two above, so exactly one of the three blocks
            // sets the texts.
            if ((mCulture.ThreeLetterWindowsLanguageName != "ITA") & (mCulture.ThreeLetterWindowsLanguageName != "FRA"))
            {
                to_quantity = "Add the quantity beforehand";
                to_delete_question = "There are drawings in the document. These will be removed. Would you like to continue?";
            }

            // Without a template file holding a sheet there is no format to copy, so the command
            // stops before the existing drawing sheets are deleted.
            string TemplatePath = Properties.Settings.Default.txt_drawing_template;
            // The || short-circuits, so the template is only loaded when the file exists; the same
            // file is loaded again further down to copy its format.
            if (!File.Exists(TemplatePath) || Document.Load(TemplatePath).DrawingSheets.Count == 0)
            {
                MessageBox.Show("Renseigner un format dans les options");
                return;
            }

            // The deletion question is asked only when the document already has sheets; with none,
            // answer stays Yes and the command goes on without a prompt.
            var CurrentDrw = doc.DrawingSheets;
            DialogResult answer = DialogResult.Yes;
            if (CurrentDrw.Count() != 0)
                answer = MessageBox.Show(to_delete_question, "Avertissement",
                    MessageBoxButtons.YesNo);
            // Answering No leaves the document untouched, since everything after this point is in
            // the else branch.
            if (answer == DialogResult.No)
            { }
            else
            {
                //On supprimer les dessins en place
                foreach (var drw in CurrentDrw)
                    drw.Delete();

                //On vérifie la présence de parties surfaciques
                var descendants = part.GetDescendants<IPart>();
                List<IPart> FSList = new List<IPart>();
                foreach (var desc in descendants)
                {
                    if (desc.Master.Type == PartType.FreeSurface)
                        FSList.Add(desc);
                }
                if (FSList.Count > 0)
                {
                }
                //Check des CustomProperties
                var SMList = part.GetDescendants<IPart>();

                // The loop clears markers on every part it visits but returns at the first
                // sheet-metal part without "Qty"; the sheets already deleted and the markers
                // already cleared stay that way.
                foreach (var each_SM in SMList)
                {
                    // Any earlier "drawing" marker is removed so that every part gets a drawing
                    // again in this run.
                    if (each_SM.Master.CustomProperties.ContainsKey("drawing"))
                    {
                        each_SM.Master.CustomProperties["drawing"].Delete();
                    }
                    // Only sheet-metal parts need a quantity; other part types skip the check once
                    // their marker is removed.
                    if (each_SM.Master.Type != PartType.SheetMetal) continue;
                    else
                    {
                        if (!(each_SM.Master.CustomProperties.ContainsKey("Qty")))
                        {
                            MessageBox.Show(to_quantity);
                            return;
                        }
                    }
                }
                // With create_drawing_part false, the per-part branch further down runs instead of
                // the one that places every component on drw_sheet; create_drawing_quot decides
                // whether text notes are written.
                bool create_drawing_part = false;
                bool create_drawing_quot = false;

                // drw_sheet belongs to the main document and receives the isometric view of the
                // main part at the end.
                DrawingSheet drw_sheet = null;
                // Create new Drawing Sheet
                //  fill parameters
                // Index 0 is used as the format source; the check above makes sure the template
                // has a sheet.
                var drwtemp = Document.Load(TemplatePath);

                // The per-part sheets below use the same 0.420 by 0.297 size, and each copies the
                // format and notes of the template's first sheet.
                drw_sheet = DrawingSheet.Create(doc, 0.420, 0.297); //Modifier le format ici, risque de ne pas se recadrer la mise en plan
                var draw_sheets = drwtemp.DrawingSheets;
                var draw_sheetsList = new List<DrawingSheet>();
                // The list gives indexed access; index 0 is the first sheet of the template, which
                // the earlier check ensures exists.
                draw_sheetsList = draw_sheets.ToList();
                drw_sheet.SetFormat(draw_sheetsList[0], DrawingSheetContents.CopyNotes);



                // Used only in the component branch: each view is placed 0.05 higher than the
                // last, so the first lands at (0.1, 0.05) and the second at (0.1, 0.10).
                double pos_x = 0.1;
                double pos_y = 0;

                //Création des mises en plans PRT
                if (create_drawing_part == true)
                {
                    // Each component opens its own window, which is closed at the end of the
                    // iteration, so one part window is open at a time.
                    foreach (var comps in descendants)
                    {
                        pos_y += 0.05;
                        // The next line reads Window.ActiveWindow, so the code takes the new
                        // window to be the active one.
                        Window.Create(comps.Master, true);
                        Window M_window = Window.ActiveWindow;
                        var ActiveContextPart = M_window.ActiveContext.ActivePart;
                        // Retrieve part datum plane
                        var datumPlanes = ActiveContextPart.DatumPlanes;
                        IDatumPlane dp = null;
                        // As in the sheet-metal branch, only the last datum plane in the
                        // collection is kept.
                        foreach (var plane in datumPlanes)
                        {
                            dp = plane;
                        }
                        // Set drawing view; a part without a datum plane keeps the
                        // window's own projection.
                        if (dp != null)
                        {
                            var frame = dp.Shape.Geometry.Frame;
                            // Aligns the window with the datum plane's frame; the view below
                            // copies the rotation of this projection.
                            M_window.SetProjection(frame, .1);
                        }
                        M_window.ZoomExtents();
                        // The projection is read after ZoomExtents, and only its Rotation is used
                        // below.
                        var projection = Window.ActiveWindow.Projection;
                        Matrix DrawVue = ViewProjection.Isometric;
                        var DrawVuePoint = PointUV.Create(pos_x, pos_y);
                        // The view is created isometric, then its projection is replaced by the
                        // window's rotation so it matches the datum plane's orientation.
                        var DrawView = DrawingView.CreateGeneralView(drw_sheet, comps.Master, DrawVue, DrawVuePoint);
                        DrawView.Projection = projection.Rotation;
                        DrawView.ViewScale = new DecimalViewScale(.5);


                        //Create Note if requested
                        if (create_drawing_quot == true)
                        {
                            // Only the French block fills the text, so under other cultures the
                            // note is created empty.
                            String note_text = "";

                            //French variables
                            if (mCulture.ThreeLetterWindowsLanguageName == "FRA")
                            {
                                // The name and thickness come from the folded part of the active
                                // part's flat pattern; the thickness is multiplied by 1000 and
                                // rounded to two places, so 0.0015 gives 1.5.
                                String Nom = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                                String Epaisseur = "Epaisseur: " + Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();

                                note_text = Nom + "\r\n" + Epaisseur;

                            }



                            // The note is anchored by its bottom-left corner at the view's own
                            // placement point, with a text height of 0.003.
                            var pointercoord = PointUV.Create(DrawVuePoint.U, DrawVuePoint.V);
                            var note = Note.Create(drw_sheet, pointercoord, LocationPoint.BottomLeft, 0.003, note_text);
                        }



                        //Show all datum plane notes
                        var notes_list = dp != null ? dp.Master.Notes : new List<Note>();
                        IAppearanceContext appearanceContext = window.Scene as IAppearanceContext;
                        foreach (var one_note in notes_list)
                        {
                            one_note.SetVisibility(appearanceContext, true);
                        }

                        M_window.Close();


                    }
                }


                //Create new DrawingSheet
                if (create_drawing_part == false)
                {
                    // SMList holds the same descendants as the earlier loop, which have had their
                    // "drawing" markers removed.
                    foreach (var comps in SMList)
                    {
                        // Parts marked "Occ" never get their own drawing, nor do flat patterns.
                        if (comps.Master.CustomProperties.ContainsKey("Occ")) { continue; }
                        if (comps.Master.Type == PartType.Unfolded) { continue; }
                        // dealing with drawing creation
                        if (!(comps.Master.CustomProperties.ContainsKey("drawing")))
                        {

                            // The marker is set on the master, so when the same master appears
                            // more than once among the descendants only its first occurrence gets
                            // a sheet.
                            CustomPartProperty.Create(comps.Master, "drawing", "yes");

                            // This window is closed after all of its components have been drawn.
                            Window.Create(comps.Master, true);
                            Window M_window = Window.ActiveWindow;
                            var ActiveContextPart = Window.ActiveWindow.ActiveContext.ActivePart;

                            // The body count is used below to decide whether unfolding is
                            // attempted.
                            ICollection<IDesignBody> SMBodies = ActiveContextPart.Bodies;


                            double width = .420;
                            double height = .297;
                            // Each marked part gets its own sheet, in the document of its window,
                            // with the same size and template format as drw_sheet.
                            var drw_sheets1 = DrawingSheet.Create(M_window.Document, width, height); //Modifier le format ici, risque de ne pas se recadrer la mise en plan
                            drw_sheets1.SetFormat(draw_sheetsList[0], DrawingSheetContents.CopyNotes);
                            DrawingView drw_view3d_filled = null;
                            // When the setting is true, an isometric view of the whole part is
                            // placed 0.1 in from the top-right corner, at (0.320, 0.197).
                            if (Properties.Settings.Default.CB_drawing_3dviewText.Equals(true))
                            {
                                var drawing3dpoint_filled = PointUV.Create(width - 0.1, height - 0.1);
                                var drawing3dpoint_padding = PointUV.Create(width - 0.1, 0.10);
                                {
                                    drw_view3d_filled = DrawingView.CreateGeneralView(drw_sheets1, comps.Master,
                                        ViewProjection.Isometric, drawing3dpoint_filled);
                                }
                            }

                            // Unfolding is only attempted when the part is sheet metal and holds
                            // exactly one body. Other parts get a sheet with no main view.
                            if ((SMBodies.Count == 1) & (comps.Master.Type == PartType.SheetMetal))
                            {
                                int res = 0;
                                // The guard above ensures exactly one body, so this loop body runs
                                // once.
                                foreach (var sheetmetal in SMBodies)
                                {

                                    // Find the face with the biggest area
                                    var FaceList = sheetmetal.Faces;
                                    double area = 0;
                                    IDesignFace BigFace;
                                    ICollection<IDocObject> Selectionobjects = new List<IDocObject>();
                                    // The comparison is strict, so when faces share the largest
                                    // area the first one found is kept; Selectionobjects only ever
                                    // holds the current largest face.
                                    foreach (var Face in FaceList)
                                    {
                                        var ModArea = Face.Area;
                                        if (ModArea > area)
                                        {
                                            Selectionobjects.Clear();
                                            BigFace = Face;
                                            area = ModArea;
                                            Selectionobjects.Add(Face);
                                        }
                                    }

                                    // Selecting the face makes it the context's single selection,
                                    // which is then read back for the unfold.
                                    if (Selectionobjects.Count > 0)
                                        Window.ActiveWindow.ActiveContext.Selection = Selectionobjects;

                                    // The as cast yields null when the single selection is not a
                                    // DesignFace.
                                    DesignFace orignalFace = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;


                                    var parent = sheetmetal.Parent;
                                    // The unfold uses the parent's master and the selected face as
                                    // the face that stays fixed.
                                    var unfolded = parent.Master.SheetMetal.Unfold(orignalFace);

                                    var comps2 = M_window.ActiveContext.ActivePart.Components;

                                    // The descendants are read after the unfold, so the loop below
                                    // sees the part's components as they are after it.
                                    var descend = ActiveContextPart.GetDescendants<IPart>();


                                    // DrawingSheet Creation for each part      
                                    foreach (var SM_comp in descend)
                                    {
                                        Window.Create(SM_comp.Master, true);
                                        Window SM_window = Window.ActiveWindow;
                                        var SM_ContextPart = SM_window.ActiveContext.ActivePart;
                                        // Retrieve part datum plane
                                        var datumPlanes = SM_ContextPart.DatumPlanes;
                                        IDatumPlane dp = null;

                                        // Only the last datum plane in the collection is kept, so
                                        // a part with several planes uses the last one for
                                        // projection and notes. A part with none leaves dp null:
                                        // it is drawn in the window's own projection, without a
                                        // scale taken from the notes.
                                        foreach (var plane in datumPlanes)
                                        {
                                            dp = plane;
                                        }

                                        // Scale management

                                        Layer layer = null;
                                        // The dimension notes are looked for on the "Quota" layer
                                        // for Italian and on "Dimension" for every other language.
                                        if (mCulture.ThreeLetterWindowsLanguageName == "ITA") { layer = SM_comp.Master.Document.GetLayer("Quota"); }
                                        if ((mCulture.ThreeLetterWindowsLanguageName != "FRA") & (mCulture.ThreeLetterWindowsLanguageName != "ITA")) { layer = SM_comp.Master.Document.GetLayer("Dimension"); }
                                        if (mCulture.ThreeLetterWindowsLanguageName == "FRA") { layer = SM_comp.Master.Document.GetLayer("Dimension"); }
                                        var planeNotes = dp != null ? ((IAnnotationParent)dp).Notes : new List<INote>(); //recuper les Notes du sketch du model 3D
                                        var listNotes = new List<string>();
                                        var dimensions = new List<double>();
                                        foreach (var planeNote in planeNotes)
                                        {
                                            // Only notes on the selected layer count as
                                            // dimensions; other notes on the datum plane are
                                            // ignored.
                                            if ((planeNote.Master.Layer) == layer)
                                            {
                                                listNotes.Add(planeNote.Text);
                                            }
                                        }
                                        // Fewer than two dimension notes give no size, and so no scale.
                                        if (listNotes.Count >= 2)
                                        {
                                            listNotes[0] = listNotes[0].TrimEnd('m');
                                            listNotes[1] = listNotes[1].TrimEnd('m');
                                            dimensions.Clear();
                                            dimensions.Add(Convert.ToDouble(listNotes[0]));
                                            dimensions.Add(Convert.ToDouble(listNotes[1]));
                                            // Only the first two matching notes are used; sorting
                                            // puts the larger one at index 1, so "650mm" and
                                            // "300mm" give [300, 650], and 650 drives the scale.
                                            dimensions.Sort();
                                        }
                                        if (dp != null)
                                        {
                                            var frame = dp.Shape.Geometry.Frame;
                                            Window.ActiveWindow.SetProjection(frame, .1);
                                        }
                                        Window.ActiveWindow.ZoomExtents();

                                        DecimalViewScale drawscale = null;
                                        // The thresholds are in metres: the note text is taken as
                                        // millimetres and multiplied by 0.001. The later checks
                                        // override the earlier ones, so the largest matching
                                        // threshold wins. Example: 650 mm gives 0.65, which passes
                                        // 0.300 and 0.500, so the scale is 0.25. A value of
                                        // exactly 0.300 takes the scale 1 of the smaller sizes.
                                        if (dimensions.Count == 2)
                                        {
                                            if ((dimensions[1] * 0.001) > 0.300)
                                            {
                                                drawscale = new DecimalViewScale(0.5);
                                            }
                                            if ((dimensions[1] * 0.001) > 0.500)
                                            {
                                                drawscale = new DecimalViewScale(0.25);
                                            }
                                            if ((dimensions[1] * 0.001) > 0.800)
                                            {
                                                drawscale = new DecimalViewScale(0.2);
                                            }
                                            if ((dimensions[1] * 0.001) > 1.000)
                                            {
                                                drawscale = new DecimalViewScale(0.1);
                                            }
                                            if ((dimensions[1] * 0.001) <= 0.300)
                                            {
                                                drawscale = new DecimalViewScale(1);
                                            }
                                        }

                                        
                                        var projection = Window.ActiveWindow.Projection;
                                        Matrix DrawVue = ViewProjection.Isometric;
                                        // Every component's view is centred on the sheet, at
                                        // (0.21, 0.1485).
                                        PointUV DrawVuePoint = PointUV.Create(width / 2, height / 2);
                                        var DrawView = DrawingView.CreateGeneralView(drw_sheets1, SM_comp.Master, DrawVue, DrawVuePoint);
                                        DrawView.Projection = projection.Rotation;
                                        DrawView.ViewScale = drawscale;
                                        // The 3D view takes the same scale only when one was
                                        // found; since each component sets it again, the last
                                        // component with a scale decides it.
                                        if ((drw_view3d_filled != null) & (drawscale != null))
                                        {
                                            drw_view3d_filled.ViewScale = drawscale;
                                        }


                                        //Create Note if requested
                                        if (create_drawing_quot == true)
                                        {
                                            // No property read sets Material, so it stays "NC";
                                            // Cut stays "NC" unless "decoupe" is present. The
                                            // properties are read from the outer part comps, not
                                            // from SM_comp.
                                            String note_text = "";
                                            String Qty = "";
                                            String Material = "NC";
                                            String Thickness = "";
                                            String BendQty = "";
                                            String Length = "";
                                            String Perimeter = "";
                                            String SheetSize = "";
                                            String Cut = "NC";

                                            if (comps.Master.CustomProperties.ContainsKey("Qty"))
                                            {
                                                Qty = comps.Master.CustomProperties["Qty"].Value.ToString();
                                            }

                                            if (comps.Master.CustomProperties.ContainsKey("Qty"))
                                            {
                                                Qty = comps.Master.CustomProperties["Qty"].Value.ToString();
                                            }
                                            if (comps.Master.CustomProperties.ContainsKey("bend_qty"))
                                            {
                                                BendQty = comps.Master.CustomProperties["bend_qty"].Value.ToString();
                                            }
                                            if (comps.Master.CustomProperties.ContainsKey("perimeter"))
                                            {
                                                Perimeter = comps.Master.CustomProperties["perimeter"].Value.ToString();
                                            }

                                            if (comps.Master.CustomProperties.ContainsKey("sheet"))
                                            {
                                                SheetSize = comps.Master.CustomProperties["sheet"].Value.ToString();
                                            }
                                            if (comps.Master.CustomProperties.ContainsKey("decoupe"))
                                            {
                                                Cut = comps.Master.CustomProperties["decoupe"].Value.ToString();
                                            }

                                            //French variables
                                            if (mCulture.ThreeLetterWindowsLanguageName == "FRA")
                                            {
                                                // The active window is SM_window here, so the name
                                                // and thickness come from the current component's
                                                // flat pattern.
                                                String Nom = "Nom: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                                                String Epaisseur = "Epaisseur: " + Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();
                                                String Matière = "Matière: " + Material;
                                                String Quantité = "Quantité: " + Qty;
                                                String Périmètre = "Périmètre: " + Perimeter;
                                                String Découpe = "Découpe: " + Cut;
                                                String Format = "Format: " + SheetSize;

                                                note_text = Nom + "\r\n" + Epaisseur + "\r\n" + Matière + "\r\n" + Quantité + "\r\n" + Périmètre + "\r\n" + Découpe + "\r\n" + Format;
                                            }

                                            //Italian variables
                                            if (mCulture.ThreeLetterWindowsLanguageName == "ITA")
                                            {
                                                String Nom = "Nome: " + Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.Name.ToString();
                                                String Spessore = "Spessore: " + Math.Round(Window.ActiveWindow.ActiveContext.ActivePart.Master.FlatPattern.FoldedPart.SheetMetal.Thickness * 1000, 2).ToString();
                                                String Materiale = "Materiale: " + Material;
                                                String Quantità = "Quantità: " + Qty;
                                                String Perimetro = "Perimetro: " + Perimeter;
                                                String Tagliare = "Tagliare: " + Cut;
                                                String Formato = "Formato: " + SheetSize;

                                                note_text = Nom + "\r\n" + Spessore + "\r\n" + Materiale + "\r\n" + Quantità + "\r\n" + Perimetro + "\r\n" + Tagliare + "\r\n" + Formato;
                                            }

                                            // Each component adds its own note at the same fixed
                                            // point (0.05, 0.1), with a text height of 0.005.
                                            var pointercoord = PointUV.Create(0.05, 0.1);
                                            var note = Note.Create(drw_sheets1, pointercoord, LocationPoint.BottomLeft, 0.005, note_text);

                                        }



                                        // The component window is closed before the next component
                                        // opens its own; M_window stays open until all components
                                        // are done.
                                        SM_window.Close();


                                    }

                                }

                            }


                            // Closed whether or not the part was unfolded, so each marked part
                            // leaves no window open.
                            M_window.Close();

                        }
                    }


                }



                //Create drawing upper view

                var drawingpoint = PointUV.Create(.30, .15);
                // The main part's isometric view goes on drw_sheet at (0.30, 0.15), scaled to a
                // tenth, after all the per-part sheets are built.
                var view = DrawingView.CreateGeneralView(drw_sheet, part, ViewProjection.Isometric, drawingpoint);
                view.ViewScale = new DecimalViewScale(0.1);



                // The flag is set to true just above, so this block always runs.
                bool Addformatinpart = true;
                if (Addformatinpart == true)
                {
                    // Each sheet of the main document gets a new window that is not closed here;
                    // those windows count in the list read below.
                    var drawingsheets = doc.DrawingSheets;

                    foreach (var sheet in drawingsheets)
                    {

                        Window win = Window.Create(sheet);

                        var drawview = sheet.Views;
                        foreach (var view1 in drawview)
                        {
                            var views1 = view1.Content;
                            var list = views1.Master.DatumPlanes;
                            foreach (var dplane in list)
                            {

                                // The code reads Window.ActiveWindow right after
                                // Window.Create(sheet), taking the new sheet window as the active
                                // one, and casts its scene to DrawingSheet to show the datum plane
                                // in it.
                                DrawingSheet drwsheet = (DrawingSheet)Window.ActiveWindow.Scene;
                                dplane.SetVisibility(drwsheet, true);

                                var note = dplane.Notes;

                            }


                        }

                    }

                }
                // The windows are copied into a list so they can be indexed. Index 1 is the second
                // window of the document in the order GetWindows returns, so at least two windows
                // must exist here.
                var WindowList = Window.GetWindows(doc);
                var WindowListRes = new List<Window>();

                foreach (var win in WindowList)
                {
                    WindowListRes.Add(win);
                }
                Window.ActiveWindow = WindowListRes[1];

            }

        }

        /// <summary>
        /// Checks visibility in the scene of the given window; the as cast passes null when the
        /// scene does not implement IAppearanceContext.
        /// </summary>
        static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }
    }
}
