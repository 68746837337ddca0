/*
 * Runs MainForm in the WinForms message loop on an STA thread with visual styles turned on.
 */
using System;
using System.Windows.Forms;

namespace WelsaVik
{
	static class Program
	{
		/// <summary>
		/// アプリケーションの開始　メイン画面を開く
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
