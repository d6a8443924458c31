// Stand-in for the CAD vendor's renderer (Qdraw), which can't be had here. It holds a product's
// parameter set; a picture is a PNG of the asked size filled with the background colour, a
// drawing is a small ASCII DXF that carries the parameter set, and the model is the set's bytes.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace Qdraw
{
    public class C3dGeometry
    {
        private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
        private Color background = Color.White;

        /// <summary>
        /// Overrides the keys that "K1=V1;K2=V2" names; a key the set lacks is added at its end.
        /// </summary>
        public void setQmodelParameterSetValues(string values)
        {
            foreach (var pair in (values ?? "").Split(';').Select(p => p.Split('=')).Where(p => p.Length == 2 && p[0] != ""))
            {
                int index = parameters.FindIndex(p => p.Key == pair[0]);
                var entry = new KeyValuePair<string, string>(pair[0], pair[1]);
                if (index < 0)
                    parameters.Add(entry);
                else
                    parameters[index] = entry;
            }
        }

        public void getQmodelParameterSetValues(ref string values)
        {
            values = string.Join(";", parameters.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>
        /// The stand-in draws no model and no dimension lines, so the view mode, the view angle and
        /// the dimension text colour are not kept.
        /// </summary>
        public void setViewMode(viewMode mode)
        {
        }

        public void setRenderBkgColor(short r, short g, short b)
        {
            background = Color.FromArgb(r, g, b);
        }

        public void setDimtextColor(short r, short g, short b)
        {
        }

        public void setViewAngle(int horizontal, int vertical)
        {
        }

        public void rotateViewAngleHorizontal(int degrees)
        {
        }

        public bool drawPng(string path, short width, short height)
        {
            if (width <= 0 || height <= 0)
                return false;
            using (var file = File.Create(path))
                WritePng(file, width, height);
            return true;
        }

        /// <summary>
        /// Writes into the given stream and leaves it at position 0.
        /// </summary>
        public bool drawPng(ref MemoryStream stream, short width, short height)
        {
            if (width <= 0 || height <= 0)
                return false;
            WritePng(stream, width, height);
            stream.Position = 0;
            return true;
        }

        public bool writeDxf(string path)
        {
            string values = "";
            getQmodelParameterSetValues(ref values);
            File.WriteAllText(path, "0\nSECTION\n2\nENTITIES\n0\nTEXT\n8\n0\n10\n0.0\n20\n0.0\n30\n0.0\n40\n10.0\n1\n" + values + "\n0\nENDSEC\n0\nEOF\n");
            return true;
        }

        public void getQModel(ref MemoryStream stream)
        {
            string values = "";
            getQmodelParameterSetValues(ref values);
            stream = new MemoryStream(Encoding.UTF8.GetBytes(values));
        }

        private void WritePng(Stream stream, short width, short height)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(background);
                bitmap.Save(stream, ImageFormat.Png);
            }
        }
    }
}
