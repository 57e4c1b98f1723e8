using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Mandelbrot
{
    /// <summary>
    /// Shows an image's coloured set as a surface seen at a slant: a plain oblique projection in
    /// which rows further back sit higher and further right. Rows are drawn from the back to the
    /// front, so nearer rows cover the ones behind them. With elevation each pixel is raised by a
    /// height taken from its iteration count. Every screen pixel drawn records the image pixel it
    /// shows, so the mouse can be mapped back to the image.
    /// </summary>
    public class _3DViewer
    {
        private const float DEPTH_SCALE     = 0.5F;     // share of the height the depth takes
        private const float SHEAR           = 0.25F;    // share of the width the back row moves right
        private const float ELEVATION_SCALE = 0.4F;     // highest elevation as a share of the height
        private const int   ANIMATION_STEPS = 20;

        private ImageData m_image;
        private int m_width;
        private int m_height;
        private Bitmap m_3DImage;
        private int[] m_imagePixels;    // for each screen pixel, y * width + x of the image pixel it shows, or -1
        private bool m_isSet;
        private bool m_isShowingElevation;
        private bool m_isShowingZoomBox;
        private bool m_isAnimatingDraw;
        private Vertex m_orbitStart;    // kept, so that no pen or brush is made for each draw

        //*****************************************************************************
        public _3DViewer(ImageData image, int width, int height)
        {
            m_image         = image;
            m_width         = width;
            m_height        = height;
            m_3DImage       = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            m_imagePixels   = new int[width * height];
            m_orbitStart    = new Vertex();
        }

        //*****************************************************************************
        public Bitmap _3DImage
        {
            get { return m_3DImage; }
        }

        //*****************************************************************************
        public bool IsShowingElevation
        {
            get { return m_isShowingElevation; }
        }

        //*****************************************************************************
        public bool IsShowingZoomBox
        {
            get { return m_isShowingZoomBox; }
        }

        //*****************************************************************************
        public bool IsAnimatingDraw
        {
            get { return m_isAnimatingDraw; }
        }

        //*****************************************************************************
        public bool IsSet()
        {
            return m_isSet;
        }

        //*****************************************************************************
        public void Draw(Bitmap _2DImage, bool showElevation, bool showZoomBox, SetTypeEnum setType, FormMain mainForm, bool animateDraw)
        {
            // Marked as set before drawing, so a paint during an animated draw shows the picture so
            // far instead of starting another draw.
            m_isSet                 = true;
            m_isShowingElevation    = showElevation;
            m_isShowingZoomBox      = showZoomBox;
            m_isAnimatingDraw       = animateDraw;

            int[] colors    = GetPixels(_2DImage);
            int[] screen    = new int[m_width * m_height];
            int background  = Color.DimGray.ToArgb();
            for( int i = 0; i < screen.Length; i++)
            {
                screen[i]           = background;
                m_imagePixels[i]    = -1;
            }

            PanelRow[] rows = m_image.GetRows(setType);
            int maxCount    = m_image.MaxCount(setType);
            Rectangle box   = ( showZoomBox && m_image.ZoomBox.IsValid()) ? m_image.ZoomBox.ScreenRectangle : Rectangle.Empty;
            int rowsPerStep = Math.Max(1, m_height / ANIMATION_STEPS);

            for( int y = 0; y < m_height; y++)
            {
                for( int x = 0; x < m_width; x++)
                {
                    float elevation = showElevation ? GetElevation(rows, x, y, maxCount) : 0;
                    Point top       = Project(x, y, elevation);
                    Point bottom    = Project(x, y, 0);
                    int color       = colors[y * m_width + x];

                    // Each pixel is a column from its raised point down to the flat surface, so the
                    // sides of steps are filled; the box outline lies on the top.
                    if( top.X >= 0 && top.X < m_width)
                    {
                        for( int sy = Math.Max(top.Y, 0); sy <= bottom.Y && sy < m_height; sy++)
                        {
                            int i               = sy * m_width + top.X;
                            screen[i]           = ( sy == top.Y && IsOnBox(box, x, y)) ? FormMain.ZOOM_BOX_COLOR.ToArgb() : color;
                            m_imagePixels[i]    = y * m_width + x;
                        }
                    }
                }

                if( animateDraw && (y + 1) % rowsPerStep == 0)
                {
                    SetPixels(screen);
                    mainForm.MainPanel.Invalidate();
                    mainForm.DoEvents();
                }
            }

            SetPixels(screen);
            m_isAnimatingDraw = false;
        }

        //*****************************************************************************
        public Point Get2DPointFrom3DPoint(Point p)
        {
            Point p2 = new Point(-1, -1);

            if( p.X >= 0 && p.X < m_width && p.Y >= 0 && p.Y < m_height)
            {
                int i = m_imagePixels[p.Y * m_width + p.X];
                if( i >= 0)
                {
                    p2 = new Point(i % m_width, i / m_width);
                }
            }

            return p2;
        }

        //*****************************************************************************
        public void DrawOrbit(Graphics g, Orbit orbit, bool showElevation, FormMain mainForm)
        {
            if( orbit == null || !orbit.IsSet())
            {
                return;
            }

            PanelRow[] rows = m_image.GetRows(mainForm.CurrentSetType);
            int maxCount    = m_image.MaxCount(mainForm.CurrentSetType);
            Pen pen         = new Pen(Color.Yellow, 2);

            foreach( LineD line in orbit.CroppedLines)
            {
                g.DrawLine(pen, Project(line.P1, showElevation, rows, maxCount), Project(line.P2, showElevation, rows, maxCount));
            }
            pen.Dispose();

            m_orbitStart.SetRectangle(Project(m_image.GetPointDFromComplex(orbit.OrbitStart.Location), showElevation, rows, maxCount));
            m_orbitStart.Draw(g);
        }

        //-----------------------------------------------------------------------------
        private Point Project(PointD p, bool showElevation, PanelRow[] rows, int maxCount)
        {
            Point pixel = Utility.GetValidPoint(p, m_width, m_height);
            float elevation = showElevation ? GetElevation(rows, pixel.X, pixel.Y, maxCount) : 0;
            return Project(pixel.X, pixel.Y, elevation);
        }

        //-----------------------------------------------------------------------------
        private Point Project(int x, int y, float elevation)
        {
            // depth is 0 for the front (bottom) row and 1 for the back (top) row.
            float depth = (float)(m_height - 1 - y) / (m_height - 1);
            float sx    = x * (1 - SHEAR) + depth * SHEAR * (m_width - 1);
            float sy    = (m_height - 1) * (1 - depth * DEPTH_SCALE) - elevation;
            return new Point((int)sx, (int)sy);
        }

        //-----------------------------------------------------------------------------
        private float GetElevation(PanelRow[] rows, int x, int y, int maxCount)
        {
            // A count of 0 is inside the set and stands as high as the max count. The logarithm
            // keeps the low counts far from the set from lying all flat.
            int count = rows[y].Pixels[x];
            count = ( count == 0) ? maxCount : count;
            return ELEVATION_SCALE * m_height * (float)(Math.Log(1 + count) / Math.Log(1 + maxCount));
        }

        //-----------------------------------------------------------------------------
        private bool IsOnBox(Rectangle box, int x, int y)
        {
            // Two pixels wide, since the projection folds neighbouring pixels onto one.
            return box.Contains(x, y) &&
                   ( x < box.Left + 2 || x >= box.Right - 2 || y < box.Top + 2 || y >= box.Bottom - 2);
        }

        //-----------------------------------------------------------------------------
        private int[] GetPixels(Bitmap image)
        {
            int[] pixels        = new int[m_width * m_height];
            Rectangle rect      = new Rectangle(0, 0, m_width, m_height);
            BitmapData bmpData  = image.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(bmpData.Scan0, pixels, 0, pixels.Length);
            image.UnlockBits(bmpData);
            return pixels;
        }

        //-----------------------------------------------------------------------------
        private void SetPixels(int[] pixels)
        {
            Rectangle rect      = new Rectangle(0, 0, m_width, m_height);
            BitmapData bmpData  = m_3DImage.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, bmpData.Scan0, pixels.Length);
            m_3DImage.UnlockBits(bmpData);
        }
    } // end of class
}
