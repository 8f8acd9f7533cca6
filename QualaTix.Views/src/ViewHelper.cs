/*
 * Reports whether a WPF window is at least partly visible by testing its four corners against
 * every screen's working area, stopping at the first hit.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace QualaTix.Views
{
	public class ViewHelper
	{
		public static bool CheckOnScreen(Window window)
		{
			Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
			for (int i = 0; i < allScreens.Length; i++)
			{
				Screen screen = allScreens[i];
				// Positions are truncated to int, and a corner on a working area's right or bottom
				// edge counts as outside.
				System.Drawing.Point point = new System.Drawing.Point((int)window.Left, (int)window.Top);
				System.Drawing.Point point2 = new System.Drawing.Point((int)window.Left + (int)window.Width, (int)window.Top);
				System.Drawing.Point point3 = new System.Drawing.Point((int)window.Left, (int)window.Top + (int)window.Height);
				System.Drawing.Point point4 = new System.Drawing.Point((int)window.Left + (int)window.Width, (int)window.Top + (int)window.Height);
				// For example, Left=-50, Top=10, Width=100 gives a top-right corner of (50,10),
				// inside a working area starting at (0,0), so the method returns true.
				if (screen.WorkingArea.Contains(point))
				{
					return true;
				}
				if (screen.WorkingArea.Contains(point2))
				{
					return true;
				}
				if (screen.WorkingArea.Contains(point3))
				{
					return true;
				}
				if (screen.WorkingArea.Contains(point4))
				{
					return true;
				}
			}
			// This is also reached when the window covers a whole screen but all four corners fall
			// outside every working area.
			return false;
		}
	}
}
