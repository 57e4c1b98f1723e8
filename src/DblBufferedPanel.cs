using System.Windows.Forms;

namespace Mandelbrot
{
	/// <summary>
	/// Double buffering reduces flicker while the path animates or is dragged.
	/// </summary>
	public class DblBufferedPanel : Panel    // just a panel with doublebuffer default
	{
		public DblBufferedPanel()
		{
			this.DoubleBuffered = true;
		}
	}
}
