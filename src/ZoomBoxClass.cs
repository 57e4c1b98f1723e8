/*
 * ZoomBoxClass keeps a selection box in two forms: a pixel rectangle and a pair of complex-plane
 * corners, converted through the containing ImageData. Each SetScreenRectangle overload derives
 * the other form and rebuilds four edge lines cropped to the image frame. Draw renders those lines
 * only while the pixel rectangle has positive width and height.
 */
using System.Drawing;

namespace Mandelbrot
{
    public class ZoomBoxClass
    {
        Rectangle m_screenRectangle;
        Pen m_Pen;

        ComplexNumber m_upperLeftComplex;
        ComplexNumber m_lowerRightComplex;
        ImageData m_containingImage;

        /// <summary>
        /// Edges are stored as top, right, bottom, left; entries stay null until SetBoxLines first
        /// runs, and Draw skips null entries.
        /// </summary>
        LineD[] m_boxLines;

        public Rectangle ScreenRectangle
        {
            set { m_screenRectangle = value; }
            get { return m_screenRectangle; }
        }

        public ComplexNumber UpperLeftComplex
        {
            set { m_upperLeftComplex = value; }
            get { return m_upperLeftComplex; }
        }

        public ComplexNumber LowerRightComplex
        {
            set { m_lowerRightComplex = value; }
            get { return m_lowerRightComplex; }
        }

        public ZoomBoxClass(Color color, ImageData containingImage)
        {
            m_Pen = new Pen(color, 2);
            m_containingImage = containingImage;

            m_boxLines = new LineD[4];
        }

        /// <summary>
        /// This will check to see if the zoombox is a minimum recangle and will return false if it is not a min rectangle
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            Rectangle r = m_screenRectangle;

            // After Reset, or a click with no drag, width or height is 0 and nothing is drawn.
            return (r.Width > 0) && (r.Height > 0);
        }

        public void Reset()
        {
            m_screenRectangle = new Rectangle();
        }

        public void SetScreenRectangle()
        {
            // If either corner is null, the rectangle and lines keep their previous values.
            if ((m_upperLeftComplex != null) && (m_lowerRightComplex != null))
            {
                Point ul = m_containingImage.GetPointFromComplex(m_upperLeftComplex);
                Point lr = m_containingImage.GetPointFromComplex(m_lowerRightComplex);

                // Size is lower-right minus upper-left, so corners mapping in reversed order give
                // a negative size that IsValid rejects.
                m_screenRectangle = new Rectangle(ul.X, ul.Y,
                                                  (lr.X - ul.X), (lr.Y - ul.Y));

                SetBoxLines(ul, lr);
            }
        }

        public void SetScreenRectangle(int left, int top, int width, int height)
        {
            m_screenRectangle = new Rectangle(left, top, width, height);

            Point ptUL = new Point(left, top);
            // For left 10 and width 50 the lower-right x is 60, one past the last covered pixel.
            Point ptLR = new Point(left + width, top + height);

            m_upperLeftComplex = m_containingImage.GetComplexFromPoint(ptUL);
            m_lowerRightComplex = m_containingImage.GetComplexFromPoint(ptLR);

            SetBoxLines(ptUL, ptLR);
        }

        private void SetBoxLines(Point ul, Point lr)
        {
            PointD ptUpperLeft = new PointD(ul.X, ul.Y);
            PointD ptUpperRight = new PointD(lr.X, ul.Y);
            PointD ptLowerRight = new PointD(lr.X, lr.Y);
            PointD ptLowerLeft = new PointD(ul.X, lr.Y);

            // The frame is the whole image in pixels, so edges reaching past the image are cropped
            // to it.
            RectangleF rctFrame = new Rectangle(0, 0, m_containingImage.Width, m_containingImage.Height);

            m_boxLines[0] = Utility.CropLineInRectangle(rctFrame, new LineD(ptUpperLeft, ptUpperRight));
            m_boxLines[1] = Utility.CropLineInRectangle(rctFrame, new LineD(ptUpperRight, ptLowerRight));
            m_boxLines[2] = Utility.CropLineInRectangle(rctFrame, new LineD(ptLowerRight, ptLowerLeft));
            m_boxLines[3] = Utility.CropLineInRectangle(rctFrame, new LineD(ptLowerLeft, ptUpperLeft));

        }
        public void Move(Point offset)
        {
            // Only the pixel rectangle shifts; the complex corners and cached lines keep their old
            // positions.
            m_screenRectangle.X += offset.X;
            m_screenRectangle.Y += offset.Y;
        }

        public void MoveTo(ComplexNumber upperLeft, ComplexNumber lowerRight)
        {
            // Copies keep later edits to the caller's objects from moving the box; a null argument
            // becomes 0+0i.
            m_upperLeftComplex = new ComplexNumber(upperLeft);
            m_lowerRightComplex = new ComplexNumber(lowerRight);

            SetScreenRectangle();
        }

        public void Draw(Graphics g, Point offset)
        {
            if (IsValid())
            {
                for (int i = 0; i < 4; i++)
                {
                    if (m_boxLines[i] != null)
                    {
                        m_boxLines[i].Draw(g, m_Pen, offset);
                    }
                }
            }
        }

    }
}
