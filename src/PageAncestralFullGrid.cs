/*
 * Builds a page whose body is a full grid. The constructor sets the title and logo and runs
 * SuperMain, then docks a scroll view at the top of DetailBlock that holds the top button wrap
 * panel. It then calls createButton and createFullGrid, which the subclass supplies. Both run
 * inside the base constructor, so anything the subclass assigns in its own constructor body is not
 * yet set when they execute.
 */
using VisualApplicationFramework.Controls.CustomControl;
using Common.Helper;
using Common.Helper.Extention;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace VisualApplicationFramework
{
    public abstract class PageAncestralFullGrid : PageAncestral
    {
        protected Button _btnSearch;

        protected Button _btnClear;

        protected Button _btnExport;

        protected Button _btnClose;

        public PageAncestralFullGrid(string title, byte[] bytes, string namePage) : this(title, bytes.ToBitmap(), namePage)
        {
        }

        public PageAncestralFullGrid(string title, Bitmap logo, string namePage) : base(namePage)
        {
            Title = title;
            Logo = logo;
            SuperMain(this, title, logo);
            TopBlock.LastChildFill = true;
            DetailBlock.LastChildFill = true;

            ScrollViewer scrollViewBase = CiD.AddScrollView(DetailBlock, ScrollViewDictionary.ScrollViewBase);
            DockPanel.SetDock(scrollViewBase, Dock.Top);

            WrapPanel wrapPanelButton = CiD.AddWrapPanel(scrollViewBase, WrapPanelDictionary.WrapPanelTopButton);
            createButton(wrapPanelButton);
            createFullGrid(DetailBlock);

        }

        protected abstract void createButton(WrapPanel wrapPanel);

        protected abstract void createFullGrid(DockPanel mainObject);
    }
}
