/*
 * Adds a licence-gated command that exports drawing sheets to PDF files in a folder chosen from
 * user settings. OnUpdate enables it when either Cryptlex check returns 0 and shows any
 * LexActivatorException to the user. OnExecute resolves the output folder, gathers sheets from the
 * open document or the selection plus documents linked through component templates, and asks for
 * confirmation above a configured sheet count. Next it counts distinct names among sheets with
 * views: with duplicates it asks the user, refuses a folder already holding PDFs and numbers
 * clashing file names; otherwise it exports under plain names. Sheets whose names hold characters
 * Windows forbids in file names are skipped and listed in the final report.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Modeler;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Extensibility;
using System.IO;
using System.Collections.Generic;
using Cryptlex;


namespace OblaLio.Api.V241.Examples
{
    class export_pdfCapsule : CommandCapsule
    {

        public const string CommandName = "Export_v24r2.export_pdf";

        public export_pdfCapsule()
            : base(CommandName, "ExportPDF", null,"")
        {
        }


        /// <summary>
        /// The command starts disabled; only OnUpdate can enable it.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }
        protected override void OnUpdate(Command command)
        {
            // Set before the try, so a caught exception leaves the command disabled after its
            // message is shown.
            command.IsEnabled = false;

            try
            {
                LexActivator.SetProductData("<PRODUCT_DATA>");
                LexActivator.SetProductId("<PRODUCT_ID>", LexActivator.PermissionFlags.LA_USER);


                int result = LexActivator.IsLicenseGenuine();

                int res = LexActivator.IsTrialGenuine();

                // No LA_EXPIRED test follows here and no window is required, so a genuine trial
                // alone enables the command; OnExecute returns at once when no window is open.
                if (result == 0 | res == 0)
                {
                    // Licence is valid
                    command.IsEnabled = true;
                }
                else
                {
                    // Licence is not valid or not present
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException ex)
            {
                // Shows the library's error code and message; this runs on each update in which a
                // check throws.
                string errorMessage = "Error code: " + ex.Code + " Error message: " + ex.Message;
                System.Windows.Forms.MessageBox.Show(errorMessage);
            }
            
        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            Window window = Window.ActiveWindow;
            if (window == null)
            {
                return;
            }
            window.InteractionMode = InteractionMode.Solid;
            Document document = window.Document;

            //get the OblaLio document path
            string docpath = Window.ActiveWindow.Document.Path;

            // With the document-folder option on, an unsaved document has an empty path and so no
            // folder to use, so the user is told to save and nothing is exported.
            if( Properties.Settings.Default.radioButtonFilePath.Equals(true) )
            {
                if (docpath == "")
                {
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.MessageSaveText);
                    return;
                }
            }
          

            //set the default export directory
            string pdfPath = "";

            //if default path file
            if (Properties.Settings.Default.radioButtonFilePath.Equals(true))
            {
                //get the OblaLio document directory
                pdfPath = Path.GetDirectoryName(docpath);
            }

            //if plugin options chosen path folder
            if (Properties.Settings.Default.radioButtonChooseFolder.Equals(true))
            {
               // Assigned after the document folder, so if both options read true the chosen
               // folder wins; if neither does, pdfPath stays empty.
               pdfPath = Properties.Settings.Default.TextBoxPathFolder;
            }

            //chosen sub folder checkbox
            if (Properties.Settings.Default.checkBoxSubFolder.Equals(true))
            {
                //Specify the name of PDF Folder
                pdfPath = pdfPath + "\\" + "PDF";

                //Check if folder PDF Exists then do nothing else create a new folder
                if (!Directory.Exists(pdfPath))
                    Directory.CreateDirectory(pdfPath);
            }


            //récupère les infos sur le document principal
            Part refPart = document.MainPart;

            List<DrawingSheet> wrongrNameDrawingSheets = new List<DrawingSheet>();
            List<Document> linkDocs = new List<Document>();

            List<DrawingSheet> drawingSheets = new List<DrawingSheet>();

            var selection = window.ActiveContext.Selection;
            List<IComponent> sChildren = new List<IComponent>();

            // Fetched in every case, but the open document's own sheets are exported only when
            // nothing is selected.
            ICollection<DrawingSheet> refDocDrawingsheets = document.DrawingSheets;
            if (selection.Count == 0)
            {
                sChildren.AddRange(refPart.GetDescendants<IComponent>());

                foreach (DrawingSheet drawingSheet in refDocDrawingsheets)
                {
                    drawingSheets.Add(drawingSheet);
                }
            }

            if (selection.Count > 0)
            {
                foreach (IDocObject obj in selection)
                {
                    // The runtime type name is compared as a string, so only Component and
                    // ComponentGeneral objects count. Each match adds its descendants to sChildren.
                    if (obj.GetType().Name == "Component")
                    {
                        var selectedComponent = obj as IComponent;
                        refPart = selectedComponent.Content.Master;
                        sChildren.AddRange(refPart.GetDescendants<IComponent>());
                        // Only the Component branch also links the selected component's own
                        // template document when it is not the open one; a ComponentGeneral
                        // selection contributes only through its descendants.
                        Document masterDoc = selectedComponent.Master.Template.Document;
                        if (masterDoc != document)
                        {
                            if (!linkDocs.Contains(masterDoc))
                            {
                                linkDocs.Add(masterDoc);
                            }
                        }
                    }
                    if (obj.GetType().Name == "ComponentGeneral")
                    {
                        var selectedComponent = obj as IComponent;
                        refPart = selectedComponent.Content.Master;
                        sChildren.AddRange(refPart.GetDescendants<IComponent>());
                    }
                }
            }

            foreach (IComponent occurence in sChildren)
            {
                Document masterDoc = occurence.Content.Master.Document;
                DocObject docT = occurence.Content.Instance.Template;
                Document targetDoc = docT.Document;
                // Components whose template sits in another document bring in their master's
                // document, each document once.
                if (targetDoc != document)
                {
                    if (!linkDocs.Contains(masterDoc))
                    {
                        linkDocs.Add(masterDoc);
                    }
                }
            }

            // Sheets of linked documents come after the open document's sheets in drawingSheets,
            // which sets the export order.
            foreach (Document docT in linkDocs)
            {
                foreach (DrawingSheet sheet in docT.DrawingSheets)
                {
                    drawingSheets.Add(sheet);
                }
            }


            //avertissement sur le nombre total de drawings à exporter
            int numberDrawing = drawingSheets.Count;
            // The threshold is stored as text and read with double.Parse, which throws on a value
            // it can't read. With a threshold of 20, exactly 20 sheets already trigger the prompt
            // because the test is >=, and empty sheets count too.
            double defaultNbDrawings = double.Parse(Properties.Settings.Default.textBoxWarningNumberSheet);
            if (numberDrawing >= defaultNbDrawings)
            {
                // Answering No stops before any folder check or file is written.
                DialogResult exportRes = System.Windows.Forms.MessageBox.Show(Properties.Resources.messageWarningNumberSheet, Properties.Resources.messageAvertissementNbDrawing + numberDrawing, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (exportRes == DialogResult.No)
                {
                    return;
                }
            }


            // This collects the distinct names of sheets that have views. Sheets without views
            // stay in drawingSheets but are not named here, only counted.
            List<string> namesDrawing = new List<string>();
            int emptyDrawings = 0;


            foreach (DrawingSheet drawingSheet in drawingSheets)
            {
                ICollection<DrawingView> drawingViews = drawingSheet.Views;
                if (drawingViews.Count == 0)
                {
                    emptyDrawings++;
                    continue;
                }
                else if (namesDrawing.Contains(drawingSheet.Name).Equals(false))
                {
                    namesDrawing.Add(drawingSheet.Name);
                }
            }


            //same drawing Sheet name found 
            if (drawingSheets.Count - emptyDrawings > namesDrawing.Count)
            {
                // Reached when sheets with views outnumber their distinct names, e.g. 5 sheets
                // with 1 empty and names A, A, B, C give 4 > 3.
                DialogResult exportRes = System.Windows.Forms.MessageBox.Show(Properties.Resources.messageSameFileName, Properties.Resources.messageAvertissement, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (exportRes == DialogResult.Yes)
                {

                    //check is export directory already has files, if yes then stop export
                    int numPDFFiles = Directory.GetFiles(pdfPath, "*.pdf", SearchOption.TopDirectoryOnly).Length;
                    // Any PDF already at the top of the folder stops this branch, so the numbered
                    // names below only separate sheets exported in this run.
                    if (numPDFFiles > 0)
                    {
                        System.Windows.Forms.MessageBox.Show(Properties.Resources.messageFileAlreadyExisting);
                        return;
                    }

                    //ajoute les dessins subcomponent dans les dessins root part
                    int fileNumber = 0;
                    foreach (DrawingSheet drawingSheet in drawingSheets)
                    {
                        // Reset for each sheet, so numbering starts again at 1 for every name.
                        int countNumberSameName = 0;

                        if (drawingSheet.Views.Count == 0)
                        {
                            continue;
                        }

                        //check sheet name with ""?\"/|:*<>\\ syntax and non export
                        if ((drawingSheet.Name.Contains("?")) | (drawingSheet.Name.Contains("\"")) | (drawingSheet.Name.Contains("/")) | (drawingSheet.Name.Contains(@"|")) | (drawingSheet.Name.Contains(":")) | (drawingSheet.Name.Contains("*")) | (drawingSheet.Name.Contains("<")) | (drawingSheet.Name.Contains(">")) | (drawingSheet.Name.Contains("\\")))
                        {
                            // Flagged sheets are not exported or counted in fileNumber; they are
                            // only listed in the report.
                            wrongrNameDrawingSheets.Add(drawingSheet);
                        }
                        else
                        {
                            //activate window drawingsheet
                            Window.Create(drawingSheet);

                            //create the filename for export
                            string exportFilePath = pdfPath + "/" + drawingSheet.Name + ".pdf";

                            //check if a file already exists with a same name, if yes then add the number at the end of name file
                            while (File.Exists(exportFilePath))
                            {
                                // E.g. a second sheet named Plan finds Plan.pdf and becomes
                                // Plan_1.pdf; a third tries Plan.pdf, then Plan_1.pdf, and ends as
                                // Plan_2.pdf.
                                countNumberSameName++;
                                exportFilePath = pdfPath + "/" + drawingSheet.Name + "_" + countNumberSameName + ".pdf";
                            }

                            //export drawing
                            Window.ActiveWindow.ExportDrawingSheet(DrawingSheetWindowExportFormat.PDF, DrawingSheetBatch.ByDrawingWorld, exportFilePath);
                            // The export and this close act on Window.ActiveWindow, not on a
                            // reference kept from Window.Create; closing here means one sheet
                            // window is open at a time.
                            Window.ActiveWindow.Close();
                            fileNumber++;
                        }
                    }

                    //get number ofassembly files in input directory
                    int numPDFFiles2 = Directory.GetFiles(pdfPath, "*.pdf", SearchOption.TopDirectoryOnly).Length;

                    //create the report
                    StringBuilder sb = new StringBuilder();
                    // The total counts every collected sheet, empty ones included, so it can
                    // exceed exported plus flagged sheets.
                    sb.AppendFormat("{0}\n", Properties.Resources.messageNbDrawing + drawingSheets.Count);
                    sb.AppendFormat("{0}\n", Properties.Resources.messageNbExportedFile + fileNumber);
                    // Read after the export, this counts every PDF at the top of the folder.
                    sb.AppendFormat("{0}\n", Properties.Resources.messageNbFolderFile + numPDFFiles2);
                    sb.AppendFormat("{0}\n", Properties.Resources.messageNbDrawingSyntaxIssue + wrongrNameDrawingSheets.Count);

                    foreach (DrawingSheet exp in wrongrNameDrawingSheets)
                    {
                        sb.AppendFormat("{0}\n", exp.Name);
                    }

                    //show report in a message box
                    System.Windows.Forms.MessageBox.Show(Application.MainWindow, sb.ToString(), Properties.Resources.messageExportComplete);

                }

                // No ends the command. After Yes the equality test below is false because the
                // counts are unchanged, so no sheet is exported twice.
                if (exportRes == DialogResult.No)
                {
                    return;
                }

            }
          
            // Equal counts mean every sheet with views has a unique name, so plain names are used
            // with no numbering.
            if (drawingSheets.Count - emptyDrawings == namesDrawing.Count)
            {
                //ajoute les dessins subcomponent dans les dessins root part
                int fileNumber = 0;
                // Unlike the branch above, this one does not first check the folder for PDFs
                // already there.
                foreach (DrawingSheet drawingSheet in drawingSheets)
                {
                    if (drawingSheet.Views.Count == 0)
                    {
                        continue;
                    }

                    //check sheet name with ""?\"/|:*<>\\ syntax and non export
                    if ((drawingSheet.Name.Contains("?")) | (drawingSheet.Name.Contains("\"")) | (drawingSheet.Name.Contains("/")) | (drawingSheet.Name.Contains(@"|")) | (drawingSheet.Name.Contains(":")) | (drawingSheet.Name.Contains("*")) | (drawingSheet.Name.Contains("<")) | (drawingSheet.Name.Contains(">")) | (drawingSheet.Name.Contains("\\")))
                    {
                        wrongrNameDrawingSheets.Add(drawingSheet);
                    }
                    else
                    {
                        //activate window drawingsheet
                        Window.Create(drawingSheet);

                        //create the filename for export
                        string exportFilePath = pdfPath + "/" + drawingSheet.Name + ".pdf";

                        //export drawing
                        Window.ActiveWindow.ExportDrawingSheet(DrawingSheetWindowExportFormat.PDF, DrawingSheetBatch.ByDrawingWorld, exportFilePath);
                        Window.ActiveWindow.Close();
                        // Only sheets actually handed to the export are counted.
                        fileNumber++;
                    }
                }

                //get number ofassembly files in input directory
                int numPDFFiles2 = Directory.GetFiles(pdfPath, "*.pdf", SearchOption.TopDirectoryOnly).Length;

                //create the report
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}\n", Properties.Resources.messageNbDrawing + drawingSheets.Count);
                sb.AppendFormat("{0}\n", Properties.Resources.messageNbExportedFile + fileNumber);
                // Here the folder count can include PDFs left from earlier runs, since the folder
                // was not checked first.
                sb.AppendFormat("{0}\n", Properties.Resources.messageNbFolderFile + numPDFFiles2);
                sb.AppendFormat("{0}\n", Properties.Resources.messageNbDrawingSyntaxIssue + wrongrNameDrawingSheets.Count);

                // Flagged names follow the order of drawingSheets.
                foreach (DrawingSheet exp in wrongrNameDrawingSheets)
                {
                    sb.AppendFormat("{0}\n", exp.Name);
                }

                //show report in a message box
                System.Windows.Forms.MessageBox.Show(Application.MainWindow, sb.ToString(), Properties.Resources.messageExportComplete);

            }

        }
    }
}
