/*
 * Defines two label-and-control holder types and an abstract window base that assembles a home
 * shell. HomeMain styles the window, optionally moves the existing content into the first tab of a
 * new tab control, and lays out the left menu, top block and a scrolling detail area. Once Loaded,
 * the tab template's bar receives server, user and clock labels plus hide, resize and close
 * buttons, and a one-second timer refreshes the clock through the dispatcher. Selecting an item in
 * either menu tree clears the detail area and deselects the other tree. A static check reports
 * whether this executable runs twice under the same owner.
 */
using Common.Helper;
using Common.Helper.Extention;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Security.Authentication;
using System.Security.Principal;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Threading;
using Slider = System.Windows.Controls.Slider;
using Image = System.Windows.Controls.Image;
using static VisualApplicationFramework.CiD;

namespace VisualApplicationFramework
{
    public class ControlWithLabel
    {
        public Label Label { get; set; }
        public FrameworkElement Control { get; set; }
        public Panel Panel { get; set; }
    }
    public class ControlSlider
    {
        public Label Label { get; set; }
        public Slider Slider { get; set; }
        public Panel Panel { get; set; }
    }
    public abstract class HomeAncestral : PageAncestral
    {
        public StackPanel WinBarStackPanel { get; set; }
        public TabControl TabPage { get; set; }
        public List<(string, TabItem)> RecentTabs { get; } = new List<(string, TabItem)>();
        /// <summary>
        /// Created up front so the WinUser, WinServer and WinTimer setters work before Loaded
        /// places the labels in the bar.
        /// </summary>
        public Label WinLabelUser { get; set; } = new Label();
        public Label WinLabelTimer { get; set; } = new Label();
        public Label WinLabelServer { get; set; } = new Label();
        public Label WinLabelEnvironment { get; set; } = new Label();
        public bool SuppressTabTracking { get; set; }

        public HomeAncestral(string namePage) : base(namePage)
        {
            Loaded += onAfterLoad;
        }

        #region HomeToolBar

        /// <summary>
        /// Runs on Loaded because the TabPage template parts are only reachable once the control is
        /// loaded; without tab visualization HomeMain creates no TabPage and there is no bar to fill.
        /// </summary>
        private void onAfterLoad(object sender, EventArgs e)
        {
            if (TabPage == null)
            { return; }
            // The template must contain a StackPanel named PART_Stack, because every AddWinLabel
            // and AddWinBarButton call below appends to it.
            WinBarStackPanel = (StackPanel)TabPage.Template.FindName("PART_Stack", TabPage);

            // The Dock part is optional: when it is absent or not a UIElement, the window just
            // gets no drag-to-move handler.
            if (TabPage.Template.FindName("Dock", TabPage) is UIElement uiElement)
            { uiElement.MouseMove += OnMoveWindows; }

            // The order of these calls is the order of the bar's children: server, user, clock,
            // then hide, resize and close.
            AddWinLabel(WinLabelServer, "", "LabelWinUser");
            AddWinLabel(WinLabelUser, "", "LabelWinUser");
            AddWinLabel(WinLabelTimer, "", "LabelWinDateTime");

            AddWinBarButton(WinHiddenButton, LocalResources.Resources.WinHide_Img, "ButtonWinBar");
            WinHiddenButton.Click += OnHideWindows;
            // The 10-unit margins go before the first button and after the last, keeping the
            // button group off the neighbouring label and the edge.
            WinHiddenButton.Margin = new Thickness(10, 0, 0, 0);
            AddWinBarButton(WinResizeButton, LocalResources.Resources.WinResize_Img, "ButtonWinBar");
            WinResizeButton.Click += OnResizeWindows;
            WinResizeButton.Name = "WinResizeButton";
            AddWinBarButton(WinCloseButton, LocalResources.Resources.WinClose_Img, "ButtonWinBarClose");
            WinCloseButton.Click += OnCloseWindows;
            WinCloseButton.Margin = new Thickness(0, 0, 10, 0);
        }
        /// <summary>
        /// Needs WinBarStackPanel, so it is only usable after onAfterLoad has read it from the
        /// template.
        /// </summary>
        private void AddWinBarButton(Button button, Bitmap bitMap, string style)
        {
            button.Style = GetStyle(style);
            var img = new Image
            {
                Source = GetImageResource(bitMap)
            };
            button.Content = img;
            WinBarStackPanel.Children.Add(button);
        }
        protected Label AddWinLabel(Label _label, string text, string style)
        {

            _label.Style = GetStyle(style);
            WinBarStackPanel.Children.Add(_label);
            return _label;
        }

