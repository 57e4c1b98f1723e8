/*
 * Exercises FormMain end to end through the Ui helpers. Each test builds a fresh window, drives it
 * with simulated keys, mouse drags and text entry, then checks the current ImageData, its history
 * links, its per-row iteration counts and the painted picture. The only shared state is two fixed
 * complex points: one whose pixel paints black and one whose pixel does not. The helpers at the
 * end answer the modal complex-point dialog from a timer, find a pixel by comparing two row
 * arrays, and count non-background pixels in the 3D view. Tests that open dialogs or run the tour
 * call Show first.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Mandelbrot.Tests
{
    /// <summary>
    /// Each test builds the window as Program does and works it through its keys and mouse.
    /// </summary>
    public class FormMainTests
    {
        /// <summary>
        /// A point whose pixel the start image paints black, with count 0 at the default max count
        /// of 1000.
        /// </summary>
        private static readonly ComplexNumber Inside = new ComplexNumber(-0.2, 0.0);
        /// <summary>
        /// A point whose pixel is coloured, so the palette and escape counts can be read there.
        /// </summary>
        private static readonly ComplexNumber Outside = new ComplexNumber(1.0, 0.5);

        [Fact]
        public void StartShowsTheColouredMandelbrotSetAndTheStatusFollowsTheMouse()
        {
            // Construction alone builds and counts the first image; the pixel checks that follow
            // read it without calling Show.
            using (FormMain form = new FormMain())
            {
                Assert.Equal(SetTypeEnum.MANDELBROT, form.CurrentSetType);
                Assert.Equal(Color.Black.ToArgb(), Ui.At(form, Inside).ToArgb());
                Assert.NotEqual(Color.Black.ToArgb(), Ui.At(form, Outside).ToArgb());

                Point p = form.CurrentImageData.GetPointFromComplex(Outside);
                // Moving with no button held only updates the status. The status must carry the
                // complex coordinate, the iteration count for that pixel and the max count of
                // 1000.
                Ui.Mouse(form.MainPanel, "OnMouseMove", MouseButtons.None, p);
                string status = Ui.Status(form);
                Assert.Contains(form.CurrentImageData.GetComplexFromPoint(p).ToString(), status);
                Assert.Contains("Count: " + form.CurrentImageData.GetIterationCountForPoint(p, SetTypeEnum.MANDELBROT), status);
                Assert.Contains("Max Count: 1000", status);

                // Handed no palette, ColorImage colours with the one the window builds for the set type.
                Bitmap bitmap = new Bitmap(form.CurrentImageData.Width, form.CurrentImageData.Height);
                bool isImageLocked = false;
                // Comparing at the Outside pixel ties the palette ColorImage falls back to with
                // the one the window painted. isImageLocked is passed by ref and starts false.
                form.CurrentImageData.ColorImage(bitmap, null, null, ref isImageLocked, false, SetTypeEnum.MANDELBROT);
                Assert.Equal(Ui.At(form, Outside).ToArgb(), bitmap.GetPixel(p.X, p.Y).ToArgb());
            }
        }

        [Fact]
        public void ZoomInThenBackForwardFirstAndLastWalkTheHistory()
        {
            using (FormMain form = new FormMain())
            {
                ImageData first = form.CurrentImageData;
                // A right drag from (400,200) to (500,260) sets the zoom box. Its width is 100,
                // but its height comes from width divided by aspect ratio, not from the 60-pixel
                // drag. For an aspect ratio of 1.6, the height would be 62.
                Ui.Drag(form, MouseButtons.Right, new Point(400, 200), new Point(500, 260));
                Rectangle box = first.ZoomBox.ScreenRectangle;
                Assert.Equal(new Rectangle(400, 200, 100, (int)(100 / first.AspectRatio)), box);

                // Z zooms into the box and links a new ImageData forward from the first, which in
                // turn links back to it. A 100-pixel box gives magnification first.Width / 100,
                // for example 10 for a 1000-pixel-wide image, and the status shows it.
                Ui.Key(form, Keys.Z);
                ImageData zoomed = form.CurrentImageData;
                Assert.Same(zoomed, first.ForwardLink);
                Assert.Same(first, zoomed.BackwardLink);
                Assert.Equal(first.Width / 100.0, zoomed.Magnification, 6);
                // The zoomed image's upper-left corner is the complex value of the box's top-left
                // pixel.
                Assert.Equal(first.GetComplexFromPoint(box.Location).Real, zoomed.UpperLeft.Real, 12);
                Assert.True(zoomed.IsImageSet(SetTypeEnum.MANDELBROT));
                Assert.Contains("Magnification: 10", Ui.Status(form));

                // Going back keeps the box on the first image, with X allowed to land one pixel
                // either way.
                Ui.Key(form, Keys.B);
                Assert.Same(first, form.CurrentImageData);
                Assert.True(first.ZoomBox.IsValid());
                Assert.InRange(first.ZoomBox.ScreenRectangle.X, box.X - 1, box.X + 1);
                // A second B at the start of the history stays on the first image rather than
                // failing.
                Ui.Key(form, Keys.B);
                Assert.Same(first, form.CurrentImageData);
                Ui.Key(form, Keys.F);
                Assert.Same(zoomed, form.CurrentImageData);
                // Home and End jump to the two ends of the history chain.
                Ui.Key(form, Keys.Home);
                Assert.Same(first, form.CurrentImageData);
                Ui.Key(form, Keys.End);
                Assert.Same(zoomed, form.CurrentImageData);
            }
        }

        [Fact]
        public void AClickLeavesNoBoxAndAZoomFromAnEarlierImageDropsTheForwardChain()
        {
            using (FormMain form = new FormMain())
            {
                ImageData first = form.CurrentImageData;
                // A drag that ends where it began leaves no valid box, so the following Z does
                // nothing.
                Ui.Drag(form, MouseButtons.Right, new Point(400, 200), new Point(400, 200));
                Assert.False(first.ZoomBox.IsValid());
                Ui.Key(form, Keys.Z);
                Assert.Same(first, form.CurrentImageData);

                Ui.Drag(form, MouseButtons.Right, new Point(400, 200), new Point(500, 260));
                Ui.Key(form, Keys.Z);
                // After zooming and going back, a new zoom from the first image replaces its
                // forward link. The earlier zoomed image drops out, and the new one has no forward
                // link. Its 200-pixel box gives first.Width / 200.
                Ui.Key(form, Keys.B);
                Ui.Drag(form, MouseButtons.Right, new Point(100, 100), new Point(300, 200));
                Ui.Key(form, Keys.Z);
                Assert.Same(first, form.CurrentImageData.BackwardLink);
                Assert.Null(form.CurrentImageData.ForwardLink);
                Assert.Equal(first.Width / 200.0, form.CurrentImageData.Magnification, 6);
            }
        }

        [Fact]
        public void PanKeepsTheCoveredCountsComputesTheStripAndReplacesTheImageInTheHistory()
        {
            using (FormMain form = new FormMain())
            {
                Ui.Drag(form, MouseButtons.Right, new Point(200, 100), new Point(700, 400));
                Ui.Key(form, Keys.Z);
                ImageData old = form.CurrentImageData;
                // A middle click without movement keeps the same image object.
                Ui.Drag(form, MouseButtons.Middle, new Point(300, 300), new Point(300, 300));
                Assert.Same(old, form.CurrentImageData);

                // A middle drag by (+100, -10) builds a new image that takes the old one's place
                // in the history. The old image's back neighbour now points forward to it, and the
                // magnification is unchanged.
                Ui.Drag(form, MouseButtons.Middle, new Point(300, 300), new Point(400, 290));
                ImageData panned = form.CurrentImageData;
                Assert.NotSame(old, panned);
                Assert.Same(panned, old.BackwardLink.ForwardLink);
                Assert.Same(old.BackwardLink, panned.BackwardLink);
                Assert.Equal(old.Magnification, panned.Magnification, 9);
                int max = panned.MaxCount(SetTypeEnum.MANDELBROT);
                // The content moved right 100 and up 10. For x of 100 or more, panned pixel (x, y)
                // must equal old pixel (x-100, y+10). The uncovered strip x < 100 must hold fresh
                // counts at the panned image's max. The steps of 7, 13 and 3 only sample the rows
                // and columns.
                for (int y = 0; y < panned.Height - 10; y += 7)
                {
                    for (int x = 100; x < panned.Width; x += 13)
                    {
                        Assert.Equal(old.MandelbrotRows[y + 10].Pixels[x - 100], panned.MandelbrotRows[y].Pixels[x]);
                    }
                    for (int x = 0; x < 100; x += 3)
                    {
                        int expected = panned.GetComplexFromPoint(new Point(x, y)).GetMandelbrotCount(max);
                        Assert.Equal(expected, panned.MandelbrotRows[y].Pixels[x]);
                    }
                }
            }
        }

        [Fact]
        public void LoweringAndRaisingTheMaxCountRecountsTheImage()
        {
            using (FormMain form = new FormMain())
            {
                ImageData image = form.CurrentImageData;
                // Copied so the check compares against the counts from before the change, even if
                // the row's array is rewritten in place.
                int[] before = (int[])image.MandelbrotRows[300].Pixels.Clone();

                Ui.SetMaxCountBox(form, "20");
                Assert.Equal(20, image.MaxCount(SetTypeEnum.MANDELBROT));
                int[] lowered = image.MandelbrotRows[300].Pixels;
                // Lowering to 20 keeps counts up to 20 and turns any higher count into 0. For
                // example, 35 becomes 0 and 12 stays 12.
                for (int x = 0; x < before.Length; x++)
                {
                    Assert.Equal(before[x] > 20 ? 0 : before[x], lowered[x]);
                }
                // At least one pixel must have crossed the new limit, or the loop above proves
                // nothing.
                Assert.Contains(lowered, count => count == 0);
                Assert.Contains("Max Count: 20", Ui.Status(form));

                int[] at20 = (int[])lowered.Clone();
                Ui.SetMaxCountBox(form, "2000");
                // Raising to 2000 keeps every nonzero count and recounts only the 0 pixels with
                // the new max.
                for (int x = 0; x < at20.Length; x++)
                {
                    int expected = at20[x] == 0 ? image.GetComplexFromPoint(new Point(x, 300)).GetMandelbrotCount(2000) : at20[x];
                    Assert.Equal(expected, image.MandelbrotRows[300].Pixels[x]);
                }

                // Text that is not a number leaves the max at 2000 and puts "2000" back in the
                // box. Empty text also leaves the max alone.
                Ui.SetMaxCountBox(form, "lots");
                Assert.Equal(2000, image.MaxCount(SetTypeEnum.MANDELBROT));
                Assert.Equal("2000", form.Controls["TxtMaxCount"].Text);
                Ui.SetMaxCountBox(form, "");
                Assert.Equal(2000, image.MaxCount(SetTypeEnum.MANDELBROT));
            }
        }

        [Fact]
        public void AxesToggleOnAndOff()
        {
            using (FormMain form = new FormMain())
            {
                // This point lies on the imaginary axis, so A's axes paint it white only while
                // they are shown.
                ComplexNumber onImaginaryAxis = new ComplexNumber(0.0, -1.0);
                Assert.NotEqual(Color.White.ToArgb(), Ui.At(form, onImaginaryAxis).ToArgb());
                Ui.Key(form, Keys.A);
                Assert.Equal(Color.White.ToArgb(), Ui.At(form, onImaginaryAxis).ToArgb());
                Ui.Key(form, Keys.A);
                Assert.NotEqual(Color.White.ToArgb(), Ui.At(form, onImaginaryAxis).ToArgb());
            }
        }

        [Fact]
        public void DraggingTheJuliaMarkerGivesEveryImageTheNewCAndTheJuliaViewUsesIt()
        {
            using (FormMain form = new FormMain())
            {
                ImageData first = form.CurrentImageData;
                // J switches to the Julia view and computes Julia counts for the current image. A
                // second J returns to the Mandelbrot view.
                Ui.Key(form, Keys.J);
                Assert.Equal(SetTypeEnum.JULIA, form.CurrentSetType);
                Assert.True(first.IsImageSet(SetTypeEnum.JULIA));
                Ui.Key(form, Keys.J);
                Ui.Drag(form, MouseButtons.Right, new Point(400, 200), new Point(500, 260));
                Ui.Key(form, Keys.Z);
                Ui.Key(form, Keys.B);

                Ui.Picture(form);   // the marker is where it was last painted
                // The marker's screen position is taken from JuliaSetC through the first image's
                // mapping.
                Point marker = first.GetPointFromComplex(first.JuliaSetC.Location);
                // A left drag starting on the marker moves C to the drop point. The new C must
                // reach both the first image and its forward image, must clear the first image's
                // Julia counts, and must leave no orbit.
                Ui.Drag(form, MouseButtons.Left, marker, new Point(marker.X + 60, marker.Y + 30));
                ComplexNumber c = first.GetComplexFromPoint(new Point(marker.X + 60, marker.Y + 30));
                Assert.Equal(c.Real, first.JuliaSetC.Location.Real, 12);
                Assert.Equal(c.Imaginary, first.ForwardLink.JuliaSetC.Location.Imaginary, 12);
                Assert.False(first.IsImageSet(SetTypeEnum.JULIA));
                Assert.Null(form.CurrentOrbit);

                // Showing the Julia view again recounts with the new C, checked on row 250 every
                // 11 pixels against GetJuliaCount at max 1000.
                Ui.Key(form, Keys.J);
                Assert.Contains("Julia Set", Ui.Status(form));
                for (int x = 0; x < first.Width; x += 11)
                {
                    int expected = first.GetComplexFromPoint(new Point(x, 250)).GetJuliaCount(c.Real, c.Imaginary, 1000);
                    Assert.Equal(expected, first.JuliaRows[250].Pixels[x]);
                }
                // The forward image also holds the new C and has Julia counts once it is current.
                Ui.Key(form, Keys.F);
                Assert.Equal(c.Real, form.CurrentImageData.JuliaSetC.Location.Real, 12);
                Assert.True(form.CurrentImageData.IsImageSet(SetTypeEnum.JULIA));
            }
        }

        [Fact]
        public void SeeThroughColoursTheJuliaInteriorWithTheMandelbrotColours()
        {
            using (FormMain form = new FormMain())
            {
                ImageData image = form.CurrentImageData;
                Ui.Key(form, Keys.J);
                // Julia counts must exist before the search, hence the J above. The pixel sought
                // is 0 in the Julia set but escapes in the Mandelbrot set.
                Point p = FindPixel(image.JuliaRows, image.MandelbrotRows, (julia, mandelbrot) => julia == 0 && mandelbrot != 0);
                Ui.Key(form, Keys.J);
                Color mandelbrotColor = Ui.Picture(form).GetPixel(p.X, p.Y);
                Ui.Key(form, Keys.J);
                // Without see-through, the Julia interior paints black; S switches it to the
                // Mandelbrot colour recorded for that pixel.
                Assert.Equal(Color.Black.ToArgb(), Ui.Picture(form).GetPixel(p.X, p.Y).ToArgb());
                Ui.Key(form, Keys.S);
                Assert.Equal(mandelbrotColor.ToArgb(), Ui.Picture(form).GetPixel(p.X, p.Y).ToArgb());
            }
        }

        [Fact]
        public void AClickDrawsThatPointsOrbitWhoseStartCanBeDraggedAndCleared()
        {
            using (FormMain form = new FormMain())
            {
                ImageData image = form.CurrentImageData;
                Point p = new Point(600, 250);
                // A left press and release at the same point draw the orbit from that point. The
                // orbit has as many line points as GetOrbitLines returns at max 1000.
                Ui.Mouse(form.MainPanel, "OnMouseDown", MouseButtons.Left, p);
                Ui.Mouse(form.MainPanel, "OnMouseUp", MouseButtons.Left, p);
                Orbit orbit = form.CurrentOrbit;
                Assert.True(orbit.IsSet());
                Assert.False(orbit.IsOrbitDrawInProgress);
                Assert.Equal(image.GetComplexFromPoint(p).Real, orbit.OrbitStart.Location.Real, 12);
                Assert.Equal(image.GetOrbitLines(image.GetComplexFromPoint(p), 1000, SetTypeEnum.MANDELBROT).Length,
                             orbit.LinePoints.Length);

                // Dragging from the orbit start replaces the orbit with a new one starting at the
                // drop point.
                Ui.Drag(form, MouseButtons.Left, p, new Point(640, 260));
                Assert.NotSame(orbit, form.CurrentOrbit);
                Assert.Equal(image.GetComplexFromPoint(new Point(640, 260)).Imaginary,
                             form.CurrentOrbit.OrbitStart.Location.Imaginary, 12);

                // C clears the orbit, leaving CurrentOrbit null.
                Ui.Key(form, Keys.C);
                Assert.Null(form.CurrentOrbit);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheComplexPointDialogPutsAnOrbitOrTheJuliaCAtTheTypedPoint(bool orbitStart)
        {
            using (FormMain form = new FormMain())
            {
                // P opens a modal dialog that blocks until answered, so the answer is armed on a
                // timer beforehand. The timer's ticks run inside the dialog's message loop.
                form.Show();
                ComplexNumber oldC = new ComplexNumber(form.CurrentImageData.JuliaSetC.Location);
                AnswerComplexPointDialog("-0.5", "0.25", orbitStart, "BtnOK");
                Ui.Key(form, Keys.P);
                ComplexNumber expected = orbitStart ? form.CurrentOrbit.OrbitStart.Location : form.CurrentImageData.JuliaSetC.Location;
                Assert.Equal(-0.5, expected.Real, 12);
                Assert.Equal(0.25, expected.Imaginary, 12);
                // The Julia C changes only when the Julia option is chosen, and an orbit exists
                // only for the orbit option.
                Assert.Equal(orbitStart ? oldC.Real : -0.5, form.CurrentImageData.JuliaSetC.Location.Real, 12);
                Assert.Equal(orbitStart, form.CurrentOrbit != null);

                // Cancel with the other option leaves the value set by the first dialog at -0.5.
                AnswerComplexPointDialog("0.3", "0.3", !orbitStart, "BtnCancel");
                Ui.Key(form, Keys.P);
                Assert.Equal(-0.5, (orbitStart ? form.CurrentOrbit.OrbitStart : form.CurrentImageData.JuliaSetC).Location.Real, 12);
            }
        }

        [Fact]
        public void TheGradientPaletteRecoloursTheImageAndCanSetTheColourForAllPalettes()
        {
            using (FormMain form = new FormMain())
            {
                ImageData image = form.CurrentImageData;
                form.AllowWaitCursor = false;
                // Red to lime over 10 steps, with white as the interior colour for this palette
                // only, since the last argument is false.
                form.SetGradientPalette(Color.Red, Color.Lime, Color.White, 10, false);
                form.AllowWaitCursor = true;
                Point p = image.GetPointFromComplex(Outside);
                int count = image.MandelbrotRows[p.Y].Pixels[p.X];
                // The gradient step is the count's low ten bits plus one; for example, count 37
                // gives step 38 of 10.
                Color expected = Utility.GetGradientColor(Color.Red, Color.Lime, (count & 0x3FF) + 1, 10);
                Assert.Equal(expected.ToArgb(), Ui.At(form, Outside).ToArgb());
                Assert.Equal(Color.White.ToArgb(), Ui.At(form, Inside).ToArgb());

                Ui.Key(form, Keys.J);
                // After the call with false, the Julia interior is still black. The later call
                // with true must make it blue in every palette.
                Point inJulia = FindPixel(image.JuliaRows, image.JuliaRows, (julia, same) => julia == 0);
                Assert.Equal(Color.Black.ToArgb(), Ui.Picture(form).GetPixel(inJulia.X, inJulia.Y).ToArgb());
                Ui.Key(form, Keys.J);
                form.SetGradientPalette(Color.Red, Color.Lime, Color.Blue, 10, true);
                Ui.Key(form, Keys.J);
                Assert.Equal(Color.Blue.ToArgb(), Ui.Picture(form).GetPixel(inJulia.X, inJulia.Y).ToArgb());
            }
        }

        [Fact]
        public void TheGradientEditorOpensOnTheMainWindowAndPassesItsKeysOn()
        {
            using (FormMain form = new FormMain())
            {
                form.Show();
                // G opens the gradient editor owned by the main window. A J pressed in the
                // editor's OK button must reach the main form and switch to the Julia view.
                Ui.Key(form, Keys.G);
                FormGradientColorEditor editor = Ui.OpenForm<FormGradientColorEditor>();
                Assert.Same(form, editor.Owner);
                Button ok = (Button)editor.Controls["BtnOK"];
                typeof(Control).GetMethod("OnPreviewKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                               .Invoke(ok, new object[] { new PreviewKeyDownEventArgs(Keys.J) });
                Assert.Equal(SetTypeEnum.JULIA, form.CurrentSetType);
                editor.Close();
            }
        }

        [Fact]
        public void The3DViewMapsAScreenPointBackToTheImagePixelItShowsAndTakesAnOrbitClick()
        {
            using (FormMain form = new FormMain())
            {
                ImageData image = form.CurrentImageData;
                // The flat 2D picture is read from the private field before D switches to the 3D
                // view.
                Bitmap flat = Ui.Field<Bitmap>(form, "m_bitmap");
                Ui.Key(form, Keys.D);
                Bitmap surface = Ui.Picture(form);
                int mapped = 0;
                for (int y = 0; y < surface.Height; y += 9)
                {
                    for (int x = 0; x < surface.Width; x += 9)
                    {
                        // Each sampled screen point either maps back to an image pixel whose flat
                        // colour it shows, or maps to a negative X and shows the DimGray
                        // background. More than 1000 of the samples must map.
                        Point p = image.Get2DPointFrom3DPoint(new Point(x, y), SetTypeEnum.MANDELBROT);
                        if (p.X >= 0)
                        {
                            mapped++;
                            Assert.Equal(flat.GetPixel(p.X, p.Y).ToArgb(), surface.GetPixel(x, y).ToArgb());
                        }
                        else
                        {
                            Assert.Equal(Color.DimGray.ToArgb(), surface.GetPixel(x, y).ToArgb());
                        }
                    }
                }
                Assert.True(mapped > 1000, mapped.ToString());

                // In the 3D view, the status and a left press use the image pixel mapped from the
                // screen point, not the screen point itself.
                Point screen = new Point(500, 500);
                Point pixel = image.Get2DPointFrom3DPoint(screen, SetTypeEnum.MANDELBROT);
                Ui.Mouse(form.MainPanel, "OnMouseMove", MouseButtons.None, screen);
                Assert.Contains(image.GetComplexFromPoint(pixel).ToString(), Ui.Status(form));
                Ui.Mouse(form.MainPanel, "OnMouseDown", MouseButtons.Left, screen);
                Assert.Equal(image.GetComplexFromPoint(pixel).Real, form.CurrentOrbit.OrbitStart.Location.Real, 12);
            }
        }

        [Fact]
        public void ElevationRaisesTheSetAboveTheFlatSurface()
        {
            using (FormMain form = new FormMain())
            {
                Ui.Key(form, Keys.D);
                // With elevation on, many non-background pixels reach into the top two fifths of
                // the panel. E flattens the surface so none remain there.
                int raised = CountSurfacePixelsAbove(Ui.Picture(form), form.MainPanel.ClientSize.Height * 2 / 5);
                Ui.Key(form, Keys.E);
                int flat = CountSurfacePixelsAbove(Ui.Picture(form), form.MainPanel.ClientSize.Height * 2 / 5);
                Assert.Equal(0, flat);
                Assert.True(raised > 1000, raised.ToString());
            }
        }

        [Fact]
        public void ARandomTourMovesTheOrbitStartAlongItsCurveUntilStopped()
        {
            using (FormMain form = new FormMain())
            {
                form.Show();
                int steps = 0;
                Point[] curve = null;
                // On the fifth paint that has a tour curve, the handler records the curve rounded
                // to pixels and presses Escape to stop the tour.
                form.MainPanel.Paint += (sender, e) =>
                {
                    Bezier tour = Ui.Field<Bezier>(form, "m_tourCurve");
                    if (tour != null && ++steps == 5)
                    {
                        curve = tour.Points.Select(Point.Round).ToArray();
                        Ui.Key(form, Keys.Escape);
                    }
                };
                // The test expects T to return only after the tour is stopped. The orbit start
                // must then sit on a point of the recorded curve.
                Ui.Key(form, Keys.T);
                Orbit orbit = form.CurrentOrbit;
                Assert.False(orbit.IsOrbitDrawInProgress);
                Point start = form.CurrentImageData.GetPointFromComplex(orbit.OrbitStart.Location);
                Assert.Contains(start, curve);
                Assert.True(orbit.IsSet());
            }
        }

        private static void AnswerComplexPointDialog(string real, string imaginary, bool orbitStart, string button)
        {
            // Polls every 50 ms until the dialog is open, then stops itself, fills both boxes,
            // picks the option and clicks the named button.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                FormComplexPoint dialog = Ui.OpenForm<FormComplexPoint>();
                if (dialog != null)
                {
                    timer.Stop();
                    dialog.Controls["TxtReal"].Text = real;
                    dialog.Controls["TxtImaginary"].Text = imaginary;
                    ((RadioButton)dialog.Controls[orbitStart ? "RadOrbitStart" : "RadJuliaStart"]).Checked = true;
                    ((Button)dialog.Controls[button]).PerformClick();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Scans top to bottom, left to right, and returns the first position where match holds for
        /// the pixel in rows and the pixel at the same place in otherRows. Throws if there is none;
        /// otherRows must be at least as large as rows.
        /// </summary>
        private static Point FindPixel(PanelRow[] rows, PanelRow[] otherRows, System.Func<int, int, bool> match)
        {
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Pixels.Length; x++)
                {
                    if (match(rows[y].Pixels[x], otherRows[y].Pixels[x]))
                    {
                        return new Point(x, y);
                    }
                }
            }
            throw new Xunit.Sdk.XunitException("no such pixel");
        }

        private static int CountSurfacePixelsAbove(Bitmap picture, int top)
        {
            // Counts pixels in rows 0 to top-1 that differ from the DimGray background.
            int count = 0;
            for (int y = 0; y < top; y++)
            {
                for (int x = 0; x < picture.Width; x++)
                {
                    count += (picture.GetPixel(x, y).ToArgb() == Color.DimGray.ToArgb()) ? 0 : 1;
                }
            }
            return count;
        }
    }
}
