using System.Windows.Controls;

namespace Ixrodor.Frontend.HomeWindow
{
	/// <summary>
	/// Twitter 連携後のページ: 連携中のアカウントを示し、Twitter の設定を編集する
	/// </summary>
	public partial class TwitterMenuPage : Page
	{
		public TwitterMenuPage()
		{
			this.InitializeComponent();
			this.DataContext = Program.Preferences.Twitter;
		}
	}
}
