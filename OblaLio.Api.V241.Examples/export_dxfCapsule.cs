/*
 * Exports the drawing sheets reachable from the active document to DXF files, one file per sheet,
 * as a licensed command. OnUpdate enables the command only when LexActivator reports a genuine
 * license or trial. OnExecute picks an output folder from user settings and gathers components
 * from the tree selection, or from the whole main part. It then collects the documents those
 * components come from and their sheets, and warns when the sheet count reaches a set threshold.
 * Sheets without views are skipped, and names holding characters forbidden in Windows file names
 * are reported. Duplicate names get numeric suffixes only after the user agrees, and the run ends
 * with a summary box.
 */
using Cryptlex;
using OblaLio.Api.V241.Examples.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
namespace OblaLio.Api.V241.Examples
{
    class export_dxfCapsule : OblaLio.Api.V241.Extensibility.CommandCapsule
    {
        /// <summary>
        /// Command identifier handed to the base capsule constructor below.
        /// </summary>
        public const string CommandName = "Export_v24r2.export_dxf";
        public export_dxfCapsule()
            : base(CommandName, "ExportDXF", null, "") { }
      
        /// <summary>
        /// Names the type of the active window's scene; null with no active window.
        /// </summary>
        static string DocType
        {
            get
            {
                Window window = Window.ActiveWindow;
                if (window != null) return window.Scene.GetType().Name;
                else return null;
            }
        }
        /// <summary>
        /// The command starts disabled, and only the license check in OnUpdate can enable it.
        /// </summary>
        protected override void OnInitialize(OblaLio.Api.V241.Command command)
        {
            command.IsEnabled = false;
        }
        /// <summary>
        /// The command is disabled before the try, so any failure before the license check leaves
        /// it disabled.
        /// </summary>
        protected override void OnUpdate(OblaLio.Api.V241.Command command)
        {          

            Window window = Window.ActiveWindow;
            command.IsEnabled = false;
            try
            {

                LexActivator.SetProductData(
                  "YOUR_PRODUCT_DATA");
                // Sets the RSA public key for offline activation response and reset license file verification.
                // It must be called before any other Lexactivator library function.
                // This must be set on mobile platforms like iOS, Android and Universal Windows Platform.
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);


                // Both checks return a LexActivator status code in which 0 means success, and
                // either a valid license or a valid trial enables the command. For example, an
                // expired trial with a genuine license still enables it.
                int GenuineStatus = LexActivator.IsLicenseGenuine();
                int TrialStatus = LexActivator.IsTrialGenuine();
                if (GenuineStatus == 0 || TrialStatus == 0)
                {
                    // Display features depending on the license file.
                    command.IsEnabled = true;
                }
                else
                {
                    // Prevent certain features since no license file is found or trial is expired.
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException ex)
            {
                // Any LexActivator failure is shown with its numeric code, and the command stays
                // disabled.
                string errorMessage = "Error code: " + ex.Code.ToString() + " Error message: " + ex.Message;
                MessageBox.Show(errorMessage);
           }
        }

