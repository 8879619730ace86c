/*
 * Forwards managed calls to a native scanner driver through UnsafeNativeMethods, mostly passing
 * arguments as given and returning the driver's int code, where CODE.OK (0) means success. Only a
 * few methods add logic. ReadPage(out Image) reads a page, picks TIFF with MMR or JPEG compression
 * from the page's bit depth and samples per pixel, compresses it and converts it to a .NET Image.
 * The ref-string ParGet overloads allocate a StringBuilder buffer, and the CEIIMAGEINFO2 ParGet
 * sends a fresh struct. Probe, Probe2, ProbeEx and five ParSet overloads read
 * ProbeInitialize.Instance before calling the driver. The nested structs hold the int constants
 * used for parameters, flags and return codes.
 */
using System;
using System.Drawing;
using System.Text;
using ScanCRNet.Base;
using ScanCRNet.Utility;

namespace ScanCRNet
{
    /// <summary>
    /// Csd.DLLのメソッドの操作を提供します。
    /// </summary>
	public static class Csd
	{
		#region CEIファイルフォーマット

		/// <summary>
		/// CEIファイル フォーマット用の定数を提供します。
		/// </summary>
		public struct IMGTYPE
		{
			/// <summary>
			/// These values select the file format in SaveImage, LoadImage and the nFileType field
			/// of CEIIMAGEFILEINFO. ReadPage(out Image) uses TIFF for binary pages and JPEG for all
			/// others.
			/// </summary>
			public const int NONE = 0;
			public const int TIFF = 1;
			public const int JPEG = 2;
			public const int PDF = 3;
			public const int JBIG = 4;
			/// <summary>
			/// BMP is 8, not 5, so the values 5 to 7 have no name here and a range check from NONE
			/// to BMP would accept them.
			/// </summary>
			public const int BMP = 8;
		}

		/// <summary>
		/// 画像データの圧縮方式用の定数を提供します。
		/// </summary>
		public struct COMP
		{
			/// <summary>圧縮なし
			/// </summary>
			public const int NONE = 0;
			/// <summary>CCITT 1-D 修正ハフマン
			/// </summary>
			public const int MH = 1;
			/// <summary>CCITT 2-D 修正READ
			/// </summary>
			public const int MR = 2;
			/// <summary>CCITT 2-D 修正修正READ
			/// </summary>
			public const int MMR = 3;
			/// <summary>JPEG (ベースライン)
			/// </summary>
			public const int JPEG = 4;
			/// <summary>JBIG
			/// </summary>
			public const int JBIG = 5;

		}

		#endregion

		#region ファンクション

		/// <summary>
		/// ドライバの名称を取得します。
		/// </summary>
		/// <param name="lpszDriverName">[Out] 名称を格納するバッファ。 63 バイト+1 バイトの領域が必要です。</param>
		/// <param name="lpszVersion">[Out] バージョンを格納するバッファ。</param>
		/// <returns>SCAN->CODE-?</returns>
		public static int GetDriverInfo(StringBuilder lpszDriverName, StringBuilder lpszVersion)
		{
			// The wrapper's name differs from the native entry point GetDriverName. The driver
			// writes into both StringBuilder buffers in place, so give each one a capacity before
			// the call. This method neither sizes nor checks the buffers and returns the driver's
			// code unchanged.
			return UnsafeNativeMethods.GetDriverName(lpszDriverName, lpszVersion);
		}

		/// <summary>
		/// スキャナの名称を取得します。
		/// </summary>
		/// <param name="lpszScannerName">[Out] 名称を格納するバッファ。 63 バイト＋ 1 バイトの領域が必要です。バッファサイズは 64 バイトより小さくしないでください。</param>
		/// <returns>SCAN->CODE-?</returns>
		public static int GetScannerInfo(StringBuilder lpszScannerName)
		{
			// As with GetDriverInfo, the capacity of the caller's StringBuilder is the only buffer
			// the driver receives. The code is returned as is.
			return UnsafeNativeMethods.GetScannerName(lpszScannerName);
		}

		/// <summary>
		/// 	指定された CEIIMAGEINFO 構造体に対応した画像バッファを作成します。使用目的に「ReadPage」または「ReadPage2」に設定されている場合、この関数は何もしません。
		/// </summary>
		/// <param name="lpInfo">CEIIMAGEINFOへのポインタ</param>
		/// <returns>SCAN->CODE-?</returns>
		public static int CreateImage(ref CEIIMAGEINFO lpInfo)
		{
			// The struct is passed by reference, so any fields the driver sets on it are visible
			// to the caller after the call.
			return UnsafeNativeMethods.CreateImage(ref lpInfo);
		}

		/// <summary>
		/// 	指定された画像情報に対応した画像バッファを作成します。使用目的に「ReadPage」または「ReadPage2」に設定されている場合、この関数は何もしません。
		/// </summary>
		/// <param name="lWidth">画像データの幅</param>
		/// <param name="lHeight">画像データの高さ</param>
		/// <param name="lBps">ビット深度</param>
		/// <param name="lSpp">1画素あたりの要素数</param>
		/// <returns>IntPtr.Zero: エラー</returns>
		public static IntPtr CreateImageEx(int lWidth, int lHeight, int lBps, int lSpp)
		{
			// The driver's pointer is returned without a check, so callers must test it against
			// IntPtr.Zero before using it.
			return UnsafeNativeMethods.CreateImageEx(lWidth, lHeight, lBps, lSpp);
		}

		/// <summary>
		/// CEIIMAGEINFOで構成されているメモリを解放します。
		/// </summary>
		/// <param name="lpInfo">[IN] 画像情報を記情報としてもつ構造体</param>
		/// <returns></returns>
		public static int ReleaseImage(ref CEIIMAGEINFO lpInfo)
		{
			// Overload resolution depends only on the struct type. This overload serves
			// CEIIMAGEINFO and the next serves CEIIMAGEINFO2, such as one filled by ReadPage2 or
			// the CEIIMAGEINFO2 ParGet.
			return UnsafeNativeMethods.ReleaseImage(ref lpInfo);
		}

		/// <summary>
		/// CEIIMAGEINFOで構成されているメモリを解放します。
		/// </summary>
		/// <param name="lpInfo">[IN] 画像情報を記情報としてもつ構造体</param>
		/// <returns></returns>
		public static int ReleaseImage(ref CEIIMAGEINFO2 lpInfo)
		{
			return UnsafeNativeMethods.ReleaseImage(ref lpInfo);
		}

