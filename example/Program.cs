/*
 * Reads every page from the scanner's feeder in the mode named by the first argument and saves
 * each page as a PNG in the folder named by the second. It calls Probe, ParSet, StartScan and then
 * ReadPage, in that order. Each step runs only if the one before returned OK, so `ret` ends up
 * holding the first code that was not OK.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ScanCRNet;

namespace ScanCRNet.Example
{
	/// <summary>
	/// フィーダ上のすべてのドキュメントを指定のスキャンモードで読み込み、各ページを PNG で保存します。
	/// 使い方: Example.exe binary|gray|color 保存先フォルダ
	/// </summary>
	public static class Program
	{
		// The scan mode's parameter number in the stand-in driver (README.md).
		private const int PAR_MODE = 1;

		public static int Main(string[] args)
		{
			// An argument count other than two, or an unknown mode word, gives -1. For example,
			// "gray" maps to Csd.MODE.GRAYSCALE.
			int mode = args.Length != 2 ? -1 : args[0] == "binary" ? Csd.MODE.BINARY
				: args[0] == "gray" ? Csd.MODE.GRAYSCALE : args[0] == "color" ? Csd.MODE.COLOR : -1;
			if (mode < 0)
			{
				Console.Error.WriteLine("usage: Example.exe binary|gray|color FOLDER");
				return 2;
			}
			Directory.CreateDirectory(args[1]);

			int ret = Csd.Probe();
			if (ret == Csd.CODE.OK)
			{
				ret = Csd.ParSet(PAR_MODE, mode);
			}
			if (ret == Csd.CODE.OK)
			{
				ret = Csd.StartScan();
			}
			Image page;
			// `ret` is assigned inside the loop condition, so the code that stopped the loop is
			// still in `ret` for the check after Terminate. Files are numbered page1.png,
			// page2.png and so on.
			for (int n = 1; ret == Csd.CODE.OK && (ret = Csd.ReadPage(out page)) == Csd.CODE.OK; n++)
			{
				string path = Path.Combine(args[1], "page" + n + ".png");
				page.Save(path, ImageFormat.Png);
				Console.WriteLine("{0}: {1} x {2}, {3}", path, page.Width, page.Height, page.PixelFormat);
				page.Dispose();
			}
			Csd.Terminate();

			// NOPAGE means the feeder ran out, which is the normal end. Any other code is
			// reported, including a failure from Probe, ParSet or StartScan.
			if (ret != Csd.CODE.NOPAGE)
			{
				StringBuilder text = new StringBuilder(256);
				// The buffer's capacity of 256 is passed in as the longest text FormatString may
				// write.
				int length = text.Capacity;
				Csd.FormatString(ret, text, ref length);
				Console.Error.WriteLine("scan failed: {0} (code {1})", text, ret);
				return 1;
			}
			return 0;
		}
	}
}
