/*
 * A navigation page listing product search results. The items array is the data context and the
 * title shows the keyword. A left click on a product opens its detail page with the same data
 * manager.
 */
using Ixrodor.Advertise.Amazon.DataModel;

namespace Ixrodor.Frontend.Views.Affiliate {
    /// <summary>
    /// Interaction logic for ProductListPage.xaml
    /// </summary>
    public partial class ProductListPage {
        DataManager manager;
        public ProductListPage(DataManager manager, string keyword, Item[] items) {
            this.manager = manager;
            this.InitializeComponent();
            this.DataContext = items;
            this.Title = "検索: " + keyword;
        }

        private void Product_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) {
                return;
            }
            // The clicked element's DataContext must be an Item for the cast to succeed.
            var element = (System.Windows.FrameworkElement)e.Source;
            var item = (Item)element.DataContext;
            this.NavigationService.Navigate(new ProductInfoPage(manager, item));
        }
    }
}
