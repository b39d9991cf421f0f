/*
 * A list row holding a model in Data and a check box whose state is mirrored into Selected, with a
 * horizontal panel to which callers append field controls through AddControl. A mouse-down on an
 * added control walks up the visual tree to the row and then to an enclosing DataRepeater<T> or
 * RepeaterNavigator<T>, and passes the row to its SetSelectedItem, so clicking a field selects its
 * row. Combo boxes added this way copy the picked item's Display into their Text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VisualApplicationFramework.Controls.CustomControl {
    public class ListViewItemExt<T> : ListViewItem {
        private StackPanel _stackControl;
        public T Data { get; set; }
        /// <summary>
        /// Changed only by the check box handlers; DataRepeater.GetSelectedRow reads it.
        /// </summary>
        public bool Selected{ get; set; }
        public DockPanel MainDock { get; set; }
        public CheckBox Selector { get; set; }

        public ListViewItemExt(T listViewObject, ListBoxItemDictionary listBoxItemDictionary) {
            Data = listViewObject;
            Selected = false;
            Style = CiD.GetStyle(listBoxItemDictionary.ToString());

            MainDock = new DockPanel();
            MainDock.LastChildFill = false;
            Selector = new CheckBox();
            Selector.Checked += Selector_Checked;
            Selector.Unchecked += Selector_Unchecked;
            Selector.Margin = new Thickness(5);
            MainDock.Children.Add(Selector);
            DockPanel.SetDock(Selector,Dock.Left);
            Content = MainDock;

            BrushConverter bc = new BrushConverter();


            // A local value, so it takes precedence over any Background the style sets.
            this.Background = (Brush)bc.ConvertFrom("#ededed");

            // With no Dock set it docks left, after the check box; LastChildFill is false, so it
            // is not stretched.
            _stackControl = CiD.AddStackPanel(MainDock, StackPanelDictionary.StackPanelHorizontalList, false);
            _stackControl.Margin = new Thickness(5);
        }

        private void Selector_Checked(object sender, RoutedEventArgs e) {
            Selected = true;
        }

        private void Selector_Unchecked(object sender, RoutedEventArgs e) {
            Selected = false;
        }

        /// <summary>
        /// Only the call with n equal to 0 adds a header label, which keeps one header per column
        /// across rows; every call fixes the control width, so the columns line up under it.
        /// </summary>
        public void AddControl(FrameworkElement control, string header, StackPanel headerPanel, int width, int n) {
            control.Width = width;
            if(n == 0) {
                var lblHeader = new Label();
                lblHeader.Style = CiD.GetStyle("LabelAddControlBold");
                lblHeader.Margin = new Thickness(5,0,5,0);
                lblHeader.Width = width;
                lblHeader.Content = header;
                headerPanel.Children.Add(lblHeader);
            }
            control.Margin = new Thickness(5, 0, 5, 0);

            _stackControl.Children.Add(control);

            // The preview event tunnels before the control's own handling, so selection still
            // happens when the control marks the click handled.
            control.PreviewMouseDown += ControlPreviewMouseDown;

            if(control is ComboBox cmb) {
                cmb.SelectionChanged += Cmb_SelectionChanged;
            }
        }

        private void Cmb_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var cmb = sender as ComboBox;
            if (cmb != null) {
                if(e.AddedItems.Count > 0) {
                    // Expects combo items of type KeyValue.
                    cmb.Text = (e.AddedItems[0] as Common.Model.Internal.KeyValue).Display;
                }
            }
        }

        private void ControlPreviewMouseDown(object sender, MouseButtonEventArgs e) {
            DependencyObject dep = sender as FrameworkElement;
            // n is not reset between the two walks, so 1000 caps the steps of both together; if no
            // repeater is found, both calls below do nothing.
            int n = 0;
            while (!(dep is ListViewItem) && n < 1000)
            {
                dep = VisualTreeHelper.GetParent(dep);
                n++;
            }
            ListViewItem item = dep as ListViewItem;

            if(item != null) {
                while(!(dep is DataRepeater<T>) && !(dep is RepeaterNavigator<T>) && n < 1000) {
                    dep = VisualTreeHelper.GetParent(dep);
                    n++;
                }

                (dep as DataRepeater<T>)?.SetSelectedItem((ListViewItemExt<T>)item);
                (dep as RepeaterNavigator<T>)?.SetSelectedItem((ListViewItemExt<T>)item);
            }
        }
    }
}
