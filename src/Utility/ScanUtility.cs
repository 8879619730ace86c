using System;
using System.Runtime.InteropServices;

namespace ScanCRNet.Utility
{
	/// <summary>
	/// スキャンの補助機能を提供します。
	/// </summary>
	public static class ScanUtility
	{
		/// <summary>
		/// 構造体のアンマネージサイズを返します。cbSize に設定します。
		/// </summary>
		/// <param name="structure">構造体</param>
		/// <returns>バイト数</returns>
		public static UIntPtr GetUnmanagedSize<T>(T structure) where T : struct
		{
			return new UIntPtr((uint)Marshal.SizeOf(typeof(T)));
		}

		/// <summary>
		/// ビット深度と 1 画素あたりの要素数からスキャンモードの名称を返します。
		/// </summary>
		/// <param name="lBps">ビット深度</param>
		/// <param name="lSpp">1画素あたりの要素数</param>
		/// <returns>"binary"、"gray" または "color"</returns>
		public static string GetScanMode(int lBps, int lSpp)
		{
			if (lSpp == 1)
			{
				return lBps == 1 ? "binary" : "gray";
			}
			return "color";
		}
	}
}
