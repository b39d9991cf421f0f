/*
 * Runs a multi-step wizard inside one window. SuperMainWizard builds the layout (a button panel
 * docked at the bottom and a navigation frame) and must run before ChangeStepPage or
 * SetFrameContent, which use those controls. Each ChangeStepPage call wipes the button panel
 * through ClearWizard, builds new Abort, Back and Continue buttons from the step's flags, and
 * shows the step in the frame. Button clicks are passed on to the OnAbort, OnBack and OnContinue
 * events. Dragging the title area moves the window, and after a drag, page changes no longer
 * recenter it.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Common.GlobalProperties;
using StandardHelper;
using VisualApplicationFramework.LocalResources;
using Control = System.Windows.Controls.Control;

namespace VisualApplicationFramework
{
	public abstract class PageAncestralWizard : PageAncestral
	{
		private Button _btnAbort;

		private Button _btnBack;

		private Button _btnContinue;

		private StackPanel _stackPanelButton;

		private Frame _frameNavigator;

		/// <summary>
		/// Counts mouse-move events in a row with the left button held; it resets to zero on any
		/// move without the button.
		/// </summary>
		private int _dragMoveCount;

		/// <summary>
		/// Set once a drag has started and never reset here, so later page changes leave the window
		/// where it was dragged.
		/// </summary>
		protected bool _isMove;

		/// <summary>
		/// Called with each step page's type; a false result disables that step's Continue button.
		/// </summary>
		protected CanSave _canSave;

		protected delegate void OnContinueEvent(object sender, EventArgs e);

		protected delegate void OnBackEvent(object sender, EventArgs e);

		public delegate void OnAbortEvent(object sender, EventArgs e);

		public event OnAbortEvent OnAbort;

		protected event OnContinueEvent OnContinue;

		protected event OnBackEvent OnBack;

		public PageAncestralWizard(string namePage, CanSave canSave)
			: base(namePage)
		{
			_isMove = false;
			_canSave = canSave;
		}

		/// <summary>
		/// Does nothing until ChangeStepPage has created the Continue button.
		/// </summary>
		public void EnableNextPage(bool value = true)
		{
			if (_btnContinue != null)
			{
				_btnContinue.IsEnabled = value;
			}
		}

		public override void OnMoveWindows(object sender, MouseEventArgs e)
		{
			try
			{
				// Moves over scroll viewers or tree views are ignored, so scrolling or dragging
				// inside them does not move the window.
				if (!(e.Source is ScrollViewer) && !(e.Source is TreeView))
				{
					if (e.LeftButton != MouseButtonState.Pressed)
					{
						_dragMoveCount = 0;
					}
					else
					{
						_dragMoveCount++;
					}
					// A drag starts only on the 21st held move in a row: after 20 moves the count
					// is 20 and nothing happens, and the 21st move calls DragMove.
					if (_dragMoveCount > 20)
					{
						// If an element holds mouse capture, the count resets and no drag starts.
						if (System.Windows.Input.Mouse.Captured != null)
						{
							_dragMoveCount = 0;
							return;
						}
						(this as PageWizard)?.DragMove();
						_isMove = true;
					}
				}
			}
			catch (Exception exception)
			{
				Common.Helper.Logger.Error(exception);
			}
		}

		/// <summary>
		/// With TabVisualization on, the owner becomes the global Home window instead of the given
		/// one. A null owner leaves Owner unset.
		/// </summary>
		protected void SuperMainWizard(Window owner, AncestralStepWizard stepPage, string keyTitle, Bitmap bitmap, bool isWindows = false, WindowsDictionary windowsDictionary = WindowsDictionary.WindowsWizard)
		{
			if (owner != null)
			{
				if (ConfigurationSetup.Instance().TabVisualization)
				{
					base.Owner = GlobalProperty.Instance().Home;
				}
				else
				{
					base.Owner = owner;
				}
			}
			SuperMain(this, keyTitle, bitmap);
			_stackPanelButton = CiD.AddStackPanel(DetailBlock, StackPanelDictionary.StackPanelPopUpButton, false);
			_frameNavigator = new Frame();
			_frameNavigator.Padding = new Thickness(3.0);
			DockPanel.SetDock(_stackPanelButton, Dock.Bottom);
			DetailBlock.Children.Add(_frameNavigator);
			LabelTitle.Style = CiD.GetStyle(LabelDictionary.LabelTitleWizard.ToString());
			BorderLogo.Style = CiD.GetStyle(BorderDictionary.BorderLogoWizard.ToString());
			ImageLogo.Style = CiD.GetStyle(ImageDictionary.ImageWizardLogo.ToString());
			// Unless shown as a plain window, the wizard gets the window style, hides its caption
			// buttons, opens centered on its owner, and the title block becomes the drag handle.
			if (!isWindows)
			{
				base.Style = CiD.GetStyle(windowsDictionary.ToString());
				WinCloseButton.Visibility = Visibility.Hidden;
				WinHiddenButton.Visibility = Visibility.Hidden;
				WinResizeButton.Visibility = Visibility.Hidden;
				base.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				base.WindowState = WindowState.Normal;
				TitleBlock.MouseMove += OnMoveWindows;
			}
		}

		protected void SetFrameContent(object content)
		{
			_frameNavigator.Content = content;
		}

		/// <summary>
		/// Detaches the click handlers from the previous step's buttons, and ignores any exception
		/// while doing so. It then removes those buttons, clears the frame content and hides the
		/// frame's navigation bar.
		/// </summary>
		protected void ClearWizard()
		{
			try
			{
				if (_btnBack != null)
				{
					_btnBack.Click -= Button_Back_Click;
				}
				if (_btnContinue != null)
				{
					_btnContinue.Click -= OnClickContinue;
				}
				if (_btnAbort != null)
				{
					_btnAbort.Click -= OnClickAbort;
				}
			}
			catch (Exception)
			{
			}
			_stackPanelButton.Children.Clear();
			_frameNavigator.ClearValue(ContentProperty);
			_frameNavigator.NavigationUIVisibility = NavigationUIVisibility.Hidden;
		}

		protected void ChangeStepPage(AncestralStepWizard newStepPage)
		{
			newStepPage.PageWizard = this;
			LabelTitle.Content = newStepPage.Title;
			// Must run before the new buttons are added, because it clears the whole panel.
			// Buttons are then added in the order Abort, Back, Continue.
			ClearWizard();
			// Select steps label this button Close instead of Abort.
			_btnAbort = CiD.AddButton(_stackPanelButton, newStepPage.IsSelect ? LocalResources.Resources.Close : LocalResources.Resources.Abort, LocalResources.Resources.No_Img, ButtonDictionary.ButtonWizard);
			_btnBack = CiD.AddButton(_stackPanelButton, LocalResources.Resources.Back, LocalResources.Resources.Back_Img, ButtonDictionary.ButtonWizard);
			// A single-step wizard has no Back button. Continue shows Done and is the default
			// button, and Escape triggers Abort.
			if (newStepPage.IsLast && newStepPage.IsFirst)
			{
				_btnBack.Visibility = Visibility.Hidden;
				_btnContinue = CiD.AddButton(_stackPanelButton, LocalResources.Resources.Done, LocalResources.Resources.Yes_Img, ButtonDictionary.ButtonWizard);
				_btnAbort.IsCancel = true;
				_btnContinue.IsDefault = true;
			}
			else if (newStepPage.IsLast)
			{
				_btnContinue = CiD.AddButton(_stackPanelButton, LocalResources.Resources.Done, LocalResources.Resources.Yes_Img, ButtonDictionary.ButtonWizard);
				// On the last of several steps, Escape goes Back instead of aborting.
				_btnBack.IsCancel = true;
				_btnContinue.IsDefault = true;
			}
			else if (newStepPage.IsFirst)
			{
				_btnBack.Visibility = Visibility.Hidden;
				_btnContinue = CiD.AddButton(_stackPanelButton, newStepPage.IsSaveAndContinue ? LocalResources.Resources.SaveAndContinue : LocalResources.Resources.Continue, LocalResources.Resources.Continue_Img, ButtonDictionary.ButtonWizard);
				_btnAbort.IsCancel = true;
				_btnContinue.IsDefault = true;
			}
			else if (newStepPage.IsSelectAndSave)
			{
				// A middle step with IsSelectAndSave finishes with Done instead of Continue.
				_btnContinue = CiD.AddButton(_stackPanelButton, LocalResources.Resources.Done, LocalResources.Resources.Yes_Img, ButtonDictionary.ButtonWizard);
				_btnAbort.IsCancel = true;
				_btnContinue.IsDefault = true;
			}
			else
			{
				_btnContinue = CiD.AddButton(_stackPanelButton, newStepPage.IsSaveAndContinue ? LocalResources.Resources.SaveAndContinue : LocalResources.Resources.Continue, LocalResources.Resources.Continue_Img, ButtonDictionary.ButtonWizard);
				_btnAbort.IsCancel = true;
				_btnContinue.IsDefault = true;
			}
			// Select steps override the choices above, so only the Close/Abort button stays
			// visible.
			if (newStepPage.IsSelect)
			{
				_btnAbort.Visibility = Visibility.Visible;
				_btnBack.Visibility = Visibility.Collapsed;
				_btnContinue.Visibility = Visibility.Collapsed;
			}
			if (!_canSave(newStepPage.GetType()))
			{
				_btnContinue.IsEnabled = false;
			}
			_btnBack.Click += Button_Back_Click;
			_btnContinue.Click += OnClickContinue;
			_btnAbort.Click += OnClickAbort;
			_frameNavigator.Content = newStepPage;
		}

		/// <summary>
		/// Recenters the window on each page change until the user has dragged it.
		/// </summary>
		protected void PageWizard_OnChangePage(object sender, EventArgs e)
		{
			if (!_isMove)
			{
				refreshWindowsPosition();
			}
		}

		private void refreshWindowsPosition()
		{
			// Centers on the primary screen's work area. For example, with a height of 1040 and a
			// window height of 600, Top = (1040 − 600) / 2 = 220.
			double top = (SystemParameters.MaximizedPrimaryScreenHeight - base.Height) / 2.0;
			double left = (SystemParameters.MaximizedPrimaryScreenWidth - base.Width) / 2.0;
			base.Top = top;
			base.Left = left;
		}

		public void OnClickContinue(object sender, RoutedEventArgs e)
		{
			this.OnContinue?.Invoke(sender, e);
		}

		public void OnClickAbort(object sender, RoutedEventArgs e)
		{
			if (this.OnAbort != null)
			{
				this.OnAbort(sender, e);
			}
		}

		public void Button_Back_Click(object sender, RoutedEventArgs e)
		{
			this.OnBack?.Invoke(sender, e);
		}
	}
}
