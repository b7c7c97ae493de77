/*
 * Runs Twitter's PIN-based OAuth sign-in. On load it skips straight to TwitterMenuPage if an
 * access token is already stored. Otherwise the first button fetches a request token and opens its
 * authorization URL in the browser, and the grant button exchanges that token plus the typed PIN
 * for access info. It stores that access info in TwitterService and moves on. Failures in either
 * step show a message box instead of propagating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Ixrodor.Providers.Twitter;
using System.IO;
using System.Net;
using System.Collections.Generic;

namespace Ixrodor.Frontend.HomeWindow
{
	public partial class TwitterAuthenticationPage : Page
	{
        /// <summary>
        /// The show-page button sets this and the grant button reads it, so the show step must
        /// succeed first on the same page instance.
        /// </summary>
        OAuthRequestInfo requestInfo;

		public TwitterAuthenticationPage()
		{
			this.InitializeComponent();
		}

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TwitterService.AccessInfo.AccessToken))
                NavigationService.Navigate(new TwitterMenuPage());
        }

        private void showAuthWebPageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var consumer = TwitterService.CreateConsumer();
                requestInfo = consumer.GetRequestToken();
                Process.Start(requestInfo.RequestUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show("OAuth 認証に失敗しました。" + ex.Message, "エラー");
            }
        }

        private void grantButton_Click(object sender, RoutedEventArgs e)
        {
            var consumer = TwitterService.CreateConsumer();          

            try
            {
                // Trimming drops stray whitespace around a pasted or typed PIN.
                var accessInfo = consumer.GetAccessToken(requestInfo, this.pin.Text.Trim());
                TwitterService.AccessInfo = accessInfo;
                NavigationService.Navigate(new TwitterMenuPage());
            }
            catch (KeyNotFoundException)
            {
                MessageBox.Show("OAuth 認証に失敗しました。認証が拒否されたか、またはデータが不正です。", "エラー");
            }
            catch (WebException)
            {
                MessageBox.Show("OAuth 認証に失敗しました。通信エラーです。", "エラー");
            }
            catch (IOException)
            {
                MessageBox.Show("OAuth 認証に失敗しました。転送エラーです。", "エラー");
            }
            catch (Exception ex)
            {
                MessageBox.Show("OAuth 認証に失敗しました。" + ex.Message, "エラー");
            }
        }
    }
}
