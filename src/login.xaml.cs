/*
 * Builds a login window in code. A left panel shows the logo and a welcome text; the right panel
 * holds a title, a user name combo, a password box, a server combo (left out in cash mode), a
 * language combo, and Abort and Connect buttons. Remembered users and servers are read from
 * application settings as semicolon-separated lists, and CloseWindow(true) writes them back with
 * the latest entry first. Connect raises OnLogin with the typed values and leaves the window open,
 * while Abort closes it and raises OnClose. In cash mode a global flag marks the login as active,
 * and both buttons do nothing while a daily closing is in progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Common.Enum;
using Common.GlobalProperties;
using NerpLabels._Labels;
using VisualApplicationFramework.Controls.CustomControl;
using VisualApplicationFramework.LocalResources;
using VisualApplicationFramework.Properties;

namespace VisualApplicationFramework
{
    public partial class Login : PageAncestral
    {
        #region Delegates

        /// <summary>
        /// Signature of OnClose, raised after Abort has closed the window.
        /// </summary>
        public delegate void OnCloseEvent(object sender, EventArgs e);

        /// <summary>
        /// Signature of OnLogin, raised by Connect with the values typed in.
        /// </summary>
        public delegate void OnLoginEvent(object sender, OnLoginEventArgs e);

        #endregion Delegates

        #region Controls

        public ComboBox Username { get; set; }

        public PasswordBox Password { get; set; }

        public ComboBox Server { get; set; }

        public ComboBox Languages { get; set; }

        public Label Lbl_Welcome { get; set; }

        public Label Lbl_Connect { get; set; }

        public Label Lbl_Login { get; set; }

        public Label Lbl_Server { get; set; }

        public Label Lbl_Language { get; set; }

        public Label Lbl_User { get; set; }

        public Label Lbl_Password { get; set; }

        public Label Lbl_Abort { get; set; }

        #endregion Controls

        #region Fields

        /// <summary>
        /// Chooses the window style and any extra logo in the constructor.
        /// </summary>
        private CeDiType _ceDiType;

        #endregion Fields

        #region Events

        public event OnLoginEvent OnLogin;

        public event OnCloseEvent OnClose;

        #endregion Events

        #region Constructors

        public Login(bool isCash = false, CeDiType ceDiType = CeDiType.CEDI)
                   : base(LocalResources.Resources.Login_Login)
        {
            InitializeComponent();
            IsCash = isCash;
            _ceDiType = ceDiType;
            // In cash mode the global flag is raised here and cleared when either button is
            // accepted.
            if (isCash)
            {
                GlobalPropertyCash.Instance().IsOnLogin = true;
            }
            // CEDI uses the WindowsLogin style; every other type uses WindowsLoginCedi.
            if (ceDiType == CeDiType.CEDI)
            {
                Style = CiD.GetStyle(WindowsDictionary.WindowsLogin.ToString());
            }
            else
            {
                Style = CiD.GetStyle(WindowsDictionary.WindowsLoginCedi.ToString());
            }
            Loaded += Login_Loaded;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var border = CiD.AddBorder(null, BorderDictionary.MainBorderLogin);
            Content = border;
            var panel = CiD.AddDockPanel(border, DockPanelDictionary.DockPanelMain);
            var panelContent = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            CiD.AddChild(panelContent, panel);
            border = CiD.AddBorder(panelContent, BorderDictionary.BorderLeftLogin);
            var stackLeft = CiD.AddStackPanel(border, StackPanelDictionary.StackPanelVerticalList);
            CiD.AddImage(stackLeft, LocalResources.Resources.Nerp_Img, ImageDictionary.ImageLogoLogin);
            Lbl_Welcome = CiD.AddLabel(stackLeft, Labels.WelcomeMsg, LabelDictionary.LabelsLoginWelcome);
            var stackCont = CiD.AddStackPanel(panelContent, StackPanelDictionary.StackPanelVerticalList);
            stackCont.HorizontalAlignment = HorizontalAlignment.Stretch;
            stackCont.VerticalAlignment = VerticalAlignment.Top;
            stackCont.Margin = new Thickness(20, 0, 0, 0);

            // For AVES, COOPERS, CDS and SISA, the right column is centred and pulled up by 100,
            // and a type-specific logo goes above the title. Other types keep the top-aligned
            // column with a margin of 20.
            if (ceDiType == CeDiType.AVES)
            {
                stackCont.Margin = new Thickness(150, -100, 0, 0);
                stackCont.VerticalAlignment = VerticalAlignment.Center;
                CiD.AddImage(stackCont, LocalResources.Resources.Logo_Ard_Img, ImageDictionary.ImageLogoCeDi).Margin = new Thickness(30, 0, 0, 0);
            }
            else if (ceDiType == CeDiType.COOPERS)
            {
                stackCont.Margin = new Thickness(150, -100, 0, 0);
                stackCont.VerticalAlignment = VerticalAlignment.Center;
                CiD.AddImage(stackCont, LocalResources.Resources.Logo_Coop_Img, ImageDictionary.ImageLogoCeDi).Margin = new Thickness(30, 0, 0, 0);
            }
            else if (ceDiType == CeDiType.CDS)
            {
                stackCont.Margin = new Thickness(150, -100, 0, 0);
                stackCont.VerticalAlignment = VerticalAlignment.Center;
                CiD.AddImage(stackCont, LocalResources.Resources.Logo_Cds_Img, ImageDictionary.ImageLogoCeDi).Margin = new Thickness(30, 0, 0, 0);
            }
            else if (ceDiType == CeDiType.SISA)
            {
                stackCont.Margin = new Thickness(150, -100, 0, 0);
                stackCont.VerticalAlignment = VerticalAlignment.Center;
                CiD.AddImage(stackCont, LocalResources.Resources.Logo_Sisa_Img, ImageDictionary.ImageLogoCeDi).Margin = new Thickness(30, 0, 0, 0);
            }
            LabelTitle = CiD.AddLabel(stackCont, LocalResources.Resources.Login_Login, LabelDictionary.LabelTitleLogin);

            // Each label is created without a parent and handed to the control that follows, which
            // takes the label as its caption.
            Lbl_User = CiD.AddLabel(null, LocalResources.Resources.Login_User, LabelDictionary.LabelLogin);
            Username = CiD.AddComboBox(stackCont, LocalResources.Resources.Login_User, Lbl_User, ComboboxDictionary.ComboBoxBody);
            Username.IsEditable = true;
            Lbl_Password = CiD.AddLabel(null, LocalResources.Resources.Login_Password, LabelDictionary.LabelLogin);
            Password = CiD.AddPasswordBox(stackCont, LocalResources.Resources.Login_Password, Lbl_Password);

            // Cash mode has no server field, so Server and Lbl_Server stay null and later code
            // checks for that.
            if (!isCash)
            {
                Lbl_Server = CiD.AddLabel(null, LocalResources.Resources.Login_Server, LabelDictionary.LabelLogin);
                Server = CiD.AddComboBox(stackCont, LocalResources.Resources.Login_Server, Lbl_Server, ComboboxDictionary.ComboBoxBody);
                Server.IsEditable = true;
            }

            Lbl_Language = CiD.AddLabel(null, LocalResources.Resources.Language, LabelDictionary.LabelLogin);
            Languages = CiD.AddComboBox(stackCont, LocalResources.Resources.Language, Lbl_Language, ComboboxDictionary.ComboBoxBody);
            Languages.SelectionChanged += Languages_SelectionChanged;

            var stackBtn = CiD.AddStackPanel(stackCont, StackPanelDictionary.StackPanelButtonLogin);
            stackBtn.HorizontalAlignment = HorizontalAlignment.Center;

            Lbl_Abort = CiD.AddLabel(null, LocalResources.Resources.Login_Abort, LabelDictionary.LabelsLoginButton);
            var btnAbort = CiD.AddButton(stackBtn, LocalResources.Resources.Login_Abort, LocalResources.Resources.Login_No_Img, Lbl_Abort, ButtonDictionary.ButtonLogin, ImageDictionary.ImageButtonPopUp);
            btnAbort.Click += CloseButton_Click;
            btnAbort.IsCancel = true;
            Lbl_Connect = CiD.AddLabel(null, LocalResources.Resources.Login_Connect, LabelDictionary.LabelsLoginButton);
            var btnConect = CiD.AddButton(stackBtn, LocalResources.Resources.Login_Connect, LocalResources.Resources.Login_Connect_Img, Lbl_Connect, ButtonDictionary.ButtonLogin, ImageDictionary.ImageButtonPopUp);
            btnConect.Click += ConnectButton_Click;
            btnConect.IsDefault = true;

            // Runs last, after every label exists. A language selection triggers refreshLenguage,
            // which writes to all of them.
            loadBuffer();
        }

        #endregion Constructors

        #region Methods

        protected override void OnDispose()
        {
        }

        protected override void OnFinalize()
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // While a daily closing runs in cash mode, the click is ignored and the window stays
            // open.
            if (IsCash && GlobalPropertyCash.Instance().DailyClosingProgress)
            {
                return;
            }
            GlobalPropertyCash.Instance().IsOnLogin = false;
            // Passes false, so the remembered users and servers are not updated on abort.
            CloseWindow(false);

            OnClose?.Invoke(this, new EventArgs());
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCash && GlobalPropertyCash.Instance().DailyClosingProgress)
            {
                return;
            }
            GlobalPropertyCash.Instance().IsOnLogin = false;
            // In cash mode Server is null, so the server sent is null. The window stays open;
            // closing it with CloseWindow(true) saves the remembered entries.
            OnLogin?.Invoke(this, new OnLoginEventArgs(Server?.Text, Username.Text, Password.Password));
        }

        private void Languages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, the current default language is kept, so a culture is still
            // applied.
            string nc = (sender as ComboBox).SelectedValue?.ToString();
            if (string.IsNullOrEmpty(nc))
                nc = ConfigurationSetup.Instance().DefaultLanguage;

            ConfigurationSetup.Instance().DefaultLanguage = nc;
            // A specific culture is built from the language name, for example "en" gives "en-US".
            // It becomes both the UI culture and the formatting culture of the current thread.
            System.Globalization.CultureInfo newCulture = CultureInfo.CreateSpecificCulture(ConfigurationSetup.Instance().DefaultLanguage);
            Thread.CurrentThread.CurrentUICulture = newCulture;
            Thread.CurrentThread.CurrentCulture = newCulture;
            // Sets all the label texts again so they show the strings for the new language.
            refreshLenguage();
        }

        public void CloseWindow(bool loginOk)
        {
            if (loginOk)
            {
                // Only a successful login updates the remembered users and servers, using the user
                // name as typed.
                UpdateBuffer(Username.Text);
            }

            Close();
        }

        private void refreshLenguage()
        {
            LabelTitle.Content = LocalResources.Resources.Login_Login;
            Lbl_User.Content = LocalResources.Resources.Login_User;
            Lbl_Password.Content = LocalResources.Resources.Login_Password;
            // Cash mode has no server label.
            if (Lbl_Server != null)
                Lbl_Server.Content = LocalResources.Resources.Login_Server;
            Lbl_Language.Content = LocalResources.Resources.Language;
            Lbl_Welcome.Content = Labels.WelcomeMsg;
            Lbl_Connect.Content = LocalResources.Resources.Login_Connect;
            Lbl_Abort.Content = LocalResources.Resources.Login_Abort;
        }

        private void loadBuffer()
        {
            // Each setting is a semicolon-separated list. Replacing ";;" folds one doubled
            // separator, so "a;;b" gives "a" and "b". A run of three, as in "a;;;b", still leaves
            // one empty entry between them.
            var serverBuffer = Settings.Default.ServerBuffer.Replace(";;", ";").Split(';').ToList();
            var userBuffer = Settings.Default.UserBuffer.Replace(";;", ";").Split(';').ToList();

            if (Server != null)
            {
                Server.ItemsSource = serverBuffer;
            }

            Languages.ItemsSource = GlobalProperty.Instance().Languages;
            Username.ItemsSource = userBuffer;
            // Uses the last saved language, or the current default when none is saved.
            Languages.Text = string.IsNullOrEmpty(Settings.Default.LanguageBuffer) ? ConfigurationSetup.Instance().DefaultLanguage : Settings.Default.LanguageBuffer;
            if (Server != null)
            {
                // The first entry in the list is the one used most recently.
                Server.Text = serverBuffer.FirstOrDefault();
            }

            Username.Text = userBuffer.FirstOrDefault();
        }

        public void UpdateBuffer(string user)
        {
            string currServer = GlobalProperty.Instance().CurrServer;
            var serverBuffer = Settings.Default.ServerBuffer.Replace(";;", ";").Split(';').ToList();
            var userBuffer = Settings.Default.UserBuffer.Replace(";;", ";").Split(';').ToList();
            // The global user and server lists get the entries as saved before this login.
            GlobalProperty.Instance().UserList = userBuffer;
            GlobalProperty.Instance().ServerList = serverBuffer;
            // A new value is put at position 0, and a value already in the list moves there. Only
            // the first five entries are then saved.
            if (!serverBuffer.Contains(currServer))
            {
                serverBuffer.Insert(0, currServer);
            }
            else
            {
                serverBuffer.Remove(currServer);
                serverBuffer.Insert(0, currServer);
            }

            if (!userBuffer.Contains(user))
            {
                userBuffer.Insert(0, user);
            }
            else
            {
                userBuffer.Remove(user);
                userBuffer.Insert(0, user);
            }
            // Only the five most recent entries are kept. For example, the user list "b;a;c" after
            // logging in as "a" is saved as "a;b;c".
            Settings.Default.ServerBuffer = string.Join(";", serverBuffer.Take(5).ToArray());
            Settings.Default.UserBuffer = string.Join(";", userBuffer.Take(5).ToArray());
            // A language must be selected in Languages at this point, because SelectedItem is used
            // without a null check.
            Settings.Default.LanguageBuffer = Languages.SelectedItem.ToString();
            Settings.Default.Save();
        }

        private void Login_Loaded(object sender, RoutedEventArgs e)
        {
            if (Password != null)
            {
                // The user name is already filled from the remembered list, so the cursor starts
                // in the password box.
                Password.Focus();
            }
        }

        #endregion Methods
    }
}
