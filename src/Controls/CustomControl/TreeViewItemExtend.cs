/*
 * Builds a tree menu entry whose header is an image beside a text label, both styled from the
 * shared resource dictionaries. The two constructors build the same header. The first also appends
 * the item to a parent TreeViewItem when one is given, while the second leaves placement to the
 * caller. Image and Label stay exposed so the header can be changed after construction.
 */
using System.Drawing;
using System.Windows.Controls;
using Image = System.Windows.Controls.Image;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class TreeViewItemExtend : TreeViewItem
    {
        public TreeViewItemExtend(TreeViewItem _treeView, string _fieldKey, Bitmap _bitMap)
        {
            Style = CiD.GetStyle(TreeViewItemDictionary.TreeViewItemMenuHome.ToString());
            Name = "_fieldKey";
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = CiD.GetStyle(StackPanelDictionary.StackPanelItemTreeMenu_LX.ToString());
            Image = new Image();
            Image.Style = CiD.GetStyle(ImageDictionary.ImageItemTreeMenu_LX.ToString());
            Label = new Label();
            Label.Style = CiD.GetStyle(LabelDictionary.LabelItemTreeMenu_LX.ToString());
            // The key passed in is the visible caption.
            Label.Content = _fieldKey;
            // The bitmap is converted to a WPF image source through CiD.
            Image.Source = CiD.GetImageResource(_bitMap);

            stackPanel.Children.Add(Image);
            stackPanel.Children.Add(Label);

            Header = stackPanel;

            // A null parent is allowed; the item is then built but left unattached.
            if (_treeView!=null)
            {
                _treeView.Items.Add(this);
            }
        }

        public TreeViewItemExtend(string _fieldKey, Bitmap _bitMap)
        {
            Style = CiD.GetStyle(TreeViewItemDictionary.TreeViewItemMenuHome.ToString());
            Name = "_fieldKey";
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = CiD.GetStyle(StackPanelDictionary.StackPanelItemTreeMenu_LX.ToString());
            Image = new Image();
            Image.Style = CiD.GetStyle(ImageDictionary.ImageItemTreeMenu_LX.ToString());
            Label = new Label();
            Label.Style = CiD.GetStyle(LabelDictionary.LabelItemTreeMenu_LX.ToString());
            Label.Content = _fieldKey;
            Image.Source = CiD.GetImageResource(_bitMap);

            stackPanel.Children.Add(Image);
            stackPanel.Children.Add(Label);

            Header = stackPanel;
        }

        public Image Image { get; set; }
        public Label Label { get; set; }

    }
}
