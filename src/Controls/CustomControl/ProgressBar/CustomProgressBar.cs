/*
 * Hosts a progress bar, a status label and an optional abort button, and runs caller-supplied work
 * on a BackgroundWorker. The caller attaches DoWork and, if wanted, RunWorkerCompleted, then calls
 * StartWorker. Inside the work, Set or Inc report a percentage and CurrentOperation supplies the
 * label text; the worker's progress event pushes both onto the UI through the Dispatcher. On
 * completion the caller's handlers are detached so the next StartWorker can attach them again, and
 * an optional popup reports whether the run was cancelled, failed or finished.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework.Controls.CustomControl.ProgressBar
{
    public class CustomProgressBar : StackPanel
    {
        private bool sendEndMesssage = false;
        public event DoWorkEventHandler DoWork;
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Holds the last reported percentage between calls so Inc can add to it; StartWorker
        /// resets it to zero.
        /// </summary>
        private volatile int progressState = 0;
        
        System.Windows.Controls.ProgressBar _progressBar;
        Label _label;
        
       
        
        public string CurrentOperation { get; set; }

        /// <summary>
        /// DoWork code can poll this for an abort request; only the abort button, which exists only
        /// when the control is built cancellable, can make it true.
        /// </summary>
        public bool CancellationPending { get { return backgroundWorker.CancellationPending; } }

        public CustomProgressBar(bool IsCancellable,bool sendCompleteMessage,StackPanelDictionary _stackPanelDictionary,ProgressBarDictionary _barDictionary,LabelDictionary _labelDictionary)
        {
            this.Style = CiD.GetStyle(_stackPanelDictionary.ToString());
            sendEndMesssage = sendCompleteMessage;
            backgroundWorker = new System.ComponentModel.BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = IsCancellable;
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.ProgressChanged += progressChanged;
            backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;

            _progressBar = CiD.AddProgressBar(this, _barDictionary);
            _label = CiD.AddLabel(this, "", _labelDictionary);
            if (IsCancellable)
            {
                CiD.AddButtonPopUp(this, LocalResources.Resources.Abort, LocalResources.Resources.Abort_Img).Click += MyButtonStop_Click;
            }
        }


        private void MyButtonStop_Click(object sender, RoutedEventArgs e)
        {
            backgroundWorker.CancelAsync();
        }

        public virtual void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // These detaches pair with the attaches in StartWorker, so repeated runs do not invoke
            // the same handlers twice.
            backgroundWorker.DoWork -= DoWork;
            backgroundWorker.RunWorkerCompleted -= RunWorkerCompleted;

            if (sendEndMesssage)
            {
                // Cancellation is checked first, so a cancelled run shows the abort text even if
                // an error is also set.
                string message = e.Cancelled ? VisualApplicationFramework.LocalResources.Resources.AbortOp : e.Error != null ? VisualApplicationFramework.LocalResources.Resources.OnError : VisualApplicationFramework.LocalResources.Resources.CompletedOp;

                PopUp window = new PopUp(e.Error != null ? TypePopUp.Error : TypePopUp.Info, message, null, TextBlockDictionary.TextBlockPopUp, LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase);
                window.ShowEx();
            }
        }

        private void progressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Invoke marshals the update onto the UI thread; the label takes whatever
            // CurrentOperation holds at that moment.
            Dispatcher.Invoke(() =>
            {
                _progressBar.Value = e.ProgressPercentage;
                _label.Content = CurrentOperation;
            });
        }

        public void Set(int value)
        {
            progressState = value;
            // Only the upper bound is clamped; for example, Set(150) reports 100.
            if (progressState > 100)
            {
                progressState = 100;
            }
            backgroundWorker.ReportProgress(progressState);
        }

        public void Inc(int value = 1)
        {
            progressState += value;
            // Example: at 98, Inc(5) gives 103, which is clamped to 100.
            if (progressState > 100)
            {
                progressState = 100;
            }
            backgroundWorker.ReportProgress(progressState);
        }



        public void StartWorker()
        {
            progressState = 0;
            backgroundWorker.DoWork += DoWork;
            backgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }
    }
}
