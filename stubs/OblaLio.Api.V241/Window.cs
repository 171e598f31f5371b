// Stand-in for the CAD host's windows (OblaLio.Api.V241.Window): the open windows, the active
// one, selection, projection, tools, units and the DXF/PDF export of a sheet window.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OblaLio.Api.V241.Geometry;

namespace OblaLio.Api.V241
{
    public enum InteractionMode { Solid }

    public class Window
    {
        static readonly List<Window> all = new List<Window>();
        // windows in the order they were last activated; the active one is last
        static readonly List<Window> activations = new List<Window>();

        /// <summary>Raised when a window opens, closes or is activated, or its selection or tool changes.</summary>
        internal static event Action Changed = delegate { };

        Window(Document document, IDocObject scene)
        {
            Document = document;
            Scene = scene;
            ActiveContext = new WindowContext(this);
            Projection = HomeProjection;
            Units = new Units();
        }

        public static Window ActiveWindow
        {
            get { return activations.LastOrDefault(); }
            set
            {
                activations.Remove(value);
                activations.Add(value);
                Changed();
            }
        }

        public static ICollection<Window> AllWindows { get { return all.ToList(); } }

        public static ICollection<Window> GetWindows(Document document)
        {
            return all.Where(w => w.Document == document).ToList();
        }

        public static Window Create(Part part, bool show)
        {
            return Open(new Window(part.Document, part));
        }

        public static Window Create(DrawingSheet sheet)
        {
            return Open(new Window(sheet.Document, sheet));
        }

        static Window Open(Window window)
        {
            all.Add(window);
            ActiveWindow = window;
            return window;
        }

        public Document Document { get; private set; }
        public IDocObject Scene { get; private set; }
        public InteractionMode InteractionMode { get; set; }
        public WindowContext ActiveContext { get; private set; }
        public Units Units { get; private set; }
        public Matrix Projection { get; private set; }
        public Matrix HomeProjection { get { return ViewProjection.Isometric; } }
        public Tool ActiveTool { get; private set; }

        /// <summary>Closes without asking; the window active before it becomes active again.</summary>
        public void Close()
        {
            all.Remove(this);
            activations.Remove(this);
            Changed();
        }

        /// <summary>Looks straight at the frame's plane, showing a square of the given size.</summary>
        public void SetProjection(Frame frame, double size)
        {
            Projection = Matrix.LookingAt(frame, 1 / size);
        }

        public void SetProjection(Matrix projection, bool animate, bool zoom)
        {
            Projection = projection;
        }

        /// <summary>Scales the projection so that the scene's bodies fill a unit square.</summary>
        public void ZoomExtents()
        {
            Part part = Scene as Part;
            double[] sizes = part == null ? new double[0] : part.AllSolids().SelectMany(s => s.Sizes).ToArray();
            double size = sizes.Length == 0 ? 1 : sizes.Max();
            Matrix rotation = Projection.Rotation;
            Projection = new Matrix(rotation.U, rotation.V, rotation.W, 1 / size);
        }

        public void SetTool(Tool tool)
        {
            ActiveTool = tool;
            tool.Initialize();
            Changed();
        }

        public void Export(WindowExportFormat format, string path)
        {
            Drawing.SheetExport.WriteDxf((DrawingSheet)Scene, path);
        }

        public void ExportDrawingSheet(DrawingSheetWindowExportFormat format, DrawingSheetBatch batch, string path)
        {
            Display.SheetPdf.Write((DrawingSheet)Scene, path);
        }

        internal static void RaiseChanged()
        {
            Changed();
        }
    }

    public class WindowContext
    {
        readonly Window window;
        List<IDocObject> selection = new List<IDocObject>();

        internal WindowContext(Window window)
        {
            this.window = window;
        }

        public ICollection<IDocObject> Selection
        {
            get { return selection.ToList(); }
            set
            {
                selection = value.ToList();
                Window.RaiseChanged();
            }
        }

        public IDocObject SingleSelection { get { return selection.Count == 1 ? selection[0] : null; } }
        public IPart ActivePart { get { return window.Scene as IPart; } }

        public ICollection<T> GetSelection<T>()
        {
            return selection.OfType<T>().ToList();
        }
    }

    public class Units
    {
        internal Units()
        {
            Length = new LengthUnit();
            Area = new AreaUnit();
        }

        public LengthUnit Length { get; private set; }
        public AreaUnit Area { get; private set; }
    }

    /// <summary>Areas shown in square millimetres.</summary>
    public class AreaUnit
    {
        public string Format(double squareMetres)
        {
            return (squareMetres * 1000000).ToString("0.###", CultureInfo.CurrentCulture) + "mm²";
        }
    }

    /// <summary>Lengths shown and typed in millimetres.</summary>
    public class LengthUnit
    {
        public string Format(double metres)
        {
            return (metres * 1000).ToString("0.###", CultureInfo.CurrentCulture) + "mm";
        }

        public bool TryParse(string text, out double metres)
        {
            double millimetres;
            bool parsed = double.TryParse(text.Trim().TrimEnd('m').Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out millimetres);
            metres = millimetres / 1000;
            return parsed;
        }
    }

    public class InteractionContext
    {
        public IDocObject Preselection { get; internal set; }
    }

    /// <summary>An interactive tool of a window; the host hands it the user's clicks.</summary>
    public abstract class Tool
    {
        protected Tool(InteractionMode mode)
        {
            InteractionContext = new InteractionContext();
        }

        public string StatusText { get; set; }
        public System.Windows.Forms.Cursor Cursor { get; set; }
        public InteractionContext InteractionContext { get; private set; }

        protected virtual void OnInitialize()
        {
        }

        protected virtual bool OnClickStart(System.Drawing.Point cursorPos, Line cursorRay)
        {
            return false;
        }

        internal void Initialize()
        {
            OnInitialize();
        }

        /// <summary>The user clicks on the object under the cursor, along the ray through it.</summary>
        internal bool ClickStart(IDocObject preselection, System.Drawing.Point cursorPos, Line cursorRay)
        {
            InteractionContext.Preselection = preselection;
            return OnClickStart(cursorPos, cursorRay);
        }
    }
}
