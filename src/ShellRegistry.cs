using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Common.GlobalProperties;

namespace VisualApplicationFramework
{
    /// <summary>
    /// Registry of all live <see cref="HomeAncestral"/> shells (MainShell + FloatingShells).
    /// </summary>
    public static class ShellRegistry
    {
        /// <summary>List of all live shells, oldest first.</summary>
        public static List<HomeAncestral> Shells { get; } = new List<HomeAncestral>();

        public static void Register(HomeAncestral shell)
        {
            if (shell != null && !Shells.Contains(shell))
                Shells.Add(shell);
        }

        public static void Unregister(HomeAncestral shell)
        {
            Shells.Remove(shell);
        }

        /// <summary>Returns the owning shell of any DependencyObject (via its host Window).</summary>
        public static HomeAncestral ShellOf(DependencyObject element)
        {
            if (element == null) return null;
            var window = Window.GetWindow(element);
            return window as HomeAncestral;
        }

        /// <summary>
        /// Resolve the shell that hosts a given child Window (page).  Walks TabWindows up to a Tab,
        /// then ShellOf(tab).
        /// </summary>
        public static HomeAncestral ShellHosting(Window window)
        {
            if (window == null) return null;
            var kv = GlobalProperty.Instance().TabWindows.FirstOrDefault(entry => entry.Value == window);
            if (kv.Key is DependencyObject tab)
                return ShellOf(tab);
            return null;
        }

        /// <summary>
        /// Move a tab from its current shell into another shell.  Used by tear-off and redock.
        /// </summary>
        public static void MoveTabToShell(TabItem sourceTabItem, HomeAncestral targetShell, int? index = null)
        {
            if (sourceTabItem == null || targetShell == null) return;
            var sourceShell = ShellOf(sourceTabItem);
            if (sourceShell == null || sourceShell == targetShell) return;

            var header = sourceTabItem.Header;
            var content = sourceTabItem.Content;

            // Detach logical ownership
            sourceTabItem.Header = null;
            sourceTabItem.Content = null;

            sourceShell.TabPage.Items.Remove(sourceTabItem);
            sourceShell.RecentTabs.RemoveAll(t => t.Item2 == sourceTabItem);

            var newTabItem = new TabItem
            {
                Header = header,
                Style = CiD.GetStyle("TabItemPage"),
                Name = sourceTabItem.Name,
                Content = content,
                AllowDrop = true,
            };

            // Move window-tracking entry
            if (GlobalProperty.Instance().TabWindows.TryGetValue(sourceTabItem, out var win))
            {
                GlobalProperty.Instance().TabWindows.Remove(sourceTabItem);
                GlobalProperty.Instance().TabWindows.Add(newTabItem, win);
            }

            if (index.HasValue && index.Value >= 0 && index.Value <= targetShell.TabPage.Items.Count)
                targetShell.TabPage.Items.Insert(index.Value, newTabItem);
            else
                targetShell.TabPage.Items.Add(newTabItem);

            TrackTabSelection(newTabItem, targetShell);

            // Re-apply the selected / unselected header colouring on the moved tab: once now
            // (the tab becomes selected below) and on every later selection change.
            var brushSource = new FrameworkElement();
            var selectedForeground = (Brush)brushSource.FindResource("TabForegroundSelected");
            var unselectedForeground = (Brush)brushSource.FindResource("TabForegroundUnselected");
            if (header is StackPanel headerPanel && headerPanel.Children.OfType<Label>().FirstOrDefault() is Label headerLabel)
            {
                // Clear any Foreground the new tab inherited before applying the shell-correct colour.
                headerLabel.ClearValue(Control.ForegroundProperty);
                headerLabel.Foreground = selectedForeground;
                newTabItem.AddHandler(Selector.SelectedEvent, new RoutedEventHandler((s, e) => headerLabel.Foreground = selectedForeground));
                newTabItem.AddHandler(Selector.UnselectedEvent, new RoutedEventHandler((s, e) => headerLabel.Foreground = unselectedForeground));
            }

            newTabItem.IsSelected = true;
            targetShell.Activate();

            // If the source shell is now empty and it is not the Home shell, close it.
            if (sourceShell.TabPage.Items.Count == 0 && !ReferenceEquals(sourceShell, Common.GlobalProperties.GlobalProperty.Instance().Home))
            {
                sourceShell.Close();
            }

            WireTabDrag(newTabItem);
            AttachTabContextMenu(newTabItem);
        }

