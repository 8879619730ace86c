/*
 * NUnit tests that drive Csd against a feeder of three 400 x 600 documents. SetUp gives each test
 * its own temporary folder and a fresh session: it clears CSD_FEEDER, probes, chooses simplex at
 * 100 dpi and clears the scan callback. TearDown terminates the session and deletes the folder.
 * Csd is static, so session state is shared across the process; tests that need a new feeder call
 * Probe again in the middle. The helpers set cbSize, start a scan in a mode, read one raw page and
 * copy out its pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using NUnit.Framework;
using ScanCRNet.Base;
using ScanCRNet.Utility;

namespace ScanCRNet.Tests
{
	/// <summary>
	/// One test a job of Csd, through the stand-in driver in stubs/ (its parameter numbers: README.md).
	/// Each test opens a session with a feeder of three documents, scanned at 100 dpi: 400 x 600.
	/// </summary>
	[TestFixture]
	public class CsdTests
	{
		/// <summary>
		/// Parameter numbers passed to ParSet and ParGet. PAR_MODE is 1 here and in the example
		/// program.
		/// </summary>
		private const int OK = Csd.CODE.OK;
		private const int PAR_MODE = 1, PAR_XRESOLUTION = 2, PAR_YRESOLUTION = 3, PAR_FEEDER = 4;
		private const int PAR_IMPRINTER = 6, PAR_IMPSTRING = 7, PAR_SCANCALLBACK = 20;
		private string folder;

		[SetUp]
		public void OpenSession()
		{
			// The "N" format gives 32 hex digits with no dashes, so each test gets a folder of its
			// own.
			folder = Path.Combine(Path.GetTempPath(), "csdtests" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// Setting the variable to null removes it. This undoes the "0" that the GetStatus test
			// sets before its second Probe, so the next session starts with documents.
			Environment.SetEnvironmentVariable("CSD_FEEDER", null);
			// Only Probe is checked here. The ParSet results below are not.
			Assert.AreEqual(OK, Csd.Probe());
			Csd.ParSet(PAR_FEEDER, Csd.FEEDER.SIMPLEX);
			Csd.ParSet(PAR_XRESOLUTION, 100);
			Csd.ParSet(PAR_YRESOLUTION, 100);
			// This clears a callback registered by an earlier test, whose delegate may already be
			// collected.
			Csd.ParSet(PAR_SCANCALLBACK, IntPtr.Zero);
		}

		[TearDown]
		public void CloseSession()
		{
			Csd.Terminate();
			Directory.Delete(folder, true);
		}

		private static void StartScan(int mode)
		{
			Assert.AreEqual(OK, Csd.ParSet(PAR_MODE, mode));
			Assert.AreEqual(OK, Csd.StartScan());
		}

		private static CEIIMAGEINFO NewImage()
		{
			CEIIMAGEINFO img = new CEIIMAGEINFO();
			// Reads are refused without cbSize: ErrorPathsAnswerTheirCodes expects BADPARM when it
			// is zero.
			img.cbSize = ScanUtility.GetUnmanagedSize(img);
			return img;
		}

		private static CEIIMAGEFILEINFO NewFileInfo(int nFileType, int nCompType)
		{
			CEIIMAGEFILEINFO info = new CEIIMAGEFILEINFO { nFileType = nFileType, nCompType = nCompType };
			info.cbSize = ScanUtility.GetUnmanagedSize(info);
			return info;
		}

		private static CEIIMAGEINFO ReadRawPage(int mode)
		{
			StartScan(mode);
			CEIIMAGEINFO img = NewImage();
			Assert.AreEqual(OK, Csd.ReadPage(ref img));
			return img;
		}

		private static byte[] Pixels(CEIIMAGEINFO img)
		{
			// The copy uses the row stride lSync, not the width. For a colour page that is 1200 ×
			// 600 = 720000 bytes.
			byte[] data = new byte[img.lSync * img.lHeight];
			Marshal.Copy(img.lpImage, data, 0, data.Length);
			return data;
		}

		private static void AssertSize(Image image)
		{
			Assert.AreEqual(new Size(400, 600), image.Size);
		}

		[Test]
		public void GetDriverInfoAndGetScannerInfoFillTheirBuffers()
		{
			StringBuilder name = new StringBuilder(64), version = new StringBuilder(64), scanner = new StringBuilder(64);
			Assert.AreEqual(OK, Csd.GetDriverInfo(name, version));
			Assert.AreEqual(OK, Csd.GetScannerInfo(scanner));
			Assert.IsNotEmpty(name.ToString());
			Assert.IsNotEmpty(version.ToString());
			Assert.IsNotEmpty(scanner.ToString());
		}

		[Test]
		public void EachProbeOpensASessionAndEachTerminateEndsIt()
		{
			StringBuilder driver = new StringBuilder(64);
			Csd.GetDriverInfo(driver, new StringBuilder(64));
			// Covers four ways to open a session, including Probe with the driver name from
			// GetDriverInfo and Probe2 with an empty string.
			Func<int>[] probes = { Csd.Probe, () => Csd.Probe(driver.ToString()), () => Csd.Probe2("", Csd.DISCO.AUTO), Csd.ProbeEx };
			foreach (Func<int> probe in probes)
			{
				// Terminate comes first, so every probe starts from a closed session. This
				// includes the first probe, while SetUp's session is still open.
				Csd.Terminate();
				Assert.AreEqual(Csd.CODE.NODEVICE, Csd.GetStatus() & 0xFFFF);
				Assert.AreEqual(OK, probe());
				Assert.AreEqual(OK, Csd.GetStatus() & 0xFFFF);
			}
			Assert.AreEqual(OK, Csd.Terminate());
			Assert.AreEqual(Csd.CODE.NODEVICE, Csd.GetStatus() & 0xFFFF);
			Csd.Probe();
			// TerminateEx is checked as a second way to end a session.
			Csd.TerminateEx();
			Assert.AreEqual(Csd.CODE.NODEVICE, Csd.GetStatus() & 0xFFFF);
		}

		[Test]
		public void GetDeviceListFindsTheScanner()
		{
			uint count = 0;
			IntPtr list = IntPtr.Zero;
			StringBuilder scanner = new StringBuilder(64);
			Csd.GetScannerInfo(scanner);
			Assert.AreEqual(OK, Csd.GetDeviceList(Csd.DISCO.AUTO, ref count, ref list));
			// Exactly one device is expected, and its list entry must contain the scanner name.
			Assert.AreEqual(1, count);
			StringAssert.Contains(scanner.ToString(), Marshal.PtrToStringAnsi(list));
		}

		[Test]
		public void ParSetThenParGetGiveValuesBackAndTheScanCallbackHearsThePages()
		{
			int resolution = 0;
			bool imprinter = false;
			string text = null;
			Assert.AreEqual(OK, Csd.ParSet(PAR_XRESOLUTION, 300));
			Assert.AreEqual(OK, Csd.ParSet(PAR_IMPRINTER, true));
			Assert.AreEqual(OK, Csd.ParSet(PAR_IMPSTRING, "No. 0042"));
			Assert.AreEqual(OK, Csd.ParGet(PAR_XRESOLUTION, ref resolution));
			Assert.AreEqual(OK, Csd.ParGet(PAR_IMPRINTER, ref imprinter));
			Assert.AreEqual(OK, Csd.ParGet(PAR_IMPSTRING, ref text));
			Assert.AreEqual(300, resolution);
			Assert.IsTrue(imprinter);
			Assert.AreEqual("No. 0042", text);

			int pages = 0;
			// Only DOC_READ reasons are counted, so other callback reasons leave the count
			// unchanged.
			LPFNSCANCALLBACK callback = (reason, lParam, status) => pages += reason == Csd.ReasonOfCallBack.DOC_READ ? 1 : 0;
			Assert.AreEqual(OK, Csd.ParSet(PAR_SCANCALLBACK, callback));
			StartScan(Csd.MODE.BINARY);
			Image page;
			while (Csd.ReadPage(out page) == OK)
			{
				page.Dispose();
			}
			Assert.AreEqual(3, pages);
			// Keeps the delegate reachable until every page has been read, so the driver's
			// function pointer stays valid.
			GC.KeepAlive(callback);
		}

		[Test]
		public void ReadPageGivesABinaryPageFromTiffAndAColourPageFromJpeg()
		{
			StartScan(Csd.MODE.BINARY);
			Image page;
			Assert.AreEqual(OK, Csd.ReadPage(out page));
			Assert.AreEqual(ImageFormat.Tiff, page.RawFormat);
			AssertSize(page);
			Bitmap bitmap = (Bitmap)page;
			// Samples every seventh pixel in each direction: 86 rows × 58 columns = 4988 pixels.
			for (int y = 0; y < bitmap.Height; y += 7)
			{
				for (int x = 0; x < bitmap.Width; x += 7)
				{
					int argb = bitmap.GetPixel(x, y).ToArgb();
					Assert.That(argb == Color.Black.ToArgb() || argb == Color.White.ToArgb());
				}
			}
			page.Dispose();
			Assert.AreEqual(OK, Csd.ReadPage(out page));
			Assert.AreEqual(OK, Csd.ReadPage(out page));
			// After the third page the feeder is empty. The test expects NOPAGE and a null page.
			Assert.AreEqual(Csd.CODE.NOPAGE, Csd.ReadPage(out page));
			Assert.IsNull(page);

			// Probing again gives a fresh feeder for the colour scan.
			Csd.Probe();
			StartScan(Csd.MODE.COLOR);
			Assert.AreEqual(OK, Csd.ReadPage(out page));
			Assert.AreEqual(ImageFormat.Jpeg, page.RawFormat);
			AssertSize(page);
			Color ink = ((Bitmap)page).GetPixel(4, 4);
			// A spread of more than 100 between the largest and smallest channel means the pixel
			// has colour and is not gray.
			Assert.Greater(Math.Max(ink.R, Math.Max(ink.G, ink.B)) - Math.Min(ink.R, Math.Min(ink.G, ink.B)), 100);
		}

		[Test]
		public void RawPagesHaveAgreeingSizes()
		{
			CEIIMAGEINFO img = ReadRawPage(Csd.MODE.COLOR);
			CEIIMAGEINFO2 img2 = new CEIIMAGEINFO2();
			img2.cbSize = ScanUtility.GetUnmanagedSize(img2);
			Assert.AreEqual(OK, Csd.ReadPage2(ref img2));
			// 400 × 3 bytes = 1200 per row, and 1200 × 600 rows = 720000 bytes.
			Assert.AreEqual(new[] { 400, 600, 8, 3, 1200, 720000 },
				new[] { img.lWidth, img.lHeight, img.lBps, img.lSpp, img.lSync, (int)img.tImageSize.ToUInt32() });
			Assert.AreEqual(new[] { 400, 600, 8, 3, 1200, 720000 },
				new[] { img2.lWidth, img2.lHeight, img2.lBps, img2.lSpp, img2.lSync, (int)img2.tImageSize.ToUInt32() });
			Assert.AreEqual(OK, Csd.ReleaseImage(ref img));
			Assert.AreEqual(OK, Csd.ReleaseImage(ref img2));
			Assert.AreEqual(IntPtr.Zero, img.lpImage);
		}

		[Test]
		public void ReadPageStartCallsBackAfterItHasReturned()
		{
			StartScan(Csd.MODE.BINARY);
			CEIIMAGEINFO img = NewImage();
			bool returned = false, returnedFirst = false;
			int status = -1;
			ManualResetEventSlim heard = new ManualResetEventSlim();
			LPFNSCANCALLBACK callback = (reason, lParam, nStatus) =>
			{
				// Volatile makes the write from the test thread visible on the callback's thread.
				// If the callback ran inside ReadPageStart, returnedFirst would be false.
				returnedFirst = Volatile.Read(ref returned);
				status = nStatus;
				heard.Set();
			};
			Assert.AreEqual(OK, Csd.ReadPageStart(ref img, callback));
			Volatile.Write(ref returned, true);
			// Waits at most five seconds for the callback.
			Assert.IsTrue(heard.Wait(5000));
			Assert.IsTrue(returnedFirst);
			Assert.AreEqual(OK, status);
			Assert.AreEqual(400, img.lWidth);
			GC.KeepAlive(callback);
		}

		[Test]
		public void StopScanLetsTheFedPageBeTakenAndAbortScanEndsAtOnce()
		{
			CEIIMAGEINFO img = ReadRawPage(Csd.MODE.BINARY);
			// One page is taken before StopScan and one more page that was already fed can still
			// be read, so only two of the three pages come out.
			Assert.AreEqual(OK, Csd.StopScan());
			Assert.AreEqual(OK, Csd.ReadPage(ref img));
			Assert.AreEqual(Csd.CODE.NOPAGE, Csd.ReadPage(ref img));

			Csd.Probe();
			StartScan(Csd.MODE.BINARY);
			// AbortScan right after StartScan leaves no page at all.
			Assert.AreEqual(OK, Csd.AbortScan());
			Assert.AreEqual(Csd.CODE.NOPAGE, Csd.ReadPage(ref img));
		}

		[Test]
		public void GetStatusTellsAFeederWithDocumentsFromAnEmptyOne()
		{
			Assert.AreEqual(OK, Csd.GetStatus() & 0xFFFF);
			// "0" empties the feeder for the next Probe, which is why GetStatus then reports
			// NOPAPER.
			Environment.SetEnvironmentVariable("CSD_FEEDER", "0");
			Csd.Probe();
			Assert.AreEqual(Csd.CODE.NOPAPER, Csd.GetStatus() & 0xFFFF);
		}

		[Test]
		public void FormatStringGivesTheTextOrTheSizeItNeeds()
		{
			StringBuilder text = new StringBuilder(256);
			// A length of 1 is too small, so the first call fails and writes back the size it
			// needs. The second call uses that size, and the text is one character shorter because
			// the size counts the terminator.
			int length = 1;
			Assert.AreNotEqual(OK, Csd.FormatString(Csd.CODE.NOPAPER, text, ref length));
			Assert.Greater(length, 1);
			Assert.AreEqual(OK, Csd.FormatString(Csd.CODE.NOPAPER, text, ref length));
			Assert.AreEqual(length - 1, text.Length);
		}

		[Test]
		public void CreateImageAndCreateImageExMakeBuffersOfTheAskedSize()
		{
			CEIIMAGEINFO img = NewImage();
			img.lWidth = 30;
			img.lHeight = 20;
			img.lBps = 1;
			img.lSpp = 1;
			Assert.AreEqual(OK, Csd.CreateImage(ref img));
			// 30 pixels at 1 bit are 30 bits, which the test expects to round up to 4 bytes a
			// line; 4 × 20 lines = 80 bytes.
			Assert.AreEqual(4, img.lSync);
			Assert.AreEqual(80u, img.tImageSize.ToUInt32());
			Assert.AreEqual(OK, Csd.ReleaseImage(ref img));

			img.lpImage = Csd.CreateImageEx(30, 20, 8, 3);
			Assert.AreNotEqual(IntPtr.Zero, img.lpImage);
			Assert.AreEqual(OK, Csd.ReleaseImage(ref img));
			Assert.AreEqual(IntPtr.Zero, Csd.CreateImageEx(0, 20, 8, 3));
		}

		[Test]
		public void SaveImageAndSaveImageExWriteFilesOfTheSameSize()
		{
			CEIIMAGEINFO img = ReadRawPage(Csd.MODE.COLOR);
			string tiff = Path.Combine(folder, "page.tif"), jpeg = Path.Combine(folder, "page.jpg");
			// nCompType goes in as 0, and the driver is expected to report JPEG on return.
			CEIIMAGEFILEINFO info = NewFileInfo(Csd.IMGTYPE.JPEG, 0);
			Assert.AreEqual(OK, Csd.SaveImage(ref img, tiff, 0, Csd.IMGTYPE.TIFF));
			Assert.AreEqual(OK, Csd.SaveImageEx(ref img, ref info, jpeg));
			Assert.AreEqual(Csd.COMP.JPEG, info.nCompType);
			foreach (string file in new[] { tiff, jpeg })
			{
				// Image.FromFile holds the file open until the image is disposed. Disposing it
				// here lets TearDown delete the folder.
				using (Image saved = Image.FromFile(file))
				{
					AssertSize(saved);
				}
			}
		}

		[Test]
		public void LoadImageAndLoadImageExReadThePagesBack()
		{
			StartScan(Csd.MODE.BINARY);
			CEIIMAGEINFO first = NewImage(), second = NewImage(), loaded = NewImage();
			Csd.ReadPage(ref first);
			Csd.ReadPage(ref second);
			string tiff = Path.Combine(folder, "pages.tif");
			Assert.AreEqual(OK, Csd.SaveImage(ref first, tiff, 0, Csd.IMGTYPE.TIFF));
			Assert.AreEqual(OK, Csd.SaveImage(ref second, tiff, 1, Csd.IMGTYPE.TIFF));

			// Page 1 is the second page saved. LoadImageEx with a zeroed info then reads the first
			// page and reports TIFF with MMR.
			Assert.AreEqual(OK, Csd.LoadImage(ref loaded, tiff, 1, 0));
			Assert.AreEqual(Pixels(second), Pixels(loaded));
			CEIIMAGEFILEINFO info = NewFileInfo(0, 0);
			Assert.AreEqual(OK, Csd.LoadImageEx(ref loaded, ref info, tiff));
			Assert.AreEqual(Pixels(first), Pixels(loaded));
			Assert.AreEqual(new[] { Csd.IMGTYPE.TIFF, Csd.COMP.MMR }, new[] { info.nFileType, info.nCompType });
		}

		[Test]
		public void CompImageThenDecompImageGiveBackThePixels()
		{
			CEIIMAGEINFO img = ReadRawPage(Csd.MODE.BINARY);
			byte[] pixels = Pixels(img);
			CEIIMAGEFILEINFO info = NewFileInfo(Csd.IMGTYPE.TIFF, Csd.COMP.MMR);
			Assert.AreEqual(OK, Csd.CompImage(ref img, ref info));
			// The compressed size must be smaller than the raw stride × height.
			Assert.Less(img.tImageSize.ToUInt32(), (uint)pixels.Length);
			Assert.AreEqual(OK, Csd.DecompImage(ref img));
			Assert.AreEqual(pixels, Pixels(img));
		}

		[Test]
		public void DrvDialogOpensTheDefaultDialogThroughBothOverloads()
		{
			Assert.AreEqual(OK, Csd.DrvDialog(IntPtr.Zero, IntPtr.Zero));
			Assert.AreEqual(OK, Csd.DrvDialog(IntPtr.Zero, IntPtr.Zero, 0));
		}

		[Test]
		public void UploadFirmwareSendsTheFileAndReportsProgress()
		{
			string file = Path.Combine(folder, "firmware.bin");
			File.WriteAllBytes(file, new byte[10000]);
			int progress = 0;
			LPFNSCANCALLBACK callback = (reason, lParam, status) => progress = reason == Csd.ReasonOfCallBack.UPLOADPROGRESS ? lParam : progress;
			Csd.ParSet(PAR_SCANCALLBACK, callback);
			UPLOADFIRMWAREINFO info = new UPLOADFIRMWAREINFO { lpszFileName = file, dwFlags = Csd.UPLOADParams.USE_CALLBACK };
			info.cbSize = ScanUtility.GetUnmanagedSize(info);
			Assert.AreEqual(OK, Csd.UploadFirmware(ref info));
			Assert.AreEqual(100, progress);
			GC.KeepAlive(callback);
		}

		[Test]
		public void ErrorPathsAnswerTheirCodes()
		{
			// ParGet(ref string) turns a failing code into string.Empty; the number is unknown.
			string text = "old";
			// 999 is a parameter number the driver does not know.
			Assert.AreEqual(Csd.CODE.BADPARMNO, Csd.ParGet(999, ref text));
			Assert.AreEqual(string.Empty, text);
			Assert.AreEqual(Csd.CODE.BADPARMNO, Csd.ParSet(999, 1));

			// A gray page is not "binary": it comes as a JPEG.
			StartScan(Csd.MODE.GRAYSCALE);
			Image page;
			Assert.AreEqual(OK, Csd.ReadPage(out page));
			Assert.AreEqual(ImageFormat.Jpeg, page.RawFormat);

			// ReadPage(ref) leaves cbSize to its caller.
			CEIIMAGEINFO img = new CEIIMAGEINFO();
			// A default struct has cbSize 0.
			Assert.AreEqual(Csd.CODE.BADPARM, Csd.ReadPage(ref img));

			// The file was never created, so the upload is expected to fail with BADFILE.
			UPLOADFIRMWAREINFO firmware = new UPLOADFIRMWAREINFO { lpszFileName = Path.Combine(folder, "none.bin") };
			firmware.cbSize = ScanUtility.GetUnmanagedSize(firmware);
			Assert.AreEqual(Csd.CODE.BADFILE, Csd.UploadFirmware(ref firmware));

			Csd.Terminate();
			// With the session ended, StartScan is expected to answer NODEVICE.
			Assert.AreEqual(Csd.CODE.NODEVICE, Csd.StartScan());
		}
	}
}
