// Stand-in for the CAD host's sheet exports: a DXF or PDF file that names the sheet and draws its
// border, views (as their extent rectangles, labelled with the part) and notes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using OblaLio.Api.V241.Geometry;

namespace OblaLio.Api.V241.Drawing
{
    internal static class SheetExport
    {
        /// <summary>Rectangles (minimum U, V, width, height) and texts (U, V, height, text) of the sheet, in millimetres.</summary>
        internal static void Contents(DrawingSheet sheet, out List<double[]> rectangles, out List<KeyValuePair<double[], string>> texts)
        {
            rectangles = new List<double[]> { new[] { 0, 0, sheet.Width * 1000, sheet.Height * 1000 } };
            texts = new List<KeyValuePair<double[], string>> { Text(0.01, sheet.Height - 0.01, 0.005, sheet.Name) };
            foreach (DrawingView view in sheet.Views)
            {
                BoxUV box = view.Extent;
                rectangles.Add(new[] { (box.Center.U - box.RangeU.Span / 2) * 1000, (box.Center.V - box.RangeV.Span / 2) * 1000, box.RangeU.Span * 1000, box.RangeV.Span * 1000 });
                texts.Add(Text(box.Center.U, box.Center.V, 0.003, view.Content.Master.Name));
            }
            foreach (Note note in sheet.titleBlock.Concat(sheet.GetChildren<Note>()).Where(n => n.Layer.IsVisibleIn(sheet)))
                texts.Add(Text(note.Position.U, note.Position.V, note.TextHeight, note.Text));
        }

        static KeyValuePair<double[], string> Text(double u, double v, double height, string text)
        {
            return new KeyValuePair<double[], string>(new[] { u * 1000, v * 1000, height * 1000 }, text ?? "");
        }

        internal static string Number(double x)
        {
            return x.ToString("0.###", CultureInfo.InvariantCulture);
        }

        internal static void WriteDxf(DrawingSheet sheet, string path)
        {
            List<double[]> rectangles;
            List<KeyValuePair<double[], string>> texts;
            Contents(sheet, out rectangles, out texts);
            StringBuilder dxf = new StringBuilder("0\nSECTION\n2\nENTITIES\n");
            foreach (double[] r in rectangles)
            {
                double[] u = { r[0], r[0] + r[2], r[0] + r[2], r[0] }, v = { r[1], r[1], r[1] + r[3], r[1] + r[3] };
                for (int i = 0; i < 4; i++)
                    dxf.Append("0\nLINE\n8\n0\n10\n" + Number(u[i]) + "\n20\n" + Number(v[i]) + "\n11\n" + Number(u[(i + 1) % 4]) + "\n21\n" + Number(v[(i + 1) % 4]) + "\n");
            }
            foreach (KeyValuePair<double[], string> t in texts)
                dxf.Append("0\nTEXT\n8\n0\n10\n" + Number(t.Key[0]) + "\n20\n" + Number(t.Key[1]) + "\n40\n" + Number(t.Key[2]) + "\n1\n" + t.Value + "\n");
            dxf.Append("0\nENDSEC\n0\nEOF\n");
            File.WriteAllText(path, dxf.ToString());
        }
    }
}

namespace OblaLio.Api.V241.Display
{
    using OblaLio.Api.V241.Drawing;

    internal static class SheetPdf
    {
        const double PointsPerMillimetre = 72 / 25.4;

        /// <summary>One PDF page the size of the sheet.</summary>
        internal static void Write(DrawingSheet sheet, string path)
        {
            List<double[]> rectangles;
            List<KeyValuePair<double[], string>> texts;
            SheetExport.Contents(sheet, out rectangles, out texts);
            StringBuilder content = new StringBuilder();
            foreach (double[] r in rectangles)
                content.Append(string.Join(" ", r.Select(x => SheetExport.Number(x * PointsPerMillimetre))) + " re S\n");
            foreach (KeyValuePair<double[], string> t in texts)
                content.Append("BT /F1 " + SheetExport.Number(t.Key[2] * PointsPerMillimetre) + " Tf " + SheetExport.Number(t.Key[0] * PointsPerMillimetre) + " " + SheetExport.Number(t.Key[1] * PointsPerMillimetre)
                    + " Td (" + t.Value.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj ET\n");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + SheetExport.Number(sheet.Width * 1000 * PointsPerMillimetre) + " " + SheetExport.Number(sheet.Height * 1000 * PointsPerMillimetre)
                    + "] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.GetEncoding(1252).GetByteCount(content.ToString()) + " >>\nstream\n" + content + "endstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            Encoding latin = Encoding.GetEncoding(1252);
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(latin.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1 + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = latin.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            File.WriteAllBytes(path, latin.GetBytes(pdf.ToString()));
        }
    }
}