		/// <summary>
		/// 	画像データを圧縮保存する。指定した圧縮形式が適用できない場合はエラーとなります。
		/// </summary>
		/// <param name="lpImage">image情報が入った構造体</param>
		/// <param name="szFileName">ファイル名</param>
		/// <param name="nPage">ページ数</param>
		/// <param name="lFileType">ファイルタイプ</param>
		/// <returns></returns>
		public static int SaveImage(ref CEIIMAGEINFO lpImage, string szFileName, int nPage, int lFileType)
		{
			// lFileType takes an IMGTYPE value. No compression method is passed here, unlike
			// SaveImageEx, where it travels in CEIIMAGEFILEINFO.
			return UnsafeNativeMethods.SaveImage(ref lpImage, szFileName, nPage, lFileType);
		}

		/// <summary>
		/// 画像データを圧縮保存します。
		/// </summary>
		/// <param name="lpImage">[I/-] 保存する画像情報が入った構造体</param>
		/// <param name="lpiInfo">
		/// [-/O] 保存する画像の形式。
		/// 入力時、画像ファイル形式のみ見る(0の場合1として保存するはず)が0以下を渡しても、動作は変わらない。
		/// 圧縮方式はDLLで判断して返す。
		/// </param>
		/// <param name="szFileName">Null終端文字列へのポインタ。画像データをファイルに保存する際のパスです。</param>
		/// <returns></returns>
		public static int SaveImageEx(ref CEIIMAGEINFO lpImage, ref CEIIMAGEFILEINFO lpiInfo, string szFileName)
		{
			// lpiInfo is passed by reference, so the compression method the driver picks is
			// written back into the caller's struct.
			return UnsafeNativeMethods.SaveImageEx(ref lpImage, ref lpiInfo, szFileName);
		}

		/// <summary>
		///  保存されている画像ファイルの画像形式を判別し, 展開して画像バッファに格納します。
		/// </summary>
		/// <param name="lpImage">[I/O] 読込んだ画像データバッファへのポインタが保存される構造体 (CEIIMAGEINFO 構造体)へのポインタ</param>
		/// <param name="szFileName">[I] 	読込む画像ファイル名へのポインタ</param>
		/// <param name="nPage">
		/// 読込む画像の位置 (0 スタート)。
		/// マルチイメージ(1 ファイルに複数の画像が含まれる)の場合のみ 0 以上。
		/// </param>
		/// <param name="lFileType">常に 0 として下さい。</param>
		/// <returns></returns>
		public static int LoadImage(ref CEIIMAGEINFO lpImage, string szFileName, int nPage, int lFileType)
		{
			// lpImage is filled in place. That filled struct is the one to hand to ReleaseImage
			// when its memory is to be freed.
			return UnsafeNativeMethods.LoadImage(ref lpImage, szFileName, nPage, lFileType);
		}

		/// <summary>
		/// 読込む画像情報を拡張した機能です。
		/// </summary>
		/// <param name="lpImage">[O] CEIIMAGEINFO へのポインタ</param>
		/// <param name="lpInfo">[O] CEIIMAGEFILEINFO へのポインタ</param>
		/// <param name="szFileName">[I] 読込む画像ファイル名へのポインタ</param>
		/// <returns></returns>
		public static int LoadImageEx(ref CEIIMAGEINFO lpImage, ref CEIIMAGEFILEINFO lpInfo, string szFileName)
		{
			// Both structs come back filled: the image data goes into lpImage and the file format
			// details into lpInfo.
			return UnsafeNativeMethods.LoadImageEx(ref lpImage, ref lpInfo, szFileName);
		}

		/// <summary>
		/// カレントの画像データを指定形式で圧縮します。内部で CreateBuffer を行っていますので、呼出し元でバッファ管理する必要はありません（参照ください）。
		/// </summary>
		/// <param name="lpImage">[I/O] CEIIMAGEINFO へのポインタ</param>
		/// <param name="lpInfo">[O] CEIIMAGEFILEINFO へのポインタ</param>
		/// <returns></returns>
		public static int CompImage(ref CEIIMAGEINFO lpImage, ref CEIIMAGEFILEINFO lpInfo)
		{
			// ReadPage(out Image) calls this right after a successful read, with nFileType and
			// nCompType already set in lpInfo. lpImage is updated in place.
			return UnsafeNativeMethods.CompImage(ref lpImage, ref lpInfo);
		}

		/// <summary>
		/// カレントの圧縮された画像データを展開します。内部で CreateBuffer を行っていますので、呼出し元でバッファ管理する必要はありません（参照ください）。
		/// </summary>
		/// <param name="lpImage">[I/O] CEIIMAGEINFO へのポインタ</param>
		/// <returns></returns>
		public static int DecompImage(ref CEIIMAGEINFO lpImage)
		{
			return UnsafeNativeMethods.DecompImage(ref lpImage);
		}

		/// <summary>
		/// 	デバイスのハードウェアプローブをします。通常はドライバ設定ユーティリティ（DriverConf.exe）にて適切なスキャナドライバをスキャナに割り当ててから呼び出します（動的結合可能）。接続確認用/専用。
		/// </summary>
		/// <returns>SCAN->CODE-?</returns>
		public static int Probe()
		{
			// Reading ProbeInitialize.Instance is kept for its side effect: the getter runs before
			// the driver is called, so whatever set-up that type does happens first. Removing the
			// line as dead code would drop that step. The same holds wherever this line appears
			// below.
			_ = ProbeInitialize.Instance;
			return UnsafeNativeMethods.Probe();
		}


		/// <summary>
		/// 指定したドライバへ接続します。
		/// </summary>
		/// <param name="driverName">DLL名</param>
		/// <returns>SCAN->CODE-?</returns>
		public static int Probe(string driverName)
		{
			_ = ProbeInitialize.Instance;
			// The names cross over. This Probe(string) calls the native ProbeEx, while the public
			// ProbeEx() further down calls the native Probe, just as Probe() does.
			return UnsafeNativeMethods.ProbeEx(driverName);
		}

		/// <summary>
		/// 	指定したドライバへ接続します。
		/// </summary>
		/// <param name="paramstring">ドライバへ文字列パラメータの設定値</param>
		/// <param name="paramtype">型を指定。パラメータサーチの型を指定します。</param>
		/// <returns>SCAN->CODE-?</returns>
		public static int Probe2(string paramstring, uint paramtype)
		{
			_ = ProbeInitialize.Instance;
			// paramtype tells the driver how to interpret paramstring. Both values are forwarded
			// unchanged.
			return UnsafeNativeMethods.Probe2(paramstring, paramtype);
		}

		/// <summary>
		/// 	Probeされた接続先を切り離します。
		/// </summary>
		/// <returns>SCAN->CODE-?</returns>
		public static int Terminate()
		{
			// Calls the native Terminate directly and does not touch ProbeInitialize. TerminateEx
			// instead goes through ProbeInitialize.Instance.Terminate(), so the two methods take
			// different paths.
			return UnsafeNativeMethods.Terminate();
		}

