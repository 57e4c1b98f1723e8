using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Mandelbrot
{
    /// <summary>
    /// A draggable square marker drawn centred on a complex location.
    /// </summary>
    public class Vertex
    {

        public const int VERTEX_SIZE = 7;  // must be odd

		private ComplexNumber m_location;
        private Rectangle m_rectangle;
        private Rectangle m_savedRectangle;
        private bool m_isGrabbed;
        private Brush m_fillBrush;
        private Pen  m_outlinePen;

        public Vertex(ComplexNumber location)
        {
            // Copies the location, so later edits to the caller's value do not move the marker.
            m_location = new ComplexNumber(location);

            m_isGrabbed = false;

            m_fillBrush = new SolidBrush(Color.Yellow);
            m_outlinePen = new Pen(Color.Aqua, 1);
        }


        public Vertex()
        {
            m_location = null;

            m_isGrabbed = false;

            m_fillBrush = new SolidBrush(Color.Yellow);
            m_outlinePen = new Pen(Color.Aqua, 1);
        }

		public ComplexNumber Location
		{
			get { return m_location; }
			set { m_location = value; }
		}

		public bool IsGrabbed
        {
            get { return m_isGrabbed; }
        }

        public void Grab()
        {
            m_isGrabbed = true;
        }

        public void Release()
        {
            m_isGrabbed = false;
        }

		public void SetRectangle(ImageData image)
        {
			// set location to be center of image not duplicated image
			Point p = image.GetPointFromComplex(m_location);

            // Points far off-image are parked at -5000,-5000 so the box is drawn off screen and
            // the later int arithmetic stays small.
            if (p.X < -5000 || p.X > 5000 || p.Y < -5000 || p.Y > 5000)
            {
                p.X = -5000;
                p.Y = -5000;
            }

			// correct for center of point not being
			// at same place as image origin
			int correction =  (Vertex.VERTEX_SIZE - 1) / 2;
			p.X -= correction;
			p.Y -= correction;
			Size ourSize = new Size(VERTEX_SIZE, VERTEX_SIZE);

			m_rectangle = new Rectangle(p, ourSize);
            m_savedRectangle = new Rectangle(p, ourSize);
        }


		public void SetRectangle(Point p)
		{
			// correct for center of point not being
			// at same place as image origin
			int correction = (Vertex.VERTEX_SIZE - 1) / 2;
			p.X -= correction;
			p.Y -= correction;
			Size ourSize = new Size(VERTEX_SIZE, VERTEX_SIZE);

			// The drawn box and the saved box are the same, so a later Move starts from where the
			// box is drawn.
			m_rectangle = new Rectangle(p, ourSize);
			m_savedRectangle = new Rectangle(p, ourSize);
		}

		public void Draw(Graphics g)
        {
            g.FillRectangle(m_fillBrush, m_rectangle);
            if(m_outlinePen != null)
            {
                g.DrawRectangle(m_outlinePen, m_rectangle);
            }
        }
        public void SaveRectangle()
        {
            m_savedRectangle = new Rectangle(m_rectangle.Location, m_rectangle.Size);
        }
        /// <summary>
        /// Offsets are applied to the saved rectangle, not the current one, so repeated drag
        /// updates do not accumulate.
        /// </summary>
        public void Move(Point moveVector)
        {
            m_rectangle.X = m_savedRectangle.X + moveVector.X;
            m_rectangle.Y = m_savedRectangle.Y + moveVector.Y;
        }

        public bool IsVisible(Point p)
        {
            return m_rectangle.Contains(p);
        }

    }  // end of class

} // end of namespace
