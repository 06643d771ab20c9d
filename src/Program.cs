/*
 * Starts the WinForms message loop with MForm as the main window, on a single-threaded apartment
 * thread.
 */
using System;
using System.Windows.Forms;

namespace ePubFix
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.Run(new MForm());
		}
	}
}
