/*
 * Static helpers for the drawing code. They clamp points and values to ranges, format doubles with
 * a 17-digit fraction, blend gradient colors, clip segments to a rectangle, draw dots and line
 * sets, and cut strings. CropLineInRectangle is the entry point for clipping: it classifies the
 * endpoints and hands the segment to the one-inside or two-outside helper. Both helpers rely on
 * IsValueBetween and the segment's slope.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Mandelbrot
{
	public class Utility
	{

		public static Point GetValidPoint(Point p, int width, int height)
		{
		    return GetValidPoint(p.X, p.Y, width, height);
		}

		/// <summary>
		/// Clamps each coordinate to the range 0 to size minus 1. For example, x = -3 becomes 0 and
		/// x = width + 2 becomes width - 1.
		/// </summary>
		public static Point GetValidPoint(int x, int y, int width, int height)
		{
		    int nx = x;
		    int ny = y;
		    if (nx < 0) nx = 0;
		    else if (nx >= width) nx = width - 1;
		    if (ny < 0) ny = 0;
		    else if (ny >= height) ny = height - 1;
		    return new Point(nx, ny);
		}

		public static Point GetValidPoint(PointD pd, int width, int height)
		{
		    return GetValidPoint((int) pd.X, (int) pd.Y, width, height);
		}

		public static void Sleep(int waitTimeMiliSec)
		{
			System.Threading.Thread.Sleep(waitTimeMiliSec);
		}

		/// <summary>
		/// Splits the magnitude into whole and fractional parts and prints the fraction as exactly
		/// 17 digits with leading zeros. For example, -2.5 gives the negative prefix followed by
		/// 2.50000000000000000.
		/// </summary>
		public static string FormatDouble17(double value, string positivePrefix, string negativePrefix)
		{
		    double aValue = Math.Abs(value);
		    int intvalue = (int)aValue;
		    double decimalValue = aValue - intvalue;
		    long dl = (long) (decimalValue * 1e17);
		    string prefix = value < 0.0 ? negativePrefix : positivePrefix;
		    string fld = dl.ToString("00000000000000000");
		    return prefix + intvalue.ToString() + "." + fld;
		}

		public static Color GetGradientColor(Color color1, Color color2, int count, int gradientWidth)
		{
			float r1 = color1.R;
			float r2 = color2.R;
			float b1 = color1.B;
			float b2 = color2.B;
			float g1 = color1.G;
			float g2 = color2.G;

            // Only the fractional position within the current band counts, so the colors repeat
            // every gradientWidth counts. For example, count 5 and width 4 give frac 0.25, a
            // quarter of the way from color1 to color2.
            double dval = (double)count / gradientWidth;
            double frac = dval - Math.Truncate(dval);

            int red = (int)(r1 + (r2 - r1) * frac);
            int green = (int)(g1 + (g2 - g1) * frac);
            int blue = (int)(b1 + (b2 - b1) * frac);
            return Color.FromArgb(red, green, blue);
		}

		public static bool IsPointInsideRectangle(PointD p, Rectangle r)
		{
		    return IsValueBetween(p.X, r.Left, r.Right) && IsValueBetween(p.Y, r.Top, r.Bottom);
		}

		/// <summary>
		/// Tries the left, right, top and bottom sides in that order, each only when the outside
		/// point lies past that side, using the line through the inside point. For example, in a 0
		/// to 100 square with inside point (50,50) and outside point (150,100), the slope is 0.5
		/// and the right side gives y = 75. Returns null when no side matches.
		/// </summary>
		public static LineD IntersectionLineWithOnePointInside(RectangleF r, PointD insidePoint, PointD outsidePoint, LineD line)
		{
			PointD pout = new PointD();

			bool foundIt = false;
			double slope = line.Slope();
			double top = r.Top;
			double bottom = r.Bottom;
			double left = r.Left;
			double right = r.Right;

			double y;
			double x;

			// try left side first
			if (outsidePoint.X < left)
			{
				y = insidePoint.Y + slope * (left - insidePoint.X);

				if (IsValueBetween(y, top, bottom))
				{
					pout.X = left; pout.Y = y; foundIt = true;
				}
			}
			if (!foundIt)
			{
				if (outsidePoint.X > right)
				{
					y = insidePoint.Y + slope * (right - insidePoint.X);
					if (IsValueBetween(y, top, bottom))
					{
						pout.X = right; pout.Y = y; foundIt = true;
					}
				}
			}
			if (!foundIt)
			{
				if (outsidePoint.Y < top)
				{
					// For the top and bottom sides the slope is inverted so the step is taken in
					// x. With a NaN slope every comparison fails.
					double ni = 1.0 / slope;
					x = (insidePoint.X + ni * (top - insidePoint.Y));

					if (IsValueBetween(x, left, right))
					{
						pout.X = x; pout.Y = top; foundIt = true;
					}
				}
			}
			if (!foundIt)
			{
				if (outsidePoint.Y > bottom)
				{
					double ni = 1.0 / slope;
					x = (insidePoint.X + ni * (bottom - insidePoint.Y));

					if (IsValueBetween(x, left, right))
					{
						pout.X = x; pout.Y = bottom; foundIt = true;
					}
				}
			}
			LineD newLine = null;
			if (foundIt)
			{
				newLine = new LineD(insidePoint, pout);
			}
			return newLine;
		}

		/// <summary>
		/// Collects up to two crossings of the line through p1 with the sides: left and right
		/// first, then top and bottom only while fewer than two have been found. Returns a segment
		/// only when exactly two are found, and null otherwise.
		/// </summary>
		public static LineD IntersectionLineWithTwoOutsidePoints(RectangleF r, PointD p1, PointD p2, LineD line)
		{
			PointD[] points = new PointD[2];
			points[0] = new PointD();
			points[1] = new PointD();

			int count = 0;

			double slope = line.Slope();
			double top = r.Top;
			double bottom = r.Bottom;
			double left = r.Left;
			double right = r.Right;

			// try left side first
			double yleft = p1.Y + slope * (left - p1.X);
			if (IsValueBetween(yleft, top, bottom))
			{
				points[count].X = left;  points[count].Y = yleft; count++;
			}
			double yright = p1.Y + slope * (right - p1.X);
			if (IsValueBetween(yright, top, bottom))
			{
				points[count].X = right; points[count].Y = yright; count++;
			}
			if (count < 2)
			{
				double ni = 1.0 / slope;
				double xtop = p1.X + ni * (top - p1.Y);
				if (IsValueBetween(xtop, left, right))
				{
					points[count].X = xtop; points[count].Y = top; count++;
				}
			}
			if (count < 2)
			{
				double ni = 1.0 / slope;
				double xbottom = p1.X + ni * (bottom - p1.Y);
				if (IsValueBetween(xbottom, left, right))
				{
					points[count].X = xbottom; points[count].Y = bottom; count++;
				}
			}
			LineD newLine = null;
			if (count == 2)
				newLine = new LineD(points[0], points[1]);
			return newLine;
		}

		/// <summary>
		/// Returns null when both endpoints lie beyond the same side. It clamps Y for a vertical
		/// segment crossing the top or bottom, and copies the segment when both endpoints are
		/// inside. Otherwise it delegates to the one-inside or two-outside intersection helper.
		/// </summary>
		public static LineD CropLineInRectangle(RectangleF r, LineD line)
		{
			LineD newLine = null;
			PointD outp1 = new PointD();
			PointD outp2 = new PointD();
			double top = r.Top;
			double bottom = r.Bottom;
			double left = r.Left;
			double right = r.Right;
			bool IsP1Inside = IsValueBetween(line.P1.X, left, right) && IsValueBetween(line.P1.Y, top, bottom);
			bool IsP2Inside = IsValueBetween(line.P2.X, left, right) && IsValueBetween(line.P2.Y, top, bottom);
			bool noPoint =
					(line.P1.X < left && line.P2.X < left) ||
					(line.P1.X > right && line.P2.X > right) ||
					(line.P1.Y < top && line.P2.Y < top) ||
					(line.P1.Y > bottom && line.P2.Y > bottom);

			if (noPoint)
			{
				newLine = null;
			}
			else if (IsLineVerticalWithEndpointsAboveAndBelowRectangle(r, line))
			{
				outp1.X = line.P1.X; outp1.Y = GetValueBetween(line.P1.Y, top, bottom);
				outp2.X = line.P1.X; outp2.Y = GetValueBetween(line.P2.Y, top, bottom);
				newLine = new LineD(outp1, outp2);
			}
			else if (IsP1Inside & IsP2Inside)
			{
				newLine = new LineD(line.P1, line.P2);
			}
			else if (IsP1Inside)
			{
				newLine = IntersectionLineWithOnePointInside(r, line.P1, line.P2, line);
			}
			else if (IsP2Inside)
			{
				newLine = IntersectionLineWithOnePointInside(r, line.P2, line.P1, line);
			}
			else
			{
				newLine = IntersectionLineWithTwoOutsidePoints(r, line.P1, line.P2, line);
			}
			return newLine;
		}

		/// <summary>
		/// The test is inclusive and independent of order, so IsValueBetween(5, 10, 0) is true.
		/// </summary>
		public static bool IsValueBetween(double value, double a, double b)
		{
		    return (a <= value && value <= b) || (b <= value && value <= a);
		}

		public static double GetValueBetween(double value, double min, double max)
		{
		    double outp = value;
		    outp = Math.Max(outp, min);
		    outp = Math.Min(outp, max);
		    return outp;
		}

		public static int GetValueBetween(int value, int min, int max)
		{
			int outp = value;
			outp = Math.Max(outp, min);
			outp = Math.Min(outp, max);
			return outp;
		}

		/// <summary>
		/// X values are compared after truncation, so 10.2 and 10.9 count as the same column. The
		/// segment must also lie within the x range and cross the top or bottom edge.
		/// </summary>
		public static bool IsLineVerticalWithEndpointsAboveAndBelowRectangle(RectangleF r, LineD line)
		{
			bool outp = false;
			if ((int)line.P1.X == (int)line.P2.X)
			{
				if (IsValueBetween(line.P1.X, r.Left, r.Right))
				{
					if ((line.P1.Y < r.Bottom && line.P2.Y > r.Bottom) ||
						(line.P2.Y < r.Bottom && line.P1.Y > r.Bottom) ||
						(line.P1.Y < r.Top && line.P2.Y > r.Top) ||
						(line.P2.Y < r.Top && line.P1.Y > r.Top))
						outp = true;
				}
			}
			return outp;
		}

		public static void DrawDot(Graphics gr, PointF p, Brush b)
		{
			gr.FillRectangle(b, new RectangleF(p.X - 1f, p.Y - 1f, 3f, 3f));
		}

		/// <summary>
		/// Centers a square of the given size on the point. For example, size 5 gives a correction
		/// of 2, so the square spans x from p.X-2 to p.X+3.
		/// </summary>
		public static void DrawDot(Graphics gr, PointD p, Brush b, int size)
		{
			int correction = (size - 1) / 2;
			gr.FillRectangle(b, new RectangleF((float)p.X - correction, (float)p.Y - correction, size, size));
		}

		public static void DrawLine(Graphics g, Pen p, PointD p1, PointD p2)
		{
			new LineD(p1, p2).Draw(g, p);
		}

		/// <summary>
		/// Draws only the first numToDraw lines, which lets the orbit animation reveal its path.
		/// numToDraw must not exceed the array length.
		/// </summary>
		public static void DrawLines(Graphics g, Pen p, LineD[] lines, int numToDraw)
		{
			if (numToDraw > 0)
			{
				for (int i = 0; i < numToDraw; i++)
				{
					lines[i].Draw(g, p);
				}
			}
		}

		/// <summary>
		/// Keeps a 100-pixel margin on each side. Random.Next needs an upper bound of at least 100,
		/// so width and height must each be at least 200.
		/// </summary>
		public static PointF GetRandomPoint(int width, int height, System.Random r)
		{
			int x = r.Next(100, width - 100);
			int y = r.Next(100, height - 100);
			return new PointF(x, y);
		}

		/// <summary>
		/// Returns the text unchanged when it has numChars characters or fewer.
		/// </summary>
		public static string Last(string text, int numChars)
		{
			string outp = text;
			if (text.Length > numChars)
			{
				outp = text.Substring(text.Length - numChars, numChars);
			}
			return outp;
		}

		public static string First(string text, int numChars)
		{
			string outp = text;
			if (text.Length > numChars)
			{
				outp = text.Substring(0, numChars);
			}
			return outp;
		}

	} // end of class
}
