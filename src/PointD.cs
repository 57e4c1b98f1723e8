/*
 * A mutable pair of double coordinates used for orbit points and line endpoints. Other code shifts
 * these points in place through the X and Y setters.
 */
using System.Windows.Forms;

namespace Mandelbrot
{
    public class PointD
    {
        private double m_x;
        private double m_y;

        public double X { get { return m_x; } set { m_x = value; } }
        public double Y { get { return m_y; } set { m_y = value; } }

        public PointD()
        {
            m_x = 0.0;
            m_y = 0.0;
        }

        public PointD(double x, double y)
        {
            m_x = x;
            m_y = y;
        }
        public override string ToString() 
        {
            return "(" + m_x.ToString() + " , " + m_y.ToString() + ")";
        }
    }
}
