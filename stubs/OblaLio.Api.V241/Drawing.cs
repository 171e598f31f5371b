// Stand-in for the CAD host's drawing sheets (OblaLio.Api.V241): sheets, general views, view
// scales and notes. View extents are computed from the part's bodies, projection and scale.
using System;
using System.Collections.Generic;
using System.Linq;
using OblaLio.Api.V241.Geometry;
using OblaLio.Modeler;

namespace OblaLio.Api.V241
{
    public enum DrawingSheetBatch { ByDrawingWorld }

    /// <summary>What SetFormat copies from the format sheet: its title block, its notes, or both.</summary>
    public enum DrawingSheetContents { Both, CopyNotes, Title, TitleBlockLocked }

    public enum DrawingSheetWindowExportFormat { PDF }

    public enum WindowExportFormat { DXF }

    public enum DrawingViewStyle { Outline, HiddenGray, ShadedWithEdges }

    public enum LocationPoint { TopLeft, Origin, BottomLeft, BottomCenter, MiddleCenter, TopCenter }

    public class DrawingViewScale
    {
        internal DrawingViewScale(double scale)
        {
            Scale = scale;
        }

        public double Scale { get; private set; }
    }

    public class DecimalViewScale : DrawingViewScale
    {
        public DecimalViewScale(double scale) : base(scale)
        {
        }
    }

    public class FractionalViewScale : DrawingViewScale
    {
        public FractionalViewScale(int numerator, int denominator) : base((double)numerator / denominator)
        {
        }
    }

    public static class ViewProjection
    {
        public static Matrix Isometric
        {
            get
            {
                Direction w = new Direction(1, -1, 1);
                Direction u = Direction.DirZ.Cross(w);
                return new Matrix(u, w.Cross(u), w, 1);
            }
        }
    }

    public class DrawingSheet : DocObject, IAppearanceContext
    {
        internal readonly OblaLio.Drawing.Sheet core;
        internal readonly List<Note> titleBlock = new List<Note>();
        DrawingViewScale viewScale = new DecimalViewScale(1);
        string name;

        DrawingSheet(OblaLio.Drawing.Sheet core)
        {
            this.core = core;
            name = "Sheet" + core.Drawing.Sheets.Count;
        }

        internal static DrawingSheet Wrap(OblaLio.Drawing.Sheet sheet)
        {
            return sheet.Wrapper ?? (sheet.Wrapper = new DrawingSheet(sheet));
        }

        public static DrawingSheet Create(Document document, double width, double height)
        {
            return DrawingSheetStatic.Instance.Create(document, width, height);
        }

        internal double Width { get { return core.Width; } }
        internal double Height { get { return core.Height; } }
        internal string Format { get; set; }
        public override Document Document { get { return core.Drawing.Design.Document; } }
        public ICollection<DrawingView> Views { get { return GetChildren<DrawingView>(); } }

        public string Name
        {
            get { return name; }
            set { name = value; Changed(); }
        }

        /// <summary>The sheet's scale; a new one rescales the views that have a scale of their own too.</summary>
        public DrawingViewScale ViewScale
        {
            get { return viewScale; }
            set
            {
                double ratio = value.Scale / viewScale.Scale;
                foreach (DrawingView view in Views.Where(v => v.ownScale != null))
                    view.ownScale = new DecimalViewScale(view.ownScale.Scale * ratio);
                viewScale = value;
                Changed();
            }
        }

        public void TranslateViews(ICollection<DrawingView> views, VectorUV offset)
        {
            foreach (DrawingView view in views)
                view.Position = PointUV.Create(view.Position.U + offset.U, view.Position.V + offset.V);
            Changed();
        }

        /// <summary>Takes the border and, as asked, the title block and the notes of the format sheet; the size stays.</summary>
        public void SetFormat(DrawingSheet format, DrawingSheetContents contents = DrawingSheetContents.Both)
        {
            Format = format.Format ?? format.Name;
            if (contents != DrawingSheetContents.CopyNotes)
            {
                titleBlock.Clear();
                titleBlock.AddRange(format.titleBlock.Select(n => n.Copy()));
            }
            if (contents == DrawingSheetContents.CopyNotes || contents == DrawingSheetContents.Both)
                foreach (Note note in format.GetChildren<Note>())
                    Add(note.Copy());
            Changed();
        }

        /// <summary>Removes the sheet and closes its windows.</summary>
        public void Delete()
        {
            foreach (Window window in Window.AllWindows.Where(w => w.Scene == this))
                window.Close();
            Changed();
            core.Drawing.Sheets.Remove(core);
        }
    }

    public class DrawingView : DocObject
    {
        internal DrawingViewScale ownScale;

        DrawingView(Part part, Matrix projection, PointUV position)
        {
            Part = part;
            Projection = projection;
            Position = position;
        }

        internal Part Part { get; private set; }
        internal PointUV Position { get; set; }
        public Matrix Projection { get; set; }
        public DrawingViewStyle Style { get; set; }
        public IPart Content { get { return Part; } }
        public IDictionary<string, string> TextAttributes { get { return new Dictionary<string, string> { { "Name", Part.Name } }; } }

        public DrawingViewScale ViewScale
        {
            get { return ownScale; }
            set { ownScale = value; Changed(); }
        }

        internal double EffectiveScale
        {
            get { return ownScale != null ? ownScale.Scale : ((DrawingSheet)parent).ViewScale.Scale; }
        }

        /// <summary>The box of the part's bodies as this view projects and scales them, around the view's position.</summary>
        public BoxUV Extent
        {
            get
            {
                PointUV[] corners = Part.AllSolids().SelectMany(s => s.Corners).Select(Projection.Rotation.Project).ToArray();
                if (corners.Length == 0)
                    return BoxUV.Create(Position, 0, 0);
                double scale = EffectiveScale;
                return BoxUV.Create(Position, (corners.Max(p => p.U) - corners.Min(p => p.U)) * scale, (corners.Max(p => p.V) - corners.Min(p => p.V)) * scale);
            }
        }

        public static DrawingView CreateGeneralView(DrawingSheet sheet, Part part, Matrix projection, PointUV position)
        {
            return sheet.Add(new DrawingView(part, projection.Rotation, position));
        }
    }

    public interface INote : IDocObject
    {
        Note Master { get; }
        string Text { get; }
        void Delete();
    }

    public class Note : DocObject, INote
    {
        internal readonly Dictionary<IAppearanceContext, System.Drawing.Color> colors = new Dictionary<IAppearanceContext, System.Drawing.Color>();

        internal Note(Layer layer, PointUV position, LocationPoint anchor, double textHeight, string text)
        {
            Layer = layer;
            Position = position;
            Anchor = anchor;
            TextHeight = textHeight;
            Text = text;
        }

        public Layer Layer { get; private set; }
        internal PointUV Position { get; set; }
        internal LocationPoint Anchor { get; private set; }
        internal double TextHeight { get; private set; }
        public string Text { get; private set; }
        public Note Master { get { return this; } }

        public static Note Create(DrawingSheet sheet, PointUV position, LocationPoint anchor, double textHeight, string text)
        {
            return sheet.Add(new Note(sheet.Document.GetLayer("0"), position, anchor, textHeight, text));
        }

        internal Note Copy()
        {
            return new Note(Layer, Position, Anchor, TextHeight, Text);
        }

        public void SetColor(IAppearanceContext context, System.Drawing.Color color)
        {
            colors[context ?? NoContext.Instance] = color;
            Changed();
        }

        public void SetVisibility(IAppearanceContext context, bool visible)
        {
        }

        public void Delete()
        {
            Remove();
        }
    }
}
