/*
 * Draws the two axes of the complex plane over an image. The image maps the complex value zero to
 * a pixel, which is shifted by the offset, and a one-pixel line is drawn across the full width and
 * the full height through that pixel.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Mandelbrot
{
    public class ComplexGrid
    {
        private ComplexNumber m_origin;
        private Color m_color;

        public ComplexGrid(Color c)
        {
            m_color = c;
            m_origin = new ComplexNumber(0.0, 0.0);
        }
        public void Draw(Graphics g, ImageData image, Point offset)
        {
            Pen p = new Pen(m_color, 1);
            Point origin = image.GetPointFromComplex(m_origin);
            origin.X += offset.X;
            origin.Y += offset.Y;
            // An axis is skipped when its row or column falls outside the image, for example a row
            // of -3 or a row equal to Height.
            if (origin.Y >= 0 && origin.Y < image.Height)
            {
                Point lineP1 = new Point(0, origin.Y);
                Point lineP2 = new Point(image.Width, origin.Y);
                g.DrawLine(p, lineP1, lineP2);
            }
            if (origin.X >= 0 && origin.X < image.Width)
            {
                Point lineX1 = new Point(origin.X, 0);
                Point lineX2 = new Point(origin.X, image.Height);
                g.DrawLine(p, lineX1, lineX2);
            }
            p.Dispose();
        }
    } // end of class
}
