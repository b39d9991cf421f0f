/*
 * Base window for the cash screens. It opens maximized with no window border or title bar, and its
 * content is a styled border holding a main dock panel. Drag scrolling with momentum is driven by
 * the left mouse button and a 20 ms timer acting on CurrScroll. The same timer refreshes the
 * date-time label once a subclass creates it. CanButtonClick lets subclasses ignore a click that
 * ends a drag.
 */
using NerpLabels._Labels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VisualApplicationFramework.Controls.CustomControl;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework
{
    public abstract class PageCashAncestral : Window
    {
        private double _friction;
        protected DockPanel MainPanels;
        protected DockPanel WinPanels;
        protected Border MainPanelsBorder;
        protected Point ScrollTarget;
        protected Point ScrollStartPoint;
        protected Point ScrollStartOffset;
        protected Point PreviousPoint;
        protected Vector Velocity;
        protected bool Scrolling;
        protected DateTime LastScrolling;
        protected RowDefinition LastRow;
        protected DispatcherTimer AnimationTimer = new DispatcherTimer();
        protected int ClickCount;
        protected ScrollViewer CurrScroll;
        protected Label LblDateTime;
        protected Label LblUser;

        protected Label LblCashName;

        protected ButtonCust BtnMinimize;
        protected ButtonCust BtnchangeWinMode;
        protected ButtonCust BtnClose;

        public PageCashAncestral()
        {
            Title = LocalResources.Resources.Nerp;
            // Starting at now keeps CanButtonClick false for the first second after the window is
            // built.
            LastScrolling = DateTime.Now;
            MinHeight = 600;
            MinWidth = 800;
            WindowState = WindowState.Maximized;
            Friction = 0.8;
            WindowStyle = WindowStyle.None;
            AnimationTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
            AnimationTimer.Tick += HandleWorldTimerTick;
            AnimationTimer.Start();
            Closed += (sender, e) => AnimationTimer.Stop();
            MainPanelsBorder = CiD.AddBorder(null, BorderDictionary.BorderGlobal);
            Content = MainPanelsBorder;
            MainPanels = CiD.AddDockPanel(MainPanelsBorder, DockPanelDictionary.DockPanelMain);
            // The last child added to MainPanels fills the space the docked children leave.
            MainPanels.LastChildFill = true;
        }

        /// <summary>
        /// The viewer is moved to the current target before the target advances, so each move lags
        /// one step behind the velocity. Velocity here is the full pointer movement per tick, with
        /// no scaling.
        /// </summary>
        protected void HandleWorldTimerTick(object sender, EventArgs e)
        {
            if (Scrolling)
            {
                var currentPoint = Mouse.GetPosition(this);
                Velocity = PreviousPoint - currentPoint;
                PreviousPoint = currentPoint;
            }
            else if (Velocity.Length > 1 && CurrScroll != null)
            {
                CurrScroll.ScrollToHorizontalOffset(ScrollTarget.X);
                CurrScroll.ScrollToVerticalOffset(ScrollTarget.Y);
                ScrollTarget.X += Velocity.X;
                ScrollTarget.Y += Velocity.Y;
                Velocity *= Friction;
            }
            if (LblDateTime != null)
            {
                // The "G" format gives the short date and long time of the current culture. It is
                // rewritten every 20 ms.
                LblDateTime.Content = LocalResources.Resources.CashDate + ": " + DateTime.Now.ToString("G");
            }
        }

        protected double Friction
        {
            get { return 1 - _friction; }
            set { _friction = Math.Min(Math.Max(1 - value, 0), 1); }
        }

        /// <summary>
        /// For example, a drag released at 10:00:00.0 blocks clicks until just after 10:00:01.0.
        /// </summary>
        protected bool CanButtonClick => (DateTime.Now - LastScrolling).TotalSeconds > 1;

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var currentPoint = e.GetPosition(this);
                var delta = new Point(ScrollStartPoint.X - currentPoint.X, ScrollStartPoint.Y - currentPoint.Y);
                // The target moves by the full drag distance, one pixel of scroll for each pixel
                // of mouse movement.
                ScrollTarget.X = ScrollStartOffset.X + delta.X;
                ScrollTarget.Y = ScrollStartOffset.Y + delta.Y;
                // Scrolling starts only once the pointer has moved on both axes since
                // ScrollStartPoint.
                if (delta.Y != 0 && delta.X != 0 && CurrScroll != null)
                {
                    Scrolling = true;
                    CurrScroll.ScrollToHorizontalOffset(ScrollTarget.X);
                    CurrScroll.ScrollToVerticalOffset(ScrollTarget.Y);
                }
            }
            base.OnPreviewMouseMove(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            // Releasing the left button ends a drag and records the time that CanButtonClick
            // measures from.
            if (Scrolling)
            {
                LastScrolling = DateTime.Now;
                Scrolling = false;
            }
        }
    }
}
