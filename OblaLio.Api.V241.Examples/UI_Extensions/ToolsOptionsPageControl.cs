/*
 * Presents a page of per-user options as a Windows Forms user control, moving the values to and
 * from the shared Settings.Default instance. The host calls LoadOptions to copy each stored value
 * into its control, and SaveOptions to copy every control back and persist them. Between those two
 * calls, the browse buttons fill the path boxes from folder or file dialogs. On load, captions are
 * replaced with resource strings, and the two output-folder radio buttons switch whether the
 * folder path box can be edited. Several controls stay hidden yet still take part in the load and
 * save round trip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OblaLio.Api.V241.Examples.UI_Extensions
{
    /// <summary>
    /// Besides its constructor, LoadOptions and SaveOptions are the only public members it
    /// declares, so the host decides when values are read and written.
    /// </summary>
    public class ToolsOptionsPageControl : UserControl
    {
        /// <summary>
        /// The designer leaves TextBoxPathFolder disabled and FilePath checked; LoadOptions must
        /// run afterwards to apply the stored choice.
        /// </summary>
        public ToolsOptionsPageControl()
        {
            // Builds and lays out every child control and wires the click, checked-changed and
            // Load handlers; no stored value is read here.
            InitializeComponent();
        }

        /// <summary>
        /// Reads the same fourteen settings, paired with the same controls, that SaveOptions
        /// writes, so a new setting needs a line in both methods.
        /// </summary>
        public void LoadOptions()
        {
            // Settings.Default is one static instance for the whole program, so values read here
            // include any unsaved changes other code made to it.
            Examples.Properties.Settings settings = Examples.Properties.Settings.Default;
            
            txtboxPath.Text = settings.BiblioText;
            txtVisseriePath.Text = settings.VisLibraryText;
            CB_drawing_3dview.Checked = settings.CB_drawing_3dviewText;
            txt_drawing_template.Text = settings.txt_drawing_template;
            checkBoxOpenSheet.Checked = settings.checkBoxOpenSheet;
            checkBoxDeleteScale.Checked = settings.checkBoxDeleteScale;
            checkBoxAddUnfoldNotes.Checked = settings.checkBoxAddUnfolNotes;
            checkBoxOnlyDrawingProperty.Checked = settings.checkBoxOnlyDrawingProperty;
            checkBoxDispalyName.Checked = settings.checkBoxDispalyName;
            // The sheet-count warning threshold is kept as free text; nothing here checks that it
            // is a number, so an empty or non-numeric value is stored as is.
            textBoxWarningNumberSheet.Text =  settings.textBoxWarningNumberSheet;
            TextBoxPathFolder.Text = settings.TextBoxPathFolder;
            // With the default stored values (FilePath false, ChooseFolder true), this line
            // unchecks FilePath and its handler does nothing; the next line checks ChooseFolder
            // and enables the box. If both stored flags are false, neither button ends up checked
            // and the box keeps its disabled designer state.
            radioButtonFilePath.Checked = settings.radioButtonFilePath;
            // Both radio buttons are restored, and setting one to true clears its sibling in the
            // same group, so the later assignment wins. If the two stored flags disagree,
            // ChooseFolder decides, and its CheckedChanged handler re-enables the folder box.
            radioButtonChooseFolder.Checked = settings.radioButtonChooseFolder;
            checkBoxSubFolder.Checked = settings.checkBoxSubFolder;
        }

        /// <summary>
        /// If called without an earlier LoadOptions, this stores the designer's initial states
        /// (empty text, unchecked boxes, FilePath checked) over the user's values.
        /// </summary>
        public void SaveOptions()
        {
            Examples.Properties.Settings settings = Examples.Properties.Settings.Default;

            // Settings for hidden controls (library paths, template, iso view, delete scale) are
            // still written back, so their stored values survive round trips through this page.
            settings.BiblioText = txtboxPath.Text;
            settings.VisLibraryText = txtVisseriePath.Text;
            settings.CB_drawing_3dviewText = CB_drawing_3dview.Checked;
            settings.txt_drawing_template = txt_drawing_template.Text;
            settings.checkBoxOpenSheet = checkBoxOpenSheet.Checked;
            settings.checkBoxDeleteScale = checkBoxDeleteScale.Checked;
            settings.checkBoxAddUnfolNotes = checkBoxAddUnfoldNotes.Checked;
            settings.checkBoxOnlyDrawingProperty = checkBoxOnlyDrawingProperty.Checked;
            settings.checkBoxDispalyName = checkBoxDispalyName.Checked;
            // An empty box saves an empty string, replacing the default of 20 that the settings
            // class declares.
            settings.textBoxWarningNumberSheet = textBoxWarningNumberSheet.Text;
            settings.TextBoxPathFolder = TextBoxPathFolder.Text;
            // Both flags come from the live buttons, which in one group are never both true,
            // though both can be false.
            settings.radioButtonFilePath = radioButtonFilePath.Checked;
            settings.radioButtonChooseFolder = radioButtonChooseFolder.Checked;
            settings.checkBoxSubFolder = checkBoxSubFolder.Checked;
            // Only Save persists the values per user; without it the assignments above would last
            // only for this session.
            settings.Save();
        }


        /// <summary>
        /// Captions come from resources at load time and replace the literal texts set in
        /// InitializeComponent.
        /// </summary>
        private void ToolsOptionsPageControl_Load(object sender, EventArgs e)
        {
            // CB_drawing_3dview, checkBoxDeleteScale and the browse buttons get no resource
            // caption and keep their designer texts.
            this.groupBox1.Text = Properties.Resources.groupBox1Text;
            this.groupBox2.Text = Properties.Resources.groupBox2Text;
            this.checkBoxOpenSheet.Text = Properties.Resources.checkBoxOpenSheetText;
            this.checkBoxAddUnfoldNotes.Text = Properties.Resources.checkBoxAddUnfoldNotesText;
            this.checkBoxDispalyName.Text = Properties.Resources.checkBoxDispalyNameText;
            this.labelNbMessageSheet.Text = Properties.Resources.labelNbMessageSheetText;
            // The radioButton1Text and radioButton2Text resources hold the FilePath and
            // ChooseFolder captions respectively.
            this.radioButtonFilePath.Text = Properties.Resources.radioButton1Text;
            this.radioButtonChooseFolder.Text = Properties.Resources.radioButton2Text;
            this.checkBoxSubFolder.Text = Properties.Resources.checkBoxSubFolderText;
            this.groupBoxOutputFolder.Text = Properties.Resources.groupBoxOutputFolderText;
            this.groupBoxDivers.Text = Properties.Resources.groupBoxDiversText;
            this.checkBoxOnlyDrawingProperty.Text = Properties.Resources.checkBoxOnlyDrawingPropertyText;
        }


        #region Actions sur les boutons

        /// <summary>
        /// Fills the library path box; this button sits in groupBox1, which the designer hides, so
        /// the dialog opens only if that group is made visible.
        /// </summary>
        private void btnParcourir_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            
            // On Cancel the existing path is kept.
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                this.txtboxPath.Text = folderDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Same flow as btnParcourir_Click, for the path box in the hidden groupBox2.
        /// </summary>
        private void btnParcourirVisserie_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                this.txtVisseriePath.Text = folderDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Picks the drawing template file for the hidden template box; no Filter is set, so the
        /// dialog lists every file type.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            // As with the folder dialogs, on Cancel the template box keeps its path.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                this.txt_drawing_template.Text = fileDialog.FileName;
            }

        }

        /// <summary>
        /// The browse button stays enabled while the path box is disabled, so a folder can be
        /// picked with FilePath checked; it is shown and saved, but the box stays greyed.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // With RootFolder set to MyComputer, browsing starts from the drive list.
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                TextBoxPathFolder.Text = folderDialog.SelectedPath;
            }
        }
        /// <summary>
        /// Only enables the box; disabling is handled by the FilePath handler when that button
        /// becomes checked, since only one of the pair is checked at a time.
        /// </summary>
        private void radioButtonChooseFolder_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both when this button becomes checked and when it becomes
            // unchecked; only the checking case acts.
            if (radioButtonChooseFolder.Checked.Equals(true))
            {
                TextBoxPathFolder.Enabled = true;
            }
           
        }

        /// <summary>
        /// Output beside the part file does not use a chosen folder, so the path box is greyed out
        /// but its text is kept and still saved.
        /// </summary>
        private void radioButtonFilePath_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonFilePath.Checked.Equals(true))
            {
                TextBoxPathFolder.Enabled = false;
            }
        }
        #endregion Actions sur les boutons

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        private TextBox txtboxPath;
        private Button btnParcourir;
        private TextBox txtVisseriePath;
        private GroupBox groupBox2;
        private Button btnParcourirVisserie;

        /// <summary>
        /// CB_drawing_3dview and checkBoxDeleteScale sit hidden directly on the control, outside
        /// any group box.
        /// </summary>
        private CheckBox CB_drawing_3dview;
        private Button button3;
        private TextBox txt_drawing_template;
        private GroupBox groupBoxDivers;
        private CheckBox checkBoxOpenSheet;
        private CheckBox checkBoxDeleteScale;
        private CheckBox checkBoxAddUnfoldNotes;
        private CheckBox checkBoxOnlyDrawingProperty;
        private CheckBox checkBoxDispalyName;
        private GroupBox groupBoxOutputFolder;
        private CheckBox checkBoxSubFolder;
        private RadioButton radioButtonChooseFolder;
        /// <summary>
        /// The two radio buttons share groupBoxOutputFolder as their container, which is why
        /// checking one unchecks the other.
        /// </summary>
        private RadioButton radioButtonFilePath;
        private Button button1;
        private TextBox TextBoxPathFolder;
        private Label labelNbMessageSheet;
        private TextBox textBoxWarningNumberSheet;
        /// <summary>
        /// Stays null because InitializeComponent adds nothing to it, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose still releases every child control added to Controls, the hidden ones
            // included.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtboxPath = new System.Windows.Forms.TextBox();
            this.btnParcourir = new System.Windows.Forms.Button();
            this.txtVisseriePath = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnParcourirVisserie = new System.Windows.Forms.Button();
            this.checkBoxDispalyName = new System.Windows.Forms.CheckBox();
            this.checkBoxOnlyDrawingProperty = new System.Windows.Forms.CheckBox();
            this.checkBoxAddUnfoldNotes = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteScale = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenSheet = new System.Windows.Forms.CheckBox();
            this.CB_drawing_3dview = new System.Windows.Forms.CheckBox();
            this.button3 = new System.Windows.Forms.Button();
            this.txt_drawing_template = new System.Windows.Forms.TextBox();
            this.groupBoxDivers = new System.Windows.Forms.GroupBox();
            this.labelNbMessageSheet = new System.Windows.Forms.Label();
            this.textBoxWarningNumberSheet = new System.Windows.Forms.TextBox();
            this.groupBoxOutputFolder = new System.Windows.Forms.GroupBox();
            this.checkBoxSubFolder = new System.Windows.Forms.CheckBox();
            this.radioButtonChooseFolder = new System.Windows.Forms.RadioButton();
            this.radioButtonFilePath = new System.Windows.Forms.RadioButton();
            this.button1 = new System.Windows.Forms.Button();
            this.TextBoxPathFolder = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxDivers.SuspendLayout();
            this.groupBoxOutputFolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtboxPath);
            this.groupBox1.Controls.Add(this.btnParcourir);
            this.groupBox1.Location = new System.Drawing.Point(18, 466);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(572, 51);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            this.groupBox1.Visible = false;
            // 
            // txtboxPath
            // 
            this.txtboxPath.Location = new System.Drawing.Point(6, 19);
            this.txtboxPath.Name = "txtboxPath";
            this.txtboxPath.Size = new System.Drawing.Size(501, 20);
            this.txtboxPath.TabIndex = 1;
            // 
            // btnParcourir
            // 
            this.btnParcourir.Location = new System.Drawing.Point(513, 19);
            this.btnParcourir.Name = "btnParcourir";
            this.btnParcourir.Size = new System.Drawing.Size(39, 21);
            this.btnParcourir.TabIndex = 0;
            this.btnParcourir.Text = "...";
            this.btnParcourir.UseVisualStyleBackColor = true;
            this.btnParcourir.Click += new System.EventHandler(this.btnParcourir_Click);
            // 
            // txtVisseriePath
            // 
            this.txtVisseriePath.Location = new System.Drawing.Point(6, 19);
            this.txtVisseriePath.Name = "txtVisseriePath";
            this.txtVisseriePath.Size = new System.Drawing.Size(501, 20);
            this.txtVisseriePath.TabIndex = 2;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnParcourirVisserie);
            this.groupBox2.Controls.Add(this.txtVisseriePath);
            this.groupBox2.Location = new System.Drawing.Point(18, 523);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(572, 52);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "groupBox2";
            this.groupBox2.Visible = false;
            // 
            // btnParcourirVisserie
            // 
            this.btnParcourirVisserie.Location = new System.Drawing.Point(513, 17);
            this.btnParcourirVisserie.Name = "btnParcourirVisserie";
            this.btnParcourirVisserie.Size = new System.Drawing.Size(39, 23);
            this.btnParcourirVisserie.TabIndex = 3;
            this.btnParcourirVisserie.Text = "...";
            this.btnParcourirVisserie.UseVisualStyleBackColor = true;
            this.btnParcourirVisserie.Click += new System.EventHandler(this.btnParcourirVisserie_Click);
            // 
            // checkBoxDispalyName
            // 
            this.checkBoxDispalyName.AutoSize = true;
            this.checkBoxDispalyName.Location = new System.Drawing.Point(13, 19);
            this.checkBoxDispalyName.Name = "checkBoxDispalyName";
            this.checkBoxDispalyName.Size = new System.Drawing.Size(261, 17);
            this.checkBoxDispalyName.TabIndex = 19;
            this.checkBoxDispalyName.Text = "Utilise le nom du fichier au lieu du nom d\'affichage";
            this.checkBoxDispalyName.UseVisualStyleBackColor = true;
            // 
            // checkBoxOnlyDrawingProperty
            // 
            this.checkBoxOnlyDrawingProperty.AutoSize = true;
            this.checkBoxOnlyDrawingProperty.Location = new System.Drawing.Point(13, 88);
            this.checkBoxOnlyDrawingProperty.Name = "checkBoxOnlyDrawingProperty";
            this.checkBoxOnlyDrawingProperty.Size = new System.Drawing.Size(299, 17);
            this.checkBoxOnlyDrawingProperty.TabIndex = 16;
            this.checkBoxOnlyDrawingProperty.Text = "Create drawing only for component with a specfic property";
            this.checkBoxOnlyDrawingProperty.UseVisualStyleBackColor = true;
            // 
            // checkBoxAddUnfoldNotes
            // 
            this.checkBoxAddUnfoldNotes.AutoSize = true;
            this.checkBoxAddUnfoldNotes.Location = new System.Drawing.Point(13, 65);
            this.checkBoxAddUnfoldNotes.Name = "checkBoxAddUnfoldNotes";
            this.checkBoxAddUnfoldNotes.Size = new System.Drawing.Size(106, 17);
            this.checkBoxAddUnfoldNotes.TabIndex = 18;
            this.checkBoxAddUnfoldNotes.Text = "Add unfold notes";
            this.checkBoxAddUnfoldNotes.UseVisualStyleBackColor = true;
            // 
            // checkBoxDeleteScale
            // 
            this.checkBoxDeleteScale.AutoSize = true;
            this.checkBoxDeleteScale.Location = new System.Drawing.Point(428, 581);
            this.checkBoxDeleteScale.Name = "checkBoxDeleteScale";
            this.checkBoxDeleteScale.Size = new System.Drawing.Size(85, 17);
            this.checkBoxDeleteScale.TabIndex = 17;
            this.checkBoxDeleteScale.Text = "Delete scale";
            this.checkBoxDeleteScale.UseVisualStyleBackColor = true;
            this.checkBoxDeleteScale.Visible = false;
            // 
            // checkBoxOpenSheet
            // 
            this.checkBoxOpenSheet.AutoSize = true;
            this.checkBoxOpenSheet.Location = new System.Drawing.Point(13, 42);
            this.checkBoxOpenSheet.Name = "checkBoxOpenSheet";
            this.checkBoxOpenSheet.Size = new System.Drawing.Size(81, 17);
            this.checkBoxOpenSheet.TabIndex = 16;
            this.checkBoxOpenSheet.Text = "Open sheet";
            this.checkBoxOpenSheet.UseVisualStyleBackColor = true;
            // 
            // CB_drawing_3dview
            // 
            this.CB_drawing_3dview.AutoSize = true;
            this.CB_drawing_3dview.Location = new System.Drawing.Point(307, 581);
            this.CB_drawing_3dview.Name = "CB_drawing_3dview";
            this.CB_drawing_3dview.Size = new System.Drawing.Size(106, 17);
            this.CB_drawing_3dview.TabIndex = 15;
            this.CB_drawing_3dview.Text = "Crée une vue iso";
            this.CB_drawing_3dview.UseVisualStyleBackColor = true;
            this.CB_drawing_3dview.Visible = false;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(519, 418);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(44, 20);
            this.button3.TabIndex = 11;
            this.button3.Text = "...";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Visible = false;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // txt_drawing_template
            // 
            this.txt_drawing_template.Location = new System.Drawing.Point(18, 418);
            this.txt_drawing_template.Name = "txt_drawing_template";
            this.txt_drawing_template.Size = new System.Drawing.Size(495, 20);
            this.txt_drawing_template.TabIndex = 11;
            this.txt_drawing_template.Visible = false;
            // 
            // groupBoxDivers
            // 
            this.groupBoxDivers.Controls.Add(this.checkBoxOnlyDrawingProperty);
            this.groupBoxDivers.Controls.Add(this.checkBoxDispalyName);
            this.groupBoxDivers.Controls.Add(this.checkBoxAddUnfoldNotes);
            this.groupBoxDivers.Controls.Add(this.labelNbMessageSheet);
            this.groupBoxDivers.Controls.Add(this.textBoxWarningNumberSheet);
            this.groupBoxDivers.Controls.Add(this.checkBoxOpenSheet);
            this.groupBoxDivers.Location = new System.Drawing.Point(12, 134);
            this.groupBoxDivers.Name = "groupBoxDivers";
            this.groupBoxDivers.Size = new System.Drawing.Size(566, 143);
            this.groupBoxDivers.TabIndex = 15;
            this.groupBoxDivers.TabStop = false;
            this.groupBoxDivers.Text = "Divers";
            // 
            // labelNbMessageSheet
            // 
            this.labelNbMessageSheet.AutoSize = true;
            this.labelNbMessageSheet.Location = new System.Drawing.Point(12, 117);
            this.labelNbMessageSheet.Name = "labelNbMessageSheet";
            this.labelNbMessageSheet.Size = new System.Drawing.Size(243, 13);
            this.labelNbMessageSheet.TabIndex = 18;
            this.labelNbMessageSheet.Text = "Message si le nombre de mises en plan dépasse : ";
            // 
            // textBoxWarningNumberSheet
            // 
            this.textBoxWarningNumberSheet.Location = new System.Drawing.Point(261, 114);
            this.textBoxWarningNumberSheet.Name = "textBoxWarningNumberSheet";
            this.textBoxWarningNumberSheet.Size = new System.Drawing.Size(42, 20);
            this.textBoxWarningNumberSheet.TabIndex = 17;
            // 
            // groupBoxOutputFolder
            // 
            this.groupBoxOutputFolder.Controls.Add(this.checkBoxSubFolder);
            this.groupBoxOutputFolder.Controls.Add(this.radioButtonChooseFolder);
            this.groupBoxOutputFolder.Controls.Add(this.radioButtonFilePath);
            this.groupBoxOutputFolder.Controls.Add(this.button1);
            this.groupBoxOutputFolder.Controls.Add(this.TextBoxPathFolder);
            this.groupBoxOutputFolder.Location = new System.Drawing.Point(12, 3);
            this.groupBoxOutputFolder.Name = "groupBoxOutputFolder";
            this.groupBoxOutputFolder.Size = new System.Drawing.Size(566, 125);
            this.groupBoxOutputFolder.TabIndex = 16;
            this.groupBoxOutputFolder.TabStop = false;
            this.groupBoxOutputFolder.Text = "Output folder options";
            // 
            // checkBoxSubFolder
            // 
            this.checkBoxSubFolder.AutoSize = true;
            this.checkBoxSubFolder.Location = new System.Drawing.Point(13, 97);
            this.checkBoxSubFolder.Name = "checkBoxSubFolder";
            this.checkBoxSubFolder.Size = new System.Drawing.Size(127, 17);
            this.checkBoxSubFolder.TabIndex = 5;
            this.checkBoxSubFolder.Text = "Créer un sous dossier";
            this.checkBoxSubFolder.UseVisualStyleBackColor = true;
            // 
            // radioButtonChooseFolder
            // 
            this.radioButtonChooseFolder.AutoSize = true;
            this.radioButtonChooseFolder.Location = new System.Drawing.Point(13, 46);
            this.radioButtonChooseFolder.Name = "radioButtonChooseFolder";
            this.radioButtonChooseFolder.Size = new System.Drawing.Size(108, 17);
            this.radioButtonChooseFolder.TabIndex = 4;
            this.radioButtonChooseFolder.Text = "Choix du dossier :";
            this.radioButtonChooseFolder.UseVisualStyleBackColor = true;
            this.radioButtonChooseFolder.CheckedChanged += new System.EventHandler(this.radioButtonChooseFolder_CheckedChanged);
            // 
            // radioButtonFilePath
            // 
            this.radioButtonFilePath.AutoSize = true;
            this.radioButtonFilePath.Checked = true;
            this.radioButtonFilePath.Location = new System.Drawing.Point(13, 23);
            this.radioButtonFilePath.Name = "radioButtonFilePath";
            this.radioButtonFilePath.Size = new System.Drawing.Size(106, 17);
            this.radioButtonFilePath.TabIndex = 3;
            this.radioButtonFilePath.TabStop = true;
            this.radioButtonFilePath.Text = "Chemin du fichier";
            this.radioButtonFilePath.UseVisualStyleBackColor = true;
            this.radioButtonFilePath.CheckedChanged += new System.EventHandler(this.radioButtonFilePath_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(343, 69);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(44, 20);
            this.button1.TabIndex = 2;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // TextBoxPathFolder
            // 
            this.TextBoxPathFolder.Enabled = false;
            this.TextBoxPathFolder.Location = new System.Drawing.Point(13, 69);
            this.TextBoxPathFolder.Name = "TextBoxPathFolder";
            this.TextBoxPathFolder.Size = new System.Drawing.Size(324, 20);
            this.TextBoxPathFolder.TabIndex = 0;
            // 
            // ToolsOptionsPageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CB_drawing_3dview);
            this.Controls.Add(this.checkBoxDeleteScale);
            this.Controls.Add(this.groupBoxOutputFolder);
            this.Controls.Add(this.groupBoxDivers);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txt_drawing_template);
            this.Controls.Add(this.button3);
            this.Name = "ToolsOptionsPageControl";
            this.Size = new System.Drawing.Size(659, 607);
            this.Load += new System.EventHandler(this.ToolsOptionsPageControl_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxDivers.ResumeLayout(false);
            this.groupBoxDivers.PerformLayout();
            this.groupBoxOutputFolder.ResumeLayout(false);
            this.groupBoxOutputFolder.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
