/*
 * Samples a cubic Bezier curve, defined by a step size and four control points, into an array of
 * points for drawing. SetControls only stores the inputs, so SetBezierPoints must run afterwards
 * to rebuild Points. With the parameterless constructor, Points stays null until that happens.
 * SetRandomCurve does both steps with three random controls. Draw renders the sampled polyline and
 * can also show the control polygon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Mandelbrot
{
    public class Bezier
    {
        private PointF[] m_points;
        public PointF[] Points { get { return m_points; } }

        // delta t
        private float m_dt;

        // Control one: Control
        // First point
        private PointF m_pt0;

        // Control two: Control
        // Second point
        private PointF m_pt1;

        // Control three: Control
        // Third point
        private PointF m_pt2;

        // Fourth point: Control
        // Last point is included in the set of points
        private PointF m_pt3;

        public Bezier(float dt, PointF pt0, PointF pt1, PointF pt2, PointF pt3)
        {
            SetControls(dt, pt0, pt1, pt2, pt3);
            SetBezierPoints();
        }

        public Bezier() { }

        public void SetControls(float dt, PointF pt0, PointF pt1, PointF pt2, PointF pt3)
        {
            m_dt = dt;
            m_pt0 = pt0;
            m_pt1 = pt1;
            m_pt2 = pt2;
            m_pt3 = pt3;
        }

        /// <summary>
        /// Cubic Bernstein form: t=0 gives x0, t=1 gives x3, and t=0.5 gives (x0 + 3·x1 + 3·x2 +
        /// x3) / 8.
        /// </summary>
        private float X(float t, float x0, float x1, float x2, float x3)
        {
            return (float)
                (x0 * Math.Pow(1 - t, 3) +
                 x1 * 3 * t * Math.Pow(1 - t, 2) +
                 x2 * 3 * Math.Pow(t, 2) * (1 - t) +
                 x3 * Math.Pow(t, 3));
        }

        private float Y(float t, float y0, float y1, float y2, float y3)
        {
            return (float)
                (y0 * Math.Pow(1 - t, 3) +
                 y1 * 3 * t * Math.Pow(1 - t, 2) +
                 y2 * 3 * Math.Pow(t, 2) * (1 - t) +
                 y3 * Math.Pow(t, 3));
        }

        public void SetBezierPoints()
        {
            List<PointF> result = new List<PointF>();
            
            // The (-1,-1) start keeps the first sample unless that sample also truncates to
            // (-1,-1).
            Point lastPoint = new Point(-1, -1);
            // Samples t = 0, dt, 2dt, … while below 1, so dt=0.25 visits 0, 0.25, 0.5 and 0.75. dt
            // must be positive or the loop never ends.
            for (float t = 0; t < 1; t += m_dt)
            {
                PointF p = new PointF(
                    X(t, m_pt0.X, m_pt1.X, m_pt2.X, m_pt3.X),
                    Y(t, m_pt0.Y, m_pt1.Y, m_pt2.Y, m_pt3.Y));
                // A sample is kept only when its truncated integer pixel differs from the last
                // kept one. Runs of samples in the same pixel collapse to their first.
                Point point = new Point((int)p.X, (int)p.Y);
                if ((point.X != lastPoint.X) || (point.Y != lastPoint.Y))
                {
                    result.Add(p);
                    lastPoint = point;
                }
            }
            // The t=1 point, which equals m_pt3, is appended without the pixel check, so the curve
            // always ends exactly on the last control.
            result.Add(new PointF(
                X(1, m_pt0.X, m_pt1.X, m_pt2.X, m_pt3.X),
                Y(1, m_pt0.Y, m_pt1.Y, m_pt2.Y, m_pt3.Y)));

            m_points = result.ToArray();
        }

        /// <summary>
        /// Returns the default (0,0) when no points have been generated.
        /// </summary>
        public PointF LastPoint()
        {
            PointF result = new PointF();
            if ((m_points != null) && (m_points.Length > 0))
            {
                result = m_points.Last();
            }
            return result;
        }

        public int CurveLength()
        {
            int result = 0;
            if (m_points != null) result = m_points.Length;
            return result;
        }

        /// <summary>
        /// startPoint becomes the first control, so the curve begins exactly there. The other three
        /// controls are random points within width and height.
        /// </summary>
        public void SetRandomCurve(float dt, int width, int height, PointF startPoint)
        {
            Random rnd = new Random();
            PointF p0 = Utility.GetRandomPoint(width, height, rnd);
            PointF p1 = Utility.GetRandomPoint(width, height, rnd);
            PointF p2 = Utility.GetRandomPoint(width, height, rnd);

            SetControls(dt, startPoint, p0, p1, p2);
            SetBezierPoints();
        }

        public void DrawDot(Graphics gr, PointF p, Brush b)
        {
            // Fills a 3×3 square centred on p.
            gr.FillRectangle(b,
                new RectangleF(p.X - 1, p.Y - 1, 3, 3));
        }

        public void Draw(Graphics gr, Pen the_pen, bool showControlPoints)
        {
            // Problem drawing lines when the point is outside the drawing form.
            try
            {
                if (m_points != null)
                {
                    gr.DrawLines(the_pen, m_points);
                }

                // Shows the control polygon as red, green and blue segments, with a yellow dot on
                // each control point.
                if (showControlPoints)
                {
                    gr.DrawLine(Pens.Red, m_pt0, m_pt1);
                    gr.DrawLine(Pens.Green, m_pt1, m_pt2);
                    gr.DrawLine(Pens.Blue, m_pt2, m_pt3);

                    Brush b = Brushes.Yellow;
                    DrawDot(gr, m_pt0, b);
                    DrawDot(gr, m_pt1, b);
                    DrawDot(gr, m_pt2, b);
                    DrawDot(gr, m_pt3, b);
                }
            }
            catch { }
        }
    }
}
