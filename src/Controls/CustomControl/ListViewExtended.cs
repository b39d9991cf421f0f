/*
 * Stacks an optional header Label above a ListView styled by _style inside a vertical StackPanel,
 * then passes the panel with _mainObject to CiD.AddChild.
 */
using StandardHelper;
using System.Windows;
using System.Windows.Controls;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class ListViewExtended : StackPanel
    {
        public ListView ListView { get; set; }
        public Label Header { get; set; }


        public ListViewExtended(FrameworkElement _mainObject, string fieldKey, ListViewDictionary _style = ListViewDictionary.ListViewDefault)
        {
            this.Orientation = Orientation.Vertical;
            

            // An empty fieldKey skips the label, which leaves Header null.
            if(fieldKey != "")
            {
                this.Header = CiD.AddLabel(this, fieldKey, LabelDictionary.LabelHeaderList);
            }
            this.ListView = CiD.AddListView(this, _style);
            // Only this constructor sets the 20-unit side margins; the other leaves the panel's
            // margin at its default.
            this.Margin = new Thickness(20, 0, 20, 0);
            this.ListView.Margin = new Thickness(0, 0, 0, 0);

            CiD.AddChild(this, _mainObject, false, 0);
        }
        public ListViewExtended(FrameworkElement _mainObject, FrameworkElement header, ListViewDictionary _style = ListViewDictionary.ListViewDefault)
        {
            this.Orientation = Orientation.Vertical;
            if(header != null)
            {
                this.Header = CiD.AddLabel(this, "", LabelDictionary.LabelHeaderList);
                // The label is created with empty text and then takes the given element as its
                // content.
                this.Header.Content = header;
            }
            this.ListView = CiD.AddListView(this, _style);
            this.ListView.Margin = new Thickness(0, 0, 0, 0);

            CiD.AddChild(this, _mainObject, false, 0);
        }
    }
}
