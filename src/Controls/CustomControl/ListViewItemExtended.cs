/*
 * Creates a ListViewItem holding a typed Model, styled through CiD.GetStyle with the name of
 * _style, and passes it with _mainObject to CiD.AddChild before Model is stored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using StandardHelper;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class ListViewItemExtended<T> : ListViewItem
    {
        public T Model { get; set; }

        public ListViewItemExtended(FrameworkElement _mainObject, T model, ListViewItemDictionary _style = ListViewItemDictionary.ListViewItemDefault)
        {
            this.Style = CiD.GetStyle(_style.ToString());

            CiD.AddChild(this, _mainObject, false, 0);

            this.Model = model;
        }

    }
}
