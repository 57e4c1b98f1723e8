/*
 * Drives FormMain as a user would. Keys go through HandlePreviewKeyDown, and mouse and leave
 * events reach the protected Control handlers by reflection, as if raised by the control itself.
 * Pictures are captured from the main panel with DrawToBitmap. The assembly attribute runs tests
 * one at a time, so OpenForm finds only the current test's forms.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mandelbrot;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Mandelbrot.Tests
{
    /// <summary>
    /// Drives FormMain as a user does: keys through HandlePreviewKeyDown (as the menu and the form's
    /// own keys do), mouse events raised on the main panel, and the panel's painted picture.
    /// </summary>
    static class Ui
    {
        public static void Key(FormMain form, Keys key)
        {
            form.HandlePreviewKeyDown(form, new PreviewKeyDownEventArgs(key));
        }

        public static void Mouse(Control control, string onEvent, MouseButtons button, Point p)
        {
            // Raises the named protected handler with a click count of 1 and a wheel delta of 0.
            typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance)
                           .Invoke(control, new object[] { new MouseEventArgs(button, 1, p.X, p.Y, 0) });
        }

        public static void Drag(FormMain form, MouseButtons button, Point from, Point to)
        {
            Mouse(form.MainPanel, "OnMouseDown", button, from);
            // One move at the integer midpoint is sent before the final move, so handlers see
            // motion before the release.
            Mouse(form.MainPanel, "OnMouseMove", button, new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            Mouse(form.MainPanel, "OnMouseMove", button, to);
            Mouse(form.MainPanel, "OnMouseUp", button, to);
        }

        public static Bitmap Picture(FormMain form)
        {
            Size size = form.MainPanel.ClientSize;
            Bitmap picture = new Bitmap(size.Width, size.Height);
            form.MainPanel.DrawToBitmap(picture, new Rectangle(Point.Empty, size));
            return picture;
        }

        public static Color At(FormMain form, ComplexNumber z)
        {
            // Maps the complex point to the current image's pixel, then reads it from a freshly
            // drawn picture.
            Point p = form.CurrentImageData.GetPointFromComplex(z);
            return Picture(form).GetPixel(p.X, p.Y);
        }

        public static string Status(FormMain form)
        {
            return ((StatusStrip)form.Controls["StsMain"]).Items["LblStatus"].Text;
        }

        /// <summary>
        /// Types into the max count box and leaves it, as clicking back on the image does.
        /// </summary>
        public static void SetMaxCountBox(FormMain form, string text)
        {
            TextBox box = (TextBox)form.Controls["TxtMaxCount"];
            box.Text = text;
            // Leaving the box is what applies the typed text.
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance)
                           .Invoke(box, new object[] { System.EventArgs.Empty });
        }

        public static T Field<T>(object o, string name)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null and
            // the call throw.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static T OpenForm<T>() where T : Form
        {
            // Returns the first open form of that type, or null.
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }
    }
}
