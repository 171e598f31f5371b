// Stand-in for the CAD host's internals that the API part calls (remoting, documents and designs,
// the drawing container and sheet factory, user settings, the modeller's solid bodies).
using System;
using System.Collections.Generic;
using System.Linq;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;

namespace OblaLio.Api.V241
{
    internal static class Argument
    {
        public static void ObjectIsNotNull(string name, object value)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }

        public static void LengthIsPositive(string name, double value)
        {
            if (!Accuracy.LengthIsPositive(value))
                throw new ArgumentOutOfRangeException(name, value, "The length must be positive.");
        }
    }

    internal class RemoteStatic
    {
    }

    internal static class SingleCall
    {
        public static T Create<T>() where T : new()
        {
            return new T();
        }
    }

    internal static class RemoteObject
    {
        internal enum Access { Write }
        internal enum UseThread { Main }

        /// <summary>Runs the body as one write: new bodies that no design body took are disposed after it.</summary>
        public static T Result<T>(Access access, UseThread thread, Func<T> body)
        {
            try
            {
                return body();
            }
            finally
            {
                NewBodies.DeleteUnusedBodies();
            }
        }
    }

    /// <summary>A document's design: the model behind it and its drawing.</summary>
    internal class Design
    {
        internal Design(Document document)
        {
            Document = document;
        }

        internal Document Document { get; private set; }
        internal OblaLio.Drawing.Drawing Drawing { get; set; }

        public static Design GetDesign(DocContext context)
        {
            return context.Design;
        }
    }

    internal class DocContext
    {
        internal DocContext(Design design)
        {
            Design = design;
        }

        internal Design Design { get; private set; }
    }

    internal class DocManager
    {
        public static readonly DocManager Instance = new DocManager();

        public DocContext GetContext(Design design)
        {
            return new DocContext(design);
        }
    }

    internal class UserSettings
    {
        internal readonly SheetMetalSettings SheetMetalSettings = new SheetMetalSettings();
    }

    internal class SheetMetalSettings
    {
        public CornerReliefType DefaultCornerReliefType { get; set; }
        public double? DefaultCornerReliefWidth { get; set; }
        public double? DefaultCornerReliefHeight { get; set; }
    }

    public enum CornerReliefType { Rectangular, Oblong, Diagonal, LaserEdge, LaserSymmetric, Watertight }

    [Serializable]
    public abstract class CornerReliefSetting
    {
        public abstract CornerReliefType Type { get; }

        internal abstract void Set(UserSettings settings);

        /// <summary>Writes the relief type and clears the sizes; each setting then writes its own sizes.</summary>
        internal void InitializeUserSettingsValues(UserSettings settings)
        {
            settings.SheetMetalSettings.DefaultCornerReliefType = Type;
            settings.SheetMetalSettings.DefaultCornerReliefWidth = null;
            settings.SheetMetalSettings.DefaultCornerReliefHeight = null;
        }
    }

    [Serializable]
    public abstract class DiametericReliefSetting : CornerReliefSetting
    {
        protected DiametericReliefSetting(double? diameter)
        {
            if (diameter.HasValue)
                Argument.LengthIsPositive("diameter", diameter.Value);
            Diameter = diameter;
        }

        public double? Diameter { get; private set; }

        internal override void Set(UserSettings settings)
        {
            InitializeUserSettingsValues(settings);
            settings.SheetMetalSettings.DefaultCornerReliefWidth = Diameter;
            settings.SheetMetalSettings.DefaultCornerReliefHeight = Diameter;
        }
    }
}

namespace OblaLio.Drawing
{
    using OblaLio.Api.V241;

    /// <summary>The sheets of one design.</summary>
    internal class Drawing
    {
        internal readonly List<Sheet> Sheets = new List<Sheet>();

        Drawing(Design design)
        {
            Design = design;
        }

        internal Design Design { get; private set; }

        public static Drawing DemandDrawing(Design design)
        {
            return design.Drawing ?? (design.Drawing = new Drawing(design));
        }
    }

    internal class Sheet
    {
        internal Sheet(Drawing drawing, double width, double height)
        {
            Drawing = drawing;
            Width = width;
            Height = height;
        }

        internal Drawing Drawing { get; private set; }
        internal double Width { get; private set; }
        internal double Height { get; private set; }
        internal DrawingSheet Wrapper { get; set; }
    }

    internal class DrawingSheetFactory
    {
        public static Sheet CreateSimpleDrawingSheet(Drawing drawing, double width, double height)
        {
            Sheet sheet = new Sheet(drawing, width, height);
            drawing.Sheets.Add(sheet);
            drawing.Design.Document.IsModified = true;
            return sheet;
        }
    }
}

namespace OblaLio.Modeler
{
    using OblaLio.Api.V241;

    internal interface ISolidBody
    {
        bool IsDeleted { get; }
        void Dispose();
    }

    /// <summary>The modeller's solid: an axis-aligned box.</summary>
    internal class SolidBody : ISolidBody
    {
        internal DesignBody owner;
        readonly Point origin;

        SolidBody(Point origin, double x, double y, double z)
        {
            this.origin = origin;
            Sizes = new[] { x, y, z };
        }

        /// <summary>Makes a box; until a design body takes it, the end of the write disposes it.</summary>
        internal static SolidBody Create(Point origin, double x, double y, double z)
        {
            SolidBody body = new SolidBody(origin, x, y, z);
            NewBodies.Add(body);
            return body;
        }

        internal double[] Sizes { get; private set; }
        public bool IsDeleted { get; private set; }

        internal IEnumerable<Point> Corners
        {
            get
            {
                for (int i = 0; i < 8; i++)
                    yield return Point.Create(origin.X + (i & 1) * Sizes[0], origin.Y + (i >> 1 & 1) * Sizes[1], origin.Z + (i >> 2 & 1) * Sizes[2]);
            }
        }

        /// <summary>Face i: bottom, top (Z), front, back (Y), left, right (X).</summary>
        internal Face FaceOf(int i)
        {
            int axis = 2 - i / 2;
            bool far = i % 2 == 1;
            double[] o = { origin.X, origin.Y, origin.Z };
            if (far)
                o[axis] += Sizes[axis];
            double[] n = new double[3];
            n[axis] = far ? 1 : -1;
            Frame frame = Frame.Create(Point.Create(o[0], o[1], o[2]), new Direction(n[0], n[1], n[2]));
            return new Face(Plane.Create(frame), Sizes[(axis + 1) % 3] * Sizes[(axis + 2) % 3]);
        }

        public void Dispose()
        {
            IsDeleted = true;
        }
    }

    internal class NominalBodyHelper
    {
        /// <summary>The design body that holds the solid, or null.</summary>
        public static object GetNominalBody(ISolidBody body)
        {
            SolidBody solid = body as SolidBody;
            return solid == null ? null : solid.owner;
        }
    }
}

namespace OblaLio.Api.V241.Modeler
{
    using OblaLio.Api.V241.Geometry;

    public interface IHasTrimmedSurface
    {
        T GetGeometry<T>() where T : class;
    }

    public class Face : IHasTrimmedSurface
    {
        readonly Plane plane;

        internal Face(Plane plane, double area)
        {
            this.plane = plane;
            Area = area;
        }

        public double Area { get; private set; }
        public bool IsReversed { get { return false; } }

        public T GetGeometry<T>() where T : class
        {
            return plane as T;
        }
    }
}

namespace OblaLio.Api.V241.Unsupported
{
    public static class JournalMethods
    {
        public static void RecordAutoLoadAddIn(string commandName, string manifestInfo)
        {
        }
    }
}
