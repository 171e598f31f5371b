/*
 * A WinForms dialog reports on the drawing sheets that belong to the components of the active
 * document, or of the selected components. On Load it gathers the components and then the drawing
 * sheets. The sheets come from the main document when nothing is selected, and from each other
 * document that holds component masters. Each sheet is then checked: sheets without views are
 * counted as empty, part names containing ? " / or | are flagged, and repeated sheet names are
 * found. The results fill text boxes, list boxes and two grids. A double-click opens the part in a
 * new window through a write-block task. Rename runs a rename command and then SameNameDrawing,
 * which repeats the gathering to refresh only the duplicate-name list.
 */
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OblaLio.Api.V241.Examples
{
    public class Export : Form
    {
        public Export()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler for the form's Load event. It collects components, then drawing sheets, then
        /// checks each sheet, and only at the end writes the counts, lists and grids.
        /// </summary>
        private void Analyse_Load(object sender, EventArgs e)
        {
            // Localize the form
            this.buttonRename.Text = Properties.Resources.buttonRenameText;
            this.buttonExportPDF.Text = Properties.Resources.buttonExportPDFText;
            this.buttonExportDXF.Text = Properties.Resources.buttonExportDXFText;
            
            this.labelNbComp.Text = Properties.Resources.labelNbComp;
            this.labelNbDrawing.Text = Properties.Resources.labelNbDrawing;
            this.labelNbEmptyDrawing.Text = Properties.Resources.labelNbEmptyDrawing;
            this.labelSyntxIssue.Text = Properties.Resources.labelSyntxIssue;
            this.labelSameDrawingName.Text = Properties.Resources.labelSameDrawingNameText;

            this.labelNbComp.Text = Properties.Resources.labelNbComp;

            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;

            #region First part
            Part part = doc.MainPart;

            // usedDocuments holds each contributing document once; syntaxIssue and compToCheck
            // always grow together, so their orders match.
            List<Document> usedDocuments = new List<Document>();
            List<Part> syntaxIssue = new List<Part>();
            List<DrawingSheet> allDesignDrawing = new List<DrawingSheet>();
            List<CompToCheck> compToCheck = new List<CompToCheck>();
            List<CompToCheckDrawing> compToCheckDrawing = new List<CompToCheckDrawing>();

            // Counts sheets that have no views; those sheets skip the name checks.
            int emptyDrawing = 0;

            #region Comp selection


            //Get current selection
            var selectionComponents = window.ActiveContext.Selection;
            // Stays empty if the selection holds nothing of type "Component" or
            // "ComponentGeneral"; nothing is then counted for the selection.
            List<IComponent> components = new List<IComponent>();


            // With no selection, the whole main part is analysed and the main document's own
            // sheets are included.
            if (selectionComponents.Count == 0)
            {
                //Get all descendant components in the doc
                components.AddRange(part.GetDescendants<IComponent>());
                var allDrawingSheet = doc.DrawingSheets;

                foreach (var drawingSheet in allDrawingSheet)
                {
                    allDesignDrawing.Add(drawingSheet);
                }
            }


            else
            {
                // When several components are selected, the descendants of each one are analysed.
                // In this branch the main document's own sheets are not added.
                foreach (var comp in selectionComponents)
                {
                    if (comp.GetType().Name == "Component")
                    {
                        Component instance = comp as Component;
                        // part is overwritten for each selected component; afterwards only the
                        // descendants gathered into components are used.
                        part = instance.Content.Master;
                        components.AddRange(part.GetDescendants<IComponent>());
                    }

                    if (comp.GetType().Name == "ComponentGeneral")
                    {
                        IComponent obj = comp as IComponent;
                        part = obj.Content.Master;
                        components.AddRange(part.GetDescendants<IComponent>());
                    }
                }
            }
            #endregion

            #region Comp part document
            //Looking for the document of each components
            foreach (var component in components)
            {
                //get component document
                var docComp = component.Content.Master.Document;

                //detect if the component is a template
                var instance = component.Content.Instance;
                var template = instance.Template;
                var docTemplate = template.Document;

                // Only a component whose instance template belongs to another document adds its
                // master's document, and Contains keeps that document from being added twice.
                if (docTemplate != doc)
                {
                    if (!usedDocuments.Contains(docComp))
                    {
                        usedDocuments.Add(docComp);
                    }
                }
            }
            #endregion

            #region All plans in comp document
            //looking all the plans in those document
            foreach (var foundDoc in usedDocuments)
            {
                // Every sheet of every collected document is added, with or without views.
                var compDrawing = foundDoc.DrawingSheets;
                foreach (var drawingSheet in compDrawing)
                {
                    allDesignDrawing.Add(drawingSheet);
                }
            }
            #endregion

            #region Active drawing part document + syntax issue
            // nomDessin keeps the first sheet of each name and doubleNom every later one, so a
            // name used on three sheets appears twice in doubleNom. The comparison is ordinal and
            // case-sensitive.
            List<string> nomDessin = new List<string>();
            List<string> doubleNom = new List<string>();
            foreach (DrawingSheet sheet in allDesignDrawing)
            {
                ICollection<DrawingView> views = sheet.Views;
                if (views.Count > 0)
                {
                    //looking for the attached part from the drawing
                    Part partActif = views.ToArray()[0].Content.Master;


                    //looking for drawing display name issue
                    if (Properties.Settings.Default.checkBoxDispalyName.Equals(true))
                    {

                        // The setting chooses whether DisplayName or Name is tested, while the
                        // grid row stores Name in both cases. The non-short-circuit | evaluates
                        // all four Contains calls.
                        if (partActif.DisplayName.Contains("?") | partActif.DisplayName.Contains("\"") | partActif.DisplayName.Contains("/") | partActif.DisplayName.Contains("|"))
                        {
                            syntaxIssue.Add(partActif);
                            compToCheck.Add(new CompToCheck { CompOblaLio = partActif, Name = partActif.Name });
                        }
                    }
                    // A bool setting is either true or false, so each sheet is tested by exactly
                    // one of the two branches.
                    if (Properties.Settings.Default.checkBoxDispalyName.Equals(false))
                    {
                        if (partActif.Name.Contains("?") | partActif.Name.Contains("\"") | partActif.Name.Contains("/") | partActif.Name.Contains("|"))
                        {
                            syntaxIssue.Add(partActif);
                            compToCheck.Add(new CompToCheck { CompOblaLio = partActif, Name = partActif.Name });
                        }
                    }

                    // Duplicate names are found only among sheets that have views, since empty
                    // sheets never reach this point.
                    if (nomDessin.Contains(sheet.Name).Equals(false))
                    {
                        nomDessin.Add(sheet.Name);
                    }
                    else
                    {
                        doubleNom.Add(sheet.Name);
                        // The row names the part shown on the later sheet, not the one on the
                        // first sheet with that name.
                        compToCheckDrawing.Add(new CompToCheckDrawing { CompOblaLio = partActif, Name = partActif.Name });
                    }

                }
                else
                {
                    emptyDrawing += 1;
                }
            }
            #endregion

            #endregion

            #region Display information
            //Display component number
            textBoxNbComp.Text = components.Count.ToString();
            //Display drawing number
            textBoxNbDrawing.Text = allDesignDrawing.Count.ToString();
            textBoxNbEmptyDrawing.Text = emptyDrawing.ToString();
            // One part can be counted several times here, once for each sheet whose first view
            // shows it.
            textBoxNbSyntaxIssue.Text = syntaxIssue.Count.ToString();

            foreach (var drawing in syntaxIssue)
            {
                // Items follow syntaxIssue order, which matches the rows of dataGridView1, so an
                // index in one points to the same part in the other.
                listBox1.Items.Add(drawing.DisplayName.ToString());

            }

            foreach (var dn in doubleNom)
            {
                listBox2.Items.Add(dn);
            }

            // Columns are generated from the bound list's public properties; hiding CompOblaLio
            // leaves the name visible while each row still holds the part.
            dataGridView1.DataSource = compToCheck;
            dataGridView1.Columns["CompOblaLio"].Visible = false;

            dataGridView2.DataSource = compToCheckDrawing;
            dataGridView2.Columns["CompOblaLio"].Visible = false;

            #endregion
        }

        private void buttonRename_Click(object sender, EventArgs e)
        {
            // SameNameDrawing runs after the rename command returns and rebuilds only listBox2 and
            // dataGridView2.
            Command.Execute("Drawing_v25r1.RenameDrawingSheet");
            SameNameDrawing();
        }

        private void buttonExportPDF_Click(object sender, EventArgs e)
        {
            // The export buttons only run other commands by name; nothing from this form's
            // analysis is passed to them.
            Command.Execute("Export_v24r2.export_pdf");
        }

        private void buttonExportDXF_Click(object sender, EventArgs e)
        {
            Command.Execute("Export_v24r2.export_dxf");
            
        }

        /// <summary>
        /// Wired to DoubleClick of both listBox1 and listBox2. With nothing selected, SelectedIndex
        /// is -1 and the list index throws, which the catch reports.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The lists hold names only: listBox1 in the order of dataGridView1's rows,
                // listBox2 (whose double-click comes here too) in the order of dataGridView2's.
                IPart selectedPart = sender == listBox2
                    ? ((List<CompToCheckDrawing>)dataGridView2.DataSource)[listBox2.SelectedIndex].CompOblaLio
                    : ((List<CompToCheck>)dataGridView1.DataSource)[listBox1.SelectedIndex].CompOblaLio;

                // The window is created inside a WriteBlock task, opening the part's master in a
                // new window.
                WriteBlock.ExecuteTask("SheetWorks_v24r2.Infos", new Task(() =>
                {

                    IPart part = selectedPart.Master;
                    var docPart = Window.Create(part.Master, true);

                }));


            }
            catch (Exception se)
            {


                // Every failure, including a bad index above, ends here as a message box.
                MessageBox.Show("#2 some message : " + se.Message + " - " + se.Source);
            }

        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // SelectedRows[0] throws when no row is selected; with FullRowSelect, clicking a
                // cell selects its whole row.
                CompToCheck selectedcomp = dataGridView1.SelectedRows[0].DataBoundItem as CompToCheck;

               

                WriteBlock.ExecuteTask("SheetWorks_v24r2.Infos", new Task(() =>
                {

                    IPart part = selectedcomp.CompOblaLio.Master;
                    
                    var docPart = Window.Create(part.Master, true);

                }));
                // Closes Form.ActiveForm, the application's active form, once the task has been
                // handed to ExecuteTask.
                ActiveForm.Close();
            }
                     
            catch (Exception se)
            {


                MessageBox.Show("#2 some message : " + se.Message + " - " + se.Source);
            }
        }

        /// <summary>
        /// Repeats the gathering done in Analyse_Load, using the selection current at the time of
        /// the call, but keeps only the duplicate-name check. It clears listBox2 and unbinds
        /// dataGridView2 first, so the new results replace the old ones.
        /// </summary>
        public void SameNameDrawing()
        {
            listBox2.Items.Clear();
            this.dataGridView2.DataSource = null;
            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;

            #region First part
            Part part = doc.MainPart;

            List<Document> usedDocuments = new List<Document>();
            List<DrawingSheet> allDesignDrawing = new List<DrawingSheet>();
            List<CompToCheckDrawing> compToCheckDrawing = new List<CompToCheckDrawing>();

            #region Comp selection


            //Get current selection
            var selectionComponents = window.ActiveContext.Selection;
            List<IComponent> components = new List<IComponent>();


            if (selectionComponents.Count == 0)
            {
                //Get all descendant components in the doc
                components.AddRange(part.GetDescendants<IComponent>());
                var allDrawingSheet = doc.DrawingSheets;

                foreach (var drawingSheet in allDrawingSheet)
                {
                    allDesignDrawing.Add(drawingSheet);
                }
            }


            else
            {
                foreach (var comp in selectionComponents)
                {
                    if (comp.GetType().Name == "Component")
                    {
                        Component instance = comp as Component;
                        part = instance.Content.Master;
                        components.AddRange(part.GetDescendants<IComponent>());
                    }

                    if (comp.GetType().Name == "ComponentGeneral")
                    {
                        IComponent obj = comp as IComponent;
                        part = obj.Content.Master;
                        components.AddRange(part.GetDescendants<IComponent>());
                    }
                }
            }
            #endregion

            #region Comp part document
            //Looking for the document of each components
            foreach (var component in components)
            {
                //get component document
                var docComp = component.Content.Master.Document;

                //detect if the component is a template
                var instance = component.Content.Instance;
                var template = instance.Template;
                var docTemplate = template.Document;

                if (docTemplate != doc)
                {
                    if (!usedDocuments.Contains(docComp))
                    {
                        usedDocuments.Add(docComp);
                    }
                }
            }
            #endregion

            #region All plans in comp document
            //looking all the plans in those document
            foreach (var foundDoc in usedDocuments)
            {
                var compDrawing = foundDoc.DrawingSheets;
                foreach (var drawingSheet in compDrawing)
                {
                    allDesignDrawing.Add(drawingSheet);
                }
            }
            #endregion

            #region Active drawing part document
            List<string> nomDessin = new List<string>();
            List<string> doubleNom = new List<string>();
            foreach (DrawingSheet sheet in allDesignDrawing)
            {
                ICollection<DrawingView> views = sheet.Views;
                if (views.Count > 0)
                {
                    //looking for the attached part from the drawing
                    Part partActif = views.ToArray()[0].Content.Master;



                    if (nomDessin.Contains(sheet.Name).Equals(false))
                    {
                        nomDessin.Add(sheet.Name);
                    }
                    else
                    {
                        doubleNom.Add(sheet.Name);
                        // As in Analyse_Load, each later sheet with a repeated name adds a row
                        // naming its part.
                        compToCheckDrawing.Add(new CompToCheckDrawing { CompOblaLio = partActif, Name = partActif.Name });
                    }

                }

            }
            #endregion

            #endregion

            #region Display information

            foreach (var dn in doubleNom)
            {
                listBox2.Items.Add(dn);
            }

            // A new list is bound, so the grid regenerates its columns and CompOblaLio has to be
            // hidden again.
            dataGridView2.DataSource = compToCheckDrawing;
            dataGridView2.Columns["CompOblaLio"].Visible = false;

            #endregion

        }



        /// <summary>
        /// Returns the active window's selection, or an empty array when no window is active, so
        /// the result is never null.
        /// </summary>
        private static ICollection<IDocObject> SelectedBody
        {
            get
            {
                Window window = Window.ActiveWindow;
                if (window != null)
                    return window.ActiveContext.Selection;
                return new IDesignBody[0];
            }
        }

        private void dataGridView2_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Same flow as the dataGridView1 handler, but reading the duplicate-name rows.
                CompToCheckDrawing selectedcomp = dataGridView2.SelectedRows[0].DataBoundItem as CompToCheckDrawing;



                WriteBlock.ExecuteTask("SheetWorks_v24r2.Infos", new Task(() =>
                {

                    IPart part = selectedcomp.CompOblaLio.Master;

                    var docPart = Window.Create(part.Master, true);

                }));
                ActiveForm.Close();
            }

            catch (Exception se)
            {


                MessageBox.Show("#2 some message : " + se.Message + " - " + se.Source);
            }
        }

        private void listBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedItems[0] throws when nothing is selected, and an item that is not a
                // CompToCheck gives null.
                CompToCheck selectedcomp = listBox3.SelectedItems[0] as CompToCheck;

                WriteBlock.ExecuteTask("SheetWorks_v24r2.Infos", new Task(() =>
                {

                    IPart part = selectedcomp.CompOblaLio.Master;

                    var docPart = Window.Create(part.Master, true);

                }));


            }
            catch (Exception se)
            {


                MessageBox.Show("#2 some message : " + se.Message + " - " + se.Source);
            }

        }

        private void buttonExportDWG_Click(object sender, EventArgs e)
        {
            Command.Execute("Export_v24r2.export_dwg");
        }

        /// <summary>
        /// Designer container released in Dispose; the local lists named components in Analyse_Load
        /// and SameNameDrawing hide this field.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The list boxes react to DoubleClick, the grids to
        /// CellContentDoubleClick, and Load calls Analyse_Load. On Load, every label text and every
        /// button text except DWG is replaced by a resource string.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxNbComp = new System.Windows.Forms.TextBox();
            this.textBoxNbDrawing = new System.Windows.Forms.TextBox();
            this.textBoxNbEmptyDrawing = new System.Windows.Forms.TextBox();
            this.labelNbComp = new System.Windows.Forms.Label();
            this.labelNbDrawing = new System.Windows.Forms.Label();
            this.labelNbEmptyDrawing = new System.Windows.Forms.Label();
            this.labelSyntxIssue = new System.Windows.Forms.Label();
            this.textBoxNbSyntaxIssue = new System.Windows.Forms.TextBox();
            this.buttonRename = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.buttonExportPDF = new System.Windows.Forms.Button();
            this.buttonExportDXF = new System.Windows.Forms.Button();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.listView1 = new System.Windows.Forms.ListView();
            this.listBox3 = new System.Windows.Forms.ListBox();
            this.labelSameDrawingName = new System.Windows.Forms.Label();
            this.buttonExportDWG = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxNbComp
            // 
            this.textBoxNbComp.Location = new System.Drawing.Point(271, 17);
            this.textBoxNbComp.Name = "textBoxNbComp";
            this.textBoxNbComp.Size = new System.Drawing.Size(63, 20);
            this.textBoxNbComp.TabIndex = 0;
            // 
            // textBoxNbDrawing
            // 
            this.textBoxNbDrawing.Location = new System.Drawing.Point(271, 45);
            this.textBoxNbDrawing.Name = "textBoxNbDrawing";
            this.textBoxNbDrawing.Size = new System.Drawing.Size(63, 20);
            this.textBoxNbDrawing.TabIndex = 1;
            // 
            // textBoxNbEmptyDrawing
            // 
            this.textBoxNbEmptyDrawing.Location = new System.Drawing.Point(271, 72);
            this.textBoxNbEmptyDrawing.Name = "textBoxNbEmptyDrawing";
            this.textBoxNbEmptyDrawing.Size = new System.Drawing.Size(63, 20);
            this.textBoxNbEmptyDrawing.TabIndex = 2;
            // 
            // labelNbComp
            // 
            this.labelNbComp.AutoSize = true;
            this.labelNbComp.Location = new System.Drawing.Point(19, 23);
            this.labelNbComp.Name = "labelNbComp";
            this.labelNbComp.Size = new System.Drawing.Size(123, 13);
            this.labelNbComp.TabIndex = 3;
            this.labelNbComp.Text = "Number of components :";
            // 
            // labelNbDrawing
            // 
            this.labelNbDrawing.AutoSize = true;
            this.labelNbDrawing.Location = new System.Drawing.Point(19, 49);
            this.labelNbDrawing.Name = "labelNbDrawing";
            this.labelNbDrawing.Size = new System.Drawing.Size(107, 13);
            this.labelNbDrawing.TabIndex = 4;
            this.labelNbDrawing.Text = "Number of drawings :";
            // 
            // labelNbEmptyDrawing
            // 
            this.labelNbEmptyDrawing.AutoSize = true;
            this.labelNbEmptyDrawing.Location = new System.Drawing.Point(19, 76);
            this.labelNbEmptyDrawing.Name = "labelNbEmptyDrawing";
            this.labelNbEmptyDrawing.Size = new System.Drawing.Size(133, 13);
            this.labelNbEmptyDrawing.TabIndex = 5;
            this.labelNbEmptyDrawing.Text = "Number of empty drawing :";
            // 
            // labelSyntxIssue
            // 
            this.labelSyntxIssue.AutoSize = true;
            this.labelSyntxIssue.Location = new System.Drawing.Point(19, 104);
            this.labelSyntxIssue.Name = "labelSyntxIssue";
            this.labelSyntxIssue.Size = new System.Drawing.Size(246, 13);
            this.labelSyntxIssue.TabIndex = 7;
            this.labelSyntxIssue.Text = "Nombre de composants avec problème de syntax :";
            // 
            // textBoxNbSyntaxIssue
            // 
            this.textBoxNbSyntaxIssue.Location = new System.Drawing.Point(271, 100);
            this.textBoxNbSyntaxIssue.Name = "textBoxNbSyntaxIssue";
            this.textBoxNbSyntaxIssue.Size = new System.Drawing.Size(63, 20);
            this.textBoxNbSyntaxIssue.TabIndex = 6;
            // 
            // buttonRename
            // 
            this.buttonRename.Location = new System.Drawing.Point(22, 484);
            this.buttonRename.Name = "buttonRename";
            this.buttonRename.Size = new System.Drawing.Size(75, 23);
            this.buttonRename.TabIndex = 9;
            this.buttonRename.Text = "Rename";
            this.buttonRename.UseVisualStyleBackColor = true;
            this.buttonRename.Click += new System.EventHandler(this.buttonRename_Click);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(406, 38);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(312, 43);
            this.listBox1.TabIndex = 10;
            this.listBox1.DoubleClick += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // buttonExportPDF
            // 
            this.buttonExportPDF.Location = new System.Drawing.Point(134, 484);
            this.buttonExportPDF.Name = "buttonExportPDF";
            this.buttonExportPDF.Size = new System.Drawing.Size(67, 23);
            this.buttonExportPDF.TabIndex = 11;
            this.buttonExportPDF.Text = "PDF";
            this.buttonExportPDF.UseVisualStyleBackColor = true;
            this.buttonExportPDF.Click += new System.EventHandler(this.buttonExportPDF_Click);
            // 
            // buttonExportDXF
            // 
            this.buttonExportDXF.Location = new System.Drawing.Point(203, 484);
            this.buttonExportDXF.Name = "buttonExportDXF";
            this.buttonExportDXF.Size = new System.Drawing.Size(67, 23);
            this.buttonExportDXF.TabIndex = 12;
            this.buttonExportDXF.Text = "DXF";
            this.buttonExportDXF.UseVisualStyleBackColor = true;
            this.buttonExportDXF.Click += new System.EventHandler(this.buttonExportDXF_Click);
            // 
            // listBox2
            // 
            this.listBox2.FormattingEnabled = true;
            this.listBox2.Location = new System.Drawing.Point(406, 87);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(312, 69);
            this.listBox2.TabIndex = 10;
            this.listBox2.DoubleClick += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(22, 146);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(312, 85);
            this.dataGridView1.TabIndex = 13;
            this.dataGridView1.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // dataGridView2
            // 
            this.dataGridView2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView2.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Location = new System.Drawing.Point(22, 268);
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView2.Size = new System.Drawing.Size(312, 192);
            this.dataGridView2.TabIndex = 14;
            this.dataGridView2.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellContentClick);
            // 
            // listView1
            // 
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(406, 237);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(88, 44);
            this.listView1.TabIndex = 15;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // listBox3
            // 
            this.listBox3.FormattingEnabled = true;
            this.listBox3.Location = new System.Drawing.Point(406, 162);
            this.listBox3.Name = "listBox3";
            this.listBox3.Size = new System.Drawing.Size(312, 69);
            this.listBox3.TabIndex = 10;
            this.listBox3.DoubleClick += new System.EventHandler(this.listBox3_SelectedIndexChanged);
            // 
            // labelSameDrawingName
            // 
            this.labelSameDrawingName.AutoSize = true;
            this.labelSameDrawingName.Location = new System.Drawing.Point(19, 252);
            this.labelSameDrawingName.Name = "labelSameDrawingName";
            this.labelSameDrawingName.Size = new System.Drawing.Size(176, 13);
            this.labelSameDrawingName.TabIndex = 16;
            this.labelSameDrawingName.Text = "Part with drawing with same name : ";
            // 
            // buttonExportDWG
            // 
            this.buttonExportDWG.Location = new System.Drawing.Point(272, 484);
            this.buttonExportDWG.Name = "buttonExportDWG";
            this.buttonExportDWG.Size = new System.Drawing.Size(67, 23);
            this.buttonExportDWG.TabIndex = 17;
            this.buttonExportDWG.Text = "DWG";
            this.buttonExportDWG.UseVisualStyleBackColor = true;
            this.buttonExportDWG.Click += new System.EventHandler(this.buttonExportDWG_Click);
            // 
            // Export
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 540);
            this.Controls.Add(this.buttonExportDWG);
            this.Controls.Add(this.labelSameDrawingName);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.dataGridView2);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.buttonExportDXF);
            this.Controls.Add(this.buttonExportPDF);
            this.Controls.Add(this.listBox3);
            this.Controls.Add(this.listBox2);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.buttonRename);
            this.Controls.Add(this.labelSyntxIssue);
            this.Controls.Add(this.textBoxNbSyntaxIssue);
            this.Controls.Add(this.labelNbEmptyDrawing);
            this.Controls.Add(this.labelNbDrawing);
            this.Controls.Add(this.labelNbComp);
            this.Controls.Add(this.textBoxNbEmptyDrawing);
            this.Controls.Add(this.textBoxNbDrawing);
            this.Controls.Add(this.textBoxNbComp);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 600);
            this.Name = "Export";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export";
            this.Load += new System.EventHandler(this.Analyse_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxNbComp;
        private System.Windows.Forms.TextBox textBoxNbDrawing;
        private System.Windows.Forms.TextBox textBoxNbEmptyDrawing;
        private System.Windows.Forms.Label labelNbComp;
        private System.Windows.Forms.Label labelNbDrawing;
        private System.Windows.Forms.Label labelNbEmptyDrawing;
        private System.Windows.Forms.Label labelSyntxIssue;
        private System.Windows.Forms.TextBox textBoxNbSyntaxIssue;
        private System.Windows.Forms.Button buttonRename;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button buttonExportPDF;
        private System.Windows.Forms.Button buttonExportDXF;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridView dataGridView2;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ListBox listBox3;
        private System.Windows.Forms.Label labelSameDrawingName;
        private System.Windows.Forms.Button buttonExportDWG;
    }
}
