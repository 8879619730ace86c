/*
 * Sequential-layout structs that are passed by reference to the driver's exports. Pointer and
 * size_t fields are declared as IntPtr and UIntPtr, so the layout follows the bitness of the
 * process. Callers fill cbSize with Marshal.SizeOf of the struct before each call; the tests
 * expect a zero cbSize to be refused with BADPARM.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCRNet.Base
{
	/// <summary>
	/// 画像データとその属性を保持します。long と DWORD は 32 ビット、size_t とポインタはプラットフォームの幅です。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CEIIMAGEINFO
	{
		public UIntPtr cbSize;
		/// <summary>
		/// Points at the pixel or compressed data, which the driver allocates. The tests expect
		/// ReleaseImage to reset it to IntPtr.Zero.
		/// </summary>
		public IntPtr lpImage;
		public int lXpos;
		public int lYpos;
		public int lWidth;
		public int lHeight;
		/// <summary>1 ラインのバイト数</summary>
		public int lSync;
		/// <summary>
		/// The byte size of the data at lpImage. For a raw colour page of 400 x 600 at 8 bits and 3
		/// samples, the tests expect lSync 1200 (400 × 3) and 1200 × 600 = 720000.
		/// </summary>
		public UIntPtr tImageSize;
		/// <summary>
		/// lBps is bits per sample and lSpp is samples per pixel. ScanUtility.GetScanMode treats
		/// lSpp 1 with lBps 1 as binary.
		/// </summary>
		public int lBps;
		public int lSpp;
		public uint dwRGBOrder;
		public int lXResolution;
		public int lYResolution;
	}

	/// <summary>
	/// CEIIMAGEINFO と同じ画像の記述です。ReadPage2、ParGet、ReleaseImage が受け取ります。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CEIIMAGEINFO2
	{
		/// <summary>
		/// The fields match CEIIMAGEINFO one for one, so both structs have the same size. The
		/// separate type only selects the ReadPage2, ParGet and ReleaseImage overloads.
		/// </summary>
		public UIntPtr cbSize;
		public IntPtr lpImage;
		public int lXpos;
		public int lYpos;
		public int lWidth;
		public int lHeight;
		/// <summary>1 ラインのバイト数</summary>
		public int lSync;
		public UIntPtr tImageSize;
		public int lBps;
		public int lSpp;
		public uint dwRGBOrder;
		public int lXResolution;
		public int lYResolution;
	}

	/// <summary>
	/// 画像ファイルの形式 (Csd.IMGTYPE) と圧縮方式 (Csd.COMP) です。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CEIIMAGEFILEINFO
	{
		public UIntPtr cbSize;
		/// <summary>
		/// SaveImageEx can write the compression it used back into nCompType, so the struct goes by
		/// ref.
		/// </summary>
		public int nFileType;
		public int nCompType;
		public int nPage;
		public int nJpegQuality;
	}

	/// <summary>
	/// 矩形です。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// 有理数 (分子 / 分母) です。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RAT
	{
		public int numerator;
		public int denominator;
	}

	/// <summary>
	/// ファームウェアのアップロード情報です。
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct UPLOADFIRMWAREINFO
	{
		public UIntPtr cbSize;
		/// <summary>ファームウェアのファイル名</summary>
		public string lpszFileName;
		/// <summary>Csd.UPLOADParams の組み合わせ</summary>
		public int dwFlags;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MAINTENANCEINFO { }

	[StructLayout(LayoutKind.Sequential)]
	public struct GETPAGENUM { }

	[StructLayout(LayoutKind.Sequential)]
	public struct RECOGCHARINFO { }

	[StructLayout(LayoutKind.Sequential)]
	public struct RECOGCHARINFO2 { }

	[StructLayout(LayoutKind.Sequential)]
	public struct OCRCHARPOSITION { }

	[StructLayout(LayoutKind.Sequential)]
	public struct REJECTPOCKET { }

	[StructLayout(LayoutKind.Sequential)]
	public struct MICRCHECKDIGIT { }

	[StructLayout(LayoutKind.Sequential)]
	public struct SORTMETHOD { }
}
