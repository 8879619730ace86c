/*
 * Declares the exports of Csd.dll. Each method binds through EntryPoint to the export named Csd
 * plus the method name. Several overloads share one export (CsdParGet, CsdParSet, CsdReleaseImage)
 * and differ only in how the managed argument is marshaled, so one native parameter can receive an
 * int, a bool, a string, an array, a struct or a function pointer. Every method returns an int
 * status that callers compare with Csd.CODE, except CreateImageEx, which returns a pointer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using ScanCRNet.Base;

namespace ScanCRNet
{
	/// <summary>
	/// Csd.DLL のエクスポート関数 (Csd + 関数名) の宣言です。文字列は ANSI で渡します。
	/// </summary>
	internal static class UnsafeNativeMethods
	{
		/// <summary>
		/// The library is loaded on the first call to any of these methods. A missing DLL surfaces
		/// there as DllNotFoundException, not when the type is loaded.
		/// </summary>
		private const string Dll = "Csd.dll";

		/// <summary>
		/// No length is passed, so the driver writes into each StringBuilder's capacity. Callers
		/// must size the builders first; the tests use 64.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdGetDriverName")]
		internal static extern int GetDriverName(StringBuilder lpszDriverName, StringBuilder lpszVersion);

		[DllImport(Dll, EntryPoint = "CsdGetScannerName")]
		internal static extern int GetScannerName(StringBuilder lpszScannerName);

		/// <summary>
		/// The caller sets lWidth, lHeight, lBps and lSpp, and the driver fills in lSync,
		/// tImageSize and lpImage.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdCreateImage")]
		internal static extern int CreateImage(ref CEIIMAGEINFO lpInfo);

		/// <summary>
		/// The tests expect IntPtr.Zero here for an impossible size such as width 0.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdCreateImageEx")]
		internal static extern IntPtr CreateImageEx(int lWidth, int lHeight, int lBps, int lSpp);

		[DllImport(Dll, EntryPoint = "CsdReleaseImage")]
		internal static extern int ReleaseImage(ref CEIIMAGEINFO lpInfo);

		/// <summary>
		/// The struct layouts match, so this overload reaches the same export with the same bytes.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdReleaseImage")]
		internal static extern int ReleaseImage(ref CEIIMAGEINFO2 lpInfo);

		/// <summary>
		/// nPage chooses the page within a multi-page file. The tests save page 0 and then page 1
		/// to one TIFF and read page 1 back as the second page.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdSaveImage")]
		internal static extern int SaveImage(ref CEIIMAGEINFO lpImage, string szFileName, int nPage, int lFileType);

		[DllImport(Dll, EntryPoint = "CsdSaveImageEx")]
		internal static extern int SaveImageEx(ref CEIIMAGEINFO lpImage, ref CEIIMAGEFILEINFO lpiInfo, string szFileName);

		[DllImport(Dll, EntryPoint = "CsdLoadImage")]
		internal static extern int LoadImage(ref CEIIMAGEINFO lpImage, string szFileName, int nPage, int lFileType);

		[DllImport(Dll, EntryPoint = "CsdLoadImageEx")]
		internal static extern int LoadImageEx(ref CEIIMAGEINFO lpImage, ref CEIIMAGEFILEINFO lpInfo, string szFileName);

		/// <summary>
		/// The struct is rewritten in place: lpImage and tImageSize then describe the compressed
		/// data. DecompImage turns the data back into raw pixels.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdCompImage")]
		internal static extern int CompImage(ref CEIIMAGEINFO lpImage, ref CEIIMAGEFILEINFO lpInfo);

		[DllImport(Dll, EntryPoint = "CsdDecompImage")]
		internal static extern int DecompImage(ref CEIIMAGEINFO lpImage);

		[DllImport(Dll, EntryPoint = "CsdProbe")]
		internal static extern int Probe();

		[DllImport(Dll, EntryPoint = "CsdProbeEx")]
		internal static extern int ProbeEx(string driverName);

		[DllImport(Dll, EntryPoint = "CsdProbe2")]
		internal static extern int Probe2(string paramstring, uint paramtype);

		[DllImport(Dll, EntryPoint = "CsdTerminate")]
		internal static extern int Terminate();

		/// <summary>
		/// hLoc receives a pointer to a list the driver keeps. The tests read it with
		/// Marshal.PtrToStringAnsi.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdGetDeviceList")]
		internal static extern int GetDeviceList(uint dwType, ref uint countofdevices, ref IntPtr hLoc);

		/// <summary>
		/// lMaxLen works in both directions. It goes in as the buffer's capacity; on a call that
		/// fails because the buffer is too small, it comes back as the length needed including the
		/// terminator.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdFormatString")]
		internal static extern int FormatString(int nCode, StringBuilder lpString, ref int lMaxLen);

		[DllImport(Dll, EntryPoint = "CsdStartScan")]
		internal static extern int StartScan(string lpFileName, IntPtr lpReserved1, IntPtr lpReserved2);

		[DllImport(Dll, EntryPoint = "CsdReadPage")]
		internal static extern int ReadPage(ref CEIIMAGEINFO img);

		[DllImport(Dll, EntryPoint = "CsdReadPage2")]
		internal static extern int ReadPage2(ref CEIIMAGEINFO2 img);

		/// <summary>
		/// The tests mask the result with 0xFFFF to get a Csd.CODE value.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdGetStatus")]
		internal static extern int GetStatus();

		[DllImport(Dll, EntryPoint = "CsdDrvDialog")]
		internal static extern int DrvDialog(IntPtr hInstance, IntPtr hWnd, int nDlgID);

		/// <summary>
		/// The delegate is passed as a function pointer that the driver calls after this method
		/// returns. The caller must keep the delegate reachable until the callback has run, or the
		/// pointer can outlive the collected delegate.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdReadPageStart")]
		internal static extern int ReadPageStart(ref CEIIMAGEINFO lpImage, LPFNSCANCALLBACK lpCallBack);

		[DllImport(Dll, EntryPoint = "CsdStopScan")]
		internal static extern int StopScan();

		[DllImport(Dll, EntryPoint = "CsdAbortScan")]
		internal static extern int AbortScan();

		[DllImport(Dll, EntryPoint = "CsdUploadFirmware")]
		internal static extern int UploadFirmware(ref UPLOADFIRMWAREINFO pInfo);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref int lpParam);

		/// <summary>
		/// Without MarshalAs, a bool is marshaled as a 4-byte Win32 BOOL.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref bool lpParam);

		/// <summary>
		/// The driver writes into the builder's capacity, and no length travels with it.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, StringBuilder lpParam);

		/// <summary>
		/// An int[] is blittable, so it is pinned for the call and the driver's writes land
		/// straight in the managed array.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, int[] lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref RAT lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref RECT lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, LPFNSCANCALLBACK lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, LPFNSCANCALLBACKEX lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, LPFNKEYCALLBACK lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref CEIIMAGEINFO lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref CEIIMAGEINFO2 lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref MAINTENANCEINFO lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref GETPAGENUM lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref RECOGCHARINFO lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref RECOGCHARINFO2 lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref OCRCHARPOSITION lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref REJECTPOCKET lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref MICRCHECKDIGIT lpParam);

		[DllImport(Dll, EntryPoint = "CsdParGet")]
		internal static extern int ParGet(int uiParam, ref SORTMETHOD lpParam);

		/// <summary>
		/// Unlike ParGet's ref int, the value itself is passed, not its address.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, int lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, bool lpParam);

		/// <summary>
		/// The string is an ANSI copy that is valid only during the call.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, string lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, int[] lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, ref RAT lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, ref RECT lpParam);

		/// <summary>
		/// A callback set here is stored by the driver. The delegate has to stay alive for as long
		/// as the setting is in force.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, LPFNSCANCALLBACK lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, LPFNSCANCALLBACKEX lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, LPFNKEYCALLBACK lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, LPFNLOGGING lpParam);

		/// <summary>
		/// The tests pass IntPtr.Zero through this overload to clear a callback set by an earlier
		/// test.
		/// </summary>
		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, IntPtr lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, ref CEIIMAGEINFO lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, ref CEIIMAGEINFO2 lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, ref REJECTPOCKET lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, ref MICRCHECKDIGIT lpParam);

		[DllImport(Dll, EntryPoint = "CsdParSet")]
		internal static extern int ParSet(int uiParam, ref SORTMETHOD lpParam);
	}
}
