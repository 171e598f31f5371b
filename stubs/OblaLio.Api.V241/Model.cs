// Stand-in for the CAD host's document model (OblaLio.Api.V241): parts, components, bodies,
// faces, bends, forms, curves, datum planes and custom properties, kept in memory.
using System.Collections.Generic;
using System.Linq;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;
using OblaLio.Modeler;

namespace OblaLio.Api.V241
{
    public interface IDocObject
    {
        IDocObject Parent { get; }
        IDocObject Root { get; }
        ObjectInstance Instance { get; }
        T GetAncestor<T>() where T : class;
        ICollection<T> GetChildren<T>();
        ICollection<T> GetDescendants<T>();
    }

    public interface IHasVisibility
    {
        bool IsVisible(IAppearanceContext context);
    }

    public interface IAppearanceContext
    {
    }

    /// <summary>The part that an object is an instance of.</summary>
    public class ObjectInstance
    {
        internal ObjectInstance(Part template)
        {
            Template = template;
        }

        public Part Template { get; private set; }
    }

    public abstract class DocObject : IDocObject
    {
        internal DocObject parent;
        internal readonly List<DocObject> children = new List<DocObject>();

        internal T Add<T>(T child) where T : DocObject
        {
            child.parent = this;
            children.Add(child);
            Changed();
            return child;
        }

        internal void Remove()
        {
            Changed();
            parent.children.Remove(this);
        }

        internal void Changed()
        {
            Document document = Document;
            if (document != null)
                document.IsModified = true;
        }

        public virtual Document Document { get { return parent == null ? null : parent.Document; } }
        public IDocObject Parent { get { return ParentObject; } }
        internal virtual IDocObject ParentObject { get { return parent; } }

        public IDocObject Root
        {
            get
            {
                IDocObject root = this;
                while (root.Parent != null)
                    root = root.Parent;
                return root;
            }
        }

        public ObjectInstance Instance { get { return new ObjectInstance(GetAncestor<Part>()); } }

        public T GetAncestor<T>() where T : class
        {
            for (IDocObject o = this; o != null; o = o.Parent)
                if (o is T)
                    return (T)o;
            return null;
        }

        public ICollection<T> GetChildren<T>()
        {
            return children.OfType<T>().ToList();
        }

        public ICollection<T> GetDescendants<T>()
        {
            return Walk(this, null).OfType<T>().ToList();
        }

        // Objects met inside a component's template are seen through that component.
        static IEnumerable<IDocObject> Walk(DocObject o, IComponent through)
        {
            foreach (DocObject child in o.children)
            {
                yield return through == null ? child : child.SeenThrough(through);
                foreach (IDocObject d in Walk(child, through))
                    yield return d;
                Component component = child as Component;
                if (component != null)
                {
                    yield return component.Template;
                    IComponent occurrence = through == null ? component : component.SeenThrough(through) as IComponent;
                    foreach (IDocObject d in Walk(component.Template, occurrence))
                        yield return d;
                }
            }
        }

        internal virtual IDocObject SeenThrough(IComponent component)
        {
            return this;
        }
    }

    public enum PartType { SheetMetal, Unfolded, Standard, FreeSurface, Ice }

    public interface IPart : IDocObject
    {
        Part Master { get; }
        PartType Type { get; }
        ICollection<IDesignBody> Bodies { get; }
        ICollection<IDatumPlane> DatumPlanes { get; }
        ICollection<IComponent> Components { get; }
    }

    public class Part : DocObject, IPart
    {
        readonly Document document;
        internal readonly Dictionary<string, CustomPartProperty> properties = new Dictionary<string, CustomPartProperty>();
        internal readonly List<AppearanceState> appearanceStates = new List<AppearanceState>();
        internal double thickness;
        internal Part foldedPart;

        internal Part(Document document, string name, string displayName, PartType type)
        {
            this.document = document;
            Name = name;
            DisplayName = displayName ?? name;
            Type = type;
            document.parts.Add(this);
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public PartType Type { get; private set; }
        public override Document Document { get { return document; } }
        public Part Master { get { return this; } }
        public ICollection<IDesignBody> Bodies { get { return GetChildren<IDesignBody>(); } }
        public ICollection<Component> Components { get { return GetChildren<Component>(); } }
        public ICollection<DatumPlane> DatumPlanes { get { return GetChildren<DatumPlane>(); } }
        ICollection<IDatumPlane> IPart.DatumPlanes { get { return GetChildren<IDatumPlane>(); } }
        ICollection<IComponent> IPart.Components { get { return GetChildren<IComponent>(); } }
        public IDictionary<string, CustomPartProperty> CustomProperties { get { return new Dictionary<string, CustomPartProperty>(properties); } }
        public PartSheetMetal SheetMetal { get { return Type == PartType.SheetMetal ? new PartSheetMetal(this) : null; } }
        public PartFlatPattern FlatPattern { get { return foldedPart == null ? null : new PartFlatPattern(foldedPart); } }

        // The parts of the part and of its components, in the part's own space.
        internal IEnumerable<SolidBody> AllSolids()
        {
            return GetChildren<DesignBody>().Select(b => b.Solid).Concat(Components.SelectMany(c => c.Template.AllSolids()));
        }
    }

