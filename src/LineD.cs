/*
 * Holds a segment between two mutable double-precision points and gives its slope, length and text
 * form. It draws the segment with GDI+, either as stored or shifted by a pixel offset.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Mandelbrot
{
    public class LineD
    {
        private PointD m_p1;
        private PointD m_p2;

        public PointD P1 { get { return m_p1; } }
        public PointD P2 { get { return m_p2; } }

        /// <summary>
        /// Both constructors copy the endpoints, so changes made later to the source points or line
        /// leave this line untouched, and the reverse also holds; Orbit shifts endpoints in place
        /// while dragging.
        /// </summary>
        public LineD(PointD p1, PointD p2)
        {
            m_p1 = new PointD(p1.X, p1.Y);
            m_p2 = new PointD(p2.X, p2.Y);
        }

        public LineD(LineD line)
        {
            m_p1 = new PointD(line.P1.X, line.P1.Y);
            m_p2 = new PointD(line.P2.X, line.P2.Y);
        }

        /// <summary>
        /// Returns NaN when both X values are equal, so a vertical segment gives NaN instead of an
        /// infinity. For example, (0,0) to (2,4) gives 2.
        /// </summary>
        public double Slope()
        {
            double outp = double.NaN;
            double denom = m_p2.X - m_p1.X;
            if (denom != 0.0)
            {
                outp = (m_p2.Y - m_p1.Y) / (denom);
            }
            return outp;
        }

        public double Length()
        {
            double v1 = (m_p2.X - m_p1.X);
            double v2 = (m_p2.Y - m_p1.Y);
            return Math.Sqrt(v1 * v1 + v2 * v2);
        }

        public override string ToString()
        {
            return m_p1.ToString() + " : " + m_p2.ToString();
        }

        public void Draw(Graphics g, Pen p)
        {
            float x1 = (float)m_p1.X;
            float y1 = (float)m_p1.Y;
            float x2 = (float)m_p2.X;
            float y2 = (float)m_p2.Y;
            g.DrawLine(p, x1, y1, x2, y2);
        }
        /// <summary>
        /// The offset is added after the cast to float, and the stored endpoints stay unchanged.
        /// </summary>
        public void Draw(Graphics g, Pen p, Point offset)
        {
            float x1 = (float)m_p1.X + offset.X;
            float y1 = (float)m_p1.Y + offset.Y;
            float x2 = (float)m_p2.X + offset.X;
            float y2 = (float)m_p2.Y + offset.Y;
            g.DrawLine(p, x1, y1, x2, y2);
        }
    } // end of class
}
