/*
 * Base class for selection pop-up windows. DiscoveryInit names and styles the window, then builds
 * three areas: a bottom row with Cancel and Select, a title, and a filter row that holds a text
 * box, a hook for extra filters and a search button. Select sets a true dialog result, lets the
 * subclass record its chosen rows through setSelectedRows, and closes the window; ShowEx turns the
 * dialog result into a plain bool. A 20 ms timer and the touch handlers share the scroll fields to
 * give drag scrolling with momentum on the viewer held in CurrScroll. Row check changes go to an
 * object that the subclass supplies.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Common.Helper.Extention;
using NerpLabels._Labels;
using VisualApplicationFramework.Controls.CustomControl;
using VisualApplicationFramework.Controls.CustomControl.CustomDateColums;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework
{
    public abstract class DiscoveryAncestral : PageAncestral
    {
        #region Controls

        public Button Button_Cancel { get; set; }

        public Button Button_Select { get; set; }

        public Button Button_Search { get; set; }

        public Label TitleLabel { get; set; }

        public TextBox Filter { get; set; }

        /// <summary>
        /// Kept as a field because AddTextBox fills it through an out parameter, and a property
        /// cannot be passed that way.
        /// </summary>
        public Label LblFilter;

        #endregion Controls

        #region Fields

        private StackPanel _buttonStackPanel;
        /// <summary>
        /// Holds one minus the friction factor. Friction converts it back.
        /// </summary>
        private double _friction;
        /// <summary>
        /// Started by the constructor and ticks every 20 ms from then on, whether or not a drag is
        /// in progress.
        /// </summary>
        protected DispatcherTimer AnimationTimer = new DispatcherTimer();
        /// <summary>
        /// ScrollTarget is the offset the viewer is moved to. ScrollStartPoint and
        /// ScrollStartOffset are the point and viewer offset a drag is measured from. PreviousPoint
        /// and Velocity feed the momentum. Scrolling is true only while a drag is moving the
        /// viewer.
        /// </summary>
        protected Point ScrollTarget;
        protected Point ScrollStartPoint;
        protected Point ScrollStartOffset;
        protected Point PreviousPoint;
        protected Vector Velocity;
        protected bool Scrolling;
        /// <summary>
        /// Time the last drag ended, set on touch release.
        /// </summary>
        protected DateTime LastScrolling;
        protected ScrollViewer CurrScroll;
        protected DataGridCheckBoxColumnCustom SelectorColumn;
        protected StackPanel _filterPanel;

        #endregion Fields

        #region Props

        protected ListSortDirection LastSort { get; set; }

        /// <summary>
        /// Set only by DiscoveryInit.
        /// </summary>
        public SelectionMode SelectionMode { get; private set; }

        #endregion Props

        #region Constructors

        /// <summary>
        /// The timer runs from construction, before DiscoveryInit has built any controls. Its tick
        /// does nothing until CurrScroll is set.
        /// </summary>
        public DiscoveryAncestral() : base("DiscoveryAncestral")
        {
            Friction = 0.8;
            AnimationTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
            AnimationTimer.Tick += HandleWorldTimerTick;
            AnimationTimer.Start();
            // Stops the timer when the window closes, so it no longer ticks for a closed window.
            Closed += (sender, e) => AnimationTimer.Stop();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The value is clamped to the range 0 to 1. For example, 0.8 stores 0.2 and reads back as
        /// 0.8; 1.5 stores 0 and reads as 1; -0.2 stores 1 and reads as 0.
        /// </summary>
        protected double Friction
        {
            get { return 1 - _friction; }
            set { _friction = Math.Min(Math.Max(1 - value, 0), 1); }
        }

        protected void HandleWorldTimerTick(object sender, EventArgs e)
        {
            if (Scrolling)
            {
                var currentPoint = Mouse.GetPosition(this);
                // During a drag, velocity is one tenth of the pointer's movement since the last
                // tick, pointing against the movement, as the drag delta does.
                Velocity = (PreviousPoint - currentPoint) / 10;
                PreviousPoint = currentPoint;
            }
            else if (Velocity.Length > 1 && CurrScroll != null)
            {
                ScrollTarget.X += Velocity.X;
                ScrollTarget.Y += Velocity.Y;
                Velocity *= Friction;
                CurrScroll.ScrollToHorizontalOffset(ScrollTarget.X);
                CurrScroll.ScrollToVerticalOffset(ScrollTarget.Y);
            }
        }

        /// <summary>
        /// The target is the offset where the drag started plus one tenth of the distance from the
        /// start point. For example, start offset (0, 100) and a move 20 px left and 50 px up give
        /// delta (20, 50) and target (2, 105). The viewer only moves, and Scrolling only turns on,
        /// when the delta is non-zero on both axes.
        /// </summary>
        protected override void OnTouchMove(TouchEventArgs e)
        {
            var currentPoint = e.GetTouchPoint(this).Position;
            var delta = new Point(ScrollStartPoint.X - currentPoint.X, ScrollStartPoint.Y - currentPoint.Y);
            ScrollTarget.X = ScrollStartOffset.X + delta.X/10;
            ScrollTarget.Y = ScrollStartOffset.Y + delta.Y/10;
            if (delta.Y != 0 && delta.X != 0 && CurrScroll != null)
            {
                Scrolling = true;
                CurrScroll.ScrollToHorizontalOffset(ScrollTarget.X);
                CurrScroll.ScrollToVerticalOffset(ScrollTarget.Y);
            }
            base.OnTouchMove(e);
        }

        /// <summary>
        /// Ends a drag. Scrolling is set false here, so the next timer tick switches from measuring
        /// velocity to coasting on it.
        /// </summary>
        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            base.OnPreviewTouchUp(e);
            if (Scrolling)
            {
                LastScrolling = DateTime.Now;
                Scrolling = false;
            }
        }


        /// <summary>
        /// Subclasses call this to set up the window. It styles the window and wraps MainDockPanel
        /// before costrStruct adds the controls, and OnLoaded runs only once the window is shown.
        /// </summary>
        protected void DiscoveryInit(SelectionMode selectionMode, string title, WindowsDictionary style = WindowsDictionary.WindowsDiscovery)
        {
            SelectionMode = selectionMode;
            Name = "PopUp";
            SettingWindows(title, style);
            costrStruct(title);
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Wraps MainDockPanel in a pop-up border, and that border becomes the whole window
        /// content.
        /// </summary>
        protected void SettingWindows(string keyTitle, WindowsDictionary style = WindowsDictionary.WindowsPopUpBase)
        {
            // A WPF Name must be a valid identifier, so every character that is not a letter,
            // digit or underscore becomes an underscore, and a leading digit gets one before it:
            // "Order - List" gives "Order___List". This also replaces the "PopUp" name set just
            // before.
            Name = Regex.Replace(keyTitle, @"^(?=\d)|\W", "_");
            Style = CiD.GetStyle(style.ToString());
            MainDockPanel.Style = CiD.GetStyle("DockPanelMainPopUp");
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var border = CiD.AddBorder(null, BorderDictionary.BorderPopup);
            border.Child = MainDockPanel;
            Content = border;
            Title = keyTitle;
        }

        /// <summary>
        /// Runs on Loaded, because ActualHeight and ActualWidth are only known after layout. The
        /// window then cannot shrink below the size it first opened at.
        /// </summary>
        private void setMinSize()
        {
            MinHeight = ActualHeight;
            MinWidth = ActualWidth;
        }

        /// <summary>
        /// Builds the button row docked at the bottom, then the title and the filter row docked at
        /// the top. The title label is docked before the filter panel, so it sits above it.
        /// </summary>
        private void costrStruct(string title)
        {

            _buttonStackPanel = CiD.AddStackPanel(MainDockPanel, StackPanelDictionary.StackPanelPopUpButton, Dock.Bottom);
            Button_Cancel = CiD.AddButtonPopUp(_buttonStackPanel, LocalResources.Resources.Cancel, LocalResources.Resources.No_Img);
            // With IsCancel, Esc clicks Cancel; with IsDefault on Select, Enter clicks Select.
            Button_Cancel.IsCancel = true;
            Button_Cancel.Click += Button_Cancel_Click;
            Button_Select = CiD.AddButtonPopUp(_buttonStackPanel, LocalResources.Resources.Select, LocalResources.Resources.Yes_Img);
            Button_Select.IsDefault = true;
            Button_Select.Click += Button_Select_Click;

            TitleLabel = CiD.AddLabel(MainDockPanel, title, LabelDictionary.LabelSearchTitle);
            DockPanel.SetDock(TitleLabel, Dock.Top);

            _filterPanel = CiD.AddStackPanel(MainDockPanel, StackPanelDictionary.StackPanelHorizontalList, false);
            Filter = CiD.AddTextBox(_filterPanel, LocalResources.Resources.Filter, TextBoxDictionary.TextBoxBase, LabelDictionary.LabelAddControlNoMin, out LblFilter);
            // Called between adding the filter text box and the search button, so extra controls
            // from a subclass appear between those two in _filterPanel.
            addCustomFilter(_filterPanel);
            Button_Search = CiD.AddButton(_filterPanel, Labels.Search_Img.ToBitmap(),
                LabelDictionary.LabelAddControlNoMin, ButtonDictionary.ButtonTextBox, ImageDictionary.ImageTextBoxImage);

            DockPanel.SetDock(_filterPanel, Dock.Top);
        }

        protected virtual void addCustomFilter(StackPanel stackPanel)
        {
        }

        /// <summary>
        /// Setting DialogResult requires the window to be shown as a dialog, as ShowEx does. The
        /// true value is what ShowEx returns.
        /// </summary>
        protected void Button_Select_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            setSelectedRows();
            Close();
        }

        protected void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Hook called on Select, before the window closes, where a subclass stores the rows the
        /// user chose.
        /// </summary>
        protected virtual void setSelectedRows()
        {
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the filter box so the user can type at once.
            Filter.Focus();
            setMinSize();
        }

        public bool ShowEx()
        {
            var result = ShowDialog();
            // A null dialog result counts as false.
            return result.HasValue ?result.Value : false;
        }

        /// <summary>
        /// The call is bound at run time, so the object from GetVirtualNavigator must have a
        /// SelectorHandler method that accepts a bool and the model. When the navigator is null,
        /// the check change is ignored.
        /// </summary>
        protected void SelectorHandler(bool isChecked, object model)
        {
            object virtualNavigator = GetVirtualNavigator();
            if (virtualNavigator != null)
            {
                ((dynamic)virtualNavigator).SelectorHandler(isChecked, model);
            }
        }

        protected abstract object GetVirtualNavigator();

        #endregion Methods
    }
}
