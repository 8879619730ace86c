using System;

namespace ScanCRNet
{
	/// <summary>
	/// ドライバとのセッションを表す唯一のオブジェクトです。最初に参照されたときに作成されます。
	/// </summary>
	internal sealed class ProbeInitialize
	{
		private static readonly Lazy<ProbeInitialize> instance = new Lazy<ProbeInitialize>(() => new ProbeInitialize());

		private ProbeInitialize()
		{
			// Set up before the driver's first call: a session that the caller leaves open is
			// ended with the process, so the driver lets the scanner go.
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Terminate();
		}

		/// <summary>
		/// セッションのインスタンスを取得します。
		/// </summary>
		internal static ProbeInitialize Instance
		{
			get { return instance.Value; }
		}

		/// <summary>
		/// ドライバの Terminate でセッションを終了します。
		/// </summary>
		/// <returns>SCAN->CODE-?</returns>
		internal int Terminate()
		{
			return UnsafeNativeMethods.Terminate();
		}
	}
}