		/// <summary>
		/// 	探索結果文字列が格納されてい	る DCBInfo 構造体を取得する。
		/// </summary>
		/// <param name="dwType">探索したい型を指定</param>
		/// <param name="countofdevices">探索された結果の数を格納する</param>
		/// <param name="hLoc">DCBInfo配列のハンドルを格納する</param>
		/// <returns>SCAN->CODE-?</returns>
		public static int GetDeviceList(uint dwType, ref uint countofdevices, ref IntPtr hLoc)
		{
			// Both outputs are passed by reference: the driver writes the number of results into
			// countofdevices and the array handle into hLoc. This wrapper neither reads nor frees
			// that handle.
			return UnsafeNativeMethods.GetDeviceList(dwType, ref countofdevices, ref hLoc);
		}

		/// <summary>
		/// 	指定したコードを対応する文字列にして返す。
		/// </summary>
		/// <param name="nCode">文字列に変換するコード</param>
		/// <param name="lpString">文字列を格納するバッファ</param>
		/// <param name="lMaxLen">バッファの最大サイズを指定。最大長、NULL 終端を含みます。ERR_OUT_OF_LIMIT を設定すると呼出し側に必要な容量を返します。</param>
		/// <returns></returns>
		public static int FormatString(int nCode, StringBuilder lpString, ref int lMaxLen)
		{
			// lMaxLen is passed by reference so the driver can write a length back into the
			// caller's variable, as the parameter notes describe.
			return UnsafeNativeMethods.FormatString(nCode, lpString, ref lMaxLen);
		}


		/// <summary>
		/// 	フィーダへドキュメントのセットされていることを確認し、スキャンを開始します。 SetParam で発行した後(電源投入後)、最初に入力した値が有効です。
		/// </summary>
		/// <param name="lpFileName">イメージを保存するファイル名称</param>
		/// <param name="lpReserved1">予約域。NULL 固定。</param>
		/// <param name="lpReserved2">予約域。NULL 固定。</param>
		/// <returns></returns>
		public static int StartScan(string lpFileName, IntPtr lpReserved1, IntPtr lpReserved2)
		{
			// The reserved pointers are forwarded exactly as given. The no-argument StartScan
			// overload below passes IntPtr.Zero for them.
			return UnsafeNativeMethods.StartScan(lpFileName, lpReserved1, lpReserved2);
		}

		/// <summary>
		/// 	ドキュメントを 1 ページ読み込みます。指定される CEIIMAGEINFO 構造体の使用目的に応じて、画像データを保存できる状態にしておく必要があります。
		/// </summary>
		/// <param name="scannedImage">一枚ずつの .NET の Image オブジェクト</param>
		/// <returns></returns>
		public static int ReadPage(out Image scannedImage)
		{
			// Both structs are created up front, but info is filled only after a successful read,
			// because the compression choice depends on the lBps and lSpp the driver reports in
			// img.
			CEIIMAGEINFO img = new CEIIMAGEINFO();
			// cbSize is set from ScanUtility.GetUnmanagedSize for both structs before either is
			// passed to the driver, rather than from a fixed constant.
			img.cbSize = ScanUtility.GetUnmanagedSize(img);
			CEIIMAGEFILEINFO info = new CEIIMAGEFILEINFO();
			info.cbSize = ScanUtility.GetUnmanagedSize(info);

			// Calls the ref overload, so img carries the driver's page data, lBps and lSpp into
			// the checks below.
			int ret = Csd.ReadPage(ref img);

			// Set after the read and before any check. Every path that does not end in a
			// successful compression therefore returns null, and the out parameter is assigned on
			// all paths.
			scannedImage = null;
            if (ret == Csd.CODE.OK)
            {
                // ScanUtility.GetScanMode turns bit depth and samples per pixel into a mode
                // string. Only the exact string "binary" takes the TIFF branch; any other result
                // goes to JPEG.
                if (ScanUtility.GetScanMode(img.lBps, img.lSpp) == "binary")
                {
                    // Binary pages are stored as TIFF with CCITT MMR compression.
                    info.nFileType = Csd.IMGTYPE.TIFF;
                    info.nCompType = Csd.COMP.MMR;
                }
                else
                {
                    // Non-binary pages use JPEG for both the file type and the compression.
                    info.nFileType = Csd.IMGTYPE.JPEG;
                    info.nCompType = Csd.COMP.JPEG;
                }

                // ret is overwritten here, so from this point the method returns the compression's
                // code. A successful read followed by a failed CompImage returns the CompImage
                // error and a null image.
                ret = CompImage(ref img, ref info);


                // The page becomes a .NET Image only when both the read and the compression
                // returned CODE.OK.
                if (ret == Csd.CODE.OK)
                    scannedImage = ImageControl.ToImage(img);
            }
            // Returns the read's code if the read failed, otherwise the compression's code.
            return ret;
		}

        /// <summary>
        /// 	ドキュメントを 1 ページ読み込みます。指定される CEIIMAGEINFO 構造体の使用目的に応じて、画像データを保存できる状態にしておく必要があります。
        /// </summary>
        /// <param name="img"></param>
        public static int ReadPage(ref CEIIMAGEINFO img)
		{
			// Lets callers who manage their own CEIIMAGEINFO skip the automatic compression and
			// Image conversion that the out-Image overload performs.
			return UnsafeNativeMethods.ReadPage(ref img);
		}

		/// <summary>
		/// CEIIMAGEINFO2構造体のoverlaybit情報
		/// </summary>
		/// <param name="img"></param>
		/// <returns></returns>
		public static int ReadPage2(ref CEIIMAGEINFO2 img)
		{
			// Reads into the CEIIMAGEINFO2 layout. Free the result with the CEIIMAGEINFO2 overload
			// of ReleaseImage.
			return UnsafeNativeMethods.ReadPage2(ref img);
		}


		/// <summary>
		/// 	スキャナの状態を取得。状態コードは下位ワードに格納され、上位ワードの内容は不定です。
		/// </summary>
		/// <returns></returns>
		public static int GetStatus()
		{
			// The whole int comes back, including the undefined upper word. Compare only the low
			// word, for example GetStatus() & 0xFFFF: a return of 0x12340007 yields 7.
			return UnsafeNativeMethods.GetStatus();
		}


		/// <summary>
		/// 	ドライバ設定ダイアログを起動します。ドライバ依存の実装を行っているアプリケーションでの使用は推奨されません。
		/// </summary>
		/// <param name="hInstance">ハンドルを指定してください</param>
		/// <param name="hWnd">ハンドルを指定してください。</param>
		/// <returns></returns>
		public static int DrvDialog(IntPtr hInstance, IntPtr hWnd)
		{
			// Shorthand for the three-argument overload with nDlgID set to 0.
			return UnsafeNativeMethods.DrvDialog(hInstance, hWnd, 0);
		}

