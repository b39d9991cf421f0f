/*
 * Hosts a sequence of AncestralStepWizard pages in one window and moves between them on the base
 * wizard's Continue, Back and Abort events. The current step decides the flow: Validate gates
 * Continue, IsLast or a null next step finishes with DialogResult true, and GetPreviousStepPage
 * drives Back. Only the current step's OnAbort is subscribed at any time, so an abort from that
 * step closes and disposes the window. OnSuccess and OnCancel let subclasses react before the
 * window closes.
 */
using Common.Helper.Extention;
using System;
using System.Windows;
using System.Windows.Controls;
using VisualApplicationFramework.Wizard;

namespace VisualApplicationFramework
{
    /// <summary>
    /// Interface ancestrale per la creazione di oggetti di tipo Page, che contengono il task del PageWizard
    /// </summary>
    public partial class PageWizard : PageAncestralWizard
    {
        private AncestralStepWizard _currentStep;

        /// <summary>
        /// Dati che il Wizard deve ritornare.
        /// </summary>
        public object ModelResult { get { return _currentStep.ModelResult; } }
        public bool RefreshView { get; set; }

        public AncestralStepWizard CurrentStep
        {
            get { return _currentStep; }
        }

        /// <summary>
        /// Uses an is check, so a null ModelResult yields false and default(T) even when T is a
        /// reference type. A step holding a string gives true for TryGetModel&lt;object&gt; and
        /// false for TryGetModel&lt;int&gt;.
        /// </summary>
        public bool TryGetModel<T>(out T result)
        {
            if (ModelResult is T)
            {
                result = (T)ModelResult;
                return true;
            }

            result = default(T);
            return false;
        }

        /// <summary>
        /// Inizializza un nuovo PageWizard con l'owner e il AncestralStepWizard passati come parametro.
        /// </summary>
        public PageWizard(Window owner, AncestralStepWizard page, string keyTitle, System.Drawing.Bitmap iconWindows, CanSave canSave, Boolean isWindows = false, WindowsDictionary windowsDictionary = WindowsDictionary.WindowsWizard) : base("PageWizard", canSave)
        {
            InitializeComponent();
            SuperMainWizard(owner, page, keyTitle, iconWindows, isWindows, windowsDictionary);
            // The first step is stored after the base setup, but it is shown only once Loaded
            // fires.
            _currentStep = page;
            this.Loaded += pageWizard_Loaded;
            OnAbort += pageWizard_OnAbort;
            OnContinue += pageWizard_OnContinue;
            _currentStep.OnAbort += _currentStep_OnAbort;
            OnBack += pageWizard_OnBack;
        }

        private void _currentStep_OnAbort(object sendere, EventArgs e)
        {
            pageWizard_OnAbort(sendere, e);
        }

        /// <summary>
        /// Inizializza un nuovo PageWizard con l'owner e il AncestralStepWizard passati come parametro.
        /// </summary>
        public PageWizard(Window owner, AncestralStepWizard page, string keyTitle, Byte[] iconWindows, CanSave canSave, Boolean isWindows = false, WindowsDictionary windowsDictionary = WindowsDictionary.WindowsWizard) :
            this(owner, page, keyTitle, iconWindows.ToBitmap(), canSave, isWindows, windowsDictionary)
        { }

        private void PageWizard_OnWindowMove(object sender, EventArgs e)
        {
            _isMove = true;
        }

        private void pageWizard_Loaded(object sender, RoutedEventArgs e)
        {
            ChangeStepPage(_currentStep);
            LabelTitle.Content = _currentStep.Title;
            SetFrameContent(_currentStep);
        }

        private void pageWizard_OnContinue(object sender, EventArgs e)
        {
            Boolean withClose = false;
            // When Validate returns false nothing changes and the window stays open.
            if (_currentStep.Validate())
            {
                if (_currentStep.IsLast)
                { 
                    withClose = true;
                }
                else
                {
                    AncestralStepWizard nextStep = _currentStep.GetNextStepPage();
                    if (nextStep != null)
                    {
                        // The abort subscription moves from the old step to the new one, so a step
                        // no longer shown cannot close the wizard. ChangeStepPage receives the new
                        // step before _currentStep is replaced.
                        _currentStep.OnAbort -= _currentStep_OnAbort;
                        ChangeStepPage(nextStep);
                        _currentStep = nextStep;
                        _currentStep.OnAbort += _currentStep_OnAbort;
                        LabelTitle.Content = _currentStep.Title;
                        PageWizard_OnChangePage(sender, e);
                    }
                    else
                    {
                        withClose = true;
                    }
                }
                // OnSuccess is raised before DialogResult is set and the window closes, so
                // handlers still see the finishing step as CurrentStep and ModelResult.
                if (withClose)
                {
                    OnSuccess?.Invoke(sender, e);
                    DialogResult = true;
                    Close();
                }
            }
        }

        protected delegate void OnSuccessEvent(object sender, EventArgs e);

        protected event OnSuccessEvent OnSuccess;

        private void pageWizard_OnBack(object sender, EventArgs e)
        {
            AncestralStepWizard previousStep = _currentStep.GetPreviousStepPage();
            // A null previous step, as on the first page, leaves the wizard where it is.
            if (previousStep != null)
            {
                _currentStep.OnAbort -= _currentStep_OnAbort;
                ChangeStepPage(previousStep);
                _currentStep = previousStep;
                _currentStep.OnAbort += _currentStep_OnAbort;
                LabelTitle.Content = _currentStep.Title;
                PageWizard_OnChangePage(sender, e);
            }
        }

        /// <summary>
        /// Reached both from the wizard's own abort and, through _currentStep_OnAbort, from the
        /// current step, for example via OpenWindowsAfterClose.
        /// </summary>
        private void pageWizard_OnAbort(object sender, EventArgs e)
        {
            OnCancel?.Invoke(sender, e);
            Close();
            Dispose();
        }

        protected override void OnDispose()
        {
            
        }

        protected delegate void OnCancelEvent(object sender, EventArgs e);

        protected event OnCancelEvent OnCancel;

        protected override void OnFinalize()
        {
        }

    }
}
