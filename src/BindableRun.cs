/*
 * Makes a WPF Run's text bindable: BoundText is a dependency property whose change callback copies
 * each new value into Text.
 */
using System.Windows;
using System.Windows.Documents;

namespace Ixrodor.Frontend {
    public class BindableRun : Run {
        public static readonly DependencyProperty BoundTextProperty = DependencyProperty.Register(
            "BoundText",
            typeof(string),
            typeof(BindableRun),
            new PropertyMetadata(onBoundTextChanged)
        );

        /// <summary>
        /// Copying happens only on a BoundText change; writing Text directly leaves BoundText as it
        /// was.
        /// </summary>
        private static void onBoundTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((Run)d).Text = (string)e.NewValue;
        }

        public string BoundText {
            get { return (string)GetValue(BoundTextProperty); }
            set { SetValue(BoundTextProperty, value); }
        }
    }
}