		/// <summary>
		/// 	ドライバ設定ダイアログを起動します。ドライバ依存の実装を行っているアプリケーションでの使用は推奨されません。
		/// </summary>
		/// <param name="hInstance">ハンドルを指定してください</param>
		/// <param name="hWnd">ハンドルを指定してください。</param>
		/// <param name="nDlgID">CSFDlg.h で定義されている ID を指定してください。</param>
		/// <returns></returns>
		public static int DrvDialog(IntPtr hInstance, IntPtr hWnd, int nDlgID)
		{
			// nDlgID is passed to the driver unchanged.
			return UnsafeNativeMethods.DrvDialog(hInstance, hWnd, nDlgID);
		}

		/// <summary>
		/// 	新規ドキュメントの取り込みを開始します。本 API を実行した後、実際の取り込み完了はアリプケーション定義のコールバック関数で通知されます。
		/// </summary>
		/// <param name="lpImage">CEIIMAGEINFO 構造体</param>
		/// <param name="lpCallBack">コールバック関数</param>
		/// <returns></returns>
		public static int ReadPageStart(ref CEIIMAGEINFO lpImage, LPFNSCANCALLBACK lpCallBack)
		{
			// lpCallBack is handed to native code. Under .NET interop, a delegate referenced only
			// by native code can be garbage-collected, so the caller must keep a reference until
			// the last callback has arrived.
			return UnsafeNativeMethods.ReadPageStart(ref lpImage, lpCallBack);
		}

		/// <summary>
		/// 	スキャンを強制終了します。既存のジョブを画像イメージ生成も含め、全て処理します。処理済みのページを取り出し可能となります。
		/// </summary>
		/// <returns>SCAN->CODE-?</returns>
		public static int StopScan()
		{
			// StopScan lets pending pages finish and build their images, while AbortScan below
			// drops them.
			return UnsafeNativeMethods.StopScan();
		}

		/// <summary>
		/// 	現在のスキャンを中止します。実行中の処理を中断し、画像イメージ生成を行わずスキャンを無条件に強制終了します。紙送りの方式によっては紙詰まりの危険性があるため注意してください。
		/// </summary>
		/// <returns></returns>
		public static int AbortScan()
		{
			return UnsafeNativeMethods.AbortScan();
		}

		/// <summary>
		/// 	ファームウェアをアップロードします。
		/// </summary>
		/// <param name="pInfo"> UPLOADFIRMWAREINFO 構造体へのポインタ</param>
		/// <returns></returns>
		public static int UploadFirmware(ref UPLOADFIRMWAREINFO pInfo)
		{
			// pInfo is passed by reference, so the driver works on the caller's struct itself.
			return UnsafeNativeMethods.UploadFirmware(ref pInfo);
		}

		#endregion

		/// <summary>
		/// 存在位置パラメータを返します。int
		/// </summary>
		/// <param name="uiParam">取得したい値</param>
		/// <param name="lpParam">戻り値が格納される参照</param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref int lpParam)
		{
			// Each ParGet overload maps one managed type onto a native signature: uiParam selects
			// the parameter and the driver writes its value into lpParam. No ParGet overload reads
			// ProbeInitialize.Instance, unlike several ParSet overloads.
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。bool
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref bool lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。StringBuilder
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, StringBuilder lpParam)
		{
			// The driver writes into the StringBuilder's existing capacity. The ref-string
			// overloads below create a builder of 1024 characters or of a size the caller chooses.
			return UnsafeNativeMethods.ParGet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。string
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref string lpParam)
		{
			// Uses a default buffer of 1024 characters. Call the three-argument overload when a
			// value may be longer.
			return Csd.ParGet(uiParam, ref lpParam, 1024);
		}

