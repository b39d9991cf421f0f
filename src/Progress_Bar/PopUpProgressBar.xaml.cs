/*
 * Runs caller-supplied work on a BackgroundWorker while a small window shows a progress bar and
 * the current operation text. The caller subscribes DoWork and RunWorkerCompleted, then calls
 * StartWorker, which attaches those handlers and opens the window. Inside the work, Set and Inc
 * move the shared position and call ReportProgress, and progressChanged copies the value and
 * CurrentOperation to the controls. When the work ends, the window detaches the caller's handlers,
 * optionally shows a result message and closes itself. Stopping is possible only when the window
 * is built as cancellable, and even then the DoWork code must honour the request through
 * CancellationPending.
 */
using StandardHelper;
using System;
using System.Drawing;
using System.Threading;
using System.Windows;
using VisualApplicationFramework.LocalResources;
using System.Windows.Controls;
using Common.Helper;
using System.ComponentModel;

namespace VisualApplicationFramework.Progress_Bar
{
    /// <summary>
    /// Costruisce una pagina per gestire le operazioni lunghe
    /// </summary>
    public partial class PopUpProgressBar : PageAncestral
    {
        #region Member
        public string CurrentOperation { get; set; }
        /// <summary>
        /// DoWork code polls this after the Stop button calls CancelAsync; the worker does not end
        /// the work on its own.
        /// </summary>
        public Boolean CancellationPending { get { return _backgroundWorker.CancellationPending; } }
        private BackgroundWorker _backgroundWorker;
        private bool _isCancellable;
        private bool _sendEndMesssage;
        /// <summary>
        /// Shared by Set, Inc and StartWorker. It is capped at 100 with no lower bound, and it is
        /// truncated to an int when reported.
        /// </summary>
        private Double _progressState = 0;               // current position of progress 0 to 100       
        #endregion

        #region Event
        public event DoWorkEventHandler DoWork;
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;
        #endregion

        #region Costruttore / Distruttore
        /// <summary>
        /// Inizializza una nuova instanza della classe PopUpPorgressBar.
        /// </summary>
        public PopUpProgressBar(string title, Bitmap icon, Boolean isCancellable, Boolean sendCompleteMessage, Boolean isIndeterminate = false, String indeterminateMsg = "") : base("PopUpProgressBar")
        {
            InitializeComponent();

            SuperMain(this, title, icon, WindowsDictionary.WindowsProgressBar);           

            _isCancellable = isCancellable;
            _sendEndMesssage = sendCompleteMessage;
            _backgroundWorker = new BackgroundWorker();
            // Progress reporting is always on so that Set and Inc can call ReportProgress, while
            // cancellation follows isCancellable. The completion handler attached below comes
            // ahead of any handler a caller adds through StartWorker.
            _backgroundWorker.WorkerSupportsCancellation = isCancellable;
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.ProgressChanged += progressChanged;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            _isIndeterminate = isIndeterminate;
            _indeterminateMsg = indeterminateMsg;
            // Disegnamento della finestra

            drawing();
        }

        protected override void OnDispose()
        {
            
        }

        protected override void OnFinalize()
        {
        }

        #endregion

