/*
 * Overrides only the two placement hooks, so setMovie, Closing and every move or resize read and
 * store this window's geometry through the Sep getters and setters.
 */
using System;
using System.Windows.Forms;

namespace DorveZa
{
	// 別窓プレイヤー (config.isSeparateWmp)。WMCtrl と同じで、窓の位置と大きさだけ WMCtrlSep の設定に持つ
	public class WMCtrlSep : WMCtrl
	{
		protected override void loadPlace()
		{
			Location          = startFrm.GetWMCtrlSepLocation();
			Size              = startFrm.GetWMCtrlSepSize();
		}

		protected override void savePlace()
		{
			startFrm.SetWMCtrlSepLocation(Left, Top);
			startFrm.SetWMCtrlSepSize(Size.Width, Size.Height);
		}
	}
}