        /// <summary>
        /// Differs from the LogOut variant only in its Selected handler; each handler deselects the
        /// other tree, so picking in one menu clears the selection in the other.
        /// </summary>
        public TreeViewItem AddTreeViewItemHome(TreeView _treeView, string _fieldKey, byte[] bytes, TreeViewItemDictionary style = TreeViewItemDictionary.TreeViewItemMenuHome)
        {
            TreeViewItem result = AddTreeViewItemBase(_treeView, _fieldKey, bytes, style);
            result.Selected += OnChangeSelectTreeViewItem;
            return result;
        }
        public TreeViewItem AddTreeViewItemHomeLogOut(TreeView _treeView, string _fieldKey, byte[] bytes, TreeViewItemDictionary style = TreeViewItemDictionary.TreeViewItemMenuHome)
        {
            TreeViewItem result = AddTreeViewItemBase(_treeView, _fieldKey, bytes, style);
            result.Selected += OnChangeSelectTreeViewItemLogOut;
            return result;
        }
        /// <summary>
        /// Write-only setters: the value fills the resource format string, so with a template such
        /// as "User: {0}" and the value u1 the label shows "User: u1".
        /// </summary>
        public string WinUser
        {
            set { WinLabelUser.Content = string.Format(LocalResources.Resources.User, value); }
        }
        public string WinTimer
        {
            set { WinLabelTimer.Content = string.Format(LocalResources.Resources.Date, value); }
        }
        public string WinServer
        {
            set { WinLabelServer.Content = string.Format(LocalResources.Resources.Server, value); }
        }
        #endregion

        #region Independent Functions
        /// <summary>
        /// Builds the whole shell, and TabPage in tab mode; the Loaded handler returns when there is
        /// no TabPage.
        /// </summary>
        protected void HomeMain(Window _windows, string _keyTitle, Bitmap _bitMap, Bitmap _menu)
        {
            SettingWindows(_windows, _keyTitle, "WindowsHome");
            if (Common.GlobalProperties.ConfigurationSetup.Instance().TabVisualization == true)
            {
                TabPage = AddTabControl(null, TabControlDictionary.TabPage);
                TabPage.MouseLeftButtonDown += TitleBlock_MouseLeftButtonDown;
                ShellRegistry.RegisterDropTarget(TabPage);
                // The base setup must have left a Border as Content at this point; that frame is
                // moved into the first tab while the window's Content becomes the tab control.
                var frame = Content as Border;
                frame.Style = GetStyle(BorderDictionary.BorderGlobal.ToString());
                Content = TabPage;

                var imgTitle = CiD.AddStackPanel(null, StackPanelDictionary.StackPanelForTabPage);
                AddImage(imgTitle, _bitMap, ImageDictionary.ImageForTabPage);
                CiD.AddLabel(imgTitle, _keyTitle, LabelDictionary.LabelForTabPage);

                var page = AddTabItem(TabPage, imgTitle, TabItemDictionary.TabItemPage);
                page.Name = Name;
                page.Content = frame;

            }
            // LeftBorderBlock is docked before TopBlock, so under DockPanel rules it takes the
            // full height on the left and TopBlock spans only the remaining width.
            LeftBorderBlock.Style = GetStyle("DockPanelLeftBorderBlockHome");
            LeftBorderBlock.Width = 350;
            MainDockPanel.Children.Add(LeftBorderBlock);
            DockPanel.SetDock(LeftBorderBlock, Dock.Left);

            var wrap = new WrapPanel();
            wrap.Style = GetStyle("WrapPanelLogoHome");

            imageLogo.Style = GetStyle("ImageLogo");
            imageLogo.Source = GetImageResource(_menu);
            wrap.Children.Add(imageLogo);
            CiD.AddLabel(wrap, "Menu", LabelDictionary.LabelTitleForm);

            LeftBorderBlock.Children.Add(wrap);
            DockPanel.SetDock(wrap, Dock.Top);

            TopBlock.Style = GetStyle("DockPanelMainBlock");

            MainDockPanel.Children.Add(TopBlock);
            DockPanel.SetDock(TopBlock, Dock.Top);

            treeMenuLogout.Style = GetStyle("TreeViewMenuHomeLogout");
            LeftBorderBlock.Children.Add(treeMenuLogout);

            treeMenu.Style = GetStyle("TreeViewMenuHome");
            LeftBorderBlock.Children.Add(treeMenu);

            ContentGridPanel.Style = GetStyle("DockPanelDetailBlock");
            var scroll = AddScrollView(MainDockPanel, ScrollViewDictionary.ScrollViewBase);
            // With horizontal scrolling off, the detail content is held to the viewer's width and
            // grows only vertically.
            scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            CiD.AddChild(ContentGridPanel, scroll);
            // The clock starts only after the layout is built; its label stays empty until the
            // first tick.
            costrTimer();
        }

