/*
 * Edits the NG filter conditions on a working copy. The constructor clones each stored condition
 * into filters. The buttons and Alt+arrow keys add, delete and reorder entries in that list, and
 * only Apply writes it back to the preferences and asks the application to reload settings. Cancel
 * closes without copying, so any edits are discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Ixrodor.Frontend.Configuration.NgFilter
{
	/// <summary>
	/// NgConfigDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class NgConfigDialog : Window
	{
		readonly List<NgCondition> filters;

		public NgConfigDialog()
		{
			// Cloning keeps edits off the live settings until Apply copies the list back.
			filters = new List<NgCondition>(Program.Preferences.NgSettings.Filters.Select(item => item.Clone()));
			InitializeComponent();
			// WPF refuses to set ItemsSource while Items still holds entries, so any items
			// declared in XAML are cleared first.
			filterlist.Items.Clear();
			filterlist.ItemsSource = filters;
		}

		void AddConditionButton_Click(object sender, RoutedEventArgs e)
		{
			var filter = new NgCondition();
			// Each combo box must have a selected item of the matching item type, or the cast or
			// the .Value access throws.
			filter.ChatMode = ((LiveChatModeItem)newChatMode.SelectedItem).Value;
			filter.Target = ((NgTargetItem)newTarget.SelectedItem).Value;
			filter.Action = ((NgActionItem)newAction.SelectedItem).Value;
			filter.Expression = newExpression.Text;
			filter.ExpressionType = ((NgExpressionTypeItem)newExpressionType.SelectedItem).Value;
			filters.Add(filter);
			// A List raises no change notifications, so the view is refreshed by hand after each
			// change.
			filterlist.Items.Refresh();
		}

		void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			Program.Preferences.NgSettings.Filters = filters.ToArray();

			IxrodorCommands.ReloadSettings.Execute(null, this);

			DialogResult = true;
			Close();
		}

		void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		void DeleteItemButton_Click(object sender, RoutedEventArgs e)
		{
			var c = (NgCondition)((FrameworkElement)e.Source).DataContext;
			filters.Remove(c);
			filterlist.Items.Refresh();
		}

		void MoveDownButton_Click(object sender, RoutedEventArgs e)
		{
			var c = (NgCondition)((FrameworkElement)e.Source).DataContext;
			var index = filters.IndexOf(c);
			// The last entry stays where it is; with three entries, moving index 1 removes it and
			// reinserts it at index 2.
			if (index == filters.Count - 1) return;
			filters.RemoveAt(index);
			filters.Insert(index + 1, c);
			filterlist.Items.Refresh();
		}

		void MoveUpButton_Click(object sender, RoutedEventArgs e)
		{
			var c = (NgCondition)((FrameworkElement)e.Source).DataContext;
			var index = filters.IndexOf(c);
			if (index == 0) return;
			filters.RemoveAt(index);
			filters.Insert(index - 1, c);
			filterlist.Items.Refresh();
		}

		void filterlist_KeyDown(object sender, KeyEventArgs e)
		{
			// While Alt is held, WPF reports arrow keys as Key.System and puts the real key in
			// SystemKey.
			if (e.Key != Key.System) return;

			switch (e.SystemKey)
			{
				case Key.Up:
				case Key.Down:
					break;
				default:
					return;
			}

			if (filterlist.SelectedIndex < 0) return;

			var offset = (e.SystemKey == Key.Up) ? -1 : 1;
			var newIndex = filterlist.SelectedIndex + offset;
			// For example, pressing Alt+Up on index 0 gives -1, so the key is ignored.
			if (newIndex < 0 || newIndex >= filterlist.Items.Count) return;

			var selectedItem = (NgCondition)filterlist.SelectedItem;
			filters.RemoveAt(filterlist.SelectedIndex);
			filters.Insert(newIndex, selectedItem);
			filterlist.Items.Refresh();
			// The moved item is reselected after the refresh, and Handled stops the list's own
			// arrow-key handling.
			filterlist.SelectedIndex = newIndex;
			e.Handled = true;
		}
	}
}
