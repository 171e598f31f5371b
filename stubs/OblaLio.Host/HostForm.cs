// Stands in for the CAD host program's main window: the add-in's ribbon, a command line, the open
// windows, the active window's scene tree, the options, the selection handlers and the properties.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using Application = OblaLio.Api.V241.Application;

namespace OblaLio.Host
{
    class HostForm : Form
    {
        internal readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
        internal readonly ListBox Windows = new ListBox { Dock = DockStyle.Fill };
        internal readonly TreeView Tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true, HideSelection = false };
        readonly ListBox results = new ListBox { Dock = DockStyle.Fill };
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
        readonly TextBox commandLine = new TextBox { Dock = DockStyle.Fill };
        readonly List<ReadOnlyPropertyDisplay> displays;
        List<SelectionResult> shownResults = new List<SelectionResult>();
        Window shownWindow;
        bool filling;

        /// <summary>Loads the add-in as the host does, builds its ribbon and opens the document files.</summary>
        internal HostForm(string[] files)
        {
            Text = "CAD host stand-in";
            Size = new Size(1380, 880);
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(Titled("Scene", Tree, DockStyle.Fill, 0));
            split.Panel1.Controls.Add(Titled("Windows", Windows, DockStyle.Top, 110));
            split.Panel2.Controls.Add(Titled("Properties", grid, DockStyle.Fill, 0));
            split.Panel2.Controls.Add(Titled("Selection", results, DockStyle.Top, 130));
            Button run = new Button { Text = "Run", Dock = DockStyle.Right };
            Panel line = new Panel { Dock = DockStyle.Top, Height = 26 };
            line.Controls.Add(commandLine);
            line.Controls.Add(run);
            line.Controls.Add(new Label { Text = "Command:", Dock = DockStyle.Left, Width = 70, TextAlign = ContentAlignment.MiddleLeft });
            TabControl ribbon = new TabControl { Dock = DockStyle.Top, Height = 260 };
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem tools = new ToolStripMenuItem("Tools");
            tools.DropDownItems.Add("Options...", null, delegate { ShowOptions(); });
            menu.Items.Add(tools);
            StatusStrip bar = new StatusStrip();
            bar.Items.Add(status);
            Controls.AddRange(new Control[] { split, bar, line, ribbon, menu });
            split.SplitterDistance = 700;
            MainMenuStrip = menu;
            AcceptButton = run;

            run.Click += delegate { Run(commandLine.Text.Trim()); };
            Windows.Click += delegate { if (Windows.SelectedIndex >= 0) Window.ActiveWindow = Window.AllWindows.ElementAt(Windows.SelectedIndex); };
            Tree.AfterCheck += delegate { SelectNodes(); };
            Tree.AfterSelect += delegate { SelectNodes(); };
            Tree.NodeMouseDoubleClick += (s, e) => ToolClick(e.Node.Tag as IDocObject);
            results.Click += delegate { if (results.SelectedIndex >= 0) Window.ActiveWindow.ActiveContext.Selection = shownResults[results.SelectedIndex].Objects; };
            grid.Columns.Add("Category", "Category");
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Value", "Value");
            grid.CellEndEdit += (s, e) => SetValue(grid.Rows[e.RowIndex]);

            Application.MainWindow = this;
            Drawing_v25r1 addIn = new Drawing_v25r1();
            addIn.Connect();
            addIn.Initialize();
            BuildRibbon(ribbon, addIn.GetCustomUI());
            displays = typeof(Drawing_v25r1).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ReadOnlyPropertyDisplay)) && !t.IsAbstract)
                .Select(t => (ReadOnlyPropertyDisplay)Activator.CreateInstance(t, true)).ToList();
            foreach (string file in files)
                Window.Create(Document.Load(file).MainPart, true);
            Window.Changed += OnChanged;
            OnChanged();
        }

        static Control Titled(string title, Control control, DockStyle dock, int height)
        {
            GroupBox box = new GroupBox { Text = title, Dock = dock, Height = height };
            box.Controls.Add(control);
            return box;
        }

        /// <summary>A tab per ribbon tab, a labelled group per group, a button per button, named by their commands.</summary>
        void BuildRibbon(TabControl ribbon, string customUI)
        {
            XElement tabs = XElement.Parse(customUI).Element("ribbon").Element("tabs");
            foreach (XElement tab in tabs.Elements("tab"))
            {
                TabPage page = new TabPage(Command.Get((string)tab.Attribute("command")).Text);
                FlowLayoutPanel groups = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, WrapContents = false };
                foreach (XElement group in tab.Elements("group"))
                {
                    GroupBox box = new GroupBox { Text = Command.Get((string)group.Attribute("command")).Text, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
                    FlowLayoutPanel columns = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Location = new System.Drawing.Point(3, 16) };
                    int count = 0;
                    foreach (XElement element in group.Elements("button"))
                    {
                        if (count++ % 6 == 0)
                            columns.Controls.Add(new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false });
                        string name = (string)element.Attribute("command");
                        Button button = new Button { AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText, ImageAlign = ContentAlignment.MiddleLeft };
                        button.Click += delegate { Run(name); };
                        Buttons.Add(name, button);
                        columns.Controls[columns.Controls.Count - 1].Controls.Add(button);
                    }
                    box.Controls.Add(columns);
                    groups.Controls.Add(box);
                }
                page.Controls.Add(groups);
                ribbon.TabPages.Add(page);
            }
        }

        /// <summary>Runs a command as the host's programmatic call does; its errors are shown.</summary>
        void Run(string name)
        {
            Try(() => Command.Execute(name));
        }

        void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, "Error");
            }
            OnChanged();
        }

        /// <summary>Updates the commands and shows the windows, the scene, the selection and its properties anew.</summary>
        void OnChanged()
        {
            foreach (KeyValuePair<string, Button> pair in Buttons)
            {
                Command command = Command.Get(pair.Key);
                command.Update();
                pair.Value.Text = command.Text;
                pair.Value.Image = command.Image;
                pair.Value.Enabled = command.IsEnabled;
                pair.Value.FlatStyle = command.IsChecked ? FlatStyle.Flat : FlatStyle.Standard;
                pair.Value.BackColor = command.IsChecked ? Color.LightSteelBlue : SystemColors.Control;
            }
            Window active = Window.ActiveWindow;
            Windows.Items.Clear();
            foreach (Window window in Window.AllWindows)
            {
                DrawingSheet sheet = window.Scene as DrawingSheet;
                string scene = sheet != null ? sheet.Name : ((Part)window.Scene).Name;
                Windows.Items.Add((window == active ? "* " : "  ") + Path.GetFileName(window.Document.Path) + " - " + scene);
            }
            TreeNode root = new TreeNode();
            if (active != null)
                Fill(root.Nodes, (DocObject)active.Scene, null);
            if (active != shownWindow || Shape(root.Nodes) != Shape(Tree.Nodes))
            {
                shownWindow = active;
                TreeNode[] nodes = root.Nodes.Cast<TreeNode>().ToArray();
                root.Nodes.Clear();
                filling = true;
                Tree.Nodes.Clear();
                Tree.Nodes.AddRange(nodes);
                filling = false;
            }
            IDocObject single = active == null ? null : active.ActiveContext.SingleSelection;
            shownResults = single == null ? new List<SelectionResult>() : Application.SelectionHandlers.SelectMany(h => h(single)).ToList();
            results.Items.Clear();
            results.Items.AddRange(shownResults.Select(r => (object)r.Text).ToArray());
            grid.Rows.Clear();
            foreach (ReadOnlyPropertyDisplay display in displays)
            {
                string value = single == null ? null : display.GetValue(single);
                if (value == null)
                    continue;
                DataGridViewRow row = grid.Rows[grid.Rows.Add(display.Category, display.Name, value)];
                row.Tag = display;
                row.ReadOnly = !(display is SimplePropertyDisplay);
                row.Cells[0].ReadOnly = row.Cells[1].ReadOnly = true;
            }
            status.Text = active == null ? "No window" : active.ActiveContext.Selection.Count + " selected" + (active.ActiveTool == null ? "" : " - tool: " + active.ActiveTool.StatusText);
        }

        /// <summary>The object's children as seen through the component it is met in; a part's custom properties first.</summary>
        static void Fill(TreeNodeCollection nodes, DocObject parent, IComponent through)
        {
            Part part = parent as Part;
            if (part != null)
                foreach (KeyValuePair<string, CustomPartProperty> property in part.CustomProperties)
                    nodes.Add(property.Key + " = " + property.Value.Value);
            foreach (DocObject child in parent.children)
            {
                IDocObject seen = through == null ? child : child.SeenThrough(through);
                TreeNode node = nodes.Add(Label(seen));
                node.Tag = seen;
                Fill(node.Nodes, child, through);
                Component component = child as Component;
                if (component != null)
                    Fill(node.Nodes, component.Template, (IComponent)seen);
            }
        }

        static string Shape(TreeNodeCollection nodes)
        {
            return string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Text + "(" + Shape(n.Nodes) + ")"));
        }

        static string Label(IDocObject o)
        {
            if (o is IComponent)
                return "Component: " + ((IComponent)o).Master.Template.Name;
            if (o is DesignBody)
                return "Body: " + ((DesignBody)o).Name;
            if (o is IDesignFace)
                return "Face: " + ((IDesignFace)o).Master.Name;
            if (o is ICylindricalBend)
                return "Bend: inner radius " + ((ICylindricalBend)o).InnerRadius * 1000 + "mm";
            if (o is ISheetMetalForm)
                return "Form: " + o.GetType().Name;
            if (o is IDesignCurve)
                return "Curve: circle";
            if (o is DatumPlane)
                return "Datum plane: " + ((DatumPlane)o).Name;
            if (o is INote)
                return "Note: " + ((INote)o).Text;
            if (o is DrawingView)
                return "View: " + ((DrawingView)o).Part.Name;
            return o.GetType().Name;
        }

        /// <summary>The checked nodes and the selected node are the active window's selection (the host's own refill aside).</summary>
        void SelectNodes()
        {
            if (filling)
                return;
            IEnumerable<TreeNode> nodes = All(Tree.Nodes).Where(n => n.Checked).Concat(new[] { Tree.SelectedNode });
            Window.ActiveWindow.ActiveContext.Selection = nodes.Where(n => n != null && n.Tag != null).Select(n => (IDocObject)n.Tag).Distinct().ToList();
        }

        static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        /// <summary>Hands the active tool a click on the object: on a face, along the face's normal; else along -Z.</summary>
        void ToolClick(IDocObject target)
        {
            Tool tool = Window.ActiveWindow == null ? null : Window.ActiveWindow.ActiveTool;
            if (tool == null || target == null)
                return;
            Line ray = new Line(OblaLio.Api.V241.Geometry.Point.Create(0, 0, 1), -Direction.DirZ);
            IDesignFace face = target as IDesignFace;
            if (face != null)
            {
                Frame frame = face.Shape.GetGeometry<Plane>().Frame;
                ray = new Line(frame.Origin.Offset(frame.DirZ, 1), -frame.DirZ);
            }
            Try(() => tool.ClickStart(target, new System.Drawing.Point(0, 0), ray));
        }

        /// <summary>An edited value goes to the property display; the grid then shows what the object holds.</summary>
        void SetValue(DataGridViewRow row)
        {
            string value = row.Cells[2].Value as string;
            if (!string.IsNullOrEmpty(value))
                ((SimplePropertyDisplay)row.Tag).SetValue(Window.ActiveWindow.ActiveContext.SingleSelection, value);
            BeginInvoke((Action)OnChanged);
        }

        /// <summary>A tab per options page; OK saves every page, Cancel none.</summary>
        void ShowOptions()
        {
            using (Form dialog = new Form { Text = "Options", Size = new Size(700, 560), StartPosition = FormStartPosition.CenterParent })
            {
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                Dictionary<OptionsPage, Control> controls = new Dictionary<OptionsPage, Control>();
                foreach (OptionsPage page in Application.OptionsPages)
                {
                    Control control = controls[page] = page.CreateControl();
                    control.Dock = DockStyle.Fill;
                    page.OnLoad(control);
                    TabPage tab = new TabPage(page.Command.Text);
                    tab.Controls.Add(control);
                    tabs.TabPages.Add(tab);
                }
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
                buttons.Controls.AddRange(new Control[] { ok, cancel });
                dialog.Controls.AddRange(new Control[] { tabs, buttons });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    foreach (KeyValuePair<OptionsPage, Control> pair in controls)
                        pair.Key.OnSave(pair.Value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            Window.Changed -= OnChanged;
            if (Application.MainWindow == this)
                Application.MainWindow = null;
            base.Dispose(disposing);
        }
    }
}
