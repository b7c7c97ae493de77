/*
 * Shows product promotions: the constructor clears the productFlow control, and
 * AddProductPromotion passes each promotion's board, product and user details straight through to
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixrodor.Advertise.Amazon;

namespace Ixrodor.Frontend.HomeWindow
{
	public partial class ProductWindow : Window
	{
		readonly AmazonClient amazon = new AmazonClient("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY");
		readonly Random rng = new Random();

		public ProductWindow()
		{
			InitializeComponent();
			productFlow.ClearPromotions();
		}

		public void AddProductPromotion(BoardKey boardKey, string idType, string productId, string userAssociateTag, string userScreenName, string userComment, string nodeAssociateTag)
		{
			productFlow.AddProductPromotion(boardKey, idType, productId, userAssociateTag, userScreenName, userComment, nodeAssociateTag);
		}
	}
}
