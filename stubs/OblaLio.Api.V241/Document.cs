// Stand-in for the CAD host's documents (OblaLio.Api.V241.Document), read from the stand-in's
// plain XML document file (one file a document; the format is in the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OblaLio.Api.V241.Geometry;
using OblaLio.Modeler;

namespace OblaLio.Api.V241
{
    public class Document
    {
        static readonly List<Document> loaded = new List<Document>();
        internal readonly List<Part> parts = new List<Part>();
        readonly Dictionary<string, Layer> layers = new Dictionary<string, Layer>();
        readonly Design design;

        internal Document()
        {
            design = new Design(this);
            Path = "";
        }

        public Part MainPart { get; internal set; }
        public ICollection<Part> Parts { get { return parts.ToList(); } }
        public string Path { get; private set; }
        public bool IsModified { get; internal set; }

        public ICollection<DrawingSheet> DrawingSheets
        {
            get { return design.Drawing == null ? new List<DrawingSheet>() : design.Drawing.Sheets.Select(DrawingSheet.Wrap).ToList(); }
        }

        public Layer GetLayer(string name)
        {
            Layer layer;
            if (!layers.TryGetValue(name, out layer))
                layers.Add(name, layer = new Layer(name));
            return layer;
        }

        internal static Design Unwrap(string name, Document document)
        {
            Argument.ObjectIsNotNull(name, document);
            return document.design;
        }

        /// <summary>Opens the document file; a file already open gives its open document.</summary>
        public static Document Load(string path)
        {
            string fullPath = System.IO.Path.GetFullPath(path);
            Document document = loaded.FirstOrDefault(d => d.Path == fullPath);
            if (document != null)
                return document;
            XElement root = XDocument.Load(fullPath).Root;
            document = new Document { Path = fullPath };
            loaded.Add(document);
            foreach (XElement p in root.Elements("part"))
            {
                Part part = new Part(document, (string)p.Attribute("name"), (string)p.Attribute("displayName"), (PartType)Enum.Parse(typeof(PartType), (string)p.Attribute("type") ?? "Standard"));
                part.thickness = (double?)p.Attribute("thickness") ?? 0;
                if (document.MainPart == null)
                    document.MainPart = part;
            }
            foreach (XElement p in root.Elements("part"))
                ReadPart(document, document.parts.First(x => x.Name == (string)p.Attribute("name")), p);
            foreach (XElement s in root.Elements("sheet"))
                ReadSheet(document, s);
            document.IsModified = false;
            return document;
        }

        static void ReadPart(Document document, Part part, XElement element)
        {
            foreach (XElement e in element.Elements())
            {
                switch (e.Name.LocalName)
                {
                    case "property":
                        CustomPartProperty.Create(part, (string)e.Attribute("name"), (string)e.Attribute("value"));
                        break;
                    case "body":
                        double[] size = Numbers(e, "size");
                        new DesignBody(part, (string)e.Attribute("name"), SolidBody.Create(PointOf(e, "origin"), size[0], size[1], size[2]));
                        break;
                    case "bend":
                        part.Add(new CylindricalBend((double)e.Attribute("radius")));
                        break;
                    case "form":
                        part.Add(SheetMetalForm.Create((string)e.Attribute("kind")));
                        break;
                    case "curve":
                        Circle circle = Circle.Create(Frame.Create(PointOf(e, "center"), Direction.DirZ), (double)e.Attribute("radius"));
                        part.Add(new DesignCurve(CurveSegment.Create(circle)));
                        break;
                    case "datumPlane":
                        double[] n = Numbers(e, "normal");
                        DatumPlane.Create(part, (string)e.Attribute("name"), Plane.Create(Frame.Create(PointOf(e, "origin"), new Direction(n[0], n[1], n[2]))));
                        break;
                    case "component":
                        string file = (string)e.Attribute("file");
                        Part template = file == null
                            ? document.parts.First(x => x.Name == (string)e.Attribute("part"))
                            : Load(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(document.Path), file)).MainPart;
                        part.Add(new Component(template));
                        break;
                }
            }
        }

        static void ReadSheet(Document document, XElement element)
        {
            DrawingSheet sheet = DrawingSheet.Create(document, (double)element.Attribute("width"), (double)element.Attribute("height"));
            sheet.Name = (string)element.Attribute("name");
            sheet.Format = (string)element.Attribute("format");
            foreach (XElement e in element.Elements())
            {
                PointUV position = PointUV.Create((double?)e.Attribute("u") ?? 0, (double?)e.Attribute("v") ?? 0);
                if (e.Name.LocalName == "view")
                {
                    DrawingView view = DrawingView.CreateGeneralView(sheet, document.parts.First(x => x.Name == (string)e.Attribute("part")), ViewProjection.Isometric, position);
                    if (e.Attribute("scale") != null)
                        view.ViewScale = new DecimalViewScale((double)e.Attribute("scale"));
                    continue;
                }
                Note note = new Note(document.GetLayer((string)e.Attribute("layer") ?? "0"), position, LocationPoint.BottomLeft, (double?)e.Attribute("height") ?? 0.004, (string)e.Attribute("text"));
                if (e.Name.LocalName == "titleNote")
                    sheet.titleBlock.Add(note);
                else
                    sheet.Add(note);
            }
        }

        static double[] Numbers(XElement e, string name)
        {
            string text = (string)e.Attribute(name) ?? "0 0 0";
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        }

        static Point PointOf(XElement e, string name)
        {
            double[] xyz = Numbers(e, name);
            return Point.Create(xyz[0], xyz[1], xyz[2]);
        }
    }
}