        /// <summary>
        /// Returns at once with no active window; otherwise it resolves the target folder, gathers
        /// sheets, asks for confirmation where needed and exports each sheet through a window of
        /// its own.
        /// </summary>
        protected override void OnExecute(OblaLio.Api.V241.Command command, ExecutionContext context, Rectangle buttonRect)
        {
                        Window window = Window.ActiveWindow;
            if (window == null)
            {
                return;
            }
            window.InteractionMode = InteractionMode.Solid;        
            Document doc = window.Document;
            Part mainPart = doc.MainPart;
            string docPath = Window.ActiveWindow.Document.Path;
            // With the file-path setting, an unsaved document has an empty path, so there is no
            // folder to export into and the user is asked to save first.
            if (Properties.Settings.Default.radioButtonFilePath.Equals(true))
            {

                if (docPath == "")
                {
                    MessageBox.Show(Resources.MessageSaveText);
                    return;
                }
            }
            string DirectoryFilesPath = "";

            // The choose-folder setting is applied second, so if both settings were true the
            // chosen folder would win; if neither is true the path stays empty.
            if (Properties.Settings.Default.radioButtonFilePath.Equals(true))
            {
                DirectoryFilesPath = System.IO.Path.GetDirectoryName(docPath);
            }
            if (Properties.Settings.Default.radioButtonChooseFolder.Equals(true))
            {
                DirectoryFilesPath = Properties.Settings.Default.TextBoxPathFolder;
            }

            // The optional DXF subfolder is appended with a backslash and created when missing, so
            // all later exports and file counts use it.
            if (Properties.Settings.Default.checkBoxSubFolder.Equals(true))
            {
                DirectoryFilesPath = DirectoryFilesPath + "\\DXF" ;
                if (System.IO.Directory.Exists(DirectoryFilesPath) == false)
                {
                    System.IO.Directory.CreateDirectory(DirectoryFilesPath);
                }
            }
            

            Part p = doc.MainPart;


            List<Document> SelectedDocuments = new List<Document>();

            //Document list
            List<Document> DocumentsLinked = new List<Document>();

            // DrawingsList gathers every sheet to export, and DrawingErrorList collects sheets
            // whose names cannot be file names.
            List<DrawingSheet> DrawingsList = new List<DrawingSheet>();
            List<DrawingSheet> DrawingErrorList = new List<DrawingSheet>();
            // Counts files actually exported in this run, which the summary shows apart from the
            // folder's total DXF count.
            int DXFnb = 0;
            //recup the selection in the tree
            ICollection<IDocObject> selection = Window.ActiveWindow.ActiveContext.Selection;
            // Stays empty if the selection holds neither kind of component.
            List<IComponent> comps = new List<IComponent>();
            ICollection<DrawingSheet> DrawingsDoc = doc.DrawingSheets;


            ////Sélection fichier
            if (selection.Count == 0)
            {
                // With nothing selected, every component under the main part is examined and the
                // main document's own sheets are exported too; with a selection, those sheets are
                // not added.
                comps.AddRange(p.GetDescendants<IComponent>());

                //on ajoute dans la liste des drawing du doc principale
                foreach (DrawingSheet dl in DrawingsDoc)
                {
                    DrawingsList.Add(dl);
                }
            }


            //add treeview selection
            if (selection.Count > 0)
            {
                foreach (IDocObject o in selection)
                {
                    // Selection items are told apart by their runtime type name string, so an
                    // object whose class has another name is ignored even if it implements
                    // IComponent.
                    if (o.GetType().Name == "Component")
                    {
                        // Store a component in a variable. 
                        IComponent comp1 = o as IComponent;
                        // Each selected component adds its descendants to comps.
                        p = comp1.Content.Master;
                        comps.AddRange(p.GetDescendants<IComponent>());

                        //is the document is different from the mainpart
                        Document masterDoc = comp1.Master.Template.Document;
                        // A selected component whose master template lives in another document
                        // adds that document once, so its sheets are exported as well.
                        if (masterDoc != doc)
                        {
                            if (DocumentsLinked.Contains(masterDoc) == false)
                            {
                                DocumentsLinked.Add(masterDoc);
                            }
                        }
                    }




                    // A ComponentGeneral contributes only its descendants, but the loop below may
                    // still add the documents of those descendants.
                    if (o.GetType().Name == "ComponentGeneral")
                    {
                        // Store a component in a variable. 
                        //Add for all components
                        IComponent comp = o as IComponent;

                        p = comp.Content.Master;
                        comps.AddRange(p.GetDescendants<IComponent>());
                    }
                }
            }

            // When a component's instance template comes from a document other than the main one,
            // the component's master document is added, at most once thanks to the Contains test.
            foreach (IComponent Comp in comps)
            {

                Document masterDoc = Comp.Content.Master.Document;
                DocObject CompTemplateLink = Comp.Content.Instance.Template;
                Document templateDoc = CompTemplateLink.Document;


                if (templateDoc != doc)
                {
                    if (DocumentsLinked.Contains(masterDoc) == false)
                    {
                        DocumentsLinked.Add(masterDoc);

                    }

                }
            }

            // Each linked document contributes all its sheets, and the name check below handles
            // sheets that share a name.
            foreach (Document linkedDoc in DocumentsLinked)
            {
                foreach (DrawingSheet dr in linkedDoc.DrawingSheets)
                {
                    DrawingsList.Add(dr);
                }
            }

            //Count of all Drawings
            int Drawing_nb = DrawingsList.Count;

            // The threshold is parsed from a settings string with double.Parse, which throws
            // FormatException on non-numeric text. For example, a threshold of 50 with 60 sheets
            // asks for confirmation, and Cancel ends the command.
            double warningvalue = double.Parse(Properties.Settings.Default.textBoxWarningNumberSheet);
            if (Drawing_nb >= warningvalue)
            {
                DialogResult Warning = MessageBox.Show(Resources.messageWarningNumberSheet,
                Resources.messageAvertissementNbDrawing + Drawing_nb.ToString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);


                if (Warning == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }

            List<string> OKNameDrawingList = new List<string>();
            int EmptyDrawing_nb = 0;
            // Collects distinct names of sheets that have views; empty sheets are only counted.
            foreach (DrawingSheet dr in DrawingsList)
            {         
                // A sheet without views is only counted as empty and is never exported or listed
                // in the summary.
                if (dr.Views.Count == 0)
                {
                    EmptyDrawing_nb = EmptyDrawing_nb + 1;
                    continue;
                }
                   
                else
                {
                    // Only the first sheet of each name is recorded, so the list length is the
                    // number of distinct names among non-empty sheets.
                    if (OKNameDrawingList.Contains(dr.Name).Equals(false))
                    {
                        OKNameDrawingList.Add(dr.Name);
                    }
                    else
                    {
                        continue;
                    }
                }          
            }
            // More sheets with views than distinct names means duplicates, so the user must accept
            // numbered file names.
            if (DrawingsList.Count - EmptyDrawing_nb > OKNameDrawingList.Count)
            {
               
                // Example: sheets A, A and B with views plus one empty sheet give 4 - 1 = 3
                // against 2 distinct names, so this prompt appears. Yes leads to numbered exports,
                // while No ends the command.
                System.Windows.Forms.DialogResult resultat = MessageBox.Show(Resources.messageSameFileName
                    , Resources.messageAvertissement,
                                           MessageBoxButtons.YesNo,
                                           MessageBoxIcon.Question);

                if (resultat == System.Windows.Forms.DialogResult.Yes)
                {
                    //test if file already exists
                    int CountFilesDest = Directory.GetFiles(DirectoryFilesPath, "*.dxf", SearchOption.TopDirectoryOnly).Length;

                    if (CountFilesDest > 0)
                    {
                        MessageBox.Show(Resources.messageFileAlreadyExisting);
                        return;
                    }


                    foreach (DrawingSheet dr in DrawingsList)
                    {
                        // The suffix counter restarts for each sheet and climbs until a free name
                        // is found. The first A is written as A.dxf, the second finds it and
                        // becomes A_1.dxf, and a third skips to A_2.dxf.
                        int Count = 0;
             
                        if (dr.Views.Count == 0)
                        {
                            continue;
                        }
                  
                        else if (dr.Name.Contains("?") | dr.Name.Contains("\"") | dr.Name.Contains("/") | dr.Name.Contains("|") | dr.Name.Contains(":") | dr.Name.Contains("*") | dr.Name.Contains("<") | dr.Name.Contains(">") | dr.Name.Contains("\\"))
                        {
                            // A name holding any of ? " / | : * < > or a backslash cannot be a
                            // Windows file name, so the sheet is skipped and listed in the summary
                            // instead.
                            DrawingErrorList.Add(dr);
                            continue;

                           
                        }

                        else
                        {
                            // Export and Close act on Window.ActiveWindow, so they rely on the
                            // window just created for the sheet being the active one. Closing it
                            // before the next sheet leaves one sheet window open at a time.
                            Window.Create(dr);
                            string DXFnamefile = "";
                            string DXFAbsPath = DirectoryFilesPath + "/" + dr.Name + ".dxf";

                            while (File.Exists(DXFAbsPath))
                            {
                                Count = Count + 1;
                                DXFAbsPath = DirectoryFilesPath + "/" + dr.Name + "_" + Count.ToString() + ".dxf";
                            }

                            Window.ActiveWindow.Export(WindowExportFormat.DXF, DXFAbsPath);
                            Window.ActiveWindow.Close();
                            DXFnb = DXFnb + 1;
                        }

                    }
                    //Count of all DXF files
                    int Count2 = Directory.GetFiles(DirectoryFilesPath, "*.dxf", SearchOption.TopDirectoryOnly).Length;
                    // The folder count here equals the files written in this run, because the
                    // folder started with no DXF files.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0}\n", Resources.messageNbDrawing + DrawingsList.Count.ToString());
                    sb.AppendFormat("{0}\n", Resources.messageNbExportedFile + DXFnb.ToString());
                    sb.AppendFormat("{0}\n", Resources.messageNbFolderFile + Count2.ToString());
                    sb.AppendFormat("{0}\n", Resources.messageNbDrawingSyntaxIssue + DrawingErrorList.Count.ToString());

                    // The name of each skipped sheet follows the counts, one per line.
                    foreach (DrawingSheet sheet in DrawingErrorList)
                    {
                        sb.AppendFormat("{0}\n", sheet.Name);
                    }

                    // The summary is owned by the application's main window. The equality test
                    // below is false after this branch, so no sheet is exported twice.
                    System.Windows.Forms.MessageBox.Show(Application.MainWindow, sb.ToString(), Resources.messageExportComplete);

                }
                if (resultat == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }

            // Reached only when all non-empty sheet names are distinct, so each file takes its
            // sheet's name without a suffix and no existing-file check is made.
            if (DrawingsList.Count - EmptyDrawing_nb == OKNameDrawingList.Count)
            {
               
                    foreach (DrawingSheet dr in DrawingsList)
                    {
                        int Count = 0;
                       
                        if (dr.Views.Count == 0)
                        {
                              continue;
                        }
                        
                        else if (dr.Name.Contains("?") | dr.Name.Contains("\"") | dr.Name.Contains("/") | dr.Name.Contains("|") | dr.Name.Contains(":") | dr.Name.Contains("*") | dr.Name.Contains("<") | dr.Name.Contains(">") | dr.Name.Contains("\\"))
                        {
                            DrawingErrorList.Add(dr);
                            continue;


                        }

                        else
                        {
                            Window.Create(dr);
                            string DXFnamefile = "";
                            string DXFAbsPath = DirectoryFilesPath + "/" + dr.Name + ".dxf";
                            // Unlike the numbered branch, the path is not checked first, so an
                            // existing file of the same name becomes the export's target.
                            Window.ActiveWindow.Export(WindowExportFormat.DXF, DXFAbsPath);
                            Window.ActiveWindow.Close();
                            DXFnb = DXFnb + 1;
                        }

                    }
                    //Count of all DXF files
                    int Count2 = Directory.GetFiles(DirectoryFilesPath, "*.dxf", SearchOption.TopDirectoryOnly).Length;
                    // Here the folder count can exceed DXFnb, because DXF files already in the
                    // folder are included.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0}\n", Resources.messageNbDrawing + DrawingsList.Count.ToString());
                    sb.AppendFormat("{0}\n", Resources.messageNbExportedFile + DXFnb.ToString());
                    sb.AppendFormat("{0}\n", Resources.messageNbFolderFile + Count2.ToString());
                    sb.AppendFormat("{0}\n", Resources.messageNbDrawingSyntaxIssue + DrawingErrorList.Count.ToString());

                    foreach (DrawingSheet sheet in DrawingErrorList)
                    {
                        sb.AppendFormat("{0}\n", sheet.Name);
                    }

                    System.Windows.Forms.MessageBox.Show(Application.MainWindow, sb.ToString(), Resources.messageExportComplete);
                

            }
          
        }
        

    }

}
