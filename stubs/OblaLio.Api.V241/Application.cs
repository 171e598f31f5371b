// Stand-in for the CAD host's application services (OblaLio.Api.V241): commands, the host's
// built-in drawing commands, options pages, selection handlers and write blocks.
using System;
using System.Collections.Generic;
using System.Linq;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;

namespace OblaLio.Api.V241
{
    public delegate void Task();

    public class ExecutionContext
    {
    }

    public class LineStyle
    {
    }

    public class FileFilter
    {
    }

    public static class Api
    {
        public static void KeepAlive(Command command, bool keepAlive)
        {
        }
    }

    public static class WriteBlock
    {
        /// <summary>Runs the task as one write; new bodies that no design body took are disposed after it.</summary>
        public static void ExecuteTask(string label, Task task)
        {
            try
            {
                task();
            }
            finally
            {
                NewBodies.DeleteUnusedBodies();
            }
        }
    }

    public class Command
    {
        static readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();
        internal event Action<Command> Updating = delegate { };
        internal Action<Command> Executing;

        static Command()
        {
            Create("NewDrawingSheet").Executing = c => BuiltInCommands.NewDrawingSheet();
            Create("ShowDimension").Executing = c => BuiltInCommands.ShowDimension();
        }

        Command(string name)
        {
            Name = name;
            IsEnabled = true;
        }

        internal string Name { get; private set; }
        public bool IsEnabled { get; set; }
        public bool IsChecked { get; set; }
        public string Text { get; set; }
        public string Hint { get; set; }
        public System.Drawing.Image HintImage { get; set; }
        internal System.Drawing.Image Image { get; set; }

        public static Command Create(string name)
        {
            Command command = new Command(name);
            commands[name] = command;
            return command;
        }

        internal static Command Get(string name)
        {
            Command command;
            return commands.TryGetValue(name, out command) ? command : null;
        }

        /// <summary>Runs the command's execution handler now.</summary>
        public static void Execute(string name)
        {
            Command command = Get(name);
            if (command == null || command.Executing == null)
                throw new Exceptions.CommandException(name);
            command.Executing(command);
            Window.RaiseChanged();
        }

        internal void Update()
        {
            Updating(this);
        }
    }

    static class BuiltInCommands
    {
        /// <summary>
        /// A sheet in the document of the active part, with the part's front, top and right views
        /// at a scale that fits them, shown in a new active window.
        /// </summary>
        internal static void NewDrawingSheet()
        {
            Part part = (Part)Window.ActiveWindow.Scene;
            DrawingSheet sheet = DrawingSheet.Create(part.Document, 0.42, 0.297);
            sheet.Name = part.Name;
            double size = part.AllSolids().SelectMany(s => s.Sizes).DefaultIfEmpty(0).Max();
            double scale = new[] { 1, 0.5, 0.2, 0.1, 0.05, 0.02, 0.01 }.FirstOrDefault(s => size * s <= 0.1);
            sheet.ViewScale = new DecimalViewScale(scale == 0 ? 0.01 : scale);
            Direction x = Direction.DirX, y = Direction.DirY, z = Direction.DirZ;
            DrawingView.CreateGeneralView(sheet, part, new Matrix(x, z, -y, 1), PointUV.Create(0.1, 0.1));
            DrawingView.CreateGeneralView(sheet, part, new Matrix(x, y, z, 1), PointUV.Create(0.1, 0.2));
            DrawingView.CreateGeneralView(sheet, part, new Matrix(y, z, x, 1), PointUV.Create(0.22, 0.1));
            Window.Create(sheet);
        }

        /// <summary>Copies the notes of the selected annotation parents onto the active sheet, beside the view of their part (none without one).</summary>
        internal static void ShowDimension()
        {
            Window window = Window.ActiveWindow;
            DrawingSheet sheet = (DrawingSheet)window.Scene;
            foreach (IAnnotationParent owner in window.ActiveContext.GetSelection<IAnnotationParent>())
            {
                Part part = owner.GetAncestor<Part>();
                DrawingView view = sheet.Views.FirstOrDefault(v => v.Part == part);
                if (view == null)
                    continue;
                foreach (INote note in owner.Notes)
                {
                    Note dimension = note.Master.Copy();
                    dimension.Position = PointUV.Create(view.Position.U + note.Master.Position.U * view.EffectiveScale, view.Position.V + note.Master.Position.V * view.EffectiveScale);
                    sheet.Add(dimension);
                }
            }
        }
    }

