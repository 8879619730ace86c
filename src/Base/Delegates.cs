using System;
using System.Runtime.InteropServices;

namespace ScanCRNet.Base
{
	/// <summary>
	/// スキャンのコールバックです。dwReason は Csd.ReasonOfCallBack、nStatus は Csd.CODE です。
	/// </summary>
	public delegate void LPFNSCANCALLBACK(int dwReason, int lParam, int nStatus);

	/// <summary>
	/// 拡張スキャンコールバックです。lParam はポインタの幅です。
	/// </summary>
	public delegate void LPFNSCANCALLBACKEX(int dwReason, IntPtr lParam, int nStatus);

	/// <summary>
	/// キーイベントのコールバックです。nKeyId は Csd.KeyEventKeyId、nStatusOfOperation は Csd.KeyEventStatusOfOperation です。
	/// </summary>
	public delegate void LPFNKEYCALLBACK(int nKeyId, int nStatusOfOperation);

	/// <summary>
	/// ログ 1 行を受け取るコールバックです。
	/// </summary>
	public delegate void LPFNLOGGING([MarshalAs(UnmanagedType.LPStr)] string lpszText);
}