    public class PartFlatPattern
    {
        internal PartFlatPattern(Part foldedPart)
        {
            FoldedPart = foldedPart;
        }

        public Part FoldedPart { get; private set; }
    }

    public class PartSheetMetal
    {
        readonly Part part;

        internal PartSheetMetal(Part part)
        {
            this.part = part;
        }

        public double Thickness { get { return part.thickness; } }

        /// <summary>
        /// Makes (once) the flat-pattern part: a component of this part whose body is the sheet
        /// laid flat, its length and width the two larger sizes of the folded bodies, with a datum
        /// plane in the pattern's plane carrying the two sizes as notes on the "Dimension" layer.
        /// Returns the flat body.
        /// </summary>
        public IDocObject Unfold(DesignFace face)
        {
            Part flat = part.Components.Select(c => c.Template).FirstOrDefault(t => t.foldedPart == part);
            if (flat == null)
            {
                double[] sizes = part.AllSolids().SelectMany(s => s.Sizes).OrderByDescending(x => x).ToArray();
                double length = System.Math.Round(sizes[0] * 1000) / 1000, width = System.Math.Round(sizes[1] * 1000) / 1000;
                flat = new Part(part.Document, part.Name + " flat pattern", null, PartType.Unfolded);
                flat.foldedPart = part;
                new DesignBody(flat, "Flat", SolidBody.Create(Point.Create(0, 0, 0), length, width, part.thickness));
                DatumPlane plane = DatumPlane.Create(flat, "Flat pattern", Plane.Create(Frame.Create(Point.Create(0, 0, 0), Direction.DirZ)));
                Layer dimension = part.Document.GetLayer("Dimension");
                plane.Add(new Note(dimension, PointUV.Create(length / 2, 0), LocationPoint.BottomCenter, 0.004, System.Math.Round(length * 1000) + "mm"));
                plane.Add(new Note(dimension, PointUV.Create(0, width / 2), LocationPoint.MiddleCenter, 0.004, System.Math.Round(width * 1000) + "mm"));
                part.Add(new Component(flat));
            }
            return flat.GetChildren<DesignBody>().First();
        }
    }

    public class CustomPartProperty
    {
        readonly Part part;
        readonly string name;

        CustomPartProperty(Part part, string name, string value)
        {
            this.part = part;
            this.name = name;
            Value = value;
        }

        public object Value { get; private set; }

        public static CustomPartProperty Create(Part part, string name, string value)
        {
            CustomPartProperty property = new CustomPartProperty(part, name, value);
            part.properties[name] = property;
            part.Changed();
            return property;
        }

        public void Delete()
        {
            part.properties.Remove(name);
            part.Changed();
        }
    }

    public class AppearanceState
    {
        AppearanceState(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public static AppearanceState Create(Part part, string name)
        {
            AppearanceState state = new AppearanceState(name);
            part.appearanceStates.Add(state);
            part.Changed();
            return state;
        }
    }

    public interface IComponent : IDocObject
    {
        IPart Content { get; }
        Component Master { get; }
    }

    /// <summary>An instance of a template part inside another part.</summary>
    public class Component : DocObject, IComponent
    {
        internal Component(Part template)
        {
            Template = template;
        }

        public Part Template { get; private set; }
        public IPart Content { get { return Template; } }
        public Component Master { get { return this; } }
        public new Part Parent { get { return (Part)parent; } }

        internal override IDocObject SeenThrough(IComponent component)
        {
            return new ComponentGeneral(this, component);
        }
    }

    /// <summary>A component met inside another component's template.</summary>
    public class ComponentGeneral : DocObject, IComponent
    {
        readonly Component master;
        readonly IComponent through;

        internal ComponentGeneral(Component master, IComponent through)
        {
            this.master = master;
            this.through = through;
        }

        public IPart Content { get { return master.Content; } }
        public Component Master { get { return master; } }
        internal override IDocObject ParentObject { get { return through; } }
        public override Document Document { get { return master.Document; } }

        public override bool Equals(object obj)
        {
            ComponentGeneral other = obj as ComponentGeneral;
            return other != null && other.master == master && Equals(other.through, through);
        }

        public override int GetHashCode()
        {
            return master.GetHashCode() ^ through.GetHashCode();
        }
    }

    public interface IDesignBody : IDocObject
    {
        ICollection<IDesignFace> Faces { get; }
        new IPart Parent { get; }
    }

    public class DesignBody : DocObject, IDesignBody
    {
        static readonly string[] faceNames = { "Bottom", "Top", "Front", "Back", "Left", "Right" };

        internal DesignBody(Part part, string name, SolidBody solid)
        {
            Name = name;
            Solid = solid;
            solid.owner = this;
            for (int i = 0; i < 6; i++)
                Add(new DesignFace(faceNames[i], solid.FaceOf(i)));
            part.Add(this);
        }

