/*
 * Runs a "New" drawing command that rebuilds every drawing sheet from a template sheet. OnUpdate
 * enables the command only when a Cryptlex licence or trial check returns 0 and a window is open.
 * OnExecute first requires a template file that holds at least one sheet. If the document already
 * has sheets, it asks for confirmation and then deletes them along with the "drawing" markers. It
 * then creates a template-formatted sheet for each part master not yet marked, and a further sheet
 * holding an isometric view of the whole main part. Finally it opens a window on each sheet and
 * shows datum planes on the views.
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
    internal class CreateDrawingComponentNewCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDrawingComponentNew";

        public CreateDrawingComponentNewCapsule()
            : base(CommandName, "New", Properties.Resources.CreateDrawing, Properties.Resources.CreateDrawingCompHint)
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
                // Either check returning 0 enables the command; the licence check returning 20 is
                // tested afterwards, so it disables the command even when the trial check passed.
                // A LexActivatorException leaves the command disabled.
                if ((genuineStatutLicence == 0 | genuineStatutTrial == 0))
                {
                    command.IsEnabled = (window != null);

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
            string textCons = "";
            string textConsBis = "";
            CultureInfo myCI = CultureInfo.CurrentCulture;
            // The prompt texts are chosen from the Windows three-letter language name; any
            // language other than French or Italian falls back to English.
            if(myCI.ThreeLetterWindowsLanguageName == "FRA")
            {
                textCons = "Ajouter au préalable la quantité";
                textConsBis = "Des mises en plan existent dans le document. Celles-ci seront supprimées. Souhaitez vous continuer?";
            }
            if(myCI.ThreeLetterWindowsLanguageName == "ITA")
            {
                textCons = "Aggiungere la quantità di";
                textConsBis = "Il documento contiene una serie di layout. Questi saranno rimossi. Vuole continuare?";
            }
            if (myCI.ThreeLetterWindowsLanguageName != "ITA" & myCI.ThreeLetterWindowsLanguageName != "FRA")
            {
                textCons = "Add the quantity beforehand";
                textConsBis = "There are drawings in the document. These will be removed. Would you like to continue?";
            }
            // Without a template file holding a sheet there is no format to copy, so the command
            // stops before the existing sheets are deleted.
            string link_template = Properties.Settings.Default.txt_drawing_template;
            if (!System.IO.File.Exists(link_template) || Document.Load(link_template).DrawingSheets.Count == 0)
            {
                MessageBox.Show("Renseigner un format dans les options");
                return;
            }
            // suppression des mises en plan presentes dans le document
            ICollection<DrawingSheet> existingSheets = document.DrawingSheets;
            // Defaults to Yes so that a document without sheets goes straight to the creation
            // steps with no prompt.
            DialogResult result_msg = DialogResult.Yes;
            if (existingSheets.Count() != 0)
            {
                result_msg = MessageBox.Show(textConsBis, "Avertissement", System.Windows.Forms.MessageBoxButtons.YesNo);

            }

            // Answering No ends the command with the document unchanged.
            if (result_msg == DialogResult.No)
            {

            }
            else
            {
                foreach (DrawingSheet existingSheet in existingSheets)
                {
                    existingSheet.Delete();
                }
                // The "drawing" markers go with the sheets, so that every part gets a drawing again.
                foreach (IPart marked in mainPart.GetDescendants<IPart>())
                {
                    if (marked.Master.CustomProperties.ContainsKey("drawing"))
                    {
                        marked.Master.CustomProperties["drawing"].Delete();
                    }
                }
                // recuperation des objets dans la selection
                ICollection<IDocObject> objs = window.ActiveContext.Selection;

                // Each selected component's master name is shown in its own message box; the
                // selection is not used any further.
                if (window.ActiveContext.Selection.Count() != 0)
                {
                    foreach (IDocObject obj in objs)
                    {
                        IComponent comDef = obj as IComponent;
                        if (comDef != null)
                        {

                            MessageBox.Show(comDef.Content.Master.Name.ToString());
                        }
                    }
                }
                // creation des dessins dérivés
                ICollection<IPart> descendant = mainPart.GetDescendants<IPart>();
                MessageBox.Show(descendant.Count().ToString());

                bool interlopeEx = false;
                bool interlopeIn = false;

                // defintion du format de la feuille 
                DrawingSheet dwsht = null;
                Document docFormat = Document.Load(link_template);
                // This sheet, 0.42 by 0.297, receives the global isometric view further down; each
                // part sheet below uses the same size.
                dwsht = DrawingSheet.Create(document, 0.42, 0.297);
                var drawingSheets = docFormat.DrawingSheets;
                List<DrawingSheet> list_DrawingSheets = new List<DrawingSheet>();
                list_DrawingSheets = drawingSheets.ToList();
                // The format comes from the template's first sheet, which the file check above
                // guarantees exists.
                dwsht.SetFormat(list_DrawingSheets[0]);
                double decal_x = 0.1;
                double decal_Y = 0;
                Geo.PointUV pos = null;

                // isometrique

                foreach (IPart sub_part in descendant)
                {
                    // Masters marked "Occ" get no sheet.
                    if (sub_part.Master.CustomProperties.ContainsKey("Occ"))
                    {
                        continue;
                    }

                    // The "drawing" marker is set on the master, so a master used by several parts
                    // gets one sheet. For example, with three occurrences the first creates the
                    // sheet and sets the marker, and the other two skip here.
                    if (sub_part.Master.CustomProperties.ContainsKey("drawing"))
                    {
                        continue;
                    }
                    CustomPartProperty.Create(sub_part.Master, "drawing", "yes");
                    // The active window is read right after opening the master, so the part sheet
                    // is created in the document of whatever window is active at that point.
                    Window window1 = Window.Create(sub_part.Master, true);
                    Window winAct = Window.ActiveWindow;
                    IPart p = winAct.ActiveContext.ActivePart;
                    ICollection<IDesignBody> designBodies = p.Bodies;
                    double width_1 = 0.420;
                    double height_1 = 0.297;


                    DrawingSheet dw = DrawingSheet.Create(winAct.Document, width_1, height_1);
                    dw.SetFormat(list_DrawingSheets[0]);
                    DrawingView drawingView = null;

                    // When the setting is on, the isometric view is placed 0.1 in from the
                    // top-right corner, at (0.32, 0.197).
                    if (Properties.Settings.Default.CB_drawing_3dviewText.Equals(true))
                    {
                        Geo.PointUV positionPalte = Geo.PointUV.Create(width_1 - 0.1, height_1 - 0.1);
                        Geo.PointUV positionPalte2 = Geo.PointUV.Create(width_1 - 0.1, 0.1);
                        drawingView = DrawingView.CreateGeneralView(dw, sub_part.Master, ViewProjection.Isometric, positionPalte);
                    }
                    // fermeture
                    winAct.Close();

                }


                // global 3Dview

                Geo.PointUV pos2 = Geo.PointUV.Create(0.3, 0.15);
                // The whole main part is shown at a fixed decimal scale of 0.1 rather than being
                // fitted to the sheet.
                DrawingView drawingView_ = DrawingView.CreateGeneralView(dwsht, mainPart, ViewProjection.Isometric, pos2);
                drawingView_.ViewScale = new DecimalViewScale(0.1);
                bool show_plane = true;
                if (show_plane)
                {
                    ICollection<DrawingSheet> sheets = document.DrawingSheets;
                    foreach (DrawingSheet sht in sheets)
                    {
                        // A window is opened per sheet, and the cast below reads the active
                        // window's scene as that sheet, so this relies on the new window being the
                        // active one.
                        Window.Create(sht);
                        ICollection<DrawingView> views = sht.Views;
                        foreach (DrawingView dwv in views)
                        {
                            ICollection<DatumPlane> plans = dwv.Content.Master.DatumPlanes;
                            foreach (DatumPlane plan in plans)
                            {
                                DrawingSheet sheet = (DrawingSheet)Window.ActiveWindow.Scene;
                                // Every datum plane of each view's content master is made visible
                                // on the sheet.
                                plan.SetVisibility(sheet, true);
                                ICollection<Note> annot1 = plan.Notes;
                            }
                        }
                    }
                }
                // retrieves all window
                ICollection<Window> window_s = Window.GetWindows(document);
                // creates a list
                List<Window> windowList = new List<Window>();
                foreach (Window win in window_s)
                {
                    windowList.Add(win);
                }
                // The second window in the order GetWindows returns becomes active.
                Window.ActiveWindow = windowList[1];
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
    }
}
