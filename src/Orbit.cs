/*
 * Holds a start point in the complex plane and the orbit path computed from it, clipped to the
 * image so that it can be drawn, dragged and animated. BuildOrbit asks the image for the orbit
 * points and clips each consecutive segment. Draw paints the first m_numToDraw segments and then
 * the start box. Dragging needs Save before Move, because Move places the lines and the box at
 * their saved positions plus the total mouse displacement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;

namespace Mandelbrot
{
    public class Orbit
    {


        private Vertex m_start;   // start of orbit
        private PointD[] m_linePoints;
        /// <summary>
        /// Holds the segments already clipped to the image rectangle. It is null until a build
        /// yields at least two points, and IsSet depends on it.
        /// </summary>
        private LineD[] m_croppedLines;
		/// <summary>
		/// Holds the snapshot taken by Save, which Move offsets from. BuildOrbit allocates it with
		/// null entries.
		/// </summary>
		private LineD[] m_savedCroppedLines;
		/// <summary>
		/// Sets how many leading segments Draw paints. The animation lowers it so that the path is
		/// revealed step by step.
		/// </summary>
		private int m_numToDraw;
        private bool m_isOrbitDrawInProgress;
        private bool m_stopOrbitDraw;
        private bool m_isMouseOver;  // during mouse over vertex

		public Orbit(ImageData image, ComplexNumber startValue, SetTypeEnum setType)
		{
			Point p = image.GetPointFromComplex(startValue);
			StartNewOrbit(image, startValue, p, setType);
		}
		public Orbit(ImageData image, Point startPoint, SetTypeEnum setType)
		{
			Point p = image.GetValidPoint(startPoint);
			ComplexNumber startValue = image.GetComplexFromPoint(p);
			StartNewOrbit(image, startValue, p, setType);
		}

		private void StartNewOrbit(ImageData image, ComplexNumber startValue, Point p, SetTypeEnum setType)
		{
			m_start = new Vertex(startValue);
			m_isOrbitDrawInProgress = false;
			m_isMouseOver = false;
			// The try swallows an index outside the row or pixel arrays and leaves the count at 1.
			// A stored count of zero is replaced by the image maximum for the set type.
			int count = 1;
			PanelRow[] rows = image.GetRows(setType);
			try
			{
				count = rows[p.Y].Pixels[p.X];
			}
			catch
			{
			}
			m_start.Location.IterationCount = count == 0 ? image.MaxCount(setType) : count;
		}

		public Vertex OrbitStart
        {
            get    { return m_start;  }
            set    { m_start = value;   }
        }

        public bool IsOrbitDrawInProgress 
        {
            get { return m_isOrbitDrawInProgress; }
            set 
            { 
                m_isOrbitDrawInProgress = value;
                // Starting a draw clears any earlier stop request, so that request cannot cancel
                // the new animation.
                if(m_isOrbitDrawInProgress == true)
                    m_stopOrbitDraw = false;
            }  
        }
        public bool StopOrbitDraw
        {
            get { return m_stopOrbitDraw; }
            set { m_stopOrbitDraw = value; }
        }
        public bool IsGrabbed
        {
            get { return m_start.IsGrabbed ; }
        }

		public bool IsMouseOver
		{
			get { return m_isMouseOver; }
			set { m_isMouseOver = value; }
		}

        public PointD[] LinePoints
        {
            get    { return m_linePoints; }
        }

        public LineD[] CroppedLines
        {
            get    { return m_croppedLines; }
        }

		public void Grab()
        {
            m_start.Grab();
        }

        public void Release()
        {
            m_start.Release();
        }

        public bool IsSet()
        {
            return m_croppedLines != null;
        }

        public void SetStartBox(ImageData image)
        {
            m_start.SetRectangle(image);
        }

        public void DrawStartBox(Graphics g)
        {
            m_start.Draw(g);
        }

        public void Clear()
        {
            m_croppedLines = null;
            m_savedCroppedLines = null;
        }

        public void Save()
        {
            // Copies each clipped line into the snapshot array, which BuildOrbit sized to match.
            // Each index is written by only one parallel iteration.
            if (m_croppedLines != null)
            {
                Parallel.For(0, m_croppedLines.Length,
                    (int i) =>
                    {
                        m_savedCroppedLines[i] = new LineD(m_croppedLines[i]);
                    }
                );
            }
            m_start.SaveRectangle();
        }

        public void Move(Point moveVector)
        {
            if (m_croppedLines != null)
            {
                double dx = moveVector.X;
                double dy = moveVector.Y;
                Parallel.For(0, m_croppedLines.Length,
                    (int i) =>
                    {
                        m_croppedLines[i].P1.X = m_savedCroppedLines[i].P1.X + dx;
                        m_croppedLines[i].P1.Y = m_savedCroppedLines[i].P1.Y + dy;
                        m_croppedLines[i].P2.X = m_savedCroppedLines[i].P2.X + dx;
                        m_croppedLines[i].P2.Y = m_savedCroppedLines[i].P2.Y + dy;
                    }
                );
                m_start.Move(moveVector);
            }
        }

        public void Draw(Graphics g)
        {
            if (m_croppedLines != null)
            {
                using (Pen p = new Pen(Color.Yellow, 2))
                {
                    Utility.DrawLines(g, p, m_croppedLines, m_numToDraw);
                }
            }
            DrawStartBox(g);
        }

        public bool IsStartBoxVisible(Point p)
        {
            return m_start.IsVisible(p);
        }

		public void BuildOrbit(int maxSize, FormMain mainForm)
		{
			if (mainForm.CurrentSetType != SetTypeEnum.NONE)
			{
				ImageData image = mainForm.CurrentImageData;
				SetTypeEnum setType = mainForm.CurrentSetType;
				// A maxSize of zero means the image's maximum iteration count for this set type.
				int localMaxSize = maxSize == 0 ? image.MaxCount(setType) : maxSize;

				// set start box before max size calculated so the orbit still gets drawn
				SetStartBox(image);

				// Drops the previous lines and snapshot, so a build with fewer than two points
				// leaves the orbit unset.
				Clear();

				m_linePoints = image.GetOrbitLines(this.OrbitStart.Location, localMaxSize, setType);
				RectangleF rect = new RectangleF(0, 0, image.Width, image.Height);
				List<LineD> lines = new List<LineD>();

				if (m_linePoints != null && m_linePoints.Length > 1)
				{
					// Each consecutive pair of points becomes a segment. Segments wholly outside
					// the image clip to null and are dropped, so the result can hold fewer than
					// the number of points minus one.
					for (int i = 0; i < m_linePoints.Length - 1; i++)
					{
						LineD line = new LineD(m_linePoints[i], m_linePoints[i + 1]);
						LineD croppedLine = Utility.CropLineInRectangle(rect, line);
						if (croppedLine != null)
						{
							lines.Add(croppedLine);
						}
					}

					m_croppedLines = lines.ToArray();
					m_savedCroppedLines = new LineD[lines.Count];
					m_numToDraw = m_croppedLines.Length;
				}
			}
		}

		public void BuildAndDrawOrbit(bool doAnimation, int maxSize, FormMain mainForm)
		{
			if (mainForm.CurrentSetType != SetTypeEnum.NONE)
			{
				this.BuildOrbit(maxSize, mainForm);

				// setup for animation
				if (doAnimation == true && m_croppedLines != null && m_croppedLines.Length > 0)
				{
					mainForm.SetWaitCursor();

					// Reveals one more segment every 20 ms and pumps UI events so that a stop
					// request can arrive. Once the count reaches 50, the rest appear at once: 200
					// segments show 1 to 49 gradually and then all 200.
					int num = m_croppedLines.Length;

					m_numToDraw = 1;


					while (m_numToDraw <= num)
					{
						if (m_numToDraw < 50)
						{
							mainForm.MainPanel.Invalidate();
							mainForm.DoEvents();

							if (StopOrbitDraw)
							{
								IsOrbitDrawInProgress = false;
								break;
							}
							
							Utility.Sleep(20);
						}
						else
						{
							m_numToDraw = m_croppedLines.Length;
							mainForm.MainPanel.Invalidate();
							break;
						}

						m_numToDraw++;
					}

					// Restores the full count after a normal end, a stop or the jump, so later
					// paints show the whole orbit.
					m_numToDraw = m_croppedLines.Length;

				}
				else //just draw Orbit normally
				{
					if (m_croppedLines != null)
					{
						m_numToDraw = m_croppedLines.Length;
						mainForm.MainPanel.Invalidate();
					}
				}

				// if animating Mandelbrot draw we need to reset cursor here, not at MouseDown
				if (doAnimation == true)
				{
					mainForm.UnsetWaitCursor();
					IsOrbitDrawInProgress = false;
				}

			}
		}

	}   // end of class
}
