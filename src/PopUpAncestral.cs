/*
 * Builds a dialog window from a popup type: a bottom row of buttons chosen per type, a body with
 * an icon and a scrollable message, and two empty input containers that derived popups can fill. A
 * derived class calls PopUpMain, which first wraps the inherited MainDockPanel in a border and
 * makes that border the window content, then adds the button row, the body and the input
 * containers. Button clicks go through OnClickOk, OnClickYes or OnClickNo, which set DialogResult,
 * raise OnConfirm or OnAbort and close the window unless AutoClose is turned off. Once loaded, the
 * window fixes its current size as its minimum.
 */
using Common.Helper;
using Common.Helper.Extention;
using System;
using System.Windows;
using System.Windows.Input;

namespace VisualApplicationFramework
{
    /// <summary>
    /// Derived popups have to call PopUpMain to get any content; until then the button, image and
    /// panel properties stay null and ForceClick only logs a null access.
    /// </summary>
    public abstract class PopUpAncestral : PageAncestral
    {
        public PopUpAncestral() : base("PopUpAncestral")
        {
            // AutoClose starts as true, so a button click closes the popup after raising its
            // event; when it is false the window stays open and a handler of OnConfirm or OnAbort
            // has to close it.
            this.AutoClose = true;
        }
        /// <summary>
        /// Same signature as RoutedEventHandler; OnConfirm and OnAbort pass on the clicked button
        /// as sender and the original click arguments.
        /// </summary>
        public delegate void OnClickEvent(object sender, RoutedEventArgs e);

        public delegate void MyMovePopUp(object sender, MouseButtonEventArgs e);

        /// <summary>
        /// Raised by OnClickYes and OnClickOk, after DialogResult is set to true (when AutoClose is
        /// on) and before the window closes.
        /// </summary>
        public event OnClickEvent OnConfirm;

        /// <summary>
        /// Raised by OnClickNo, which the Abort and No buttons, the single WaitOrCancel button and
        /// the ItemInfo Close button all use.
        /// </summary>
        public event OnClickEvent OnAbort;
        #region "Property"
        public System.Windows.Controls.Image ImgCtx { get; set; }

        /// <summary>
        /// Button_No, Button_Ok and Button_Yes are created by costrButton; depending on the popup
        /// type any of them may be null, or present but hidden.
        /// </summary>
        public VisualApplicationFramework.Controls.CustomControl.ButtonCust Button_No { get; set; }

        public VisualApplicationFramework.Controls.CustomControl.ButtonCust Button_Ok { get; set; }

        public VisualApplicationFramework.Controls.CustomControl.ButtonCust Button_Yes { get; set; }

        public System.Windows.Controls.Label ContentMessage { get; set; }

        public System.Windows.Controls.TextBlock Message { get; set; }

        public System.Windows.Controls.WrapPanel ControlWrapPanel { get; set; }

        public System.Windows.Controls.DockPanel ControlDockPanel { get; set; }

        public System.Windows.Controls.Border MainBorder { get; set; }

        public System.Windows.Controls.StackPanel ButtonStackPanel { get; set; }

        public bool AutoClose { get; set; }
        #endregion

        #region "Member"
        /// <summary>
        /// Body panel for the icon and message, built in costrBodyMessage and docked to the top of
        /// MainDockPanel.
        /// </summary>
        private System.Windows.Controls.DockPanel _bodyDockPanel;
        #endregion