        /// <summary>
        /// The caller fills the returned box through its WrapPanel content; boxes stack at the top
        /// of ContentGridPanel in the order they are added, and a menu selection clears them all.
        /// </summary>
        protected GroupBox AddGroup(string fieldKey, Bitmap _bitmap)
        {
            var box = new GroupBox();
            var _stack = new StackPanel();
            var _image = new Image();
            var _label = new Label();
            var _wrapPanel = new WrapPanel();

            _wrapPanel.Style = GetStyle("WrapPanelContentGroupBox");
            _stack.Style = GetStyle("StackPanelBoxGroup");
            _image.Style = GetStyle("ImageGroupBox");
            _label.Style = GetStyle("LabelGroupBoxHeader");
            box.Style = GetStyle("GroupBoxHome");

            _label.Content = fieldKey;
            _image.Source = GetImageResource(_bitmap);
            _stack.Children.Add(_image);
            _stack.Children.Add(_label);

            box.Header = _stack;
            ContentGridPanel.Children.Add(box);
            DockPanel.SetDock(box, Dock.Top);
            box.Content = _wrapPanel;


            return box;
        }
        /// <summary>
        /// Converts the bytes with the ToBitmap extension and reuses the Bitmap overload.
        /// </summary>
        protected GroupBox AddGroup(string fieldKey, byte[] bytes) => AddGroup(fieldKey, bytes.ToBitmap());
        #endregion

        #region Delegate Events
        private void clearPanelGrid()
        {
            ContentGridPanel.Children.Clear();
        }
        private void costrTimer()
        {
            // Elapsed fires every 1000 ms on a thread-pool thread, which is why timer_Elapsed
            // marshals the update to the dispatcher.
            timer = new System.Timers.Timer(1000);
            timer.Start();
            timer.Elapsed += timer_Elapsed;
        }
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Label content may only be changed on the UI thread; Background priority lets pending
            // input and rendering run first, and the time uses the current culture's format.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            { WinTimer = DateTime.Now.ToString(); }));
        }
        protected virtual void OnChangeSelectTreeViewItem(object sender, EventArgs e)
        {
            // The detail area is emptied before the other tree is cleared, so content from the
            // previous menu choice never stays on screen.
            clearPanelGrid();
            foreach (TreeViewItem t in treeMenuLogout.Items)
            {
                deselectTreeItem(t);
            }
        }
        protected virtual void OnChangeSelectTreeViewItemLogOut(object sender, EventArgs e)
        {
            clearPanelGrid();
            foreach (TreeViewItem t in treeMenu.Items)
            {
                deselectTreeItem(t);
            }
        }
        /// <summary>
        /// Clears the selection on the item and, recursively, on every descendant; each entry in
        /// Items must be a TreeViewItem, since the foreach casts each one.
        /// </summary>
        void deselectTreeItem(TreeViewItem item)
        {
            if (item.IsSelected)
            {
                item.IsSelected = false;
            }
            foreach (TreeViewItem child in item.Items)
            {
                if (child.IsSelected) { child.IsSelected = false; }
                if (child.Items.Count > 0)
                {
                    deselectTreeItem(child);
                }

            }
        }
        #endregion
        /// <summary>
        /// Returns true when two processes with the current executable's name have the same domain
        /// and user owner; the current process is one of them, so a single other instance started
        /// by the same account is enough.
        /// </summary>
        public static bool AlreadyOpen()
        {
            try
            {
                List<string> processList = new List<string>();
                var currentProcess = Process.GetCurrentProcess();

                // The thrown exception is caught below and turned into a false result.
                if (WindowsIdentity.GetCurrent() == null)
                {
                    throw new InvalidCredentialException($"No current user ? !");
                }
                // The match is on the executable's name only, so only processes of the same program
                // as the current one count.
                using var mo = new ManagementObjectSearcher($"Select * from Win32_Process where Name = '{currentProcess.ProcessName}.exe'");
                using var moCollection = mo.Get();

                if (moCollection.Count > 0)
                {
                    foreach (ManagementObject managementObject in moCollection)
                    {
                        // Throws if the process has already exited, which ends the whole check
                        // through the catch with false.
                        _ = Process.GetProcessById(Convert.ToInt32(managementObject["ProcessId"]));
                        object[] argList = new object[2];
                        // GetOwner fills the array with user name at index 0 and domain at index
                        // 1; a process whose owner it can't read (a non-zero result) is skipped.
                        uint ownerResult = Convert.ToUInt32(managementObject.InvokeMethod("GetOwner", argList));
                        // The owner strings have already been copied into argList, so disposing
                        // here does not affect the comparison below.
                        managementObject.Dispose();
                        if (ownerResult != 0)
                        {
                            continue;
                        }

                        string _username = (string)argList[0];
                        // The key has the form domain/user, for example DOM/u1, so same-named
                        // accounts in different domains stay apart.
                        string _sIdUser = (string)argList[1] + "/" + _username;

                        // The second process found with the same key means a duplicate instance,
                        // and the check stops there.
                        if (processList.Contains(_sIdUser))
                        {
                            return true;
                        }

                        processList.Add(_sIdUser);

                    }
                }
                return false;

            }
            catch (Exception Ex)
            {
                // Any failure, including a WMI query error, is logged and reported as not already
                // open.
                Logger.Error(Ex);
                return false;
            }

        }



    }
}