		/// <summary>
		/// 存在位置パラメータを返します。string
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <param name="buffersize"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref string lpParam, int buffersize)
		{
			// The buffer's capacity is buffersize; for example, 256 gives a 256-character buffer
			// for the driver to fill.
			StringBuilder param = new StringBuilder(buffersize);
			int ret = Csd.ParGet(uiParam, param);
			// On any code other than CODE.OK, the caller's string is replaced with string.Empty
			// rather than left as it was. An empty result can therefore mean either an empty value
			// or a failure, so check the returned code.
			lpParam = ret == Csd.CODE.OK ? param.ToString() : string.Empty;
			return ret;
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, int[] lpParam)
		{
			// The driver writes into the existing array elements. Size the array before the call,
			// because this wrapper neither allocates nor resizes it.
			return UnsafeNativeMethods.ParGet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref RAT lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref RECT lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, LPFNSCANCALLBACK lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, LPFNSCANCALLBACKEX lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, LPFNKEYCALLBACK lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref CEIIMAGEINFO lpParam)
		{
			// The caller's struct is passed by reference, so whatever it holds on entry is what
			// the driver sees. The CEIIMAGEINFO2 overload below behaves differently.
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="imgageinfo2"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref CEIIMAGEINFO2 imgageinfo2)
		{
			// A freshly created struct is sent instead of the caller's, so nothing the caller set
			// in imgageinfo2 beforehand, such as cbSize, reaches the driver.
			CEIIMAGEINFO2 info = new CEIIMAGEINFO2();
			int ret = UnsafeNativeMethods.ParGet(uiParam, ref info);
			// Copied back on every path, so the caller's struct is replaced even when ret is not
			// CODE.OK.
			imgageinfo2 = info;
			return ret;
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref MAINTENANCEINFO lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref GETPAGENUM lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref RECOGCHARINFO lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref RECOGCHARINFO2 lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref OCRCHARPOSITION lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref REJECTPOCKET lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref MICRCHECKDIGIT lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータを返します。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParGet(int uiParam, ref SORTMETHOD lpParam)
		{
			return UnsafeNativeMethods.ParGet(uiParam, ref lpParam);
		}


		/// <summary>
		/// 存在位置パラメータをセットします。 int
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, int lpParam)
		{
			_ = ProbeInitialize.Instance;
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。 bool
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, bool lpParam)
		{
			_ = ProbeInitialize.Instance;
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。 string
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, string lpParam)
		{
			_ = ProbeInitialize.Instance;
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, int[] lpParam)
		{
			// Unlike the int, bool and string overloads above, this overload and the RAT, RECT,
			// LPFNSCANCALLBACK, LPFNKEYCALLBACK, LPFNLOGGING and struct overloads do not read
			// ProbeInitialize.Instance. Calling only these does not trigger that set-up; of the
			// overloads below, only the LPFNSCANCALLBACKEX and IntPtr ones read it.
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, ref RAT lpParam)
		{
			return UnsafeNativeMethods.ParSet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, ref RECT lpParam)
		{
			return UnsafeNativeMethods.ParSet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, LPFNSCANCALLBACK lpParam)
		{
			// As with ReadPageStart, the caller must keep this delegate referenced for as long as
			// the driver may call it, or the garbage collector can reclaim it.
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, LPFNSCANCALLBACKEX lpParam)
		{
			_ = ProbeInitialize.Instance;
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, LPFNKEYCALLBACK lpParam)
		{
			// The same delegate lifetime rule applies as for the LPFNSCANCALLBACK overload.
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, LPFNLOGGING lpParam)
		{
			// The logging delegate is also held by native code, so keep a reference to it on the
			// managed side.
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, IntPtr lpParam)
		{
			// The raw pointer goes to the driver as is. This wrapper neither owns nor frees the
			// memory it points to.
			_ = ProbeInitialize.Instance;
			return UnsafeNativeMethods.ParSet(uiParam, lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, ref CEIIMAGEINFO lpParam)
		{
			return UnsafeNativeMethods.ParSet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, ref CEIIMAGEINFO2 lpParam)
		{
			return UnsafeNativeMethods.ParSet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, ref REJECTPOCKET lpParam)
		{
			return UnsafeNativeMethods.ParSet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, ref MICRCHECKDIGIT lpParam)
		{
			return UnsafeNativeMethods.ParSet(uiParam, ref lpParam);
		}

		/// <summary>
		/// 存在位置パラメータをセットします。
		/// </summary>
		/// <param name="uiParam"></param>
		/// <param name="lpParam"></param>
		/// <returns></returns>
		public static int ParSet(int uiParam, ref SORTMETHOD lpParam)
		{
			return UnsafeNativeMethods.ParSet(uiParam, ref lpParam);
		}

        /// <summary>
        /// デバイスのハードウェアプローブをします。通常はドライバ設定ユーティリティ（DriverConf.exe）にて適切なスキャナドライバをスキャナに割り当ててから呼び出します（動的結合可能）。接続確認用/専用。
        /// </summary>
        /// <returns>SCAN->CODE-?</returns>
        public static int ProbeEx()
        {
	        // Same body as Probe(): both read ProbeInitialize.Instance and then call the native
	        // Probe.
	        _ = ProbeInitialize.Instance;
	        return UnsafeNativeMethods.Probe();
        }

        /// <summary>
        /// Ends the connection through ProbeInitialize.Instance.Terminate() rather than the native
        /// Terminate. The method returns void, so no status code reaches the caller.
        /// </summary>
        public static void TerminateEx()
        {
	        ProbeInitialize.Instance.Terminate();
        }

	    public static int StartScan()
	    {
		    // IntPtr.Zero fills the two reserved arguments that must be NULL. The file name is
		    // passed as String.Empty.
		    return StartScan(String.Empty, IntPtr.Zero, IntPtr.Zero);
	    }

		#region 定数

		/// <summary>
		/// DUPLEX (3) equals FRONT (1) OR BACK (2). These values are one higher than BAR.FRONT,
		/// BAR.BACK and BAR.DUPLEX (0, 1, 2), so the two sets cannot be swapped for each other.
		/// </summary>
		public struct ADDON_SIDE
		{
			public const int FRONT = 1;
			public const int BACK = 2;
			public const int DUPLEX = 3;
		}

		/// <summary>
		/// Three exclusive values from 0 to 2, not bit flags.
		/// </summary>
		public struct AEMODE
		{
			public const int NORMALAE = 0;
			public const int PICTUREAE = 1;
			public const int LOWCONTRASTAE = 2;
		}

		public struct BAR
		{
			/// <summary>
			/// DECODE, CDNONE, NOCDOUT, CD7DR, NOHD0OUT, NOSTSPOUT and ADDON are distinct single
			/// bits (128, 64, 32, 8, 4, 2, 1). CDMD16 is 0, so OR-ing it into a mask changes
			/// nothing.
			/// </summary>
			public const int DECODE = 128;
			public const int CDNONE = 64;
			public const int NOCDOUT = 32;
			public const int CDMD16 = 0;
			public const int CD7DR = 8;
			public const int NOHD0OUT = 4;
			public const int NOSTSPOUT = 2;
			public const int ADDON = 1;
			/// <summary>
			/// ADDONAUTO (256) and FULLASCII (512) add two further single bits above 128.
			/// </summary>
			public const int ADDONAUTO = 256;
			public const int FULLASCII = 512;
			/// <summary>
			/// The side and rotation values reuse 0 to 3 and overlap the flag bits (BACK and ROT90
			/// both equal ADDON, 1), so one int cannot carry a side or rotation together with those
			/// flags without a clash.
			/// </summary>
			public const int FRONT = 0;
			public const int BACK = 1;
			public const int DUPLEX = 2;
			public const int ROT0 = 0;
			public const int ROT90 = 1;
			public const int ROT180 = 2;
			public const int ROT270 = 3;
			public const int ADDON_OFF = 0;
			public const int ADDON_ON = 1;
			/// <summary>
			/// ADDON_AUTO is 257, which is ADDONAUTO (256) OR ADDON_ON (1).
			/// </summary>
			public const int ADDON_AUTO = 257;
		}

		/// <summary>
		/// Internal, so visible only inside this assembly. Its FILE (2) and BATCHFILE (3) differ
		/// from SEP.FILE (1) and SEP.BATCHFILE (2), although the names match.
		/// </summary>
		internal struct BATCH
		{
			public const int CURRENT = 0;
			public const int PAGE = 1;
			public const int FILE = 2;
			public const int BATCHFILE = 3;
		}

		public struct CHOICE
		{
			/// <summary>
			/// All three values are negative (-1 to -3), unlike the single-bit values in
			/// CHOICEFLAG.
			/// </summary>
			public const int LOW = -1;
			public const int HIGH = -2;
			public const int STEP = -3;
		}

		public struct CHOICEFLAG
		{
			/// <summary>
			/// Single bits 0x20000 to 0x100000, all above the low 16 bits.
			/// </summary>
			public const int RANGE = 131072;
			public const int LIST = 262144;
			public const int ANY = 524288;
			public const int SYMRANGE = 1048576;
		}

		/// <summary>
		/// ドライバの戻り値コードを提供します。
		/// </summary>
		public struct CODE
		{
			/// <summary>
			/// CODE.OK (0) is the only value this file tests: ReadPage(out Image) and the
			/// ref-string ParGet compare against it.
			/// </summary>
			public const int OK = 0;
			public const int NOPAGE = 1;
			public const int NODEVICE = 2;
			public const int BADPARMNO = 3;
			public const int BADFILE = 4;
			public const int BADPARM = 5;
			public const int NOPAPER = 6;
			public const int JAM = 7;
			public const int COVEROPEN = 8;
			public const int POWERON = 9;
			public const int BADFILE0 = 10;
			public const int BADFILE1 = 11;
			public const int COUNTONLY = 12;
			public const int COUNTMISS = 13;
			public const int ABORTED = 14;
			public const int RESFAIL = 15;
			public const int NOTREADY = 16;
			public const int HARDERROR = 17;
			public const int NOTSELECTED = 18;
			public const int NEWFILE = 19;
			public const int DOUBLEFEED = 20;
			public const int SKEWFEED = 21;
			public const int FILMEND = 22;
			public const int NOCAMERA = 23;
			public const int BADLOGFILE = 24;
			public const int FILMERROR = 25;
			public const int NOMEM = 26;
			public const int UNKNOWN = 27;
			public const int ENDOFPAGE = 28;
			public const int CANCEL = 29;
			public const int NOCARTRIDGE = 30;
			public const int COUNTMISSTOOMANY = 31;
			public const int COUNTMISSTOOFEW = 32;
			public const int STAPLEDETECTED = 33;
			public const int DELIVERYFULL = 34;
			public const int TIMEOUT = 35;
			/// <summary>
			/// The numbering jumps from 35 to 1000, and SOFTWARE, NOTFINDMODULE and DRIVERBUSY form
			/// a separate block from 1000 to 1002.
			/// </summary>
			public const int SOFTWARE = 1000;
			public const int NOTFINDMODULE = 1001;
			public const int DRIVERBUSY = 1002;
		}

		public struct COLOREMPHASIS
		{
			public const int NONE = 0;
			public const int RED = 1;
			public const int GREEN = 2;
			public const int BLUE = 3;
			public const int BOSSEMPHASIS_GRAY = 4;
		}

		public struct CUSTOM_FILTER
		{
			public const int NONE = 0;
			public const int SMOOTH = 1;
		}

		public struct DEBUGLOGGING
		{
			/// <summary>
			/// Three exclusive values from 0 to 2.
			/// </summary>
			public const int NO_LOGGING = 0;
			public const int OUTPUTDEBUGSTRING = 1;
			public const int LOGGING_TO_DIR = 2;
		}

		public struct DESKEW
		{
			public const int NONE = 0;
			public const int BY_ROLLER = 1;
			public const int BY_IMAGE = 2;
		}

		public struct DETECT
		{
			/// <summary>
			/// These are plain values, not bits. DISCARD_STOP is 7, and 6 has no name.
			/// </summary>
			public const int OFF = 0;
			public const int SCAN_CONTINUE = 1;
			public const int STOP = 2;
			public const int SCAN_STOP = 3;
			public const int DISCARD = 4;
			public const int DISCARD_CONTINUE = 5;
			public const int DISCARD_STOP = 7;
			/// <summary>
			/// ON shares the value 5 with DISCARD_CONTINUE, so a value of 5 read back cannot tell
			/// the two apart.
			/// </summary>
			public const int ON = 5;
		}

		public struct DISCO
		{
			/// <summary>
			/// AUTO to DEVNAME use the small values 1 to 5.
			/// </summary>
			public const int AUTO = 1;
			public const int IP = 2;
			public const int MAC = 3;
			public const int SERIAL = 4;
			public const int DEVNAME = 5;
			/// <summary>
			/// AREA_IPV4, AREA_USB and SECURE are single bits above those small values. For
			/// example, IP (2) OR AREA_IPV4 (1024) gives 1026, from which both parts can be
			/// recovered.
			/// </summary>
			public const int AREA_IPV4 = 1024;
			public const int AREA_USB = 2048;
			public const int SECURE = 32768;
		}

		public struct DROP
		{
			public const int NONE = 0;
			public const int RED = 1;
			public const int GREEN = 2;
			public const int BLUE = 3;
		}

		/// <summary>
		/// Three exclusive values from 0 to 2.
		/// </summary>
		public struct FEEDER
		{
			public const int SIMPLEX = 0;
			public const int DUPLEX = 1;
			public const int BLANKSKIP = 2;
		}

		public struct FEEDERORIENTATION
		{
			/// <summary>
			/// HORIZONTAL and VERTICAL use 1 and 2, and the four rotation values continue from 3 to
			/// 6, so no two names share a value.
			/// </summary>
			public const int HORIZONTAL = 1;
			public const int VERTICAL = 2;
			public const int ORIENTATION_ROT0 = 3;
			public const int ORIENTATION_ROT90 = 4;
			public const int ORIENTATION_ROT180 = 5;
			public const int ORIENTATION_ROT270 = 6;
		}

		public struct FEEDINGOPTION
		{
			/// <summary>
			/// REMOTE is 0; the other three are single bits (1, 2, 4).
			/// </summary>
			public const int REMOTE = 0;
			public const int KEYSTART = 1;
			public const int AUTOSTART = 2;
			public const int MANUAL = 4;
		}

		public struct FILM_POLARITY
		{
			public const int NEGA = 0;
			public const int POSI = 1;
			public const int NPAUTO = 2;
		}

		public struct FKEY
		{
			/// <summary>
			/// FKEY values are distinct single bits: 1 to 32, then 512 to 32768 for FILMDENS1 to
			/// FILMDENS7, then 65536 upward.
			/// </summary>
			public const int SAVEALLSETTING = 32;
			public const int IMPRINTERONOFF = 16;
			public const int DBLFEEDONOFF = 8;
			public const int FIXEDSLITONOFF = 4;
			public const int CALIBONOFF = 2;
			public const int MANUALADJONOFF = 1;
			public const int FILMDENS7 = 32768;
			public const int FILMDENS6 = 16384;
			public const int FILMDENS5 = 8192;
			public const int FILMDENS4 = 4096;
			public const int FILMDENS3 = 2048;
			public const int FILMDENS2 = 1024;
			public const int FILMDENS1 = 512;
			public const int ODOMETERONOFF = 65536;
			public const int DISPPAGEADDRESS = 131072;
			public const int DISPFILEADDRESS = 262144;
			public const int DISPBATCHADDRESS = 524288;
		}

		public struct FKEY2
		{
			/// <summary>
			/// FKEY2 values overlap FKEY values; for example, ROTATECCLOCKWISE and FKEY.FILMDENS1
			/// are both 512. A single int mixing the two sets therefore cannot be split back apart.
			/// </summary>
			public const int ADDONONOFF = 64;
			public const int CENTERINGONOFF = 128;
			public const int DESKEWONOFF = 256;
			public const int ROTATECCLOCKWISE = 512;
			public const int ROTATECLOCKWISE = 1024;
			public const int STANDBYONOFF = 2048;
			public const int DARKENSCREEN = 4096;
			public const int LIGHTENSCREEN = 8192;
			public const int NEWFILEONOFF = 16384;
			public const int OVERLAYONOFF = 32768;
			public const int FINEMODEONOFF = 65536;
			public const int ADJUSTSHARPNESS = 131072;
			public const int ADJUSTMARGIN = 262144;
			public const int MARGINONOFF = 524288;
			public const int DPI600ONOFF = 1048576;
			public const int SCANNERMODE = 2097152;
			public const int PRINTERMODE = 4194304;
			public const int BACKGROUNDERASE = 8388608;
		}

		public struct FRAME
		{
			/// <summary>
			/// Four exclusive values from 0 to 3.
			/// </summary>
			public const int CENTER = 0;
			public const int LEFT = 1;
			public const int SEPARATE = 2;
			public const int OVERLAY = 3;
		}

		public struct IMP
		{
			/// <summary>
			/// EACH_PAGE and NEXT_SEP, the CROT values and the ADD values each reuse numbers from 0
			/// to 3, so they are three separate sets sharing one struct.
			/// </summary>
			public const int EACH_PAGE = 0;
			public const int NEXT_SEP = 1;
			public const int CROT0 = 0;
			public const int CROT90 = 1;
			public const int CROT180 = 2;
			public const int CROT270 = 3;
			public const int ADDBLACK = 0;
			public const int ADDWHITE = 1;
			public const int ADDOR = 2;
		}

		public struct IMPCORDER
		{
			public const int LTOR = 0;
			public const int RTOL = 1;
		}

		public struct IMPDYNAMIC
		{
			public const int DISABLE = 0;
			public const int WORKAROUND = 1;
			public const int ENABLE = 2;
		}

		public struct IMPFONT
		{
			/// <summary>
			/// NORMAL, SMALL and LARGE use 0 to 2. LARGE_HIGHQUALITY, LARGE_NORMAL and
			/// LARGE_ECONOMY are 16 plus 0, 1 and 3, and the SMALL_ versions are 32 plus the same
			/// 0, 1 and 3.
			/// </summary>
			public const int NORMAL = 0;
			public const int SMALL = 1;
			public const int LARGE = 2;
			public const int LARGE_HIGHQUALITY = 16;
			public const int LARGE_NORMAL = 17;
			public const int LARGE_ECONOMY = 19;
			public const int SMALL_HIGHQUALITY = 32;
			public const int SMALL_NORMAL = 33;
			public const int SMALL_ECONOMY = 35;
		}

		public struct IMPTEXTBMPOVERLAY
		{
			/// <summary>
			/// OFF is 256 (0x100), and BMP_OR_TEXT is 258, which is 256 plus 2.
			/// </summary>
			public const int OFF = 256;
			public const int BMP_OR_TEXT = 258;
		}

		/// <summary>
		/// Private, so usable only inside Csd.
		/// </summary>
		private struct IMPTRG
		{
			public const int NEWFILE = 0;
			public const int SEP = 1;
			public const int NEWSEP = 2;
			public const int EACHP = 3;
			public const int NEVER = 4;
			public const int FILE = 5;
			public const int BATCH = 6;
			public const int FILEBATCH = 7;
		}

		public struct IMPWARNING
		{
			/// <summary>
			/// NONE is 0; the warnings are single bits 1, 2 and 4, so several can be set at once.
			/// </summary>
			public const int NONE = 0;
			public const int INKNEAREMPTY = 1;
			public const int INKEMPTY = 2;
			public const int INKLIMIT = 4;
		}

		public struct IMPYPOSFROM
		{
			public const int LEADINGEDGE = 0;
			public const int TRAILEDGE = 1;
		}

		public struct IMPYPOSFROM_DIRECTION
		{
			public const int START = 0;
			public const int END = 1;
		}

		public struct IQA_BRIGHTNESS
		{
			/// <summary>
			/// NORESULT is -1, outside the 0 to 2 range of actual results. IQA_FILESIZE below uses
			/// the same layout.
			/// </summary>
			public const int PASSED = 0;
			public const int TOOLIGHT = 1;
			public const int TOODARK = 2;
			public const int NORESULT = -1;
		}

		public struct IQA_FILESIZE
		{
			public const int PASSED = 0;
			public const int TOOLARGE = 1;
			public const int TOOSMALL = 2;
			public const int NORESULT = -1;
		}

		public struct JOBSEPARATION
		{
			public const int JOBSEPARATOR = 1;
			public const int DUPLEX_CONTROLL = 2;
			public const int SIMPLEX_CONTROLL = 3;
			public const int PHOTO_CONTROLL = 4;
			public const int TEXT_CONTROLL = 5;
		}

		public struct KeyEventKeyId
		{
			/// <summary>
			/// STARTSTOP (3) equals START (1) OR STOP (2).
			/// </summary>
			public const int NONE = 0;
			public const int START = 1;
			public const int STOP = 2;
			public const int STARTSTOP = 3;
			public const int EZ = 4;
		}

		public struct KeyEventStatusOfOperation
		{
			public const int NONE = 0;
			public const int CLICK = 1;
			public const int LONGPUSH = 2;
		}

		public struct LED
		{
			public const int OFF = 0;
			public const int ON = 1;
			public const int BLINK = 2;
		}

		public struct MICRFONT
		{
			/// <summary>
			/// Values are not contiguous (0, 1, 2, 7, 13, 20, 21) and are not bit flags.
			/// </summary>
			public const int NONE = 0;
			public const int OCRA = 1;
			public const int OCRB = 2;
			public const int CMC7 = 7;
			public const int E13B = 13;
			public const int OCR = 20;
			public const int CHKWRT = 21;
		}

		public struct MICR_E13B_POSITION
		{
			/// <summary>
			/// Same names and values (1 to 4) as MICR_SYMBOLCHAR.
			/// </summary>
			public const int ASCII = 1;
			public const int XEROX = 2;
			public const int PSP = 3;
			public const int NCR = 4;
		}

		public struct MICR_SPACE_FORMAT
		{
			public const int ALL_SPACES = 0;
			public const int NO_SPACE = 1;
		}

		public struct MICR_SYMBOLCHAR
		{
			public const int ASCII = 1;
			public const int XEROX = 2;
			public const int PSP = 3;
			public const int NCR = 4;
		}

		public struct MODE
		{
			/// <summary>
			/// The scan modes skip 5 to 7, and COLOR is 8.
			/// </summary>
			public const int BINARY = 1;
			public const int BINARY_ED = 2;
			public const int BITGRAYSCALE = 3;
			public const int GRAYSCALE = 4;
			public const int COLOR = 8;
			public const int BINARY_FINE = 9;
			public const int BINARY_PHOTO = 10;
			public const int BINARY_TEXTENHANCED = 11;
			public const int GRAYSCALE_SMOOTHING = 12;
			public const int COLOR_SMOOTHING = 13;
			public const int BINARY_AUTOTHRESHOLD = 14;
			public const int BINARY_DYNAMICTHRESHOLD = 15;
			public const int BINARY_FINETEXTFILTERING = 16;
			/// <summary>
			/// DITHER_NONE (0) and ERROR_DIFFUSION (1) overlap the scan modes (ERROR_DIFFUSION
			/// equals BINARY), so they form a separate set within the same struct.
			/// </summary>
			public const int DITHER_NONE = 0;
			public const int ERROR_DIFFUSION = 1;
		}

		public struct MSR_LANGUAGE
		{
			public const int ENGLISH = 0;
			public const int JAPANESE = 1;
			public const int FRENCH = 2;
			public const int ITALIAN = 3;
			public const int RUSSIAN = 4;
			public const int TURKISH = 5;
			public const int SPANISH = 6;
		}

		public struct MSR_TRANSFERMODE
		{
			public const int HID = 0;
			public const int NATIVE = 1;
		}

		public struct OCRFILTER
		{
			/// <summary>
			/// NONE is 0; abc (1), ABC (2), NUMERIC (4) and SYMBOL (8) are separate bits, so the
			/// lowercase and uppercase names are distinct flags.
			/// </summary>
			public const int NONE = 0;
			public const int abc = 1;
			public const int ABC = 2;
			public const int NUMERIC = 4;
			public const int SYMBOL = 8;
		}

		public struct OCR_POS_ORIGIN
		{
			/// <summary>
			/// The vertical part sits in the low byte (VERMASK 255) and the horizontal part in the
			/// second byte (HORMASK 65280). BOTTOM_LEADINGEDGE (513) masked with VERMASK gives
			/// BOTTOM (1), and masked with HORMASK gives LEADINGEDGE (512).
			/// </summary>
			public const int TOP = 0;
			public const int BOTTOM = 1;
			public const int VERMASK = 255;
			public const int LEFT = 0;
			public const int RIGHT = 256;
			public const int LEADINGEDGE = 512;
			public const int TRAILEDGE = 768;
			public const int HORMASK = 65280;
			public const int TOP_LEFT = 0;
			/// <summary>
			/// BOOTM_RIGHT is 257, which is BOTTOM (1) OR RIGHT (256).
			/// </summary>
			public const int BOOTM_RIGHT = 257;
			public const int BOTTOM_LEADINGEDGE = 513;
		}

		public struct OCR_SPACE_FORMAT
		{
			public const int ALL_SPACES = 0;
			public const int NO_SPACE = 1;
		}

		public struct PDTParams
		{
			/// <summary>
			/// TYPE0 to TYPE3 use 0 to 3 and TYPE2EX uses 20. These values overlap the language
			/// bits (TYPE1 equals L_JAPANESE).
			/// </summary>
			public const int TYPE0 = 0;
			public const int TYPE1 = 1;
			public const int TYPE2 = 2;
			public const int TYPE3 = 3;
			public const int TYPE2EX = 20;
			/// <summary>
			/// The language values are single bits from 1 to 256.
			/// </summary>
			public const int L_JAPANESE = 1;
			public const int L_ENGLISH = 2;
			public const int L_CHINESE = 4;
			public const int L_FRENCH = 8;
			public const int L_ITALIAN = 16;
			public const int L_GERMAN = 32;
			public const int L_SPANISH = 64;
			public const int L_DUTCH = 128;
			public const int L_PORTUGUESE = 256;
			/// <summary>
			/// int.MinValue is the sign bit, 0x80000000, which is clear of all the language bits.
			/// </summary>
			public const int DISABLEOCR = int.MinValue;
		}

		public struct PIXEL_FLAVOR
		{
			public const int CHOCOLATE = 1;
			public const int VANILLA = 2;
		}

		public struct POCKET
		{
			/// <summary>
			/// EMPTY flags use bits 1, 2 and 4, and FULL flags use 16, 32 and 64, while 8 is
			/// unused. For example, P1_FULL OR P2_EMPTY is 18.
			/// </summary>
			public const int P1_EMPTY = 1;
			public const int P2_EMPTY = 2;
			public const int P3_EMPTY = 4;
			public const int P1_FULL = 16;
			public const int P2_FULL = 32;
			public const int P3_FULL = 64;
		}

		public struct ReasonOfCallBack
		{
			/// <summary>
			/// Callback reasons run from 1 to 11; no reason uses 0.
			/// </summary>
			public const int SCAN_COMPLETE = 1;
			public const int DOC_READ = 2;
			public const int SCAN_START = 3;
			public const int MICR = 4;
			public const int POCKET_EVENT = 5;
			public const int UPLOADPROGRESS = 6;
			public const int KEY_EVENT = 7;
			public const int DOC_DELETED = 8;
			public const int DBLFEED_EVENT = 9;
			public const int IMP_WARNING = 10;
			public const int MSR_EVENT = 11;
		}

		public struct SEP
		{
			/// <summary>
			/// Same names as BATCH, but FILE and BATCHFILE are each one lower than there.
			/// </summary>
			public const int BATCH = 0;
			public const int FILE = 1;
			public const int BATCHFILE = 2;
		}

		public struct SORTBY
		{
			public const int SCANNER = 1;
			public const int PC = 2;
		}

		public struct SORTPOCKET
		{
			/// <summary>
			/// Pocket numbers from 1 to 5, with no zero value.
			/// </summary>
			public const int NO1 = 1;
			public const int NO2 = 2;
			public const int NO3 = 3;
			public const int NO4 = 4;
			public const int NO5 = 5;
		}

		public struct SORT_METHOD
		{
			/// <summary>
			/// Five exclusive values from 0 to 4.
			/// </summary>
			public const int NONE = 0;
			public const int EQUAL = 1;
			public const int LARGER = 2;
			public const int SMALLER = 3;
			public const int RANGE = 4;
		}

		public struct TAG
		{
			/// <summary>
			/// Three plain values (2, 4, 5), not bit flags.
			/// </summary>
			public const int ASCII = 2;
			public const int LONG = 4;
			public const int RATIONAL = 5;
		}

		public struct TEXTMETHOD
		{
			/// <summary>
			/// Six exclusive values from 0 to 5.
			/// </summary>
			public const int NONE = 0;
			public const int CC = 1;
			public const int ATE = 2;
			public const int NIT = 3;
			public const int TKBKG = 4;
			public const int SBLEDG = 5;
		}

		public struct UPLOADParams
		{
			/// <summary>
			/// Two single bits; both together give 3.
			/// </summary>
			public const int SHOW_PROGRESS = 1;
			public const int USE_CALLBACK = 2;
		}

		#endregion
    }
}