    public static class Application
    {
        internal static readonly List<OptionsPage> OptionsPages = new List<OptionsPage>();
        internal static readonly List<Func<IDocObject, ICollection<SelectionResult>>> SelectionHandlers = new List<Func<IDocObject, ICollection<SelectionResult>>>();

        public static System.Windows.Forms.IWin32Window MainWindow { get; internal set; }

        public static void AddOptionsPage(OptionsPage page)
        {
            OptionsPages.Add(page);
        }

        public static void AddSelectionHandler<T>(SelectionHandler<T> handler) where T : class, IDocObject
        {
            SelectionHandlers.Add(o => o is T ? handler.CreateSelectionResults((T)o) : new SelectionResult[0]);
        }
    }
}

namespace OblaLio.Api.V241.Exceptions
{
    public class CommandException : Exception
    {
        public CommandException(string name) : base("No command " + name + " can be executed.")
        {
        }
    }
}

namespace OblaLio.Api.V241.Extensibility
{
    using System.Drawing;
    using System.Windows.Forms;

    public class AddIn
    {
    }

    public interface IExtensibility
    {
        bool Connect();
        void Disconnect();
    }

    public interface ICommandExtensibility
    {
        void Initialize();
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI();
    }

    public class ContextMenuEventArgs : EventArgs
    {
    }

    public class CommandCapsule
    {
        readonly string name, text, hint;
        readonly Image image;

        public CommandCapsule(string name, string text) : this(name, text, null, null)
        {
        }

        public CommandCapsule(string name, string text, Image image, string hint)
        {
            this.name = name;
            this.text = text;
            this.image = image;
            this.hint = hint;
        }

        /// <summary>Creates the command and hands its updates and runs to this capsule.</summary>
        public void Initialize()
        {
            Command command = Command.Create(name);
            command.Text = text;
            command.Hint = hint;
            command.Image = image;
            OnInitialize(command);
            command.Updating += OnUpdate;
            command.Executing = c => OnExecute(c, new ExecutionContext(), Rectangle.Empty);
        }

        protected virtual void OnInitialize(Command command)
        {
        }

        protected virtual void OnUpdate(Command command)
        {
        }

        protected virtual void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
        }
    }

    public abstract class OptionsPage
    {
        public abstract Command Command { get; }
        public abstract Control CreateControl();
        public abstract void OnLoad(Control pageControl);
        public abstract void OnSave(Control pageControl);
    }

    public abstract class SelectionHandler<T> where T : class, IDocObject
    {
        public abstract ICollection<SelectionResult> CreateSelectionResults(T selectedObject);
    }

    public class SelectionResult
    {
        SelectionResult(string text, ICollection<IDocObject> objects)
        {
            Text = text;
            Objects = objects;
        }

        internal string Text { get; private set; }
        internal ICollection<IDocObject> Objects { get; private set; }

        public static SelectionResult Create(string text, ICollection<IDocObject> objects)
        {
            return new SelectionResult(text, objects);
        }
    }

    /// <summary>A property the host shows for selected objects; found in the add-in's assembly.</summary>
    public abstract class ReadOnlyPropertyDisplay
    {
        protected ReadOnlyPropertyDisplay(string category, string name)
        {
            Category = category;
            Name = name;
        }

        internal string Category { get; private set; }
        internal string Name { get; private set; }

        public abstract string GetValue(IDocObject obj);
    }

    public abstract class SimplePropertyDisplay : ReadOnlyPropertyDisplay
    {
        protected SimplePropertyDisplay(string category, string name) : base(category, name)
        {
        }

        public abstract bool SetValue(IDocObject obj, string value);
    }

    public abstract class FileOpenHandler
    {
        protected FileOpenHandler(string name, params string[] extensions)
        {
        }

        public abstract void OpenFile(string path, Window targetWindow);
    }

    public abstract class FileSaveHandler
    {
        protected FileSaveHandler(string name, params string[] extensions)
        {
        }

        public abstract void SaveFile(string path);
    }
}
