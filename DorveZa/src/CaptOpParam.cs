/*
 * Groups the inputs and the result slot of one capture operation in a single object, with an
 * AutoResetEvent for signalling between threads.
 */
using System.Threading;

namespace DorveZa
{
	/// <summary>
	/// CaptOpParam の概要の説明です。(キャプチャ処理パラメタ)
	/// </summary>
	public class CaptOpParam
	{
		public AutoResetEvent autoResetEv;
		public int sum;
		public string movieFile;
		public int tout;
		public ImageAttr[] myImageAttr;
		public Start startFrm;
		public int result;
		public bool isFirst;
	}
}
