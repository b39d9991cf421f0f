/*
 * Wraps a data object in a ListBoxItem whose content is a DockPanel with a checkbox docked on the
 * left. Selected follows the checkbox through its Checked and Unchecked handlers. The row-index
 * constructor also paints alternating stripes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using StandardHelper;

namespace VisualApplicationFramework.Controls.CustomControl
{
	public class ItemNavigator<T> : ListBoxItem
	{
		public T Data { get; set; }
		/// <summary>
		/// Set only by the checkbox handlers and separate from ListBoxItem.IsSelected; writing to
		/// it does not tick the box.
		/// </summary>
		public bool Selected { get; set; }
		public DockPanel MainDock { get; set; }
		public CheckBox Selector { get; set; }

		/// <summary>
		/// rowIndex is the row position; even rows get a grey background and odd rows white, giving
		/// alternating stripes.
		/// </summary>
		public ItemNavigator(T listViewObject, int rowIndex)
		{
			this.Data = listViewObject;
			this.Selected = false;

			this.MainDock = new DockPanel();
			// Lets a child added after the checkbox fill the remaining width.
			this.MainDock.LastChildFill = true;

			this.Selector = new CheckBox();
			this.Selector.Checked += Selector_Checked;
			this.Selector.Unchecked += Selector_Unchecked;
			this.Selector.Margin = new Thickness(5);
			this.MainDock.Children.Add(this.Selector);
			DockPanel.SetDock(this.Selector, Dock.Left);
			this.Content = this.MainDock;
			
			string hex;
			// Row 3 gives 3 % 2 = 1 and a white background, while row 4 gives 0 and a grey one.
			if ((rowIndex % 2) == 0)
				hex = "#e0dbdb";
			else
				hex = "#ffffff";

			var bc = new BrushConverter();
			this.Background = (Brush)bc.ConvertFrom(hex);


		}
		public ItemNavigator(T listViewObject)
		{
			this.Data = listViewObject;
			this.Selected = false;

			this.MainDock = new DockPanel();
			this.MainDock.LastChildFill = true;

			this.Selector = new CheckBox();
			this.Selector.Checked += Selector_Checked;
			this.Selector.Unchecked += Selector_Unchecked;
			this.Selector.Margin = new Thickness(5);
			this.MainDock.Children.Add(this.Selector);
			DockPanel.SetDock(this.Selector, Dock.Left);
			this.Content = this.MainDock;
		}
		private void Selector_Unchecked(object sender, RoutedEventArgs e)
		{
			this.Selected = false;
		}
		private void Selector_Checked(object sender, RoutedEventArgs e)
		{
			this.Selected = true;
		}
	}
}