        /// <summary>
        /// Close a tab's page Window and remove the tab from its shell's TabPage + tracking.
        /// Does nothing if the user declines to close a page with unsaved changes.
        /// </summary>
        public static void CloseTab(TabItem currItem)
        {
            var shell = currItem != null ? ShellOf(currItem) : null;
            if (shell == null || currItem == null) return;

            shell.SuppressTabTracking = true;
            try
            {
                var tabWindows = GlobalProperty.Instance().TabWindows;
                if (tabWindows.ContainsKey(currItem))
                {
                    var window = tabWindows[currItem];
                    if (window is PageAncestralHeaderDetail pa && pa.HasUnsavedChanges)
                    {
                        var confirm = new PopUp(TypePopUp.YesNo, VisualApplicationFramework.LocalResources.Resources.CloseWithoutSave, null, TextBlockDictionary.TextBlockTitlePopUp, LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase);
                        confirm.ShowEx();
                        if (confirm.DialogResult == false)
                            return; // user cancelled — don't close the tab
                    }
                    window.Close();
                    if (window is IDisposable d) d.Dispose();
                    tabWindows.Remove(currItem);
                }

                var openWindows = GlobalProperty.Instance().OpenWindows;
                if (openWindows.ContainsKey(currItem.Name))
                    openWindows.Remove(currItem.Name);

                shell.TabPage.Items.Remove(currItem);
                shell.RecentTabs.RemoveAll(t => t.Item2 == currItem);

                var nextTabItem = shell.RecentTabs.FirstOrDefault().Item2;
                if (nextTabItem != null) nextTabItem.IsSelected = true;
            }
            finally
            {
                shell.SuppressTabTracking = false;
            }

            // Close the shell if it has no tabs left and is not the Home shell.
            if (shell.TabPage.Items.Count == 0 && !ReferenceEquals(shell, Common.GlobalProperties.GlobalProperty.Instance().Home))
            {
                shell.Close();
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Closes and disposes the tracked page Window of every tab in <paramref name="tabPage"/>
        /// and removes the tabs from the window-tracking collections.
        /// </summary>
        public static void CleanupOrphanedTabs(TabControl tabPage)
        {
            foreach (var item in tabPage.Items.OfType<TabItem>().ToList())
            {
                if (GlobalProperty.Instance().TabWindows.TryGetValue(item, out var w))
                {
                    GlobalProperty.Instance().TabWindows.Remove(item);
                    try { w.Close(); } catch { }
                    if (w is IDisposable d) d.Dispose();
                }
                if (GlobalProperty.Instance().OpenWindows.ContainsKey(item.Name))
                    GlobalProperty.Instance().OpenWindows.Remove(item.Name);
            }
        }

        /// <summary>Track tab selection history on the shell hosting the tab.</summary>
        public static void TrackTabSelection(TabItem tabItem, HomeAncestral shell)
        {
            tabItem.AddHandler(Selector.SelectedEvent, new RoutedEventHandler((s, e) =>
            {
                if (shell.SuppressTabTracking) return;
                shell.RecentTabs.RemoveAll(t => t.Item2 == tabItem);
                shell.RecentTabs.Insert(0, (tabItem.Name, tabItem));
            }));
        }

        /// <summary>Right-click context menu to move a tab to a new floating shell or redock.</summary>
        public static void AttachTabContextMenu(TabItem tabItem)
        {
            var ctx = new ContextMenu();
            var moveToNewWindow = new MenuItem { Header = VisualApplicationFramework.LocalResources.Resources.MoveToNewWindow };
            moveToNewWindow.Click += (s, e) => TearOff(tabItem);
            ctx.Items.Add(moveToNewWindow);

            var redockToHome = new MenuItem { Header = VisualApplicationFramework.LocalResources.Resources.RedockToMainWindow };
            redockToHome.Click += (s, e) =>
            {
                var home = GlobalProperty.Instance().Home as HomeAncestral;
                MoveTabToShell(tabItem, home);
            };
            ctx.Items.Add(redockToHome);

            var closeMenu = new MenuItem { Header = VisualApplicationFramework.LocalResources.Resources.Close };
            closeMenu.Click += (s, e) => CloseTab(tabItem);
            ctx.Items.Add(closeMenu);

            ctx.Opened += (s, e) =>
            {
                var hostShell = ShellOf(tabItem);
                var homeShell = GlobalProperty.Instance().Home as HomeAncestral;
                moveToNewWindow.Visibility = (hostShell != null && hostShell.TabPage.Items.Count > 1)
                    ? Visibility.Visible : Visibility.Collapsed;
                redockToHome.Visibility = (hostShell != null && homeShell != null && hostShell != homeShell)
                    ? Visibility.Visible : Visibility.Collapsed;
            };
            tabItem.ContextMenu = ctx;
        }

        /// <summary>Wire drag-to-tear-off and drag-to-dock on a tab item.</summary>
        /// <remarks>
        /// A drag that ends without any drop target accepting the tab tears it off into a new
        /// floating shell; drops on another shell's tab control are handled by
        /// <see cref="RegisterDropTarget"/>.
        /// </remarks>
        public static void WireTabDrag(TabItem tabItem)
        {
            // Track drag start so we can apply a movement threshold: a real drag should
            // travel at least 25 pixels and last a short hold delay before it starts.
            var dragStartPoint  = default(Point);
            var dragStartTime   = default(DateTime);
            bool dragging       = false;
            var  dragHoldDelay  = TimeSpan.FromMilliseconds(150);

            // Provide cursor feedback during DragDrop.
            tabItem.GiveFeedback += (s, e) =>
            {
                if (e.Effects == DragDropEffects.Move)
                {
                    // Tab can be dropped on another shell → show Move cursor
                    Mouse.OverrideCursor = null;
                    e.UseDefaultCursors = true;
                }
                else if (e.Effects == DragDropEffects.None)
                {
                    // This tab is being dragged — the cursor is showing we're dragging a tab
                    Mouse.OverrideCursor = Cursors.SizeAll;
                    e.UseDefaultCursors = false;
                }
                else
                {
                    Mouse.OverrideCursor = Cursors.No;
                    e.UseDefaultCursors = false;
                }
                e.Handled = true;
            };

            // Track the mouse-down point; DragDrop.DoDragDrop captures the mouse itself.
            // Only track the drag if the click originated within the tab item.
            tabItem.PreviewMouseLeftButtonDown += (s, e) =>
            {
                if (!IsVisualDescendant(e.OriginalSource as DependencyObject, tabItem)) return;
                dragStartPoint = e.GetPosition(null);
                dragStartTime  = DateTime.UtcNow;
                dragging       = false;
            };

            // Drag threshold: require a real sustained movement before treating it as a tab drag.
            tabItem.PreviewMouseMove += (s, e) =>
            {
                if (dragging || e.LeftButton != MouseButtonState.Pressed) return;
                if (!IsVisualDescendant(e.OriginalSource as DependencyObject, tabItem)) return;

                var current = e.GetPosition(null);
                if (current.X == 0.0 && current.Y == 0.0) return; // coords not yet initialized

                bool moved   = Math.Abs(current.X - dragStartPoint.X) >= 25.0 ||
                               Math.Abs(current.Y - dragStartPoint.Y) >= 25.0;
                bool elapsed = (DateTime.UtcNow - dragStartTime) >= dragHoldDelay;
                if (!moved || !elapsed) return;

                dragging = true;
                try
                {
                    var data = new DataObject(typeof(TabItem), tabItem);
                    var done = DragDrop.DoDragDrop(tabItem, data, DragDropEffects.Move);
                    if (done == DragDropEffects.None)
                        TearOff(tabItem);
                }
                finally
                {
                    // Ensure cursor and capture are restored even on exception/tear-off path
                    Mouse.OverrideCursor = null;
                    dragging = false;
                    Mouse.Capture(null);
                }
            };
        }

        /// <summary>Walks the visual tree from <paramref name="element"/> up to (and including)
        /// <paramref name="ancestor"/> — returns true if <paramref name="element"/> is the
        /// ancestor or a descendant of it.</summary>
        private static bool IsVisualDescendant(DependencyObject element, DependencyObject ancestor)
        {
            while (element != null)
            {
                if (ReferenceEquals(element, ancestor)) return true;
                element = GetVisualParent(element);
            }
            return false;
        }

        /// <summary>Walks up the visual tree from <paramref name="originalSource"/> and returns
        /// true if it passes through any TabItem container.</summary>
        public static bool IsOnTabHeader(object originalSource)
        {
            var current = originalSource as DependencyObject;
            while (current != null)
            {
                if (current is TabItem) return true;
                current = GetVisualParent(current);
            }
            return false;
        }

        private static DependencyObject GetVisualParent(DependencyObject element)
        {
            if (element is System.Windows.Media.Visual || element is System.Windows.Media.Media3D.Visual3D)
                return System.Windows.Media.VisualTreeHelper.GetParent(element);
            return System.Windows.LogicalTreeHelper.GetParent(element);
        }

        /// <summary>Allow dropping a TabItem from another shell into this TabControl.</summary>
        /// <remarks>
        /// A tab dropped from another shell is moved into this shell at the slot under the
        /// cursor.  A tab dropped back onto its own shell is accepted without any change.
        /// </remarks>
        public static void RegisterDropTarget(TabControl tabPage)
        {
            tabPage.AllowDrop = true;
            tabPage.DragOver += (s, e) =>
            {
                if (!e.Data.GetDataPresent(typeof(TabItem))) return;
                // Same-shell drag is accepted without a move; cross-shell drag is a Move.
                var src = e.Data.GetData(typeof(TabItem)) as TabItem;
                bool sameShell = src != null && ShellOf(src) == ShellOf(tabPage);
                e.Effects = sameShell ? DragDropEffects.Scroll : DragDropEffects.Move;
                e.Handled = true;
            };
            tabPage.Drop += (s, e) =>
            {
                if (!e.Data.GetDataPresent(typeof(TabItem))) return;
                var src = e.Data.GetData(typeof(TabItem)) as TabItem;
                if (src == null) return;
                var target = ShellOf(tabPage);
                if (target == null) return;

                if (ShellOf(src) == target)
                {
                    e.Effects = DragDropEffects.Scroll;
                    e.Handled = true;
                    return;
                }

                int insertIdx = computeDropIndex(tabPage, e.GetPosition(tabPage));
                MoveTabToShell(src, target, insertIdx);
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            };
        }

        /// <summary>
        /// Walk the TabControl's TabItems in the TabControl's coordinates and find which slot
        /// the drop cursor falls in: the first tab whose horizontal midpoint lies right of the
        /// cursor, or the tab count if the cursor is past every tab.
        /// </summary>
        private static int computeDropIndex(TabControl tabPage, Point dropPoint)
        {
            var tabs = tabPage.Items.OfType<TabItem>().ToList();
            for (int i = 0; i < tabs.Count; i++)
            {
                var rc      = tabs[i].RenderSize;
                var origin  = tabs[i].TransformToAncestor(tabPage);
                var rect    = origin.TransformBounds(new Rect(rc));
                if (dropPoint.X < rect.Left + rect.Width / 2)
                    return i;
            }
            return tabs.Count;
        }

        /// <summary>Tear a TabItem out into its own Floating Window.</summary>
        public static void TearOff(TabItem tabItem)
        {
            if (ShellOf(tabItem) == null) return;
            // New floating window; the tab is moved across once the window has loaded.
            string title = tabItem.Name;
            if (GlobalProperty.Instance().TabWindows.TryGetValue(tabItem, out var win)
                && win is PageAncestral pa)
                title = pa.Title;

            HomeAncestral newShell = new FloatingShell("Floating_" + tabItem.Name, title);
            newShell.Loaded += (s, e) =>
            {
                MoveTabToShell(tabItem, newShell);
            };
            newShell.Show();
        }
    }
}
