using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using ScanCRNet.Base;

namespace ScanCRNet.Utility
{
	/// <summary>
	/// 画像データの変換を提供します。
	/// </summary>
	public static class ImageControl
	{
		/// <summary>
		/// CompImage で圧縮された画像ファイルのデータ (TIFF または JPEG) から Image を作成します。
		/// </summary>
		/// <param name="img">lpImage に tImageSize バイトの圧縮データを持つ構造体</param>
		/// <returns>.NET の Image オブジェクト</returns>
		public static Image ToImage(CEIIMAGEINFO img)
		{
			// The bytes are copied into managed memory, so the Image outlives the driver's buffer.
			byte[] data = new byte[img.tImageSize.ToUInt32()];
			Marshal.Copy(img.lpImage, data, 0, data.Length);
			return Image.FromStream(new MemoryStream(data));
		}
	}
}
