/*
 * Renders Qdraw C3dGeometry to PNG or DXF output. Both outputs first load the QPD parameter string
 * into the geometry. The PNG path then sets the view mode, view angle and colours before drawing,
 * while the DXF path writes at once. A false result from drawing becomes an exception instead of a
 * returned flag.
 */
using System;
using System.IO;
using Qdraw;

namespace Welvidor.PluginService
{
    public class QModelDraw
    {
        /// <summary>
        /// T must be string (a file path) or MemoryStream; anything else throws. viewD sets the view
        /// angle. Default background is white and dimension text is always black.
        /// </summary>
        public T CreatePNGFile<T>(ViewDirection viewD, C3dGeometry geometry, T result, string qpdParams, Int16 width, Int16 height, bool showDimLines, Int16 r = 255, Int16 g = 255, Int16 b = 255)
        {
            geometry.setQmodelParameterSetValues(qpdParams);

            if (showDimLines)
            {
                geometry.setViewMode(viewMode.vm_image_show_dimlines);
            }
            else
            {
                geometry.setViewMode(viewMode.vm_image);
            }

            setDirectionAndAdjustDimLines(geometry, viewD);

            geometry.setRenderBkgColor(r, g, b);

            geometry.setDimtextColor(0, 0, 0);

            // Starts as true, so only a false result from drawPng raises the "Cannot create png."
            // exception.
            bool pngSuccess = true;

            // A string T is treated as a file path. For string, the else-if below evaluates to
            // false, so it does not throw. Any T other than string or MemoryStream reaches the
            // throw before any drawing happens.
            if (typeof(T) == typeof(string))
            {
                pngSuccess = geometry.drawPng((string)(object)result, width, height);
            }

            if (typeof(T) == typeof(MemoryStream))
            {
                MemoryStream ms = (MemoryStream)(object)result;

                pngSuccess = geometry.drawPng(ref ms, width, height);
            }
            else if (typeof(T) != typeof(MemoryStream) && typeof(T) != typeof(string))
            {
                throw new Exception("Drawing allowed only to filepath or memorystream");
            }

            if (!pngSuccess)
            {
                throw new Exception("Cannot create png.");
            }

            return result;
        }

        /// <summary>
        /// Writes the geometry as DXF to filepath without any view or colour settings. It throws
        /// when writeDxf reports failure and otherwise returns the same path.
        /// </summary>
        public string CreateDXFFile(C3dGeometry geometry, string filepath, string qpdParams)
        {
            geometry.setQmodelParameterSetValues(qpdParams);

            if (!geometry.writeDxf(filepath))
            {
                throw new Exception("Cannot create dxf.");
            }

            return filepath;
        }

        /// <summary>
        /// Top sets the angle pair (0, 90) and then turns the view a further -90 horizontally.
        /// Left, Right, Front and TopLeft only set an angle pair. Any other value leaves the
        /// geometry's current view angle as it was.
        /// </summary>
        private void setDirectionAndAdjustDimLines(C3dGeometry pg, ViewDirection viewD)
        {
            switch (viewD.direction)
            {
                case eViewDirection.Top:
                    pg.setViewAngle(0, 90);
                    pg.rotateViewAngleHorizontal(-90);
                    break;
                case eViewDirection.Left:
                    pg.setViewAngle(180, 0);
                    break;
                case eViewDirection.Right:
                    pg.setViewAngle(0, 0);
                    break;
                case eViewDirection.Front:
                    pg.setViewAngle(270, 0);
                    break;
                case eViewDirection.TopLeft:
                    pg.setViewAngle(225, 35);
                    break;
                default:
                    break;
            }
        }
    }
}