        #region Disegnamento
        /// <summary>
        /// Disables closing and dragging by the user; the window closes itself when the work
        /// completes. A failure while building is logged and leaves the window partly drawn.
        /// </summary>
        private void drawing()
        {
            try
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                LeftBorderBlock.Visibility = Visibility.Collapsed;
                WinResizeButton.Visibility = Visibility.Collapsed;
                WinCloseButton.IsEnabled = false;
                TitleBlock.MouseLeftButtonDown -= TitleBlock_MouseLeftButtonDown;

                _pnlMain = CiD.AddStackPanel(MainDockPanel, StackPanelDictionary.StackPanelVerticalList, false);

                _lblProgressBar = CiD.AddLabel(_pnlMain, string.Empty, LabelDictionary.LabelCurrentOpProgresBar);
                _lblProgressBar.Margin = new Thickness(20, 10, 0, 0);
                _progressBar = CiD.AddProgressBar(_pnlMain, ProgressBarDictionary.ProgressBarGeneric);
                // In indeterminate mode the bar only animates. Reporting 0 here, before any work
                // runs, makes progressChanged put the fixed message in the label.
                if (_isIndeterminate)
                {
                    _progressBar.IsIndeterminate = _isIndeterminate;
                    CurrentOperation = _indeterminateMsg;
                    _backgroundWorker.ReportProgress(0);
                }
                _btnStop = CiD.AddButton(_pnlMain,
                                         LocalResources.Resources.Close,
                                         LocalResources.Resources.Close_Img,
                                         ButtonDictionary.ButtonPopUp,
                                         ImageDictionary.ImageButtonPopUp,
                                         LabelDictionary.LabelPopUpButton);
                _btnStop.Width = 150;
                // Hidden rather than collapsed, so the layout still keeps the button's space.
                if (!_isCancellable)
                {
                    _btnStop.Visibility = Visibility.Hidden;
                }

                _btnStop.Click += btnStop_Click;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion
        #region Metodi

        /// <summary>
        /// CancelAsync only sets CancellationPending. On a worker built without cancellation
        /// support it throws, and that exception is logged.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _backgroundWorker.CancelAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The worker raises this through the synchronization context captured when it started, so
        /// on the WPF UI thread the controls can be set here. In indeterminate mode only the text
        /// changes.
        /// </summary>
        private void progressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if(!_isIndeterminate)
                {
                    _progressBar.Value = e.ProgressPercentage;
                }
                _lblProgressBar.Content = CurrentOperation;
                _lblProgressBar.ToolTip = CurrentOperation;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Runs before the caller's RunWorkerCompleted handler because it was attached first.
        /// Removing the caller's handlers here does not skip them for this completion, since the
        /// delegate being invoked is already fixed, but it keeps the next StartWorker from adding
        /// them twice. Cancellation is checked before the error, and the popup shows as an error
        /// only when e.Error is set.
        /// </summary>
        public virtual void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                _backgroundWorker.DoWork -= DoWork;
                _backgroundWorker.RunWorkerCompleted -= RunWorkerCompleted;
                if (_sendEndMesssage)
                {
                    string textmsg;
                    if (e.Cancelled)
                    {
                        textmsg = LocalResources.Resources.AbortOp;
                    }
                    else if (e.Error != null)
                    {
                        textmsg = LocalResources.Resources.OnError;
                    }
                    else
                    {
                        textmsg = LocalResources.Resources.CompletedOp;
                    }

                    PopUp popup = new PopUp(e.Error != null ? TypePopUp.Error : TypePopUp.Info, textmsg, null, TextBlockDictionary.TextBlockPopUp, LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase);
                    popup.ShowEx();
                }
                Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Sets an absolute position and message: Set(42.9, msg) reports 42, and Set(150, msg)
        /// reports 100. The calling thread, normally the worker, then pauses for 100 ms on each
        /// call.
        /// </summary>
        public void Set(Double value, string msg)
        {
            try
            {
                CurrentOperation = msg;
                _progressState = value;
                if (_progressState > 100) { _progressState = 100; }
                _backgroundWorker.ReportProgress((int)_progressState);
                Thread.Sleep(100);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Adds to the position and keeps the previous message when content is empty. At 99.5,
        /// Inc() gives 100.5, which is capped to 100 and reported as 100. Reaching 100 does not end
        /// the work.
        /// </summary>
        public void Inc(Double value = 1, string content = "")
        {
            try
            {
                if (content != "")
                {
                    CurrentOperation = content;
                }
                _progressState += value;
                if (_progressState > 100) { _progressState = 100; }
                _backgroundWorker.ReportProgress((int)_progressState);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Resets the position and wires the caller's handlers before starting. RunWorkerAsync
        /// throws while the worker is still busy, and that exception is only logged; the position
        /// and the handlers of the running work are then left as they are. Show opens the popup
        /// non-modally while the work runs.
        /// </summary>
        public void StartWorker(object obj = null)
        {
            try
            {
                if (!_backgroundWorker.IsBusy)
                {
                    _progressState = 0;
                    _backgroundWorker.DoWork += DoWork;
                    _backgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
                }
                _backgroundWorker.RunWorkerAsync(obj);
                Show();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion
        #region Component
        private StackPanel _pnlMain;
        private System.Windows.Controls.Button _btnStop;
        private ProgressBar _progressBar;
        private Label _lblProgressBar;
        private bool _isIndeterminate;
        private string _indeterminateMsg;
        #endregion
    }
}
