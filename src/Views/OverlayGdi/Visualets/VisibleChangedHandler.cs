namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	/// <summary>
	/// Borders の表示・非表示が切り替わった時に呼ばれます。visible は新しい状態です。
	/// </summary>
	delegate void VisibleChangedHandler(object sender, bool visible);
}
