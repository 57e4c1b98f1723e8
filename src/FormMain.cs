/*
 * Shows one view of the complex plane as a coloured image of the Mandelbrot or Julia set, and
 * keeps every view in a doubly linked history of ImageData objects. Each ImageData holds its
 * iteration counts for each set type. Those counts are coloured into one shared bitmap through a
 * palette kept for each set type, and in 3D mode they are turned into a separate picture. Keys,
 * menu items (through their Tag) and mouse gestures all end in commands that make a new view
 * (zoom, pan), change the current one (max count, Julia C, set type) or build an orbit. Those
 * commands then funnel through ShowImage, which needs m_currentImageData set before it computes,
 * colours, rebuilds the orbit and repaints.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Mandelbrot {
  /// <summary>
  /// The main window: shows the current image of the Mandelbrot or Julia set in MainPanel and holds
  /// the commands that zoom, pan, walk the history, draw orbits, change the colours and show the
  /// image in 3D. Every menu item carries its key in Tag and goes through HandlePreviewKeyDown.
  /// </summary>
  public class FormMain : Form {
    // ColorImage folds counts into 1..1024 and uses index 0 for points in the set.
    private const int      PALETTE_SIZE = 1025;
    /// <summary>
    /// Used for both the Mandelbrot and the Julia max count of the first image, and carried to
    /// every later image by NewImageData.
    /// </summary>
    private const int      DEFAULT_MAX_COUNT = 1000;
    /// <summary>
    /// The first view spans 4.0 on the real axis. That width stays the reference passed to
    /// SetCornerPoints for every later view, through GetStartRealWidth.
    /// </summary>
    private const double   START_REAL_LEFT = -2.5;
    private const double   START_REAL_RIGHT = 1.5;
    private const float    TOUR_DT = 0.005F;
    // The 3D view draws the zoom box in the same colour.
    internal static readonly Color ZOOM_BOX_COLOR = Color.Aqua;

    /// <summary>
    /// The view on screen. It is set in the constructor by CreateFirstImage, and every command
    /// reads it.
    /// </summary>
    private ImageData      m_currentImageData;
    /// <summary>
    /// Cast to int to index the per-set arrays. Only MANDELBROT and JULIA are ever assigned.
    /// </summary>
    private SetTypeEnum    m_currentSetType;
    /// <summary>
    /// Replaced by MakeOrbit and StartRandomTour and cleared by ClearOrbit. A running tour compares
    /// its own orbit with this field to learn that it has been superseded.
    /// </summary>
    private Orbit          m_currentOrbit;
    /// <summary>
    /// Made once at the panel's size. ColorImage writes the 2D picture into it, and the 3D code is
    /// handed it as well.
    /// </summary>
    private Bitmap         m_bitmap;
    /// <summary>
    /// Passed by reference to ColorImage. Paint draws nothing while it is true.
    /// </summary>
    private bool           m_isImageLocked;
    /// <summary>
    /// Handed to every count computation; the status line reads the elapsed time back from the
    /// image.
    /// </summary>
    private Stopwatch      m_stopwatch;
    private ComplexGrid    m_complexGrid;
    /// <summary>
    /// Non-null only while a random tour runs, so Paint draws the curve only then.
    /// </summary>
    private Bezier         m_tourCurve;

    // Palette settings, indexed by (int)SetTypeEnum.
    private Color[][]      m_palettes;
    /// <summary>
    /// Gradient settings for each set type. SetColorPalette reads them, and SetGradientPalette
    /// writes only the current set type's entries.
    /// </summary>
    private Color[]        m_gradientColor1;
    private Color[]        m_gradientColor2;
    private Color[]        m_setColor;
    private int[]          m_gradientWidth;
    /// <summary>
    /// When true, a set colour chosen in the editor is also copied into the other set type's
    /// palette.
    /// </summary>
    private bool           m_useSetColorForAllPalettes;
    private bool           m_allowWaitCursor;

    /// <summary>
    /// Passed to ColorImage together with the Mandelbrot palette, which is why both palettes are
    /// handed over on every colouring.
    /// </summary>
    private bool           m_isSeeThrough;
    /// <summary>
    /// The toggles only flip these flags, so their starting values must match the Checked states in
    /// the designer: true here and for elevation and zoom box, false for the rest.
    /// </summary>
    private bool           m_isAnimatingOrbit;
    private bool           m_isShowingAxes;
    private bool           m_isShowing3D;
    private bool           m_isShowingElevation;
    private bool           m_isShowingZoomBoxIn3D;
    private bool           m_isAnimating3DDraw;

    /// <summary>
    /// Starts at (-1, -1), outside the panel, so the 2D status line shows no point until the mouse
    /// moves.
    /// </summary>
    private Point          m_mousePoint;
    private Point          m_mouseDownPoint;
    /// <summary>
    /// The mouse position minus the press position. It is reset to empty on every press and
    /// release.
    /// </summary>
    private Point          m_dragOffset;
    /// <summary>
    /// Drag modes. A press sets at most one of them, or grabs the orbit, and the release clears it.
    /// </summary>
    private bool           m_isDrawingZoomBox;
    private bool           m_isPanning;
    private bool           m_isDraggingJuliaSetC;

    private MenuStrip           MnuMain;
    private ToolStripMenuItem   MnuView;
    private ToolStripMenuItem   MnuZoomIn;
    private ToolStripMenuItem   MnuBack;
    private ToolStripMenuItem   MnuForward;
    private ToolStripMenuItem   MnuFirst;
    private ToolStripMenuItem   MnuLast;
    private ToolStripMenuItem   MnuJuliaSet;
    private ToolStripMenuItem   MnuSeeThrough;
    private ToolStripMenuItem   MnuAxes;
    private ToolStripMenuItem   MnuOrbit;
    private ToolStripMenuItem   MnuComplexPoint;
    private ToolStripMenuItem   MnuAnimateOrbit;
    private ToolStripMenuItem   MnuStopOrbitDraw;
    private ToolStripMenuItem   MnuClearOrbit;
    private ToolStripMenuItem   MnuRandomTour;
    private ToolStripMenuItem   MnuColors;
    private ToolStripMenuItem   MnuGradientColorEditor;
    private ToolStripMenuItem   Mnu3D;
    private ToolStripMenuItem   Mnu3DView;
    private ToolStripMenuItem   MnuElevation;
    private ToolStripMenuItem   MnuZoomBoxIn3D;
    private ToolStripMenuItem   MnuAnimate3DDraw;
    private Label               LblMaxCount;
    private TextBox             TxtMaxCount;
    private DblBufferedPanel    PnlMain;
    private StatusStrip         StsMain;
    private ToolStripStatusLabel LblStatus;

    private System.ComponentModel.IContainer components = null;

    public FormMain() {
      // Must run first, because the panel and menu fields used below are created here.
      InitializeComponent();

      m_stopwatch = new Stopwatch();
      m_complexGrid = new ComplexGrid(Color.White);
      m_allowWaitCursor = true;
      m_isAnimatingOrbit = true;
      m_isShowingElevation = true;
      m_isShowingZoomBoxIn3D = true;
      m_mousePoint = new Point(-1, -1);

      m_gradientColor1 = new Color[] { Color.Black, Color.Navy, Color.DarkRed };
      m_gradientColor2 = new Color[] { Color.White, Color.Gold, Color.LightYellow };
      m_setColor = new Color[] { Color.Black, Color.Black, Color.Black };
      m_gradientWidth = new int[] { 64, 64, 64 };
      // Three slots, but only the Mandelbrot and Julia palettes are built. Both must exist before
      // CreateFirstImage, because colouring reads the Mandelbrot palette even for Julia views.
      m_palettes = new Color[3][];
      SetColorPalette(SetTypeEnum.MANDELBROT);
      SetColorPalette(SetTypeEnum.JULIA);

      m_currentSetType = SetTypeEnum.MANDELBROT;
      // Made once at the panel's size. The window is FixedSingle with no maximize box, so that
      // size never changes.
      m_bitmap = new Bitmap(PnlMain.ClientSize.Width, PnlMain.ClientSize.Height, PixelFormat.Format32bppArgb);
      CreateFirstImage();
    } // FormMain

    public SetTypeEnum CurrentSetType => m_currentSetType;

    public ImageData CurrentImageData => m_currentImageData;

    /// <summary>
    /// Null until an orbit is made.
    /// </summary>
    public Orbit CurrentOrbit => m_currentOrbit;

    public DblBufferedPanel MainPanel => PnlMain;

    /// <summary>
    /// The gradient editor turns this off during its live updates, so no wait cursor flickers.
    /// </summary>
    public bool AllowWaitCursor {
      get { return m_allowWaitCursor; }
      set { m_allowWaitCursor = value; }
    }

    public void SetWaitCursor() {
      // When the editor has turned waiting off, nothing changes here, but UnsetWaitCursor still
      // restores the default cursor.
      if (m_allowWaitCursor) {
        PnlMain.Cursor = Cursors.WaitCursor;
      }
    } // SetWaitCursor

    public void UnsetWaitCursor() {
      PnlMain.Cursor = Cursors.Default;
    } // UnsetWaitCursor

    public void DoEvents() {
      // The random tour calls this between frames so that keys, clicks and dialogs run inside its
      // loop.
      Application.DoEvents();
    } // DoEvents

    /// <summary>
    /// [0] is the colour for points in the set; [i] runs through the gradient. Returns the new
    /// palette.
    /// </summary>
    public Color[] SetColorPalette(SetTypeEnum setType) {
      int i = (int)setType;
      Color[] palette = new Color[PALETTE_SIZE];
      palette[0] = m_setColor[i];
      // Entry i for i from 1 to 1024 comes from Utility.GetGradientColor with i as the count and
      // the set type's gradient width, 64 by default. Entry 0 is the set colour.
      for (int count = 1; count < PALETTE_SIZE; count++) {
        palette[count] = Utility.GetGradientColor(m_gradientColor1[i], m_gradientColor2[i], count, m_gradientWidth[i]);
      }
      m_palettes[i] = palette;
      return palette;
    } // SetColorPalette

    /// <summary>
    /// Computes the current set type's counts when they are not set, then recolours the bitmap.
    /// ImageData passes false while it builds a 3D image, which draws the panel itself.
    /// </summary>
    public void SetCurrentImageIfNecessary(bool redraw) {
      // Counts are computed at most once per image and set type; a later call only recolours. That
      // keeps toggling back and forth or changing colours cheap.
      if (!m_currentImageData.IsImageSet(m_currentSetType)) {
        SetWaitCursor();
        m_currentImageData.SetImagePixelCounts(m_stopwatch, m_currentSetType);
        UnsetWaitCursor();
      }
      ColorCurrentImage();
      if (redraw) {
        RedrawMainPanel();
      }
    } // SetCurrentImageIfNecessary

    /// <summary>
    /// Called by the gradient editor on every edit, and with the saved values on its Cancel.
    /// </summary>
    public void SetGradientPalette(Color color1, Color color2, Color setColor, int gradientWidth, bool useSetColorForAllPalettes) {
      // Reads the set type at call time. Because the editor is modeless, switching the set type
      // while it is open sends later edits to the other palette.
      int i = (int)m_currentSetType;
      m_gradientColor1[i] = color1;
      m_gradientColor2[i] = color2;
      m_setColor[i] = setColor;
      m_gradientWidth[i] = gradientWidth;
      m_useSetColorForAllPalettes = useSetColorForAllPalettes;
      SetColorPalette(m_currentSetType);
      if (useSetColorForAllPalettes) {
        SetTypeEnum otherSetType = GetOtherSetType();
        m_setColor[(int)otherSetType] = setColor;
        SetColorPalette(otherSetType);
      }
      ColorCurrentImage();
      // Cached 3D pictures were drawn with the old colours, so they are dropped before the redraw.
      m_currentImageData.Unset3DViewers();
      RedrawMainPanel();
    } // SetGradientPalette

    /// <summary>
    /// The window's keyboard commands. The form's own keys and the gradient editor's come here.
    /// </summary>
    public void HandlePreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      // Any modifier drops the key, so Ctrl+Z or Shift+D does nothing. Menu clicks always arrive
      // without modifiers.
      if (e.Modifiers != Keys.None) {
        return;
      }
      switch (e.KeyCode) {
        case Keys.Z:      ZoomIn(); break;
        // At either end of the history the link is null, and GoTo then ignores it.
        case Keys.B:      GoTo(m_currentImageData.BackwardLink); break;
        case Keys.F:      GoTo(m_currentImageData.ForwardLink); break;
        case Keys.Home:   GoTo(m_currentImageData.GetFirstInList()); break;
        case Keys.End:    GoTo(m_currentImageData.GetLastInList()); break;
        case Keys.J:      ToggleSetType(); break;
        case Keys.S:      ToggleSeeThrough(); break;
        case Keys.A:      ToggleAxes(); break;
        case Keys.P:      EnterComplexPoint(); break;
        case Keys.N:      ToggleAnimateOrbit(); break;
        case Keys.Escape: StopOrbitDraw(); break;
        case Keys.C:      ClearOrbit(); break;
        case Keys.T:      StartRandomTour(); break;
        case Keys.G:      OpenGradientColorEditor(); break;
        case Keys.D:      Toggle3D(); break;
        case Keys.E:      ToggleElevation(); break;
        case Keys.X:      ToggleZoomBoxIn3D(); break;
        case Keys.M:      ToggleAnimate3DDraw(); break;
      }
    } // HandlePreviewKeyDown

    private void CreateFirstImage() {
      int width = PnlMain.ClientSize.Width;
      int height = PnlMain.ClientSize.Height;
      double realWidth = START_REAL_RIGHT - START_REAL_LEFT;
      // The imaginary range follows the panel's aspect ratio, centred on the real axis.
      double imaginaryTop = realWidth * height / width / 2.0;
      // Both max counts start at 1000, and the Julia C starts at -0.8 + 0.156i.
      ImageData image = new ImageData(width, height, DEFAULT_MAX_COUNT, DEFAULT_MAX_COUNT, ZOOM_BOX_COLOR,
                                      new ComplexNumber(-0.8, 0.156), this);
      image.SetCornerPoints(new ComplexNumber(START_REAL_LEFT, imaginaryTop),
                            new ComplexNumber(START_REAL_RIGHT, -imaginaryTop), realWidth);
      ShowImage(image);
    } // CreateFirstImage

    /// <summary>
    /// A new image of the same size, max counts and Julia C; its corners are still to be set.
    /// </summary>
    private ImageData NewImageData(ImageData image) {
      // Shares the Julia C location but wraps it in a new marker, so each image in the history
      // owns its own.
      return new ImageData(image.Width, image.Height, image.MandelbrotMaxCount, image.JuliaSetMaxCount,
                           ZOOM_BOX_COLOR, image.JuliaSetC.Location, this);
    } // NewImageData

    private double GetStartRealWidth(ImageData image) {
      // Reads the first image in the history. Pan can replace that image, but a pan keeps the
      // scale, so the width is unchanged: 1.5 - (-2.5) = 4.0 at the start.
      ImageData first = image.GetFirstInList();
      return first.LowerRight.Real - first.UpperLeft.Real;
    } // GetStartRealWidth

    private SetTypeEnum GetOtherSetType() {
      return (m_currentSetType == SetTypeEnum.MANDELBROT) ? SetTypeEnum.JULIA : SetTypeEnum.MANDELBROT;
    } // GetOtherSetType

    private void ColorCurrentImage() {
      // The Mandelbrot palette goes along even when Julia is shown, for the see-through mode.
      m_currentImageData.ColorImage(m_bitmap, m_palettes[(int)m_currentSetType], m_palettes[(int)SetTypeEnum.MANDELBROT],
                                    ref m_isImageLocked, m_isSeeThrough, m_currentSetType);
    } // ColorCurrentImage

    /// <summary>
    /// In 3D the picture is drawn here, outside Paint, so that an animated draw can repaint the
    /// panel as it goes.
    /// </summary>
    private void RedrawMainPanel() {
      // In 3D the picture is regenerated here, because flag and colour changes must reach it
      // before Paint simply draws it.
      if (m_isShowing3D) {
        m_currentImageData.Get3DImageForType(m_bitmap, m_isShowingElevation, m_isShowingZoomBoxIn3D,
                                             m_isAnimating3DDraw, m_currentSetType);
      }
      PnlMain.Invalidate();
    } // RedrawMainPanel

    /// <summary>
    /// Makes the image current: its counts are computed if needed, the orbit is rebuilt for it, and
    /// no 3D picture from before a change of colours stays.
    /// </summary>
    private void ShowImage(ImageData image) {
      // Must be set first, since SetCurrentImageIfNecessary, RebuildOrbit and UpdateStatus all
      // read the current image.
      m_currentImageData = image;
      image.Unset3DViewers();
      SetCurrentImageIfNecessary(false);
      RebuildOrbit();
      // The box shows the max count of the shown set type, so toggling the set type changes the
      // number in it.
      TxtMaxCount.Text = image.MaxCount(m_currentSetType).ToString();
      RedrawMainPanel();
      UpdateStatus();
    } // ShowImage

    /// <summary>
    /// History: an image reached this way shows the box of the zoom taken from it. Null or the
    /// current image (an end of the list) changes nothing.
    /// </summary>
    private void GoTo(ImageData image) {
      // Compares references. Going to the image already shown would otherwise recompute its orbit
      // and repaint for nothing.
      if (image != null && image != m_currentImageData) {
        if (image.ForwardLink != null) {
          // Places the box on the corners of the next view, so going Back marks the area that was
          // zoomed into.
          image.ZoomBox.MoveTo(image.ForwardLink.UpperLeft, image.ForwardLink.LowerRight);
        }
        ShowImage(image);
      }
    } // GoTo

    private void ZoomIn() {
      ImageData image = m_currentImageData;
      // A click without a drag leaves the box invalid, and then Z does nothing.
      if (image.ZoomBox.IsValid()) {
        ImageData zoomedImage = NewImageData(image);
        zoomedImage.SetCornerPoints(image.ZoomBox.UpperLeftComplex, image.ZoomBox.LowerRightComplex, GetStartRealWidth(image));
        // Any forward chain beyond the current image is dropped.
        image.ForwardLink = zoomedImage;
        // Linking both ways makes the new view the end of the history, so Back and Forward can
        // walk across it.
        zoomedImage.BackwardLink = image;
        ShowImage(zoomedImage);
      }
    } // ZoomIn

    /// <summary>
    /// The new image keeps the scale; only the pixels the pan uncovers are computed, and it takes
    /// the old image's place in the history.
    /// </summary>
    private void Pan(Point panVector) {
      ImageData oldImage = m_currentImageData;
      ImageData image = NewImageData(oldImage);
      // Mapping pixel (-dx, -dy) and (Width - dx, Height - dy) shifts the view against the drag.
      // Dragging right by 100 takes the old pixel -100 as the new left edge, so the picture
      // follows the mouse.
      ComplexNumber upperLeft = oldImage.GetComplexFromPoint(new Point(-panVector.X, -panVector.Y));
      ComplexNumber lowerRight = oldImage.GetComplexFromPoint(new Point(oldImage.Width - panVector.X, oldImage.Height - panVector.Y));
      image.SetCornerPoints(upperLeft, lowerRight, GetStartRealWidth(oldImage));
      SetWaitCursor();
      // Counts are computed here only for the shown set type. The other type is left to
      // SetCurrentImageIfNecessary when it is toggled to.
      image.SetImagePixelCounts(m_stopwatch, oldImage, panVector, m_currentSetType);
      UnsetWaitCursor();
      image.ReplaceInList(oldImage);
      // The box keeps its complex corners, so on screen it moves with the pan.
      if (oldImage.ZoomBox.IsValid()) {
        image.ZoomBox.MoveTo(oldImage.ZoomBox.UpperLeftComplex, oldImage.ZoomBox.LowerRightComplex);
      }
      ShowImage(image);
    } // Pan

    private void SetMaxCountFromBox() {
      ImageData image = m_currentImageData;
      int previousMaxCount = image.MaxCount(m_currentSetType);
      int maxCount;
      // Text that is not a number, or is zero, negative or unchanged, only restores the box. For
      // example, "abc", "0" or "1000" at a limit of 1000 show 1000 again, while "2000" recounts.
      if (int.TryParse(TxtMaxCount.Text.Trim(), out maxCount) && maxCount > 0 && maxCount != previousMaxCount) {
        // The new limit is stored on the image first; the recount is then given the old one.
        image.SetMaxCount(maxCount, m_currentSetType);
        SetWaitCursor();
        image.SetImagePixelCountsForNewMaxCount(m_stopwatch, previousMaxCount, m_currentSetType);
        UnsetWaitCursor();
        // Recolours the same image and refreshes the status line and the box.
        ShowImage(image);
      }
      else {
        TxtMaxCount.Text = previousMaxCount.ToString();
      }
    } // SetMaxCountFromBox

    private void ToggleSetType() {
      // Same view and history, other set. Its counts are computed the first time it is shown.
      m_currentSetType = GetOtherSetType();
      MnuJuliaSet.Checked = (m_currentSetType == SetTypeEnum.JULIA);
      ShowImage(m_currentImageData);
    } // ToggleSetType

    private void ToggleSeeThrough() {
      m_isSeeThrough = !m_isSeeThrough;
      MnuSeeThrough.Checked = m_isSeeThrough;
      ShowImage(m_currentImageData);
    } // ToggleSeeThrough

    private void ToggleAxes() {
      m_isShowingAxes = !m_isShowingAxes;
      MnuAxes.Checked = m_isShowingAxes;
      // Axes are drawn over the bitmap in Paint, so no recolouring is needed.
      PnlMain.Invalidate();
    } // ToggleAxes

    /// <summary>
    /// Every image in the history takes the current image's new C, and all their Julia counts are
    /// dropped, so the Julia view is recomputed with it.
    /// </summary>
    private void JuliaSetCChanged() {
      m_currentImageData.UnsetAllJuliaSets();
      // Runs before ShowImage, whose SetCurrentImageIfNecessary then computes the Julia counts for
      // the new C.
      m_currentImageData.SetImage(false, SetTypeEnum.JULIA);
      ShowImage(m_currentImageData);
    } // JuliaSetCChanged

    /// <summary>
    /// Animated orbits set the wait cursor here; Orbit resets it when the animation ends.
    /// </summary>
    private void MakeOrbit(Orbit orbit, bool doAnimation) {
      // Replacing the field ends a running tour, whose loop stops once its orbit is no longer
      // current.
      m_currentOrbit = orbit;
      if (doAnimation) {
        SetWaitCursor();
        // Set before building, so that a click or Esc during the animation is read as a stop
        // request.
        orbit.IsOrbitDrawInProgress = true;
      }
      orbit.BuildAndDrawOrbit(doAnimation, 0, this);
    } // MakeOrbit

    private void RebuildOrbit() {
      if (m_currentOrbit != null) {
        // The new orbit keeps the old start in complex terms and is never animated, so after a
        // zoom, pan or set change it follows the same point.
        MakeOrbit(new Orbit(m_currentImageData, m_currentOrbit.OrbitStart.Location, m_currentSetType), false);
      }
    } // RebuildOrbit

    private void ToggleAnimateOrbit() {
      m_isAnimatingOrbit = !m_isAnimatingOrbit;
      MnuAnimateOrbit.Checked = m_isAnimatingOrbit;
    } // ToggleAnimateOrbit

    private bool IsOrbitDrawInProgress() {
      return m_currentOrbit != null && m_currentOrbit.IsOrbitDrawInProgress;
    } // IsOrbitDrawInProgress

    /// <summary>
    /// Stops an animated orbit draw or a random tour.
    /// </summary>
    private void StopOrbitDraw() {
      if (IsOrbitDrawInProgress()) {
        // Sets a flag that the running animation or the tour loop checks. When nothing is drawing,
        // the key is ignored.
        m_currentOrbit.StopOrbitDraw = true;
      }
    } // StopOrbitDraw

    private void ClearOrbit() {
      // A running tour also ends, since its orbit is no longer current.
      m_currentOrbit = null;
      PnlMain.Invalidate();
    } // ClearOrbit

    private void EnterComplexPoint() {
      // The dialog opens on the orbit start if there is an orbit, otherwise on the Julia C.
      ComplexNumber z = (m_currentOrbit != null) ? m_currentOrbit.OrbitStart.Location : m_currentImageData.JuliaSetC.Location;
      using (FormComplexPoint form = new FormComplexPoint(z)) {
        if (form.ShowDialog(this) == DialogResult.OK) {
          if (form.OrbitStart) {
            MakeOrbit(new Orbit(m_currentImageData, form.Number, m_currentSetType), m_isAnimatingOrbit);
          }
          else {
            // Only the current image gets the value; JuliaSetCChanged spreads it through the
            // history.
            m_currentImageData.JuliaSetC = new Vertex(form.Number);
            JuliaSetCChanged();
          }
        }
      }
    } // EnterComplexPoint

    /// <summary>
    /// The orbit start travels along random Bezier curves, each starting where the last ended,
    /// until the stop key or a click sets StopOrbitDraw, or the orbit is replaced or cleared.
    /// </summary>
    private void StartRandomTour() {
      // Only one animation or tour at a time. Without this check, T pressed during a tour would
      // start a nested loop from inside DoEvents.
      if (IsOrbitDrawInProgress()) {
        return;
      }
      // Integer halves, so a 1000 by 600 panel starts at (500, 300). An existing orbit moves the
      // start to its own point instead.
      PointF startPoint = new PointF(PnlMain.ClientSize.Width / 2, PnlMain.ClientSize.Height / 2);
      if (m_currentOrbit != null) {
        startPoint = m_currentImageData.GetPointFFromComplex(m_currentOrbit.OrbitStart.Location);
      }
      Orbit orbit = new Orbit(m_currentImageData, Point.Round(startPoint), m_currentSetType);
      m_currentOrbit = orbit;
      orbit.IsOrbitDrawInProgress = true;
      m_tourCurve = new Bezier();
      // Each pass draws one new random curve that starts at the previous curve's last point, so
      // the path is continuous.
      while (!orbit.StopOrbitDraw && orbit == m_currentOrbit) {
        m_tourCurve.SetRandomCurve(TOUR_DT, PnlMain.ClientSize.Width, PnlMain.ClientSize.Height, startPoint);
        foreach (PointF p in m_tourCurve.Points) {
          // Each curve point is rounded to a pixel, mapped to the plane and drawn at once, without
          // animation.
          orbit.OrbitStart = new Vertex(m_currentImageData.GetComplexFromPoint(Point.Round(p)));
          orbit.BuildAndDrawOrbit(false, 0, this);
          // Lets keys and clicks run while the tour runs. They end it by setting StopOrbitDraw or
          // by replacing or clearing m_currentOrbit, which is checked right after.
          DoEvents();
          if (orbit.StopOrbitDraw || orbit != m_currentOrbit) {
            break;
          }
          Utility.Sleep(20);
        }
        startPoint = m_tourCurve.LastPoint();
      }
      // Clearing the curve stops Paint from drawing it, and the flag lets mouse presses make
      // orbits again.
      orbit.IsOrbitDrawInProgress = false;
      m_tourCurve = null;
      PnlMain.Invalidate();
    } // StartRandomTour

    private void OpenGradientColorEditor() {
      int i = (int)m_currentSetType;
      // Shown modeless with this form as owner. The editor calls SetGradientPalette back on each
      // edit.
      FormGradientColorEditor editor = new FormGradientColorEditor(m_gradientColor1[i], m_gradientColor2[i], m_gradientWidth[i],
                                                                   m_setColor[i], m_useSetColorForAllPalettes, this);
      editor.Show(this);
    } // OpenGradientColorEditor

    private void Toggle3D() {
      m_isShowing3D = !m_isShowing3D;
      Mnu3DView.Checked = m_isShowing3D;
      // 3D turned on draws the 3D picture, and off just repaints the bitmap that is already
      // coloured. The status line changes because the mouse maps differently.
      RedrawMainPanel();
      UpdateStatus();
    } // Toggle3D

    private void ToggleElevation() {
      m_isShowingElevation = !m_isShowingElevation;
      MnuElevation.Checked = m_isShowingElevation;
      // The 3D picture is regenerated with the new flag; in 2D only a repaint happens.
      RedrawMainPanel();
    } // ToggleElevation

    private void ToggleZoomBoxIn3D() {
      m_isShowingZoomBoxIn3D = !m_isShowingZoomBoxIn3D;
      MnuZoomBoxIn3D.Checked = m_isShowingZoomBoxIn3D;
      RedrawMainPanel();
    } // ToggleZoomBoxIn3D

    private void ToggleAnimate3DDraw() {
      m_isAnimating3DDraw = !m_isAnimating3DDraw;
      // No redraw: the setting takes effect at the next 3D regeneration.
      MnuAnimate3DDraw.Checked = m_isAnimating3DDraw;
    } // ToggleAnimate3DDraw

    /// <summary>
    /// Set type, max count, magnification and time, then the complex value and iteration count
    /// under the mouse; in 3D the mouse is mapped back to the image pixel it shows.
    /// </summary>
    private void UpdateStatus() {
      ImageData image = m_currentImageData;
      string text = ((m_currentSetType == SetTypeEnum.JULIA) ? "Julia Set" : "Mandelbrot Set") +
                    "   Max Count: " + image.MaxCount(m_currentSetType) +
                    "   Magnification: " + image.Magnification.ToString("G6") +
                    "   Time: " + image.GetElapsedTime(m_currentSetType).ToString("0.000") + " s";
      Point p = m_mousePoint;
      ComplexNumber z = null;
      if (m_isShowing3D) {
        // Maps the mouse back to an image pixel. A negative X means it is over no part of the
        // image, and then no value is shown.
        p = image.Get2DPointFrom3DPoint(m_mousePoint, m_currentSetType);
        if (p.X >= 0) {
          z = image.GetComplexFrom3DPoint(m_mousePoint);
        }
      }
      else if (PnlMain.ClientRectangle.Contains(p)) {
        // In 2D the point must lie in the panel, which the starting (-1, -1) does not.
        z = image.GetComplexFromPoint(p);
      }
      if (z != null) {
        // In 3D the count is read at the mapped 2D pixel, not at the mouse position.
        text += "   " + z.ToString() + "   Count: " + image.GetIterationCountForPoint(p, m_currentSetType);
      }
      LblStatus.Text = text;
    } // UpdateStatus

    private void PnlMain_Paint(object sender, PaintEventArgs e) {
      if (m_isImageLocked || m_currentImageData == null) {
        return;
      }
      Graphics g = e.Graphics;
      ImageData image = m_currentImageData;
      if (m_isShowing3D) {
        // Paint never animates the 3D draw; only RedrawMainPanel passes the animation flag.
        g.DrawImageUnscaled(image.Get3DImageForType(m_bitmap, m_isShowingElevation, m_isShowingZoomBoxIn3D, false, m_currentSetType), 0, 0);
        image.Draw3DOrbit(g, m_isShowingElevation, m_currentSetType);
      }
      else {
        // While panning, the existing bitmap is only shifted by the drag. Counts are computed
        // once, on release.
        Point offset = m_isPanning ? m_dragOffset : Point.Empty;
        g.DrawImageUnscaled(m_bitmap, offset.X, offset.Y);
        image.ZoomBox.Draw(g, offset);
        if (m_isShowingAxes) {
          m_complexGrid.Draw(g, image, offset);
        }
        if (m_currentSetType == SetTypeEnum.MANDELBROT) {
          // The Julia C marker appears only in the Mandelbrot view, and it is offset while it or
          // the whole view is dragged.
          image.DrawJuliaSetCStartBox(g, (m_isPanning || m_isDraggingJuliaSetC) ? m_dragOffset : Point.Empty);
        }
        if (m_currentOrbit != null) {
          m_currentOrbit.Draw(g);
        }
        if (m_tourCurve != null) {
          m_tourCurve.Draw(g, Pens.White, true);
        }
      }
    } // PnlMain_Paint

    /// <summary>
    /// Left: drag the Julia C marker or the orbit start, else an orbit for the point. Right: drag a
    /// zoom box. Middle: drag to pan. A press while an orbit animates or a tour runs stops it.
    /// </summary>
    private void PnlMain_MouseDown(object sender, MouseEventArgs e) {
      ImageData image = m_currentImageData;
      // Taking focus from the max count box fires its Leave, which applies any typed value before
      // the click acts.
      PnlMain.Focus();
      m_mouseDownPoint = e.Location;
      m_dragOffset = Point.Empty;
      // While an orbit animates or a tour runs, any button only stops it.
      if (IsOrbitDrawInProgress()) {
        m_currentOrbit.StopOrbitDraw = true;
      }
      else if (m_isShowing3D) {
        Point p = image.Get2DPointFrom3DPoint(e.Location, m_currentSetType);
        if (e.Button == MouseButtons.Left && p.X >= 0) {
          MakeOrbit(new Orbit(image, p, m_currentSetType), m_isAnimatingOrbit);
        }
      }
      else if (e.Button == MouseButtons.Left) {
        if (m_currentSetType == SetTypeEnum.MANDELBROT && image.IsJuliaStartBoxVisible(e.Location)) {
          m_isDraggingJuliaSetC = true;
        }
        else if (m_currentOrbit != null && m_currentOrbit.IsStartBoxVisible(e.Location)) {
          m_currentOrbit.Grab();
          // Save is also called before a pan, the other drag in which Move shifts the orbit by the
          // drag offset.
          m_currentOrbit.Save();
        }
        else {
          MakeOrbit(new Orbit(image, e.Location, m_currentSetType), m_isAnimatingOrbit);
        }
      }
      else if (e.Button == MouseButtons.Right) {
        m_isDrawingZoomBox = true;
        // Clears the old box; moves and the release size the new one.
        image.ZoomBox.Reset();
      }
      else if (e.Button == MouseButtons.Middle) {
        m_isPanning = true;
        if (m_currentOrbit != null) {
          m_currentOrbit.Save();
        }
      }
    } // PnlMain_MouseDown

    private void PnlMain_MouseMove(object sender, MouseEventArgs e) {
      ImageData image = m_currentImageData;
      m_mousePoint = e.Location;
      // Updated on every move, with or without a button. It is used only while a drag flag is set.
      m_dragOffset = new Point(e.X - m_mouseDownPoint.X, e.Y - m_mouseDownPoint.Y);
      if (m_isDrawingZoomBox) {
        SetZoomBox(e.Location);
        PnlMain.Invalidate();
      }
      else if (m_isDraggingJuliaSetC) {
        // Only the marker moves during the drag. The plane's C changes on release, which is when
        // the Julia counts are dropped.
        image.MoveJuliaSetC(m_dragOffset);
        PnlMain.Invalidate();
      }
      else if (m_isPanning || (m_currentOrbit != null && m_currentOrbit.IsGrabbed)) {
        if (m_currentOrbit != null) {
          m_currentOrbit.Move(m_dragOffset);
        }
        PnlMain.Invalidate();
      }
      else if (!m_isShowing3D && !IsOrbitDrawInProgress()) {
        image.IsMouseOverJuliaSetC = (m_currentSetType == SetTypeEnum.MANDELBROT && image.IsJuliaStartBoxVisible(e.Location));
        bool isOverOrbitStart = (m_currentOrbit != null && m_currentOrbit.IsStartBoxVisible(e.Location));
        if (m_currentOrbit != null) {
          m_currentOrbit.IsMouseOver = isOverOrbitStart;
        }
        PnlMain.Cursor = (image.IsMouseOverJuliaSetC || isOverOrbitStart) ? Cursors.Hand : Cursors.Default;
      }
      UpdateStatus();
    } // PnlMain_MouseMove

    private void PnlMain_MouseUp(object sender, MouseEventArgs e) {
      ImageData image = m_currentImageData;
      Point offset = new Point(e.X - m_mouseDownPoint.X, e.Y - m_mouseDownPoint.Y);
      if (m_isDrawingZoomBox) {
        m_isDrawingZoomBox = false;
        SetZoomBox(e.Location);
        // The new box is also drawn in 3D, so cached 3D pictures are dropped.
        image.Unset3DViewers();
        PnlMain.Invalidate();
      }
      else if (m_isDraggingJuliaSetC) {
        m_isDraggingJuliaSetC = false;
        // A click on the marker with no movement leaves C unchanged.
        if (offset != Point.Empty) {
          Point c = image.GetPointFromComplex(image.JuliaSetC.Location);
          // Adds the drag to the marker's pixel position; for example, C at (300, 200) dragged by
          // (15, -10) moves to (315, 190).
          image.SetJuliaSetCWithOffset(new Point(c.X + offset.X, c.Y + offset.Y));
          JuliaSetCChanged();
        }
        PnlMain.Invalidate();
      }
      else if (m_currentOrbit != null && m_currentOrbit.IsGrabbed) {
        m_currentOrbit.Release();
        Point start = image.GetPointFromComplex(m_currentOrbit.OrbitStart.Location);
        // The orbit is rebuilt at the dropped position, animated if animation is enabled.
        MakeOrbit(new Orbit(image, new Point(start.X + offset.X, start.Y + offset.Y), m_currentSetType), m_isAnimatingOrbit);
      }
      else if (m_isPanning) {
        m_isPanning = false;
        // A middle click without movement just repaints the unshifted bitmap.
        if (offset != Point.Empty) {
          Pan(offset);
        }
        else {
          PnlMain.Invalidate();
        }
      }
      m_dragOffset = Point.Empty;
    } // PnlMain_MouseUp

    /// <summary>
    /// The box runs from the press to the mouse, its height kept to the image's aspect ratio. A
    /// click without a drag gives a box of no size, which is not valid.
    /// </summary>
    private void SetZoomBox(Point p) {
      ImageData image = m_currentImageData;
      // Width follows the horizontal drag and height follows from the aspect ratio; the mouse Y
      // sets only the direction. For example, with an AspectRatio of 1.6, a press at (400, 300)
      // and the mouse at (200, 250): width 200, height 125, left 200, top 300 - 125 = 175.
      int width = Math.Abs(p.X - m_mouseDownPoint.X);
      int height = (int)(width / image.AspectRatio);
      int left = Math.Min(p.X, m_mouseDownPoint.X);
      int top = (p.Y < m_mouseDownPoint.Y) ? m_mouseDownPoint.Y - height : m_mouseDownPoint.Y;
      image.ZoomBox.SetScreenRectangle(left, top, width, height);
    } // SetZoomBox

    private void FormMain_KeyDown(object sender, KeyEventArgs e) {
      // Keys typed into the max count box stay there.
      if (!TxtMaxCount.Focused) {
        // KeyPreview sends keys here first. KeyData carries the modifiers, so HandlePreviewKeyDown
        // can drop modified keys.
        HandlePreviewKeyDown(sender, new PreviewKeyDownEventArgs(e.KeyData));
      }
    } // FormMain_KeyDown

    private void TxtMaxCount_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Enter) {
        // Keeps Enter out of the text box.
        e.SuppressKeyPress = true;
        // Hands the keys back to the window's commands; leaving the box applies its value.
        PnlMain.Focus();
      }
    } // TxtMaxCount_KeyDown

    private void TxtMaxCount_Leave(object sender, EventArgs e) {
      // Runs whenever focus leaves the box, whether by Enter or by a click on the panel.
      SetMaxCountFromBox();
    } // TxtMaxCount_Leave

    private void MnuCommand_Click(object sender, EventArgs e) {
      // Each menu item wired to this handler must carry a Keys value in Tag, or the cast fails.
      HandlePreviewKeyDown(sender, new PreviewKeyDownEventArgs((Keys)((ToolStripItem)sender).Tag));
    } // MnuCommand_Click

    private void FormMain_FormClosing(object sender, FormClosingEventArgs e) {
      // Ends a running animation or tour, whose loop would otherwise go on after the window.
      StopOrbitDraw();
    } // FormMain_FormClosing

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.MnuMain = new System.Windows.Forms.MenuStrip();
      this.MnuView = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuZoomIn = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuBack = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuForward = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuFirst = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuLast = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuJuliaSet = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuSeeThrough = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuAxes = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuOrbit = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuComplexPoint = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuAnimateOrbit = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuStopOrbitDraw = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuClearOrbit = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuRandomTour = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuColors = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuGradientColorEditor = new System.Windows.Forms.ToolStripMenuItem();
      this.Mnu3D = new System.Windows.Forms.ToolStripMenuItem();
      this.Mnu3DView = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuElevation = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuZoomBoxIn3D = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuAnimate3DDraw = new System.Windows.Forms.ToolStripMenuItem();
      this.LblMaxCount = new System.Windows.Forms.Label();
      this.TxtMaxCount = new System.Windows.Forms.TextBox();
      this.PnlMain = new Mandelbrot.DblBufferedPanel();
      this.StsMain = new System.Windows.Forms.StatusStrip();
      this.LblStatus = new System.Windows.Forms.ToolStripStatusLabel();
      this.MnuMain.SuspendLayout();
      this.StsMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // MnuMain
      // 
      this.MnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuView,
            this.MnuOrbit,
            this.MnuColors,
            this.Mnu3D});
      this.MnuMain.Dock = System.Windows.Forms.DockStyle.None;
      this.MnuMain.Location = new System.Drawing.Point(0, 0);
      this.MnuMain.Name = "MnuMain";
      this.MnuMain.Size = new System.Drawing.Size(800, 27);
      this.MnuMain.TabIndex = 0;
      // 
      // MnuView
      // 
      this.MnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuZoomIn,
            this.MnuBack,
            this.MnuForward,
            this.MnuFirst,
            this.MnuLast,
            new System.Windows.Forms.ToolStripSeparator(),
            this.MnuJuliaSet,
            this.MnuSeeThrough,
            this.MnuAxes});
      this.MnuView.Name = "MnuView";
      this.MnuView.Text = "View";
      // 
      // MnuZoomIn
      // 
      this.MnuZoomIn.Name = "MnuZoomIn";
      this.MnuZoomIn.ShortcutKeyDisplayString = "Z";
      this.MnuZoomIn.Tag = System.Windows.Forms.Keys.Z;
      this.MnuZoomIn.Text = "Zoom In";
      this.MnuZoomIn.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuBack
      // 
      this.MnuBack.Name = "MnuBack";
      this.MnuBack.ShortcutKeyDisplayString = "B";
      this.MnuBack.Tag = System.Windows.Forms.Keys.B;
      this.MnuBack.Text = "Back";
      this.MnuBack.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuForward
      // 
      this.MnuForward.Name = "MnuForward";
      this.MnuForward.ShortcutKeyDisplayString = "F";
      this.MnuForward.Tag = System.Windows.Forms.Keys.F;
      this.MnuForward.Text = "Forward";
      this.MnuForward.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuFirst
      // 
      this.MnuFirst.Name = "MnuFirst";
      this.MnuFirst.ShortcutKeyDisplayString = "Home";
      this.MnuFirst.Tag = System.Windows.Forms.Keys.Home;
      this.MnuFirst.Text = "First";
      this.MnuFirst.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuLast
      // 
      this.MnuLast.Name = "MnuLast";
      this.MnuLast.ShortcutKeyDisplayString = "End";
      this.MnuLast.Tag = System.Windows.Forms.Keys.End;
      this.MnuLast.Text = "Last";
      this.MnuLast.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuJuliaSet
      // 
      this.MnuJuliaSet.Name = "MnuJuliaSet";
      this.MnuJuliaSet.ShortcutKeyDisplayString = "J";
      this.MnuJuliaSet.Tag = System.Windows.Forms.Keys.J;
      this.MnuJuliaSet.Text = "Julia Set";
      this.MnuJuliaSet.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuSeeThrough
      // 
      this.MnuSeeThrough.Name = "MnuSeeThrough";
      this.MnuSeeThrough.ShortcutKeyDisplayString = "S";
      this.MnuSeeThrough.Tag = System.Windows.Forms.Keys.S;
      this.MnuSeeThrough.Text = "See Through to Mandelbrot";
      this.MnuSeeThrough.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuAxes
      // 
      this.MnuAxes.Name = "MnuAxes";
      this.MnuAxes.ShortcutKeyDisplayString = "A";
      this.MnuAxes.Tag = System.Windows.Forms.Keys.A;
      this.MnuAxes.Text = "Axes";
      this.MnuAxes.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuOrbit
      // 
      this.MnuOrbit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuComplexPoint,
            this.MnuAnimateOrbit,
            this.MnuStopOrbitDraw,
            this.MnuClearOrbit,
            this.MnuRandomTour});
      this.MnuOrbit.Name = "MnuOrbit";
      this.MnuOrbit.Text = "Orbit";
      // 
      // MnuComplexPoint
      // 
      this.MnuComplexPoint.Name = "MnuComplexPoint";
      this.MnuComplexPoint.ShortcutKeyDisplayString = "P";
      this.MnuComplexPoint.Tag = System.Windows.Forms.Keys.P;
      this.MnuComplexPoint.Text = "Enter Complex Point...";
      this.MnuComplexPoint.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuAnimateOrbit
      // 
      this.MnuAnimateOrbit.Checked = true;
      this.MnuAnimateOrbit.Name = "MnuAnimateOrbit";
      this.MnuAnimateOrbit.ShortcutKeyDisplayString = "N";
      this.MnuAnimateOrbit.Tag = System.Windows.Forms.Keys.N;
      this.MnuAnimateOrbit.Text = "Animate Orbit";
      this.MnuAnimateOrbit.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuStopOrbitDraw
      // 
      this.MnuStopOrbitDraw.Name = "MnuStopOrbitDraw";
      this.MnuStopOrbitDraw.ShortcutKeyDisplayString = "Esc";
      this.MnuStopOrbitDraw.Tag = System.Windows.Forms.Keys.Escape;
      this.MnuStopOrbitDraw.Text = "Stop Orbit Drawing or Tour";
      this.MnuStopOrbitDraw.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuClearOrbit
      // 
      this.MnuClearOrbit.Name = "MnuClearOrbit";
      this.MnuClearOrbit.ShortcutKeyDisplayString = "C";
      this.MnuClearOrbit.Tag = System.Windows.Forms.Keys.C;
      this.MnuClearOrbit.Text = "Clear Orbit";
      this.MnuClearOrbit.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuRandomTour
      // 
      this.MnuRandomTour.Name = "MnuRandomTour";
      this.MnuRandomTour.ShortcutKeyDisplayString = "T";
      this.MnuRandomTour.Tag = System.Windows.Forms.Keys.T;
      this.MnuRandomTour.Text = "Random Tour";
      this.MnuRandomTour.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuColors
      // 
      this.MnuColors.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuGradientColorEditor});
      this.MnuColors.Name = "MnuColors";
      this.MnuColors.Text = "Colors";
      // 
      // MnuGradientColorEditor
      // 
      this.MnuGradientColorEditor.Name = "MnuGradientColorEditor";
      this.MnuGradientColorEditor.ShortcutKeyDisplayString = "G";
      this.MnuGradientColorEditor.Tag = System.Windows.Forms.Keys.G;
      this.MnuGradientColorEditor.Text = "Gradient Color Editor...";
      this.MnuGradientColorEditor.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // Mnu3D
      // 
      this.Mnu3D.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Mnu3DView,
            this.MnuElevation,
            this.MnuZoomBoxIn3D,
            this.MnuAnimate3DDraw});
      this.Mnu3D.Name = "Mnu3D";
      this.Mnu3D.Text = "3D";
      // 
      // Mnu3DView
      // 
      this.Mnu3DView.Name = "Mnu3DView";
      this.Mnu3DView.ShortcutKeyDisplayString = "D";
      this.Mnu3DView.Tag = System.Windows.Forms.Keys.D;
      this.Mnu3DView.Text = "3D View";
      this.Mnu3DView.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuElevation
      // 
      this.MnuElevation.Checked = true;
      this.MnuElevation.Name = "MnuElevation";
      this.MnuElevation.ShortcutKeyDisplayString = "E";
      this.MnuElevation.Tag = System.Windows.Forms.Keys.E;
      this.MnuElevation.Text = "Elevation";
      this.MnuElevation.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuZoomBoxIn3D
      // 
      this.MnuZoomBoxIn3D.Checked = true;
      this.MnuZoomBoxIn3D.Name = "MnuZoomBoxIn3D";
      this.MnuZoomBoxIn3D.ShortcutKeyDisplayString = "X";
      this.MnuZoomBoxIn3D.Tag = System.Windows.Forms.Keys.X;
      this.MnuZoomBoxIn3D.Text = "Zoom Box";
      this.MnuZoomBoxIn3D.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // MnuAnimate3DDraw
      // 
      this.MnuAnimate3DDraw.Name = "MnuAnimate3DDraw";
      this.MnuAnimate3DDraw.ShortcutKeyDisplayString = "M";
      this.MnuAnimate3DDraw.Tag = System.Windows.Forms.Keys.M;
      this.MnuAnimate3DDraw.Text = "Animate Drawing";
      this.MnuAnimate3DDraw.Click += new System.EventHandler(this.MnuCommand_Click);
      // 
      // LblMaxCount
      // 
      this.LblMaxCount.AutoSize = true;
      this.LblMaxCount.Location = new System.Drawing.Point(820, 5);
      this.LblMaxCount.Name = "LblMaxCount";
      this.LblMaxCount.Text = "Max Count:";
      // 
      // TxtMaxCount
      // 
      this.TxtMaxCount.Location = new System.Drawing.Point(910, 2);
      this.TxtMaxCount.Name = "TxtMaxCount";
      this.TxtMaxCount.Size = new System.Drawing.Size(80, 23);
      this.TxtMaxCount.TabStop = false;
      this.TxtMaxCount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtMaxCount_KeyDown);
      this.TxtMaxCount.Leave += new System.EventHandler(this.TxtMaxCount_Leave);
      // 
      // PnlMain
      // 
      this.PnlMain.BackColor = System.Drawing.Color.Black;
      this.PnlMain.Location = new System.Drawing.Point(0, 27);
      this.PnlMain.Name = "PnlMain";
      this.PnlMain.Size = new System.Drawing.Size(1000, 600);
      this.PnlMain.TabIndex = 1;
      this.PnlMain.Paint += new System.Windows.Forms.PaintEventHandler(this.PnlMain_Paint);
      this.PnlMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PnlMain_MouseDown);
      this.PnlMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PnlMain_MouseMove);
      this.PnlMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PnlMain_MouseUp);
      // 
      // StsMain
      // 
      this.StsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LblStatus});
      this.StsMain.Location = new System.Drawing.Point(0, 627);
      this.StsMain.Name = "StsMain";
      this.StsMain.Size = new System.Drawing.Size(1000, 22);
      this.StsMain.SizingGrip = false;
      this.StsMain.TabIndex = 2;
      // 
      // LblStatus
      // 
      this.LblStatus.Name = "LblStatus";
      this.LblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // FormMain
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(1000, 649);
      this.Controls.Add(this.TxtMaxCount);
      this.Controls.Add(this.LblMaxCount);
      this.Controls.Add(this.PnlMain);
      this.Controls.Add(this.StsMain);
      this.Controls.Add(this.MnuMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.KeyPreview = true;
      this.MainMenuStrip = this.MnuMain;
      this.MaximizeBox = false;
      this.Name = "FormMain";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Mandelbrot";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyDown);
      this.MnuMain.ResumeLayout(false);
      this.MnuMain.PerformLayout();
      this.StsMain.ResumeLayout(false);
      this.StsMain.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  } // end of class
}