        internal string Name { get; private set; }
        internal SolidBody Solid { get; private set; }
        public ICollection<IDesignFace> Faces { get { return GetChildren<IDesignFace>(); } }
        public new IPart Parent { get { return (Part)parent; } }
    }

    public interface IDesignFace : IDocObject
    {
        DesignFace Master { get; }
        double Area { get; }
        Face Shape { get; }
    }

    public class DesignFace : DocObject, IDesignFace
    {
        internal DesignFace(string name, Face shape)
        {
            Name = name;
            Shape = shape;
        }

        internal string Name { get; private set; }
        public Face Shape { get; private set; }
        public DesignFace Master { get { return this; } }
        public double Area { get { return Shape.Area; } }

        internal override IDocObject SeenThrough(IComponent component)
        {
            return new DesignFaceGeneral(this, component);
        }
    }

    /// <summary>A face seen inside a component.</summary>
    public class DesignFaceGeneral : DocObject, IDesignFace
    {
        readonly DesignFace master;
        readonly IComponent through;

        internal DesignFaceGeneral(DesignFace master, IComponent through)
        {
            this.master = master;
            this.through = through;
        }

        public DesignFace Master { get { return master; } }
        public double Area { get { return master.Area; } }
        public Face Shape { get { return master.Shape; } }
        internal override IDocObject ParentObject { get { return through; } }
        public override Document Document { get { return master.Document; } }
    }

    public interface IDesignEdge : IDocObject
    {
    }

    public interface IDesignCurve : IDocObject
    {
        CurveSegment Shape { get; set; }
    }

    public class DesignCurve : DocObject, IDesignCurve
    {
        CurveSegment shape;

        internal DesignCurve(CurveSegment shape)
        {
            this.shape = shape;
        }

        public CurveSegment Shape
        {
            get { return shape; }
            set { shape = value; Changed(); }
        }
    }

    public interface ICylindricalBend : IDocObject
    {
        double InnerRadius { get; }
    }

    public class CylindricalBend : DocObject, ICylindricalBend
    {
        internal CylindricalBend(double innerRadius)
        {
            InnerRadius = innerRadius;
        }

        public double InnerRadius { get; private set; }
    }

    public interface ISheetMetalForm : IDocObject
    {
    }

    /// <summary>A sheet-metal form; each kind of form is a class of its own.</summary>
    public abstract class SheetMetalForm : DocObject, ISheetMetalForm
    {
        internal static SheetMetalForm Create(string kind)
        {
            return kind == "Louver" ? (SheetMetalForm)new Louver() : new Dimple();
        }
    }

    public class Louver : SheetMetalForm
    {
    }

    public class Dimple : SheetMetalForm
    {
    }

    public class DatumFeature : DocObject
    {
    }

    public interface IAnnotationParent : IDocObject
    {
        ICollection<INote> Notes { get; }
    }

    public interface IDatumPlane : IDocObject
    {
        DatumPlaneShape Shape { get; }
        ICollection<INote> Notes { get; }
        DatumPlane Master { get; }
    }

    public class DatumPlaneShape
    {
        internal DatumPlaneShape(Plane geometry)
        {
            Geometry = geometry;
        }

        public Plane Geometry { get; private set; }
    }

    public class DatumPlane : DocObject, IDatumPlane, IAnnotationParent
    {
        internal readonly Dictionary<IAppearanceContext, bool> visibility = new Dictionary<IAppearanceContext, bool>();

        DatumPlane(string name, Plane plane)
        {
            Name = name;
            Shape = new DatumPlaneShape(plane);
        }

        internal string Name { get; private set; }
        public DatumPlaneShape Shape { get; private set; }
        public DatumPlane Master { get { return this; } }
        public ICollection<Note> Notes { get { return GetChildren<Note>(); } }
        ICollection<INote> IDatumPlane.Notes { get { return GetChildren<INote>(); } }
        ICollection<INote> IAnnotationParent.Notes { get { return GetChildren<INote>(); } }

        public static DatumPlane Create(Part part, string name, Plane plane)
        {
            return part.Add(new DatumPlane(name, plane));
        }

        public void SetVisibility(IAppearanceContext context, bool visible)
        {
            visibility[context ?? NoContext.Instance] = visible;
        }
    }

    // The key under which a setting made for no particular context is kept.
    class NoContext : IAppearanceContext
    {
        internal static readonly NoContext Instance = new NoContext();
    }

    /// <summary>A layer of a document, visible or not per drawing sheet.</summary>
    public class Layer
    {
        internal readonly Dictionary<IAppearanceContext, bool> visibility = new Dictionary<IAppearanceContext, bool>();

        internal Layer(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public void SetVisible(IAppearanceContext context, bool visible)
        {
            visibility[context ?? NoContext.Instance] = visible;
        }

        internal bool IsVisibleIn(IAppearanceContext context)
        {
            bool visible;
            return !visibility.TryGetValue(context, out visible) || visible;
        }
    }
}
