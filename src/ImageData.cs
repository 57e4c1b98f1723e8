/*
 * Holds the state of one rendered view: the complex-plane rectangle it covers, a precomputed
 * complex value for every pixel, and a grid of iteration counts for each of the Mandelbrot and
 * Julia images. SetCornerPoints must run before any counting or pixel/complex conversion, because
 * it stores the corners and builds the per-pixel grid that those steps read. The
 * SetImagePixelCounts variants fill the PanelRow grids in parallel, one row per iteration, and
 * record how long it took. ColorImage then turns the counts into bitmap bytes through a palette,
 * and the 3D viewers, created on first use for each set type, render from a 2D bitmap. ImageData
 * objects also link into a doubly linked list through ForwardLink and BackwardLink, which
 * UnsetAllJuliaSets walks to push a new Julia c to every other entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;

namespace Mandelbrot
{
    //*****************************************************************************
    // Has the pixel information for a single row in a panel
    //*****************************************************************************
    public class PanelRow
    {
        /// <summary>
        /// One int per column. The values are iteration counts written by ImageData. Readers in
        /// ImageData treat 0 as a point that ran to the max count: GetIterationCountForPoint
        /// reports it as MaxCount, and ColorImage gives it palette slot 0.
        /// </summary>
        private int[] m_Pixels;

        /// <summary>
        /// The array length is fixed here and every entry starts at 0, which readers take to mean
        /// "reached max count" until counts are written.
        /// </summary>
        public PanelRow(int numPixels)
        {
            m_Pixels = new int[numPixels];
        }

        /// <summary>
        /// Returns the live array, so callers read and write counts in place.
        /// </summary>
        public int[] Pixels
        {
            get { return m_Pixels; }
        }

        public override string ToString()
        {
            // Count() here is the LINQ extension on the array and gives its length.
            return "size = " + m_Pixels.Count().ToString();
        }
    }

    //*****************************************************************************
    public class ImageData
    {
        private int m_height;
        private int m_width;
        /// <summary>
        /// m_upperLeft and m_lowerRight stay null until SetCornerPoints runs, and every conversion
        /// and magnification step dereferences them.
        /// </summary>
        private ComplexNumber m_upperLeft;
        private ComplexNumber m_lowerRight;
        /// <summary>
        /// Indexed as [y].Pixels[x], row first. m_complexPoints uses the opposite order, [x, y].
        /// </summary>
        private PanelRow[] m_mandelbrotRows;
        private PanelRow[] m_juliaRows;
        private Rectangle m_screenRectangle;
        /// <summary>
        /// Holds the complex value for each pixel, indexed [x, y]. SetComplexPoints rebuilds it
        /// whenever the corners change.
        /// </summary>
        private ComplexNumber[,] m_complexPoints;
        /// <summary>
        /// Width over height, for example 800 by 600 gives about 1.333.
        /// </summary>
        private float m_aspectRatio;
        /// <summary>
        /// The ratio of a reference real width to this view's real span, set by SetMagnification.
        /// </summary>
        private double m_magnification;
        /// <summary>
        /// Seconds, taken from stopwatch milliseconds divided by 1000.
        /// </summary>
        private float m_mandelbrotElapsedTime;
        private float m_juliaSetElapsedTime;
        private int m_mandelbrotMaxCount;
        private int m_juliaSetMaxCount;
        /// <summary>
        /// The Julia c value, kept as a Vertex that can also be hit-tested, moved and drawn as a
        /// start box.
        /// </summary>
        private Vertex m_juliaSetC;
        private bool m_isMouseOverJuliaSetC;
        /// <summary>
        /// Set true by the counting methods and by SetImage. ColorImage reads the Mandelbrot flag
        /// to decide whether it must compute counts for see-through colouring.
        /// </summary>
        private bool m_isMandelbrotImageSet;
        private bool m_isJuliaImageSet;
        /// <summary>
        /// Neighbours in a doubly linked list of ImageData, walked by GetFirstInList, GetLastInList
        /// and UnsetAllJuliaSets.
        /// </summary>
        private ImageData m_forwardLink;
        private ImageData m_backwardLink;
        private ZoomBoxClass m_zoomBox;
        /// <summary>
        /// Created on first use by Get3DImageForType and set back to null to force a new viewer.
        /// </summary>
        private _3DViewer m_mandelbrot3DViewer;
        private _3DViewer m_juliaSet3DViewer;
        /// <summary>
        /// Back reference used for the wait cursor, palettes, the current orbit and the current set
        /// type.
        /// </summary>
        private FormMain m_mainForm;

        //*****************************************************************************
        public ImageData(int width, int height, int mandelbrotMaxCount, int juliaSetMaxCount, Color zoomBoxColor, 
                         ComplexNumber juliaSetC, FormMain mainForm)
        {
            // Allocates both count grids up front but sets no corners, so SetCornerPoints must
            // follow before conversion or counting.
            m_mainForm                  = mainForm;
            m_mandelbrotRows            = new PanelRow[height];
            m_juliaRows                 = new PanelRow[height];
            m_height                    = height;
            m_width                     = width;
            m_screenRectangle           = new Rectangle(0, 0, width, height);
            // The cast comes before the divide so it is not integer division: 800/600 gives 1.333
            // rather than 1.
            m_aspectRatio               = (float)width / height;
            m_mandelbrotMaxCount        = mandelbrotMaxCount;
            m_juliaSetMaxCount          = juliaSetMaxCount;

            // Each row of both grids gets its own PanelRow of width entries.
            for( int r = 0; r < m_height; r++)
            {
                m_mandelbrotRows[r] = new PanelRow(m_width);
                m_juliaRows[r]      = new PanelRow(m_width);
            }
            // Wraps the incoming c in a new Vertex.
            m_juliaSetC         = new Vertex(juliaSetC);
            // The zoom box receives this image, so it is tied to this view.
            m_zoomBox           = new ZoomBoxClass(zoomBoxColor, this);
            m_forwardLink       = null;
            m_backwardLink      = null;
            m_mandelbrot3DViewer= null;
        }

        //*****************************************************************************
        //METHODS
        //*****************************************************************************
        public int Height
        {
            get { return m_height; }
        }

        //*****************************************************************************
        public int Width
        {
            get { return m_width; }
        }

        //*****************************************************************************
        public float AspectRatio
        {
            get { return m_aspectRatio; }
        }

        //*****************************************************************************
        public double Magnification
        {
            get { return m_magnification; }
        }

        //*****************************************************************************
        public ComplexNumber UpperLeft
        {
            get { return m_upperLeft; }
        }

        //*****************************************************************************
        public ComplexNumber LowerRight
        {
            get { return m_lowerRight; }
        }

        //*****************************************************************************
        public PanelRow[] MandelbrotRows
        {
            // Returns the live row array, not a copy.
            get { return m_mandelbrotRows; }
        }

        //*****************************************************************************
        public PanelRow[] JuliaRows
        {
            get { return m_juliaRows; }
        }

        //*****************************************************************************
        public int MandelbrotMaxCount
        {
            get { return m_mandelbrotMaxCount; }
            set { m_mandelbrotMaxCount = value; }
        }

        //*****************************************************************************
        public int JuliaSetMaxCount
        {
            get { return m_juliaSetMaxCount; }
            set { m_juliaSetMaxCount = value; }
        }

        //*****************************************************************************
        public bool IsMouseOverJuliaSetC
        {
            get { return m_isMouseOverJuliaSetC; }
            set { m_isMouseOverJuliaSetC = value; }
        }

        //*****************************************************************************
        public ZoomBoxClass ZoomBox
        {
            get { return m_zoomBox; }
            set { m_zoomBox = value; }
        }

        //*****************************************************************************
        public Vertex JuliaSetC
        {
            get { return m_juliaSetC; }
            set { m_juliaSetC = value; }
        }

        //*****************************************************************************
        public ImageData ForwardLink
        {
            get { return m_forwardLink; }
            set { m_forwardLink = value; }
        }

        //*****************************************************************************
        public ImageData BackwardLink
        {
            get { return m_backwardLink; }
            set { m_backwardLink = value; }
        }

        //*****************************************************************************
        public bool IsJuliaStartBoxVisible(Point p)
        {
            // With no c set, nothing is hit. Otherwise the hit test is left to the Vertex.
            bool isVisible = false;
        
            if( m_juliaSetC != null)
            {
                isVisible = m_juliaSetC.IsVisible(p);
            }

            return isVisible;
        }

        //*****************************************************************************
        public Point GetValidPoint(Point p)
        {
            // Passes the point to Utility.GetValidPoint together with this image's size.
            return Utility.GetValidPoint(p, m_width, m_height);
        }

        //*****************************************************************************
        public bool IsImageSet(SetTypeEnum setType)
        {
            // Any set type other than MANDELBROT or JULIA, NONE included, reports false.
            bool isImageSet = false;

            switch(setType)
            {
                case SetTypeEnum.MANDELBROT:
                    isImageSet = m_isMandelbrotImageSet;
                    break;
                case SetTypeEnum.JULIA:
                    isImageSet = m_isJuliaImageSet;
                    break;
            }

            return isImageSet;
        }

        //*****************************************************************************
        public void SetImage(bool value, SetTypeEnum  setType)
        {
            // Other set types are ignored.
            if( setType == SetTypeEnum.MANDELBROT)
                m_isMandelbrotImageSet = value;
            else if(setType == SetTypeEnum.JULIA)
                m_isJuliaImageSet = value;
        }

        //-----------------------------------------------------------------------------
        private void SetElapsedTime(float elapsedTime, SetTypeEnum setType)
        {
            // Unlike its siblings, every type that is not MANDELBROT, NONE included, writes the
            // Julia slot.
            if( setType == SetTypeEnum.MANDELBROT)
                m_mandelbrotElapsedTime = elapsedTime;
            else
                m_juliaSetElapsedTime = elapsedTime;
        }

        //*****************************************************************************
        public float GetElapsedTime(SetTypeEnum setType)
        {
            // Types other than the two sets return 0.
            float elapsedTime = 0;

            if( setType == SetTypeEnum.MANDELBROT)
                elapsedTime = m_mandelbrotElapsedTime;
            else if(setType == SetTypeEnum.JULIA)
                elapsedTime = m_juliaSetElapsedTime;

            return elapsedTime;
        }

        //*****************************************************************************
        public PanelRow[] GetRows(SetTypeEnum setType)
        {
            // Returns null for NONE. GetIterationCountForPoint filters NONE out before calling
            // this.
            PanelRow[] panelRows = null;

            if( setType == SetTypeEnum.MANDELBROT)
            {
                panelRows = MandelbrotRows;
            }
            else if( setType == SetTypeEnum.JULIA)
            {
                panelRows = JuliaRows;
            }

            return panelRows;
        }
 
        //*****************************************************************************
        public int MaxCount(SetTypeEnum setType)
        {
            // Types other than the two sets give 0.
            int maxCount = 0;

            if( setType == SetTypeEnum.MANDELBROT)
                maxCount = m_mandelbrotMaxCount;
            else if(setType == SetTypeEnum.JULIA)
                maxCount = m_juliaSetMaxCount;

            return maxCount;
        }

        //*****************************************************************************
        public void SetMaxCount(int maxCount, SetTypeEnum setType)
        {
            if( setType == SetTypeEnum.MANDELBROT)
                m_mandelbrotMaxCount = maxCount;
            else if(setType == SetTypeEnum.JULIA)
                m_juliaSetMaxCount = maxCount;
        }

        //*****************************************************************************
        public void SetCornerPoints(ComplexNumber upperLeft, ComplexNumber lowerRight, double realStartWidth)
        {
            // The corners are stored first because SetMagnification and SetComplexPoints both read
            // them.
            m_upperLeft = new ComplexNumber(upperLeft);
            m_lowerRight = new ComplexNumber(lowerRight);

            SetMagnification(realStartWidth);
            SetComplexPoints();
         }

        //*****************************************************************************
        private void SetMagnification(double realStartWidth)
        {
            // For example, a start width of 3.0 and a view from -0.5 to 0.25 (span 0.75) give a
            // magnification of 4. A zero span divides to infinity in double arithmetic.
            m_magnification = realStartWidth / (m_lowerRight.Real - m_upperLeft.Real);
        }

        //*****************************************************************************
        public void SetJuliaSetCWithOffset(Point p)
        {
            // The point goes through GetComplexFromPoint, so an off-screen point is extrapolated
            // rather than rejected. The old Vertex is replaced rather than moved.
            ComplexNumber z = GetComplexFromPoint(p);
            m_juliaSetC     = new Vertex(z);
        }

        //*****************************************************************************
        public void MoveJuliaSetC(Point offset)
        {
            m_juliaSetC.Move(offset);
        }

        //*****************************************************************************
        public void DrawJuliaSetCStartBox(Graphics g, Point offset)
        {
            // The order matters: the rectangle is set from this image first, then moved by the
            // offset, then drawn.
            m_juliaSetC.SetRectangle(this);
            m_juliaSetC.Move(offset);
            m_juliaSetC.Draw(g);
        }

        //*****************************************************************************
        public Point Get2DPointFrom3DPoint(Point p, SetTypeEnum setType)
        {      
            // Returns Point.Empty (0,0) when no viewer exists yet for the type, or when the type
            // is NONE.
            Point p2 = Point.Empty;

            if( setType == SetTypeEnum.MANDELBROT)
            {
                if( m_mandelbrot3DViewer != null)
                {
                    p2 = m_mandelbrot3DViewer.Get2DPointFrom3DPoint(p);
                }
            }
            else if( setType == SetTypeEnum.JULIA)
            {
                if( m_juliaSet3DViewer != null)
                {
                    p2 = m_juliaSet3DViewer.Get2DPointFrom3DPoint(p);
                }
            }

            return p2;
        }

        //*****************************************************************************
        public void Draw3DOrbit(Graphics g, bool showElevation, SetTypeEnum  setType)
        {
            // Assumes Get3DImageForType has already created the viewer for this type; a null
            // viewer throws here. It draws nothing while the viewer is animating.
            if( setType == SetTypeEnum.MANDELBROT)
            {
                if(!m_mandelbrot3DViewer.IsAnimatingDraw)
                    m_mandelbrot3DViewer.DrawOrbit(g, m_mainForm.CurrentOrbit, showElevation, m_mainForm);
            }
            else if( setType == SetTypeEnum.JULIA)
            {
                if(!m_juliaSet3DViewer.IsAnimatingDraw)
                    m_juliaSet3DViewer.DrawOrbit(g, m_mainForm.CurrentOrbit, showElevation, m_mainForm);
            }
        }

        //*****************************************************************************
        public Bitmap Get3DImageForType(Bitmap _2DImage, bool showElevation, bool showZoomBox, bool animateDraw, SetTypeEnum setType)
        {
            Bitmap _3DImage;
            // A missing or invalid zoom box never triggers a redraw by itself.
            bool isValidZoomBox = (m_zoomBox != null && m_zoomBox.IsValid());

            if( setType == SetTypeEnum.MANDELBROT)
            {
                if( m_mandelbrot3DViewer == null)
                {
                    m_mandelbrot3DViewer = new _3DViewer(this, this.Width, this.Height);
                }
         
                // A zoom-box change only counts when the box is valid and the viewer's current
                // zoom-box setting differs from the one requested.
                bool newZoomBoxInstance = (isValidZoomBox && m_mandelbrot3DViewer.IsShowingZoomBox != showZoomBox);
                // Redraws when the viewer has no image yet, the elevation setting changed, or the
                // zoom-box setting matters. Otherwise the cached _3DImage is returned unchanged.
                bool doDraw = (!m_mandelbrot3DViewer.IsSet() ||
                               m_mandelbrot3DViewer.IsShowingElevation != showElevation ||
                               newZoomBoxInstance);

                if( doDraw)
                {
                    m_mainForm.SetWaitCursor();

                    // If counts for this set have not been computed, the main form is asked via
                    // SetCurrentImageIfNecessary(false) before the 3D draw.
                    if( !IsImageSet(setType))
                    {
                        m_mainForm.SetCurrentImageIfNecessary(false);
                    }

                    m_mandelbrot3DViewer.Draw(_2DImage, showElevation, showZoomBox, setType, m_mainForm, animateDraw);
                    m_mainForm.UnsetWaitCursor();
                }
            
                _3DImage = m_mandelbrot3DViewer._3DImage;
            }
            else
            {
                // This branch serves every type other than MANDELBROT, so NONE is handled like
                // JULIA.
                if( m_juliaSet3DViewer == null)
                {
                    m_juliaSet3DViewer = new _3DViewer(this, this.Width, this.Height);
                }
         
                bool newZoomBoxInstance = (isValidZoomBox && m_juliaSet3DViewer.IsShowingZoomBox != showZoomBox);
                bool doDraw = ( !m_juliaSet3DViewer.IsSet() ||
                                m_juliaSet3DViewer.IsShowingElevation != showElevation ||
                                newZoomBoxInstance);

                if( doDraw)
                {
                    m_mainForm.SetWaitCursor();

                    if( !IsImageSet(setType))
                    {
                        m_mainForm.SetCurrentImageIfNecessary(false);
                    }

                    m_juliaSet3DViewer.Draw(_2DImage, showElevation, showZoomBox, setType, m_mainForm, animateDraw);
                    m_mainForm.UnsetWaitCursor();
                }
            
                _3DImage = m_juliaSet3DViewer._3DImage;
            }

            return _3DImage;
        }

        //*****************************************************************************
        public void Unset3DViewers()
        {
            // The next Get3DImageForType builds fresh viewers and redraws both.
            m_mandelbrot3DViewer    = null;
            m_juliaSet3DViewer      = null;
        }

        //*****************************************************************************
        private void Unset3DViewer(SetTypeEnum setType)
        {
            // Used by UnsetAllJuliaSets to drop only the Julia viewer on other list entries.
            if( setType == SetTypeEnum.MANDELBROT)
                m_mandelbrot3DViewer = null;
            else if( setType == SetTypeEnum.JULIA)
                m_juliaSet3DViewer = null;
        }

        //*****************************************************************************
        public int GetIterationCountForPoint(Point p, SetTypeEnum setType)
        {
            int count;

            // Returns -1 for NONE or for any point outside the image.
            if( ( setType != SetTypeEnum.NONE) && ( m_screenRectangle.Contains(p)==true))
            {
                PanelRow[] panelRows = GetRows(setType);
                // Rows are indexed by Y first, then X.
                count = panelRows[p.Y].Pixels[p.X];
                // A stored 0 is reported as the max count, for example 0 with a Julia max of 500
                // returns 500.
                count = ( ( count == 0) ? MaxCount(setType) : count);
            }
            else
            {
                count = -1;
            }

            return count;
        }

        //*****************************************************************************
        // MANDELBROT
        //*****************************************************************************

        //*****************************************************************************
        public void ReplaceInList(ImageData oldImageData)
        {
            // Splices this object into the old entry's place by updating the neighbours' links.
            // The old entry keeps its own links, and a missing side leaves this object's link on
            // that side as it was.
            if(oldImageData.BackwardLink != null)
            {
                m_backwardLink = oldImageData.BackwardLink;
                oldImageData.BackwardLink.ForwardLink = this;
            }
            if(oldImageData.ForwardLink != null)
            {
                m_forwardLink = oldImageData.ForwardLink;
                oldImageData.ForwardLink.BackwardLink = this;
            }
        }

        //*****************************************************************************
        public ImageData GetFirstInList()
        {
            ImageData p = this;
 
            // Walks backward until an entry has no backward link.
            while(p.BackwardLink != null)
            {
                p = p.BackwardLink;
            }

            return p;
        }

        //*****************************************************************************
        public ImageData GetLastInList()
        {
            ImageData p = this;
 
            // Walks forward until an entry has no forward link.
            while( p.ForwardLink != null)
            {
                p = p.ForwardLink;
            }

            return p;
        }

        //*****************************************************************************
        public void UnsetAllJuliaSets()
        {
            // Ordinarily, the entry at index 0 would ve the Julia Set C value,
            // but since the user can change the Julia Set C value by dragging with the
            // left mouse button, we need to make sure the value remains the same throughout.

            ComplexNumber z = m_juliaSetC.Location;

            //Set other entries 
            ImageData p = m_forwardLink;
            // Every entry ahead of this one gets a new Vertex built from this entry's c, loses its
            // Julia counts flag and drops its Julia 3D viewer, so it is recomputed with the shared
            // c. This entry itself is left as it is.
            while( p != null)
            {
                p.JuliaSetC = new Vertex(z) ;
                p.SetImage(false, SetTypeEnum.JULIA);
                p.Unset3DViewer(SetTypeEnum.JULIA);
                p = p.ForwardLink;
            }
            // The same reset runs for every entry behind this one.
            p = m_backwardLink;
            while( p != null)
            {
                p.JuliaSetC = new Vertex(z) ;
                p.SetImage(false, SetTypeEnum.JULIA);
                p.Unset3DViewer(SetTypeEnum.JULIA);
                p = p.BackwardLink;
            }
        }

        //*****************************************************************************
        // DRAWING
        //*****************************************************************************

        //*****************************************************************************
        public void DrawZoomRectangle(Graphics g, ComplexNumber upperLeft, ComplexNumber lowerRight, Point offset)
        {
            // Both corners are converted to rounded pixels, and the rectangle's size is their
            // difference, shifted by the offset. The pen is disposed at the end of the using
            // block.
            Point p1            = GetPointFromComplex(upperLeft);
            Point p2            = GetPointFromComplex(lowerRight);
            Rectangle rectangle = new Rectangle(p1.X + offset.X, p1.Y + offset.Y, p2.X - p1.X, p2.Y - p1.Y);
            using (Pen pen = new Pen(Color.Aqua, 2))
            {
                g.DrawRectangle(pen, rectangle);
            }
        }
 
        //*****************************************************************************
        // MANDELBROT
        //*****************************************************************************

        //*****************************************************************************
        private ComplexNumber GetComplexFromOnScreenPoint(Point p)
        {
            // Has no bounds check; GetComplexFromPoint only calls it for points inside the screen
            // rectangle. Note the [X, Y] index order.
            return new ComplexNumber(m_complexPoints[p.X, p.Y]);
        }

        //*****************************************************************************
        public ComplexNumber GetComplexFromPoint(Point p)
        {
            // On-screen points use the precomputed grid. Off-screen points use the same linear
            // map. For example, with corners (-2, 1.5) and (1, -1.5) on a 600 by 600 image, p =
            // (-100, 0) gives zr = -2 + 3 * -100 / 600 = -2.5 and zi = 1.5.
            if( m_screenRectangle.Contains(p))
            {
                return GetComplexFromOnScreenPoint(p);
            }
            else
            {
                //Off screen, so extrapolate
                double zr = m_upperLeft.Real + (m_lowerRight.Real - m_upperLeft.Real) * p.X / m_width;
                double zi = m_upperLeft.Imaginary - (m_upperLeft.Imaginary - m_lowerRight.Imaginary) * p.Y / m_height;
                return new ComplexNumber(zr, zi);
            }
        }

        //*****************************************************************************
        public ComplexNumber GetComplexFrom3DPoint(Point p3D)
        {
            // The main form's current set type picks which 3D viewer maps the point back to 2D.
            Point p = Get2DPointFrom3DPoint(p3D, m_mainForm.CurrentSetType);
            return GetComplexFromPoint(p);
        }

        //*****************************************************************************
        public PointD GetPointDFromComplex(ComplexNumber z)
        {
            // This is the inverse of the pixel map, without rounding. With corners (-2, 1.5) and
            // (1, -1.5) on 600 by 600, z = (-0.5, 0) gives (300, 300). Values outside the corners
            // give coordinates outside the image.
            double x = (this.Width * (z.Real - m_upperLeft.Real) / (m_lowerRight.Real - m_upperLeft.Real));
            double y = (this.Height*(m_upperLeft.Imaginary - z.Imaginary) / (m_upperLeft.Imaginary - m_lowerRight.Imaginary));
            return new PointD(x,y);
        }

        //*****************************************************************************
        public PointF GetPointFFromComplex(ComplexNumber z)
        {
            // Uses the same mapping as GetPointDFromComplex, narrowed to float.
            double px = (this.Width * (z.Real - m_upperLeft.Real) / (m_lowerRight.Real - m_upperLeft.Real));
            double py = (this.Height*(m_upperLeft.Imaginary - z.Imaginary) / (m_upperLeft.Imaginary - m_lowerRight.Imaginary));
            float x, y;
            try
            {
                x = (float)px;
                y = (float)py;
            }
            catch
            {
                x = 0;
                y = 0;
            }
            return new PointF(x,y);
        }

        //*****************************************************************************
        public Point GetPointFromComplex(ComplexNumber z)
        {
            // Adding 0.5 before the int cast rounds non-negative coordinates to the nearest pixel,
            // for example 299.6 becomes 300.1 and then 300.
            double px = (this.Width * (z.Real - m_upperLeft.Real) / (m_lowerRight.Real - m_upperLeft.Real)) + 0.5;
            double py = (this.Height*(m_upperLeft.Imaginary - z.Imaginary) / (m_upperLeft.Imaginary - m_lowerRight.Imaginary)) + 0.5;
            int x, y;
            try
            {
                x = (int)px;
                y = (int)py;
            }
            catch
            {
                x = 0;
                y = 0;
            }
            return new Point(x,y);
        }

        //*****************************************************************************
        private void SetComplexPoints()
        {
            // Rebuilt from scratch on every call. Pixel (x, y) maps to upperLeft plus x steps of
            // real and y steps of imaginary, so column 0 is the left edge and the lower-right
            // corner itself falls one step past the last pixel.
            m_complexPoints             = new ComplexNumber[this.Width, this.Height];

            double deltaReal            = GetDeltaReal();
            double deltaImaginary       = GetDeltaImaginary();

            double realStart            = m_upperLeft.Real;
            double imaginaryStart       = m_upperLeft.Imaginary;

            for( int y = 0; y < this.Height; y++)
            {
                // The imaginary part depends only on the row, so it is computed once per row.
                double zi = imaginaryStart + y * deltaImaginary;
                for( int x = 0; x < this.Width; x++)
                {
                    double zr = realStart + x * deltaReal;
                    m_complexPoints[x, y] = new ComplexNumber(zr, zi);
                }
            }
        }

        //*****************************************************************************
        private double GetDeltaReal()
        {
            //constant for this mandelbrot
            double realDistance = (LowerRight.Real - UpperLeft.Real);
            // The real step per pixel, for example a span of 3 over 600 pixels gives 0.005, so
            // pixel 599 sits at -2 + 2.995 = 0.995.
            return realDistance / Width;
        }

        //*****************************************************************************
        private double GetDeltaImaginary()
        {
            //constant for this mandelbrot
            double imaginaryDistance = (LowerRight.Imaginary - UpperLeft.Imaginary);
            // Negative when lowerRight lies below upperLeft, so the imaginary value falls as y
            // grows, matching the extrapolation in GetComplexFromPoint.
            return imaginaryDistance / Height;
        }

        //*****************************************************************************
        public void SetImagePixelCounts(Stopwatch stopwatch, SetTypeEnum setType)
        {
            // The stopwatch is optional here. ColorImage passes null, and the recorded time then
            // becomes 0.
            if( stopwatch != null)
            {
                stopwatch.Reset();
                stopwatch.Start();
            }

            double c_r = 0;
            double c_i = 0;

            // Any type other than MANDELBROT, NONE included, takes the Julia path and reads c from
            // JuliaSetC.
            if( setType == SetTypeEnum.MANDELBROT)
                m_isMandelbrotImageSet = true;
            else
            {
                m_isJuliaImageSet = true;
                // c is copied into locals, which the row lambda below captures.
                c_r = this.JuliaSetC.Location.Real;
                c_i = this.JuliaSetC.Location.Imaginary;

                // This is done to help speed up GetJuliaCount(). Not sure why it is faster, but it is.
                this.JuliaSetC.Location.GetJuliaCount(c_r, c_i, m_juliaSetMaxCount);
            }

            // Rows run in parallel. Each iteration writes only its own row and only reads
            // m_complexPoints, so rows need no locking. m_complexPoints must already exist, which
            // means SetCornerPoints has run.
            Parallel.For( 0, this.Height, y =>
            {
                if( setType == SetTypeEnum.MANDELBROT)
                {
                    for( int x = 0; x < this.Width; x++)
                    {
                        MandelbrotRows[y].Pixels[x] = m_complexPoints[x, y].GetMandelbrotCount(m_mandelbrotMaxCount);
                    }
                }
                else
                {
                    for( int x = 0; x < this.Width; x++)
                    {
                        JuliaRows[y].Pixels[x] = m_complexPoints[x, y].GetJuliaCount(c_r, c_i, m_juliaSetMaxCount);
                    }
                }
            });

            float elapsedTime = 0;
            if( stopwatch != null)
            {
                stopwatch.Stop();
                // For example, 1250 ms is stored as 1.25 seconds.
                elapsedTime = (stopwatch.ElapsedMilliseconds / 1000.0F);
            }

            SetElapsedTime(elapsedTime, setType);
        }

        //*****************************************************************************
        // MANDELBROT
        //*****************************************************************************
        public void SetImagePixelCounts(Stopwatch stopwatch, ImageData oldData, Point panVector, SetTypeEnum setType)
        {  
            PanelRow[] oldPanelRows;
            // Unlike the overload above, this one needs a non-null stopwatch.
            stopwatch.Reset();
            stopwatch.Start();

            double c_r = 0;
            double c_i = 0;

            // The old grid of the same set type is the source of the pixels that are reused.
            if( setType == SetTypeEnum.MANDELBROT)
            {
                m_isMandelbrotImageSet  = true;
                oldPanelRows            = oldData.MandelbrotRows;
            }
            else
            {
                m_isJuliaImageSet       = true;
                c_r = this.JuliaSetC.Location.Real;
                c_i = this.JuliaSetC.Location.Imaginary;

                // This is done to help speed up GetJuliaCount(). Not sure why it is faster, but it is.
                this.JuliaSetC.Location.GetJuliaCount(c_r, c_i, m_juliaSetMaxCount);

                oldPanelRows            = oldData.JuliaRows;
            }

            // New pixel (x, y) shows what old pixel (x - pan.X, y - pan.Y) showed. With pan (10,
            // 0), new x = 15 copies old x = 5, and new columns 0 to 9 are computed fresh. The old
            // rows are indexed within this image's bounds, so oldData must be at least this size.
            Parallel.For( 0, this.Height, y =>
            {   
                if( setType == SetTypeEnum.MANDELBROT)
                {
                    for( int x = 0; x < Width; x++)
                    {
                        int unPannedX = x - panVector.X;
                        int unPannedY = y - panVector.Y;

                        // Only pixels whose source lies inside the old image are copied; the strip
                        // uncovered by the pan is recalculated.
                        if( (unPannedX >= 0) && (unPannedX < Width) && (unPannedY >= 0) && (unPannedY < Height))
                        {
                            MandelbrotRows[y].Pixels[x] = oldPanelRows[unPannedY].Pixels[unPannedX];
                        }
                        else
                        {
                            MandelbrotRows[y].Pixels[x] = m_complexPoints[x, y].GetMandelbrotCount(m_mandelbrotMaxCount);
                        }
                    }
                }
                else
                {
                    for( int x = 0; x < Width; x++)
                    {
                        int unPannedX = x - panVector.X;
                        int unPannedY = y - panVector.Y;

                        if( (unPannedX >= 0) && (unPannedX < Width) && (unPannedY >= 0) && (unPannedY < Height))
                        {
                            JuliaRows[y].Pixels[x] = oldPanelRows[unPannedY].Pixels[unPannedX];
                        }
                        else
                        {
                            JuliaRows[y].Pixels[x] = m_complexPoints[x, y].GetJuliaCount(c_r, c_i, m_juliaSetMaxCount);
                        }
                    }
                }

            });
            stopwatch.Stop();
            float elapsedTime = (stopwatch.ElapsedMilliseconds / 1000.0F);
            SetElapsedTime(elapsedTime, setType);
        }

        //*****************************************************************************
        // MANDELBROT
        //*****************************************************************************
        public void SetImagePixelCountsForNewMaxCount(Stopwatch stopwatch, int previousMaxCount, SetTypeEnum setType)
        {  
            // A non-null stopwatch is required here too.
            stopwatch.Reset();
            stopwatch.Start();

            double c_r = 0;
            double c_i = 0;

            if( setType == SetTypeEnum.MANDELBROT)
                m_isMandelbrotImageSet = true;
            else
            {
                m_isJuliaImageSet = true;
                c_r = this.JuliaSetC.Location.Real;
                c_i = this.JuliaSetC.Location.Imaginary;

                // This is done to help speed up GetJuliaCount(). Not sure why it is faster, but it is.
                this.JuliaSetC.Location.GetJuliaCount(c_r, c_i, m_juliaSetMaxCount);
            }

            Parallel.For( 0, this.Height, y =>
            {
                if( setType == SetTypeEnum.MANDELBROT)
                {
                    // When the max count drops, counts above the new max are set to 0, the
                    // "reached max" value, without recomputing. For example, going from 1000 to
                    // 500, a count of 700 becomes 0 and a count of 300 is kept.
                    if( previousMaxCount > m_mandelbrotMaxCount)
                    {
                        for( int x = 0; x < Width; x++)
                        {
                            if( MandelbrotRows[y].Pixels[x] > m_mandelbrotMaxCount)
                            {//note this is a workaround
                                MandelbrotRows[y].Pixels[x] = 0;
                            }
                        }
                    }
                    else
                    {
                        // When the max count rises or stays the same, nonzero counts are kept and
                        // only the zero entries are computed again with the new max.
                        for( int x = 0; x < Width; x++)
                        {
                            if( MandelbrotRows[y].Pixels[x] == 0)
                            {// recompute, but only for entries equal to 0
                                MandelbrotRows[y].Pixels[x] = m_complexPoints[x, y].GetMandelbrotCount(m_mandelbrotMaxCount);
                            }
                        }
                    }
                }
                else
                {
                    // The Julia grid follows the same two rules, using c and the Julia max count.
                    if( previousMaxCount > m_juliaSetMaxCount)
                    {
                        for( int x = 0; x < Width; x++)
                        {
                            if( JuliaRows[y].Pixels[x] > m_juliaSetMaxCount)
                            {//note this is a workaround
                                JuliaRows[y].Pixels[x] = 0;
                            }
                        }
                    }
                    else
                    {
                        for( int x = 0; x < Width; x++)
                        {
                            if( JuliaRows[y].Pixels[x] == 0)
                            {// recompute, but only for entries equal to 0
                                JuliaRows[y].Pixels[x] = m_complexPoints[x, y].GetJuliaCount(c_r, c_i, m_juliaSetMaxCount);
                            }
                        }
                    }
                }
            });
        
            stopwatch.Stop();
            float elapsedTime = (stopwatch.ElapsedMilliseconds / 1000.0F);
            SetElapsedTime(elapsedTime, setType);
        }

        //*****************************************************************************
        // MANDELBROT
        //*****************************************************************************
        public void SetColorsOld(Bitmap image, Color[] palette)
        {
            // Colours the Mandelbrot grid one SetPixel at a time. The low 10 bits pick the colour,
            // for example 1500 & 0x3FF = 476, so the palette needs at least 1024 entries. A count
            // of 0 uses slot 0.
            for( int y = 0; y < this.Height; y++)
            {
                for( int x = 0; x < this.Width; x++)
                {
                    int i   = MandelbrotRows[y].Pixels[x] & 0x3FF;
                    Color c = palette[i];
                    image.SetPixel(x,y,c);
                }
            }
        }

        //*****************************************************************************
        unsafe public void ColorImage(Bitmap image, Color[] currentImagePalette, Color[] mandelbrotPalette, ref bool isImageLocked, 
                                      bool seeThroughToMandelbrot, SetTypeEnum setType)
        {
            // The flag is raised through ref before any work and lowered on every way out.
            isImageLocked = true;
             Color[] palette = currentImagePalette;

            if( setType != SetTypeEnum.NONE)
            {
                // With no palette passed in, the main form supplies one for the set type.
                if( palette == null)
                {
                    palette = m_mainForm.SetColorPalette(setType);
                }

                if( ( setType == SetTypeEnum.JULIA) && (seeThroughToMandelbrot == true))
                {
                    // See-through colouring needs Mandelbrot counts. If there are none, they are
                    // computed with a max of 1000 and the old max is restored afterwards. That run
                    // also marks the Mandelbrot image as set and records its elapsed time as 0,
                    // because the stopwatch is null.
                    if( m_isMandelbrotImageSet == false)
                    {
                        // Calculate the Mandelbrot Set
                        int saveMaxCount    = m_mandelbrotMaxCount;
                        m_mandelbrotMaxCount= 1000;
                        SetImagePixelCounts(null, SetTypeEnum.MANDELBROT);
                        m_mandelbrotMaxCount = saveMaxCount;
                    }
                }

                // Lock the bitmap's bits.  
                Rectangle rect      = new Rectangle(0, 0, image.Width, image.Height);
                // The bits are locked in the bitmap's own pixel format, so the byte layout written
                // below depends on that format.
                BitmapData bmpData  = image.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);

                //Get constants
                int bytesPerPixel   = Bitmap.GetPixelFormatSize(image.PixelFormat) / 8;
                // bytesPerPixel is the format size in bits divided by 8, for example 32 bits gives
                // 4. The loop writes four bytes per pixel, and it indexes the count grid by bitmap
                // coordinates, so the bitmap must be no larger than this image.
                int heightInPixels  = bmpData.Height;
                int widthInPixels   = bmpData.Width;
                int bytesPerRow     = bmpData.Width * bytesPerPixel;

                // Get a pointer to the first pixel in the image data
                Byte* PtrFirstPixel = (byte*)bmpData.Scan0;

                PanelRow[] setRows= null;
                // NONE never reaches this point, so anything that is not MANDELBROT reads the
                // Julia grid.
                if( setType == SetTypeEnum.MANDELBROT)
                    setRows         = MandelbrotRows;
                else
                    setRows         = JuliaRows;

                try
                {
                    Parallel.For( 0, heightInPixels, y =>
                    {
                        // Stride gives the byte offset of each row start. Rows run in parallel and
                        // each one writes only its own line.
                        Byte* currentLine   = PtrFirstPixel + y * bmpData.Stride;
                        int ix              = 0;
                        Color c;

                        for( int x = 0; x < widthInPixels; x++)
                        {
                            int iterationCount  = setRows[y].Pixels[x];
                            // A count of 0 keeps palette slot 0, and any other count maps to its
                            // low 10 bits plus 1, giving slots 1 to 1024. For example, 1500 gives
                            // 477 and 1024 gives 1. Each palette therefore needs 1025 entries.
                            iterationCount      = ( ( iterationCount == 0) ? 0 : (iterationCount & 0x3FF) + 1);

                            // A Julia pixel that reached the max count takes the colour of the
                            // Mandelbrot count at the same pixel, using the same index rule and
                            // the Mandelbrot palette.
                            if( (seeThroughToMandelbrot == true) && (iterationCount == 0) && (setType == SetTypeEnum.JULIA))
                            {// Get Mandelbrot Set color
                                iterationCount  = m_mandelbrotRows[y].Pixels[x];
                                iterationCount  = ( ( iterationCount == 0) ? 0 : (iterationCount & 0x3FF) + 1);
                                c               = mandelbrotPalette[iterationCount];
                            }
                            else
                            {// Get this set color
                                c               = palette[iterationCount];
                            }

                            // Bytes are written blue, green, red, then alpha, which is the
                            // in-memory order of the 32-bit ARGB formats. Alpha is always fully
                            // opaque.
                            currentLine[ix + 0] = c.B;                 
                            currentLine[ix + 1] = c.G;                     
                            currentLine[ix + 2] = c.R;
                            currentLine[ix + 3] = 255; //alpha
                            ix += bytesPerPixel;
                        }
                    });
                }
                finally
                {
                    // Unlock the bits, also when a row throws, so the image can be drawn again.
                    image.UnlockBits(bmpData);
                    // Lowered here for the locked path.
                    isImageLocked = false;
                }
            }

            // Also covers the NONE path, where nothing was locked.
            isImageLocked = false;
        }

        //*****************************************************************************
        public PointD[] GetOrbitLines(ComplexNumber z, int count, SetTypeEnum setType)
        {
            List<ComplexNumber> orbit;
            // The requested length is capped by the set's max count. A Julia orbit uses this
            // image's c.
            if( setType == SetTypeEnum.MANDELBROT)
                orbit = z.GetMandelbrotOrbit(Math.Min(count, m_mandelbrotMaxCount));
            else
            {//Julia Set
                orbit = z.GetJuliaOrbit(m_juliaSetC.Location, Math.Min(count, m_juliaSetMaxCount));
            }
            int numEntries = orbit.Count;

            // If the orbit reached the max count, it is trimmed to at most 1000 points. For
            // example, with max 5000 and 5000 entries only 1000 are kept, while an orbit of 37
            // with max 500 keeps all 37.
            if(!(numEntries < MaxCount(setType)))
            {
                numEntries = Math.Min(MaxCount(setType), 1000);
            }
            PointD[] orbitPoints = new PointD[numEntries];

            for(int i = 0; i < numEntries; i++)
            {
                // Each orbit value is mapped to unrounded pixel coordinates, which fall outside
                // the image when the value lies beyond the corners.
                orbitPoints[i] = GetPointDFromComplex(orbit[i]);
            }

            return orbitPoints;
        }
    }
}