        #region "Method"
        /// <summary>
        /// SettingWindows must run before costrStruct: it styles MainDockPanel and places it inside
        /// MainBorder as the window content, and costrStruct then adds every child to that panel.
        /// The Loaded handler is attached last, so the minimum size is measured from the fully
        /// built layout.
        /// </summary>
        protected void PopUpMain(Window windows, TypePopUp typePopUp, string keyMsg, Window owner, TextBlockDictionary textBlockDictionary, LabelDictionary labelDictionary, WindowsDictionary windowsDictionary, byte[] image = null, bool canMoveWindows = false)
        {
            this.Name = "PopUp";
            this.SettingWindows(windows, "", windowsDictionary, canMoveWindows);
            this.costrStruct(typePopUp, keyMsg, textBlockDictionary, labelDictionary, image);

            // The owner is used only when one is given and the configuration's TabVisualization
            // flag is not true; in every other case the window is centred on the screen instead.
            if (owner != null && Common.GlobalProperties.ConfigurationSetup.Instance().TabVisualization != true)
            {
                this.Owner = owner;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // ActualHeight and ActualWidth are only meaningful after layout, which is why the
            // minimum size is taken in Loaded and not here.
            this.Loaded += this.OnLoaded;
        }

        /// <summary>
        /// Styles the given window by the name of windowsDictionary, creates MainBorder, clears the
        /// panel and window backgrounds, and sets the border as the window's content, replacing any
        /// content it had.
        /// </summary>
        protected void SettingWindows(Window windows, string _keyTitle, WindowsDictionary windowsDictionary, bool canMoveWindows)
        {
            windows.Name = _keyTitle;
            windows.Style = CiD.GetStyle(windowsDictionary.ToString());

            this.MainBorder = CiD.AddBorder(null, BorderDictionary.BorderPopup);
            this.MainDockPanel.Style = CiD.GetStyle("DockPanelMainPopUp");
            // Both backgrounds are cleared so neither paints over MainBorder.
            this.MainDockPanel.Background = System.Windows.Media.Brushes.Transparent;
            this.Background = System.Windows.Media.Brushes.Transparent;
            this.MainBorder.Child = this.MainDockPanel;
            windows.Content = this.MainBorder;

            windows.Title = _keyTitle;

            // Dragging is opt-in; the handler is attached to the given window, but
            // OnWindowsMouseDown calls DragMove on this popup.
            if (canMoveWindows == true)
            {
                windows.MouseLeftButtonDown += OnWindowsMouseDown;
            }
        }

        /// <summary>
        /// Clears IsCancel and IsDefault on all three buttons so neither Enter nor Esc triggers any
        /// of them. For types that leave a button null (WaitOrCancel, WaitOrCancelOrEnd, or a type
        /// with no button case), the first null access throws, is logged, and the flags after it
        /// stay as they were.
        /// </summary>
        public void ForceClick()
        {
            try
            {
                this.Button_No.IsCancel = false;
                this.Button_No.IsDefault = false;

                this.Button_Ok.IsCancel = false;
                this.Button_Ok.IsDefault = false;

                this.Button_Yes.IsCancel = false;
                this.Button_Yes.IsDefault = false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>Setting default windows size to auto adjust to screen resolution and DPI</summary>
        private void setMinSize()
        {
            // Fixing the first laid-out size as the minimum stops the user shrinking the popup
            // below it; a first layout of 420 by 260 gives MinWidth 420 and MinHeight 260.
            this.MinHeight = this.ActualHeight;
            this.MinWidth = this.ActualWidth;
        }

        /// <summary>
        /// The calls run in this order: button row docked at the bottom, then the body docked at
        /// the top, then the input containers.
        /// </summary>
        private void costrStruct(TypePopUp typePopUp, string keyMsg, TextBlockDictionary textBlockDictionary, LabelDictionary labelDictionary, byte[] image)
        {
            this.costrButton(typePopUp);
            this.costrBodyMessage(typePopUp, keyMsg, textBlockDictionary, labelDictionary, image);
            this.costrInputControl(typePopUp);
        }

        /// <summary>
        /// Creates the two input containers: a wrap panel docked at the top and a dock panel with
        /// no Dock value, which DockPanel treats as Left unless it is the child that LastChildFill
        /// stretches.
        /// </summary>
        private void costrInputControl(TypePopUp typePopUp)
        {
            this.ControlWrapPanel = new System.Windows.Controls.WrapPanel();
            this.ControlWrapPanel.Style = CiD.GetStyle("WrapPanelPopUpControl");
            CiD.AddChild(this.ControlWrapPanel, this.MainDockPanel, false, 0);
            System.Windows.Controls.DockPanel.SetDock(this.ControlWrapPanel, System.Windows.Controls.Dock.Top);

            this.ControlDockPanel = new System.Windows.Controls.DockPanel();
            this.ControlDockPanel.Style = CiD.GetStyle("DockPanelMain");
            CiD.AddChild(this.ControlDockPanel, this.MainDockPanel, false, 0);
        }

        /// <summary>
        /// Builds the body: an optional icon, then a Label capped at 800 by 300 that holds a
        /// ScrollViewer around the message TextBlock.
        /// </summary>
        private void costrBodyMessage(TypePopUp typePopUp, string keyMsg, TextBlockDictionary textBlockDictionary, LabelDictionary labelDictionary, byte[] image)
        {
            this._bodyDockPanel = new System.Windows.Controls.DockPanel();
            this._bodyDockPanel.Style = CiD.GetStyle("DockPanelPopUpBody");
            CiD.AddChild(this._bodyDockPanel, this.MainDockPanel, false, 0);

            this.ImgCtx = new System.Windows.Controls.Image();
            this.ImgCtx.Style = CiD.GetStyle("ImagePopUp");

            // A caller-supplied image overrides the type's icon; with no image the icon comes from
            // the popup type, and a type with no case here leaves Source null.
            if (image == null)
            {
                switch (typePopUp)
                {
                    case TypePopUp.Attention:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Attention_Img);
                        break;
                    case TypePopUp.Error:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Error_Img);
                        break;
                    case TypePopUp.Info:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Info_Img);
                        break;
                    case TypePopUp.Input:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Input_Img);
                        break;
                    case TypePopUp.YesNo:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Choice_Img);
                        break;
                    case TypePopUp.LicenseGenerator:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.LicenseGenerator_Img);
                        break;
                    case TypePopUp.SelectAccount:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Account_Img);
                        break;
                    case TypePopUp.CashSetting:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Settings_Img);
                        break;
                    // All three waiting types share the same icon.
                    case TypePopUp.Wait:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.WaitDot_Img);
                        break;
                    case TypePopUp.WaitOrCancel:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.WaitDot_Img);
                        break;
                    case TypePopUp.WaitOrCancelOrEnd:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.WaitDot_Img);
                        break;
                    case TypePopUp.CashContent:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.CashContent_Img);
                        break;
                    case TypePopUp.CashOperationDeposit:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Deposit_Img);
                        break;
                    case TypePopUp.CashOperationWithdrawal:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Withdrawal_Img);
                        break;
                    case TypePopUp.CashOperationTransfer:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Transfer_Img);
                        break;
                    case TypePopUp.CashOperationCheck:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.CheckMoney_Img);
                        break;
                    // CashCounter and CashOperationNumpad share one icon.
                    case TypePopUp.CashCounter:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.CashCounter_Img);
                        break;
                    case TypePopUp.CashOperationNumpad:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.CashCounter_Img);
                        break;
                    case TypePopUp.ItemInfo:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Items_Img);
                        break;
                    case TypePopUp.Auth:
                        this.ImgCtx.Source = CiD.GetImageResource(LocalResources.Resources.Auth_Img);
                        break;
                }
            }
            else
            {
                // The raw bytes go through the ToBitmap extension before being turned into an
                // image source.
                this.ImgCtx.Source = CiD.GetImageResource(image.ToBitmap());
            }

            // The Image is added only when a source was found, so a type with no icon and no
            // supplied image shows the message alone.
            if (this.ImgCtx.Source != null)
            {
                CiD.AddChild(this.ImgCtx, this._bodyDockPanel, false, 0);
            }

            this.ContentMessage = CiD.AddLabel(this._bodyDockPanel, "", labelDictionary);
            // The caps stop a long message from growing the popup past 800 by 300
            // device-independent units; the ScrollViewer inside the label takes the overflow.
            this.ContentMessage.MaxWidth = 800;
            this.ContentMessage.MaxHeight = 300;
            System.Windows.Controls.ScrollViewer scroll = CiD.AddScrollView(this.ContentMessage, ScrollViewDictionary.ScrollViewPopUpMessage);

            this.Message = CiD.AddTextBlock(scroll, keyMsg, textBlockDictionary);

            // LastChildFill makes the final child in MainDockPanel's children take whatever space
            // the docked children leave.
            this.MainDockPanel.LastChildFill = true;
            System.Windows.Controls.DockPanel.SetDock(this._bodyDockPanel, System.Windows.Controls.Dock.Top);
        }

        /// <summary>
        /// Adds the button row at the bottom of MainDockPanel and creates the buttons for the popup
        /// type. Most types create all three buttons and hide the unused ones with
        /// Visibility.Hidden, which still reserves their layout space, so the visible buttons keep
        /// fixed positions. IsDefault marks the button Enter clicks and IsCancel the one Esc
        /// clicks.
        /// </summary>
        private void costrButton(TypePopUp typePopUp)
        {
            this.ButtonStackPanel = CiD.AddStackPanel(this.MainDockPanel, StackPanelDictionary.StackPanelPopUpButton, System.Windows.Controls.Dock.Bottom);

            switch (typePopUp)
            {
                // Single-acknowledgement types: only Ok is visible, it answers Enter, and clicking
                // it goes through OnClickOk and raises OnConfirm; no button answers Esc.
                case TypePopUp.Info:
                case TypePopUp.Attention:
                case TypePopUp.Error:
                case TypePopUp.CashContent:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.No, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Yes, LocalResources.Resources.Yes_Img);

                    this.Button_No.Visibility = Visibility.Hidden;
                    this.Button_Yes.Visibility = Visibility.Hidden;

                    this.Button_Ok.IsDefault = true;
                    this.Button_Ok.Click += this.OnClickOk;
                    break;
                // Abort (Button_No) answers Esc and raises OnAbort; Continue (Button_Yes) answers
                // Enter and raises OnConfirm; Ok is hidden and has no handler.
                case TypePopUp.Input:
                case TypePopUp.CashOperationNumpad:
                case TypePopUp.Auth:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Continue, LocalResources.Resources.Yes_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;

                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                // Same wiring as the input types, labelled No and Yes.
                case TypePopUp.YesNo:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.No, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Yes, LocalResources.Resources.Yes_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                // Neither Generate nor Abort answers Enter or Esc here; IsDefault goes to the
                // hidden Close button, which has no click handler.
                case TypePopUp.LicenseGenerator:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Close, LocalResources.Resources.Close_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Generate, LocalResources.Resources.Generate_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;

                    this.Button_Ok.IsDefault = true;
                    this.Button_Yes.IsDefault = false;
                    this.Button_No.IsCancel = false;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                // From CashSetting through CashCounter the pattern repeats: hidden Ok, Abort on
                // Esc raising OnAbort, and an action button on Enter raising OnConfirm; only the
                // label and icon differ.
                case TypePopUp.CashSetting:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Save, LocalResources.Resources.Generate_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                // Only Button_Ok exists, labelled Abort and wired to OnClickNo, so it sets
                // DialogResult to false and raises OnAbort; Button_No and Button_Yes stay null.
                case TypePopUp.WaitOrCancel:
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.Abort_Img);

                    this.Button_Ok.Click += this.OnClickNo;
                    break;
                // Abort and End with no Ok button, so Button_Ok stays null; neither button answers
                // Enter or Esc.
                case TypePopUp.WaitOrCancelOrEnd:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.End, LocalResources.Resources.Yes_Img);

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                case TypePopUp.CashOperationDeposit:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Deposit, LocalResources.Resources.Deposit_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                case TypePopUp.CashOperationWithdrawal:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Withdrawal, LocalResources.Resources.Withdrawal_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                case TypePopUp.CashOperationTransfer:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Transfer, LocalResources.Resources.Transfer_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                case TypePopUp.CashOperationCheck:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.CheckMoney, LocalResources.Resources.CheckMoney_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                case TypePopUp.CashCounter:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Ok, LocalResources.Resources.Yes_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Confirm, LocalResources.Resources.Yes_Img);

                    this.Button_Ok.Visibility = Visibility.Hidden;
                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = true;
                    this.Button_No.IsCancel = true;

                    this.Button_No.Click += this.OnClickNo;
                    this.Button_Yes.Click += this.OnClickYes;
                    break;
                // Only a Close button shows, and it is wired to OnClickNo, so closing an item-info
                // popup reports DialogResult false and raises OnAbort rather than OnConfirm.
                case TypePopUp.ItemInfo:
                    this.Button_No = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Abort, LocalResources.Resources.No_Img);
                    this.Button_Ok = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Close, LocalResources.Resources.Close_Img);
                    this.Button_Yes = CiD.AddButtonPopUp(this.ButtonStackPanel, LocalResources.Resources.Confirm, LocalResources.Resources.Yes_Img);

                    this.Button_Ok.Visibility = Visibility.Visible;
                    this.Button_Yes.Visibility = Visibility.Hidden;
                    this.Button_No.Visibility = Visibility.Hidden;

                    this.Button_Ok.IsDefault = false;
                    this.Button_Yes.IsDefault = false;
                    this.Button_No.IsDefault = false;

                    this.Button_Ok.Click += this.OnClickNo;
                    break;
            }
            // Types with no case above, such as Wait, get an empty button row and three null
            // buttons, so each button is checked before use.
            if (Button_No != null)
            {
                Button_No.IsManipulationEnabled = false;
            }

            if (Button_Ok != null)
            {
                Button_Ok.IsManipulationEnabled = false;
            }

            if (Button_Yes != null)
            {
                Button_Yes.IsManipulationEnabled = false;
            }
        }


        #endregion

        #region "Event Handler"
        /// <summary>
        /// An error while reading the laid-out size is logged and does not stop the window from
        /// loading.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                setMinSize();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Shared by every abort-style button. DialogResult is set first so handlers already see
        /// it, handlers run while the window is still open, and Close comes last. WPF lets
        /// DialogResult be set only on a window shown with ShowDialog; otherwise the setter throws,
        /// the catch logs it, and OnAbort is not raised.
        /// </summary>
        private void OnClickNo(object sender, RoutedEventArgs e)
        {
            try
            {
                // With AutoClose off, the click only raises OnAbort; DialogResult stays unset and
                // the window stays open.
                if (AutoClose == true)
                {
                    this.DialogResult = false;
                }
                this.OnAbort?.Invoke(sender, e);
                if (AutoClose == true)
                {
                    this.Close();
                }
                // Marking the event handled stops the click from bubbling further; this step is
                // skipped when anything above throws.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Works like OnClickNo but sets DialogResult to true and raises OnConfirm.
        /// </summary>
        private void OnClickYes(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AutoClose == true)
                {
                    this.DialogResult = true;
                }
                this.OnConfirm?.Invoke(sender, e);
                if (AutoClose == true)
                {
                    this.Close();
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Same effect as OnClickYes; only the Ok button of the single-acknowledgement types is
        /// wired to it.
        /// </summary>
        private void OnClickOk(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AutoClose == true)
                {
                    this.DialogResult = true;
                }
                this.OnConfirm?.Invoke(sender, e);
                if (AutoClose == true)
                {
                    this.Close();
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// DragMove throws InvalidOperationException when the left button is not down; the button
        /// check and the catch reduce such cases to a logged error.
        /// </summary>
        private void OnWindowsMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    this.DragMove();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion
    }
}
