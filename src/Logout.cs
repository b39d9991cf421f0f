/*
 * A login-styled dialog that asks for the current credentials before signing out or switching
 * user. The changeUser flag picks the mode in the constructor. It sets the title and icon, decides
 * whether the username combo box can be edited, and chooses which confirming button sits next to
 * Abort. Both confirming buttons run the same check: the typed username and password must equal
 * the global user and password. A match sets DialogResult to true. A mismatch shows an error
 * pop-up and leaves the dialog open for another try.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VisualApplicationFramework;
using VisualApplicationFramework.LocalResources;
using WindowsDictionary = VisualApplicationFramework.WindowsDictionary;

namespace VisualApplicationFramework {
   /// <summary>
   /// Logica di interazione per Logout.xaml
   /// </summary>
   public partial class Logout:PageAncestral {
      private string   _user;
      /// <summary>
      /// Global user list, read once in the constructor. loadBuffer uses it as the combo box items.
      /// </summary>
      private List<string> _userList;
      private ComboBox _usernamebox;
      private PasswordBox  _passwordBox;

      /// <summary>
      /// The whole layout is built here. Nothing is created later, apart from focusing the password
      /// box once the dialog has loaded.
      /// </summary>
      public Logout(bool changeUser):base("Logout") {
         InitializeComponent();
         this._user=Common.GlobalProperties.GlobalProperty.Instance().User;
         this._userList=Common.GlobalProperties.GlobalProperty.Instance().UserList;
         if (changeUser) {
            SuperMain(this,LocalResources.Resources.ChangeUser,LocalResources.Resources.ChangeUser_Img);
         } else {
            SuperMain(this,LocalResources.Resources.Logout,LocalResources.Resources.Disconnect_Img);
         }
         // Focus moves to the password box only after load, because the control must be in the
         // visual tree to take focus.
         Loaded+=this.OnLogout_Loaded;
         Style=CiD.GetStyle("WindowsLogin");
         WindowStartupLocation=WindowStartupLocation.CenterScreen;
         Button button;
         //----------------------------------------
         WrapPanel wrapPanel=new WrapPanel {
            Orientation=Orientation.Vertical,
            Margin=new Thickness(40.0,30.0,40.0,20.0)//left,top,right,bottom
         };
         BottomBlock.HorizontalAlignment=HorizontalAlignment.Center;
         // The wrap panel is added as the last child, so LastChildFill makes it take the space
         // left over in the dock panel.
         MainDockPanel.LastChildFill=true;//! indispensabile
         MainDockPanel.Children.Add(wrapPanel);
         // With the title-bar buttons hidden, the dialog can only be left through the bottom
         // buttons or Esc.
         WinResizeButton.Visibility=Visibility.Collapsed;
         WinHiddenButton.Visibility=Visibility.Collapsed;
         WinCloseButton.Visibility=Visibility.Collapsed;
         //----------------------------------------
         this._usernamebox=CiD.AddComboBox(wrapPanel,LocalResources.Resources.Login_User,LabelDictionary.LabelLogin,ComboboxDictionary.ComboBoxBody);
         // In sign-out mode the username is locked to the current user. In change-user mode the
         // combo box stays editable.
         if (!changeUser) {
            this._usernamebox.Text=Common.GlobalProperties.GlobalProperty.Instance().User;
            this._usernamebox.IsEnabled=false;
         }
         this._passwordBox=CiD.AddPasswordBox(wrapPanel,LocalResources.Resources.Login_Password,LabelDictionary.LabelLogin);
         //----------------------------------------
         button=CiD.AddButtonPopUp(BottomBlock,LocalResources.Resources.Abort,LocalResources.Resources.Abort_Img);
         button.Click+=this.OnAbort;
         button.IsCancel=true;//per esegure il comando Esc sulla button
         if (changeUser) {
            button=CiD.AddButtonPopUp(BottomBlock,LocalResources.Resources.ChangeUser,LocalResources.Resources.ChangeUser_Img);
            button.Click+=this.OnChangeUser;
         } else {
            button=CiD.AddButtonPopUp(BottomBlock,LocalResources.Resources.Disconnect,LocalResources.Resources.Disconnect_Img);
            button.Click+=this.OnDisconnect;
         }
         // This applies to whichever confirming button was created just above, Change user or
         // Disconnect.
         button.IsDefault=true;//per eseguire il comando Invio sulla button
         //----------------------------------------
         loadBuffer();
      }

      /// <summary>
      /// The combo box text is first set to the first list entry, and then the selection is set to
      /// the current global user. A null user list makes FirstOrDefault throw here.
      /// </summary>
      private void loadBuffer() {
         this._usernamebox.ItemsSource=this._userList;
         this._usernamebox.Text=this._userList.FirstOrDefault();
         this._usernamebox.SelectedItem=Common.GlobalProperties.GlobalProperty.Instance().User;
      }

      private void OnLogout_Loaded(object sender,System.Windows.RoutedEventArgs e) {
         _passwordBox.Focus();
      }

      /// <summary>
      /// Example: global user "anna" with password "x1". Typing "anna" and "x1" returns true, while
      /// a typo in either field shows the ErrorPassword pop-up. The strings are compared exactly,
      /// so case matters.
      /// </summary>
      private void OnDisconnect(object sender,RoutedEventArgs e) {
         string user=this._usernamebox.Text;
         string pwd=this._passwordBox.Password;
         if (user==Common.GlobalProperties.GlobalProperty.Instance().User
            && pwd==Common.GlobalProperties.GlobalProperty.Instance().Password) {
            // On a window shown with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult=true;
            return;
         }
         PopUp popUp=new PopUp(
            TypePopUp.Error,LocalResources.Resources.ErrorPassword,
            this,
            TextBlockDictionary.TextBlockPopUp,
            LabelDictionary.LabelPopUpMessage,
            WindowsDictionary.WindowsPopUpBase
         );
         popUp.ShowDialog();
      }

      /// <summary>
      /// Switching user passes the same check as a sign-out: only the global user and password
      /// close the dialog with DialogResult true.
      /// </summary>
      private void OnChangeUser(object sender,RoutedEventArgs e) {
         OnDisconnect(sender,e);
      }

      /// <summary>
      /// Closes the dialog without setting DialogResult, so a caller waiting on ShowDialog does not
      /// get true.
      /// </summary>
      private void OnAbort(object sender,RoutedEventArgs e) {
         Close();
      }

      protected override void OnDispose() {

      }

      protected override void OnFinalize() {

      }
   }
}
