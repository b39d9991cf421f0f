/*
 * Base class for application windows. It builds each page's layout: a border holding a main dock
 * panel, with a title bar (logo, title label, hide/resize/close buttons), top, bottom and detail
 * blocks. It opens other pages by name through the shared GlobalProperty OpenWindows dictionary,
 * either as separate windows or, when TabVisualization is on, as tabs in a shell window that are
 * also tracked in TabWindows. It can run a background autosave loop that writes a model as JSON
 * and offers to restore it when the page is opened again. The Closing and Closed handlers remove
 * entries from these registries, stop autosave and shut the application down once no page is left
 * open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.GlobalProperties;
using Common.Helper;
using Common.Helper.Extention;
using Common.Model;
using Newtonsoft.Json;
using VisualApplicationFramework.Controls.CustomControl.EditorRichTextBox;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework
{
    /// <summary>
    /// Derived pages must implement OnDispose and OnFinalize. ShowWindows passes the page name as
    /// the first constructor argument, so a derived page needs a constructor whose first parameter
    /// is that string. It should chain to the namePage constructor: the parameterless one creates
    /// no panels and wires no events.
    /// </summary>
    public abstract class PageAncestral : Window, System.ComponentModel.INotifyPropertyChanged, System.IDisposable
    {
        public delegate void OnWindowMoveEvent(object sender, EventArgs e);

        /// <summary>
        /// Raised only from OnMoveWindows, right after a HomeAncestral page has been dragged.
        /// </summary>
        public event OnWindowMoveEvent OnWindowMove;
        /// <summary>
        /// The three caption buttons are created here but appear only after CostrWinBarButton puts
        /// them into WinBar.
        /// </summary>
        public Button WinCloseButton { get; set; } = new Button();
        
        public Button WinResizeButton { get; set; } = new Button();

        
        public Button WinHiddenButton { get; set; } = new Button();

        private DateTime lastClick = DateTime.Now;

        /// <summary>
        /// Counts consecutive mouse-move events with the left button down. OnMoveWindows starts a
        /// drag only when the count goes past 10, so the 11th such move starts it. Any release,
        /// tab-header hit or active mouse capture resets it to zero.
        /// </summary>
        private int _dragMoveCount;

        /// <summary>
        /// Makes MainDockPanel the window content by wrapping it in a global border. DataContext is
        /// set to this page even when windows is another object, so bindings resolve against the
        /// page.
        /// </summary>
        protected void SettingWindows(Window windows, string keyTitle, string style = "WindowsBase")
        {
            //Setting Style
            windows.Style = CiD.GetStyle(style);
            //setting Main Windows Style
            MainDockPanel.Style = CiD.GetStyle("DockPanelMain");
            var borderMain = CiD.AddBorder(null, BorderDictionary.BorderGlobal);
            borderMain.Child = MainDockPanel;
            windows.Content = borderMain;
            windows.Title = keyTitle;

            //Spec
            windows.DataContext = this;
            //Max Height....
            windows.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        /// <summary>
        /// Adds TitleBlock to MainDockPanel, then puts WinBar into it, then a wrap panel with the
        /// logo border and the title label. WinBar stays empty until CostrWinBarButton adds its
        /// buttons.
        /// </summary>
        private void costrWinBar(string keyTitle, System.Drawing.Bitmap bitMap)
        {
            TitleBlock.Style = CiD.GetStyle("DockPanelTitleBlock");
            MainDockPanel.Children.Add(TitleBlock);
            TitleBlock.Children.Add(WinBar);

            var titleWrap = new WrapPanel();
            titleWrap.Style = CiD.GetStyle("WrapPanelLogo");

            BorderLogo = CiD.AddBorder(titleWrap, BorderDictionary.BorderGlobal);
            ImageLogo = CiD.AddImage(BorderLogo, bitMap, ImageDictionary.ImageLogo);


            LabelTitle = CiD.AddLabel(titleWrap, keyTitle, LabelDictionary.LabelTitleForm);
            TitleBlock.Children.Add(titleWrap);
        }

        /// <summary>
        /// Only a double click on a TabControl reaches OnResizeWindows, where it toggles maximized
        /// and normal. Every other click on the title area does nothing here.
        /// </summary>
        protected void TitleBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TabControl && e.ClickCount == 2)
            {
                OnResizeWindows(sender, e);
                lastClick = DateTime.Now;
                return;
            }
        }

        /// <summary>
        /// Styles LeftBorderBlock and adds it to MainDockPanel after the children already there.
        /// </summary>
        private void costrLeftBorder(System.Drawing.Bitmap _bitMap)
        {
            LeftBorderBlock.Style = CiD.GetStyle("DockPanelLeftBorderBlock");
            MainDockPanel.Children.Add(LeftBorderBlock);
        }

        public Image ImageLogo { get; set; }

        public Border BorderLogo { get; set; }


        public Label LabelTitle { get; set; }

        public DockPanel TitleBlock { get; set; }

        public DockPanel TopBlock { get; set; }

        public DockPanel DetailBlock { get; set; }

        public DockPanel BottomBlock { get; set; }

        public DockPanel LeftBorderBlock { get; set; }

        public WrapPanel WinBar { get; set; }

        public DockPanel ContentGridPanel { get; set; }
        /// <summary>
        /// When true, closing the last registered page does not shut the application down. Both
        /// OnClosed and OnCloseWindows check this flag.
        /// </summary>
        public bool IsCash { get; set; }

        protected DockPanel MainDockPanel { get; set; }

        protected System.Timers.Timer timer { get; set; }

        protected Image imageLogo { get; set; }

        protected System.Drawing.Bitmap Logo { get; set; }

        protected TreeView treeMenu { get; set; }
        protected TreeView treeMenuLogout { get; set; }

        /// <summary>
        /// ShowWindows sets this to false and ShowWindowsAsDialog sets it to true. OnClosing
        /// returns early for dialogs, so their close is never turned into tab cleanup.
        /// </summary>
        public bool IsDialog { get; set; }

        public PageAncestral()
        {

        }

        /// <summary>
        /// Hooking AfterCreateInstance here is what makes AfterLoad run when ShowWindows raises
        /// that event. The name set below is the key used in OpenWindows and the value matched
        /// against tab names in focusTab.
        /// </summary>
        public PageAncestral(string namePage)
        {
            AfterCreateInstance += PageAncestral_AfterCreateInstance;

            TitleBlock = new DockPanel();
            TopBlock = new DockPanel();
            DetailBlock = new DockPanel();
            BottomBlock = new DockPanel();
            LeftBorderBlock = new DockPanel();
            WinBar = new WrapPanel();
            MainDockPanel = new DockPanel();

            this.Name = namePage;
            // Every page constructed this way resets the global style prefix to the default.
            ConfigurationSetup.Instance().StylePrefix = GlobalProperty.Instance().DEFAULT_STYLE_PREFIX;
            imageLogo = new Image();

            treeMenu = new TreeView();
            treeMenuLogout = new TreeView();

            ContentGridPanel = new DockPanel();
            Closed += OnClosed;
            Closing += OnClosing;

        }

        /// <summary>
        /// Runs only when the page was neither closed nor disposed, because both OnClosed and
        /// Dispose suppress finalization. It reaches OnFinalize through dispose(false).
        /// </summary>
        ~PageAncestral()
        {
            dispose(false);
        }

        public delegate void AfterCreateInstanceEvent(object sendere, EventArgs e);

        protected virtual void AfterLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// AfterLoad gets null for both arguments on this path, so overrides must not depend on
        /// sender or e.
        /// </summary>
        public void AfterLoadManually()
        {
            AfterLoad(null, null);
        }

        /// <summary>
        /// An open page with this name is closed first, and its tab is focused before that in tab
        /// mode. ShowWindows then only builds a new instance if the close handlers have removed
        /// namePage from OpenWindows. Otherwise it just focuses the old one.
        /// </summary>
        public void ShowWindowsForced(Type page, string namePage, params object[] parameter)
        {
            var wind = GlobalProperty.Instance().OpenWindows;

            if (wind.ContainsKey(namePage))
            {
                if (ConfigurationSetup.Instance().TabVisualization)
                    focusTab(wind[namePage] as PageAncestral);
                wind[namePage].Close();
            }

            ShowWindows(page, namePage, parameter);
        }

        /// <summary>
        /// Returns the page registered under namePage, creating it only when that name is absent.
        /// Example: ShowWindows(typeof(P), "Order12", m) builds new P("Order12", m), registers it
        /// as "Order12" and returns it. A second call with "Order12" focuses it instead. Any
        /// exception is logged and null is returned.
        /// </summary>
        public PageAncestral ShowWindows(Type page, string namePage, params object[] parameter)
        {
            try
            {
                var wind = GlobalProperty.Instance().OpenWindows;

                if (wind.ContainsKey(namePage))
                {
                    if (ConfigurationSetup.Instance().TabVisualization)
                    {
                        focusTab(wind[namePage] as PageAncestral);
                    }
                    else
                    {
                        var win = wind[namePage];
                        if (win.WindowState == WindowState.Minimized)
                        {
                            // A minimized page is restored to maximized, not to normal size.
                            win.WindowState = WindowState.Maximized;
                        }

                        win.Focus();
                    }
                }
                else
                {
                    List<object> newParameter = new List<object>();
                    newParameter.Add(namePage);
                    newParameter.AddRange(parameter);
                    // If the type is not a PageAncestral, the cast gives null. The next line then
                    // throws, which lands in the catch and returns null.
                    var newWindows = Activator.CreateInstance(page, newParameter.ToArray()) as PageAncestral;
                    newWindows.IsDialog = false;
                    if (ConfigurationSetup.Instance().TabVisualization)
                    {
                        // In tab mode the new window is never shown. addTab moves its content into
                        // a tab of the hosting shell.
                        addTab(newWindows, namePage);
                    }
                    else
                    {
                        newWindows.Show();
                    }

                    // Registration follows showing or tab creation, and comes before
                    // AfterCreateInstance. So AfterLoad can already find the page in OpenWindows.
                    wind.Add(namePage, newWindows);
                    newWindows.AfterCreateInstance?.Invoke(this, new EventArgs());
                }

                return wind[namePage] as PageAncestral;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            return null;
        }

        /// <summary>
        /// Always opens a real modal window, never a tab, and styles it from the dictionary entry's
        /// name. It is registered and AfterCreateInstance is raised before ShowDialog, because
        /// ShowDialog blocks until the dialog closes. AfterLoad, posted through the dispatcher,
        /// runs once the dialog's message loop starts. Unlike ShowWindows, an already open page is
        /// focused even in tab mode.
        /// </summary>
        public void ShowWindowsAsDialog(Type page, string namePage, WindowsDictionary windowsDictionary, params object[] parameter)
        {
            try
            {
                var wind = GlobalProperty.Instance().OpenWindows;

                if (wind.ContainsKey(namePage))
                {
                    var win = wind[namePage];
                    if (win.WindowState == WindowState.Minimized)
                    {
                        win.WindowState = WindowState.Maximized;
                    }

                    win.Focus();
                }
                else
                {
                    List<object> newParameter = new List<object>();
                    newParameter.Add(namePage);
                    newParameter.AddRange(parameter);
                    var newWindows = Activator.CreateInstance(page, newParameter.ToArray()) as PageAncestral;
                    newWindows.IsDialog = true;
                    newWindows.Style = CiD.GetStyle(windowsDictionary.ToString());

                    wind.Add(namePage, newWindows);
                    newWindows.AfterCreateInstance?.Invoke(this, new EventArgs());
                    newWindows.ShowDialog();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// A minimum of 15 seconds between writes. The loop sleeps 10 seconds per pass, so after a
        /// write the next pass, at 10 seconds, is skipped. The one after, at 20 seconds, may write.
        /// Continuous changes are therefore saved about every 20 seconds.
        /// </summary>
        private TimeSpan _autosaveInterval = new TimeSpan(0, 0, 15);
        /// <summary>
        /// The JSON last written. An identical serialization is not written again, even after the
        /// interval.
        /// </summary>
        private string _lastBk = "";

        /// <summary>
        /// The autosave file is &lt;AutoSave folder&gt;\AutoSave\&lt;page type name&gt;\&lt;page
        /// Name&gt;.AutoSave. For example, page type OrderPage named "Order0" uses
        /// ...\AutoSave\OrderPage\Order0.AutoSave. _currAutosaveFile must be set before
        /// CheckIfAutosavePending, which reads it. Only a model with ID 0 is offered recovery. The
        /// recovered or current model is returned, or default if anything throws.
        /// </summary>
        public T StartAutosaveAndCheckPending<T>(GetCurrModel<T> getCurrModel) where T : Models
        {
            try
            {
                T model = getCurrModel == null ? default : getCurrModel.Invoke();
                var autosavePath = FolderHelper.Combine(FolderType.AutoSave, $@"AutoSave\{this.GetType().Name}");
                _currAutosaveFile = autosavePath + @"\" + this.Name + ".AutoSave";

                if (model.ID == 0)
                {
                    if (CheckIfAutosavePending<T>(out T newModel))
                    {
                        model = newModel;
                    }
                }
                // Set before the loop starts so its while condition holds. stopAutosave, called
                // from Closing and Closed, clears it to end the loop.
                _continueAutosave = true;
                if (!System.IO.Directory.Exists(autosavePath))
                {
                    System.IO.Directory.CreateDirectory(autosavePath);
                }
                autosaveProcess(getCurrModel);
                return model;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            return default;
        }

        /// <summary>
        /// Only the file whose path matches _currAutosaveFile exactly is read. After the Yes/No
        /// prompt the file is deleted whatever the answer. True is returned only for Yes. On No,
        /// false is returned, but model still holds the deserialized value. Missing folders are
        /// created, and errors are logged and give false.
        /// </summary>
        public bool CheckIfAutosavePending<T>(out T model) where T : Models
        {
            model = default;
            try
            {
                var autosavePath = FolderHelper.Combine(FolderType.AutoSave, $@"AutoSave\{this.GetType().Name}");
                if (!System.IO.Directory.Exists(autosavePath))
                {
                    System.IO.Directory.CreateDirectory(autosavePath);
                }
                var pendingFiles = System.IO.Directory.GetFiles(autosavePath);
                if (pendingFiles != null && pendingFiles.Length > 0)
                {
                    if (pendingFiles.Contains(_currAutosaveFile))
                    {
                        model = JsonConvert.DeserializeObject<T>(System.IO.File.ReadAllText(_currAutosaveFile));
                        if (model != null)
                        {
                            var result = new PopUp(TypePopUp.YesNo, Controls.CustomControl.EditorRichTextBox.LanguageResources.Labels.DataFoundNotSaved, this, TextBlockDictionary.TextBlockTitlePopUp, LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase);
                            result.ShowEx();
                            System.IO.File.Delete(_currAutosaveFile);
                            if (result.DialogResult == true)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Deletes the current page's autosave file if a path was set and the file exists, so a
        /// later StartAutosaveAndCheckPending does not offer it again.
        /// </summary>
        public void ClearAutosave()
        {
            try
            {
                if (!_currAutosaveFile.IsNullOrEmpties() && System.IO.File.Exists(_currAutosaveFile))
                {
                    System.IO.File.Delete(_currAutosaveFile);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// The page name is the target type's name followed by the ID of the first after-close
        /// parameter when that is a Models. For example, type OrderPage with a first parameter
        /// whose ID is 42 gives "OrderPage42". With no parameter, or one that is not a Models, the
        /// formatted null is empty and the name is just "OrderPage".
        /// </summary>
        public void OpenAfterWizard(PageWizard pageWizard)
        {
            try
            {
                if (pageWizard.CurrentStep.PageAfterClose == null)
                {
                    return;
                }

                ShowWindows(pageWizard.CurrentStep.PageAfterClose, $@"{pageWizard.CurrentStep.PageAfterClose.Name}{string.Format("{0}", (pageWizard.CurrentStep.ParameterAfterClose?.FirstOrDefault() as Models)?.ID)}", pageWizard.CurrentStep.ParameterAfterClose);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Converts the bytes to a bitmap and continues in the bitmap overload.
        /// </summary>
        protected void SuperMain(Window windows, string keyTitle, byte[] bytes, WindowsDictionary? style = null)
        {
            SuperMain(windows, keyTitle, bytes.ToBitmap(), style);
        }

        /// <summary>
        /// Logo is stored first because addTab later reads window.Logo for the tab header. The
        /// basic window setup always runs. With an empty title or a null bitmap the page gets no
        /// title bar and no top, bottom or detail blocks. With LastChildFill on, the detail border,
        /// added last by constrDetailBlock, takes the remaining space.
        /// </summary>
        protected void SuperMain(Window windows, string keyTitle, System.Drawing.Bitmap bitMap, WindowsDictionary? style = null)
        {
            Logo = bitMap;
            this.Title = keyTitle;
            MainDockPanel.LastChildFill = true;
            SettingWindows(windows, keyTitle);
            if (keyTitle.IsNullOrEmpties() || bitMap == null)
            {
                return;
            }

            costrWinBar(keyTitle, bitMap);

            TopBlock.Style = CiD.GetStyle("DockPanelMainBlock");
            MainDockPanel.Children.Add(TopBlock);

            constrButtonBlock();

            constrDetailBlock();


            // A given style replaces the one SettingWindows set. It is applied to this page, not
            // to the windows argument.
            if (style != null)
                this.Style = CiD.GetStyle(style.ToString());
            return;
        }

        #region Window Bar follow window windows

        /// <summary>
        /// The buttons are added left to right as hide, resize, close. Call this only once per
        /// page, since each call subscribes the Click handlers again.
        /// </summary>
        protected void CostrWinBarButton()
        {
            WinBar.Style = CiD.GetStyle("WrapPanelWinBar");
            DockPanel.SetDock(WinBar, Dock.Right);
            addWinBarButton(WinHiddenButton, LocalResources.Resources.WinHide_Img, "ButtonWinBar");
            WinHiddenButton.Click += OnHideWindows;
            WinHiddenButton.Margin = new Thickness(10, 0, 0, 0);
            // The resize button starts with the WinResize image, which setWindowsSize also uses
            // for the maximized state.
            addWinBarButton(WinResizeButton, LocalResources.Resources.WinResize_Img, "ButtonWinBar");
            WinResizeButton.Click += OnResizeWindows;
            addWinBarButton(WinCloseButton, LocalResources.Resources.WinClose_Img, "ButtonWinBarClose");
            WinCloseButton.Click += OnCloseWindows;
            WinCloseButton.Margin = new Thickness(0, 0, 10, 0);
        }

        private void addWinBarButton(Button _button, System.Drawing.Bitmap _bitMap, string style)
        {
            _button.Style = CiD.GetStyle(style);
            var buttonImage = new Image();
            buttonImage.Source = CiD.GetImageResource(_bitMap);
            _button.Content = buttonImage;
            WinBar.Children.Add(_button);
        }

        /// <summary>
        /// Events from scroll viewers, data grids and tree views are ignored so their own mouse
        /// handling is not turned into a window drag. Only HomeAncestral pages are moved. When the
        /// main Home is maximized and the drag comes from its tab control, this move only restores
        /// it to normal size. A later move, with the count still above 10, does the drag.
        /// </summary>
        public virtual void OnMoveWindows(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Source is ScrollViewer)
                {
                    return;
                }

                if (e.Source is DataGrid)
                {
                    return;
                }

                if (e.Source is TreeView)
                {
                    return;
                }

                if (ShellRegistry.IsOnTabHeader(e.OriginalSource))
                {
                    _dragMoveCount = 0; return;
                }
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    _dragMoveCount = 0;
                }
                else
                {
                    _dragMoveCount++;
                }

                if (_dragMoveCount > 10)
                {
                    // While another element holds mouse capture, DragMove is not started and
                    // counting starts over.
                    if (System.Windows.Input.Mouse.Captured != null)
                    {
                        _dragMoveCount = 0;
                        return;
                    }

                    if (this is HomeAncestral homeAncestral)
                    {
                        if (GlobalProperty.Instance().Home is HomeAncestral && e.Source is TabControl && homeAncestral.WindowState == WindowState.Maximized)
                        {
                            homeAncestral.WindowState = WindowState.Normal;
                            homeAncestral.Top = -1;
                            return;
                        }

                        homeAncestral.DragMove();
                        homeAncestral.OnWindowMove?.Invoke(this, new EventArgs());
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Toggles between maximized and normal and swaps the image on this page's resize button to
        /// match: maximized shows WinResize, normal shows WinMaximize. The button is read from this
        /// page even when window is another page.
        /// </summary>
        private void setWindowsSize(PageAncestral window)
        {
            if (window.WindowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
                if (WinResizeButton.Content is Image image)
                {
                    image.Source = CiD.GetImageResource(LocalResources.Resources.WinMaximize_Img);
                }
            }
            else
            {
                window.WindowState = WindowState.Maximized;

                if (WinResizeButton.Content is Image image)
                {
                    image.Source = CiD.GetImageResource(LocalResources.Resources.WinResize_Img);
                }
            }
        }

        /// <summary>
        /// In tab mode, the clicked close button's enclosing TabItem is found and closed through
        /// ShellRegistry. Otherwise the page window itself closes.
        /// </summary>
        protected virtual void OnCloseTab(object sender, EventArgs e)
        {
            if (ConfigurationSetup.Instance().TabVisualization)
            {
                ShellRegistry.CloseTab(CiD.SearchParent<TabItem>(sender as FrameworkElement));
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// The shell path is taken only in tab mode and only for HomeAncestral pages. The main Home
        /// asks for confirmation, closes every other shell, then itself, then shuts down. Other
        /// shells just close. Every other page closes directly, except a header-detail page with
        /// unsaved changes, which asks first. Afterwards an empty OpenWindows shuts down the
        /// application unless IsCash is set.
        /// </summary>
        protected virtual void OnCloseWindows(object sender, EventArgs e)
        {
            if (ConfigurationSetup.Instance().TabVisualization && !(this is PageWizard) && !(this is PageAncestralHeaderDetail) && this is HomeAncestral)
            {
                if (this is HomeAncestral shell)
                {
                    if (ReferenceEquals(shell, GlobalProperty.Instance().Home))
                    {
                        var result = new PopUp(TypePopUp.YesNo, LocalResources.Resources.ConfirmExitApplication, null, TextBlockDictionary.TextBlockTitlePopUp, LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase);
                        result.ShowEx();

                        if (result.DialogResult != true)
                        {
                            return;
                        }

                        // ToList takes a snapshot, so the loop walks a fixed list even if closing
                        // a shell changes ShellRegistry.Shells.
                        foreach (var others in ShellRegistry.Shells.Where(s => !ReferenceEquals(s, shell)).ToList())
                        {
                            others.Close();
                        }

                        shell.Close();
                        Application.Current.Shutdown();
                        return;
                    }

                    shell.Close();
                }
            }
            else
            {
                if (this is PageAncestralHeaderDetail page)
                {
                    if (page.HasUnsavedChanges)
                    {
                        var result = new PopUp(TypePopUp.YesNo, LocalResources.Resources.CloseWithoutSave, null, TextBlockDictionary.TextBlockPopUp, LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase);
                        result.ShowEx();
                        if (result.DialogResult == true)
                        {
                            this.Close();
                        }
                    }
                    else
                    {
                        this.Close();
                    }
                }
                else
                {
                    this.Close();
                }
            }

            if (GlobalProperty.Instance().OpenWindows.Count <= 0)
            {
                if (!IsCash)
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        protected void OnHideWindows(object sender, EventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Acts only in tab mode on HomeAncestral shells. The event must come either from a Button
        /// named "WinResizeButton" or be a mouse event whose source is a TabControl.
        /// </summary>
        protected void OnResizeWindows(object sender, EventArgs e)
        {
            if (ConfigurationSetup.Instance().TabVisualization && !(this is PageWizard) && !(this is PageAncestralHeaderDetail) && this is HomeAncestral)
            {
                if ((e is RoutedEventArgs ev &&
ev.Source is Button button &&
button.Name == "WinResizeButton") ||
(e is MouseButtonEventArgs ev1 &&
ev1.Source is TabControl))
                {
                    setWindowsSize(this);
                }
            }
        }
        #endregion

        /// <summary>
        /// Skips null or empty names. NotifyPropertyChanged below raises even for an empty name.
        /// </summary>
        public void DataStateChanged(string propertyName)
        {
            if (!String.IsNullOrEmpty(propertyName))
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public event AfterCreateInstanceEvent AfterCreateInstance;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises one notification for each public property found by reflection, including those
        /// inherited from Window. Names are compared exactly. For example, DataChanged("Title")
        /// notifies every property except Title, and a null array notifies all of them.
        /// </summary>
        public void DataChanged(params string[] excludeProperties)
        {
            foreach (var info in this.GetType().GetProperties())
            {
                if (excludeProperties == null || !excludeProperties.Contains(info.Name))
                    NotifyPropertyChanged(info.Name);
            }
        }

        /// <summary>
        /// FirePropertyChanged goes through this virtual hook, so an override sees those events.
        /// </summary>
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public void FirePropertyChanged(string propertyName)
        {
            var e = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
            OnPropertyChanged(e);
        }

        /// <summary>
        /// Shows the wait cursor right away. Task.Run then posts AfterLoad back to the dispatcher
        /// with BeginInvoke, so it runs only after the dispatcher finishes its current work, such
        /// as showing the window or building the tab. The arrow cursor comes back in finally even
        /// if AfterLoad throws, and the exception is logged.
        /// </summary>
        private void PageAncestral_AfterCreateInstance(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                GlobalStaticMethods.MouseStateWait();
            });
            Task.Run(() =>
            {
                this.Dispatcher?.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        AfterLoad(sender, e);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                    finally
                    {
                        GlobalStaticMethods.MouseStateArrow();
                    }
                }));
            });
        }

        /// <summary>
        /// The hosting shell is the one ShellRegistry reports for the calling page, or else the
        /// global Home. The new page's content border is moved into a tab whose header holds its
        /// logo, its title and a close button. With no shell nothing is added, yet ShowWindows
        /// still registers the page.
        /// </summary>
        private void addTab(PageAncestral window, string namePage)
        {
            try
            {
                var shell = ShellRegistry.ShellHosting(this) ?? GlobalProperty.Instance().Home as HomeAncestral;
                if (shell != null)
                {
                    var windowContent = window.Content as Border;
                    var stackpanel = CiD.AddStackPanel(null, StackPanelDictionary.StackPanelForTabPage);
                    var imageTab = CiD.AddImage(stackpanel, window.Logo, ImageDictionary.ImageForTabPage);
                    var labelTab = CiD.AddLabel(stackpanel, window.Title, LabelDictionary.LabelForTabPage);

                    var buttonTab = CiD.AddButton(stackpanel, "", LocalResources.Resources.WinClose_Img, ButtonDictionary.ButtonTabClose, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);

                    buttonTab.Click += OnCloseTab;
                    var tabItem = CiD.AddTabItem(shell.TabPage, stackpanel, TabItemDictionary.TabItemPage);
                    // WPF element names must be valid identifiers, so hyphens in the page name are
                    // replaced, for example "Order-1" becomes "Order_1".
                    tabItem.Name = namePage.Replace('-', '_');
                    tabItem.Content = windowContent;

                    ShellRegistry.TrackTabSelection(tabItem, shell);
                    tabItem.IsSelected = true;
                    tabItem.AllowDrop = true;

                    // OnClosing looks up the page in this dictionary to find its tab. Adding a tab
                    // that is already present throws, and the catch logs it.
                    GlobalProperty.Instance().TabWindows.Add(tabItem, window);

                    ShellRegistry.WireTabDrag(tabItem);
                    ShellRegistry.AttachTabContextMenu(tabItem);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Selects every tab in the hosting shell whose Name equals the page's Name, then activates
        /// that shell window.
        /// </summary>
        private void focusTab(PageAncestral window)
        {
            var shell = ShellRegistry.ShellHosting(window) ?? GlobalProperty.Instance().Home as HomeAncestral;
            if (shell != null)
            {
                foreach (TabItem item in shell.TabPage.Items)
                {
                    if (item.Name == window.Name)
                    {
                        item.IsSelected = true;
                        shell.Activate();
                    }
                }
            }
        }

        /// <summary>
        /// BottomBlock is added after TopBlock and before the detail border, so the detail area is
        /// the last child and fills the rest.
        /// </summary>
        private void constrButtonBlock()
        {
            BottomBlock.Style = CiD.GetStyle("DockPanelButtonBlock");
            MainDockPanel.Children.Add(BottomBlock);
        }

        /// <summary>
        /// Only the border style differs: header-detail pages use the wizard header-detail border,
        /// and all others use the navigator body border.
        /// </summary>
        private void constrDetailBlock()
        {
            if (this is PageAncestralHeaderDetail)
            {
                var wizardBorder = CiD.AddBorder(MainDockPanel, BorderDictionary.BorderWizardHeaderDetail);
                DetailBlock.Style = CiD.GetStyle("DockPanelDetailBlock");
                wizardBorder.Child = DetailBlock;
            }
            else
            {
                var wizardBorder = CiD.AddBorder(MainDockPanel, BorderDictionary.BorderNavigatorBody);


                DetailBlock.Style = CiD.GetStyle("DockPanelDetailBlock");
                wizardBorder.Child = DetailBlock;
            }

            return;
        }

        /// <summary>
        /// Autosave stops first. PopUp senders, compared by exact type, so subclasses are not
        /// skipped, are not removed from OpenWindows and cannot trigger shutdown. Suppressing
        /// finalization after OnFinalize keeps the finalizer from running it a second time.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            stopAutosave();

            if (typeof(PopUp) != sender.GetType())
            {

                var wind = GlobalProperty.Instance().OpenWindows;
                if (wind.ContainsKey(this.Name))
                {
                    wind.Remove(this.Name);
                }

                if (wind.Count <= 0 && IsCash == false)
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }

            dispose(false);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Autosave is stopped before any early return. Wizards, popups, discovery pages, progress
        /// bars and dialogs close normally. In tab mode, a page hosted in a tab has its OpenWindows
        /// entry, tab, TabWindows entry and RecentTabs entries removed, and the close is cancelled
        /// so its unshown host window is not closed. A cancelled close raises no Closed event, so
        /// OnClosed does not run.
        /// </summary>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            stopAutosave();

            if (sender is PageWizard)
            {
                return;
            }

            if (sender is PopUpAncestral)
            {
                return;
            }
            if (sender is DiscoveryAncestral)
            {
                return;
            }

            if (sender is Progress_Bar.PopUpProgressBar)
            {
                return;
            }

            if ((sender as PageAncestral)?.IsDialog == true)
            {
                return;
            }

            if (ConfigurationSetup.Instance().TabVisualization)
            {
                // When no tab maps to the sender, FirstOrDefault returns a pair with a null Key,
                // the pattern below fails and nothing is cancelled.
                var kvp = GlobalProperty.Instance().TabWindows.FirstOrDefault(kv => kv.Value == sender);
                if (kvp.Key is TabItem tab)
                {
                    var shell = ShellRegistry.ShellOf(tab);
                    if (shell != null)
                    {
                        var wind = GlobalProperty.Instance().OpenWindows;
                        if (wind.ContainsKey(tab.Name))
                        {
                            wind.Remove(tab.Name);
                            shell.TabPage.Items.Remove(tab);
                            GlobalProperty.Instance().TabWindows.Remove(tab);
                            shell.RecentTabs.RemoveAll(t => t.Item2 == tab);
                            e.Cancel = true;
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Written on the UI thread and read by the autosave loop on a thread-pool thread.
        /// </summary>
        private bool _continueAutosave;
        private void stopAutosave()
        {
            try
            {
                _continueAutosave = false;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private string _currAutosaveFile;
        private DateTime? _lastAutosave;


        /// <summary>
        /// The loop runs on a thread-pool thread, so getCurrModel is invoked off the UI thread. A
        /// write needs three things: the model is non-null and IsChanged, the interval has passed
        /// since the last write, and the JSON is non-empty and differs from _lastBk. Each pass
        /// sleeps 10 seconds, including after logged errors, so stopping can take up to that long
        /// to be noticed.
        /// </summary>
        private void autosaveProcess<T>(GetCurrModel<T> getCurrModel) where T : Models
        {
            Task.Run(() =>
            {
                while (_continueAutosave)
                {
                    try
                    {
                        var model = getCurrModel.Invoke();
                        if (model != null && model.IsChanged)
                        {
                            if (!_lastAutosave.HasValue || (DateTime.Now - _lastAutosave.Value) > _autosaveInterval)
                            {
                                var json = JsonConvert.SerializeObject(model);
                                if (!json.IsNullOrEmpties() && _lastBk != json)
                                {
                                    System.IO.File.WriteAllText(_currAutosaveFile, json);
                                    _lastAutosave = DateTime.Now;
                                    _lastBk = json;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                    finally
                    {
                        Thread.Sleep(10000);
                    }
                }
            });
        }


        /// <summary>
        /// Dispose calls OnDispose. OnClosed or else the finalizer calls OnFinalize, once, so a
        /// closed page that is later disposed runs both hooks.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (disposing)
            {
                OnDispose();
            }
            else
            {
                OnFinalize();
            }
        }

        /// <summary>
        /// Reached only through Dispose.
        /// </summary>
        protected abstract void OnDispose();

        /// <summary>
        /// Runs from OnClosed on the UI thread, or from the finalizer on the finalizer thread when
        /// the page was never closed. On that second path it must not touch UI elements.
        /// </summary>
        protected abstract void OnFinalize();

        /// <summary>
        /// Suppressing finalization here keeps OnFinalize from also running from the finalizer if
        /// the page is never closed.
        /// </summary>
        public void Dispose()
        {
            dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
