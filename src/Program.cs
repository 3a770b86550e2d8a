using System;
using System.Windows.Forms;

namespace MediaRSSBuilder3
{
	/// <summary>
	/// The program's start: runs the main form
	/// </summary>
	internal static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	};
}
