/*
 * Code-behind for a WPF page; the constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixrodor.Frontend.Views.Affiliate
{
    /// <summary>
    /// SearchHelpPage.xaml の相互作用ロジック
    /// </summary>
    public partial class SearchHelpPage : Page
    {
        public SearchHelpPage()
        {
            InitializeComponent();
        }
    }
}
