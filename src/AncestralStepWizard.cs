/*
 * Base for wizard step pages. Each step carries the model being edited and reads its role flags
 * from a StepType bit set. It draws its own content after construction, on the page's dispatcher.
 * Derived steps supply Drawing, Validate and the previous and next step, which PageWizard calls as
 * the user moves through the wizard. On a Master server, DrawingTabServerMap builds a tab whose
 * DoubleList splits slave servers into available and selected, and SetServerMap later turns the
 * selected side into the model's ServerMaps, so the tab must be drawn before SetServerMap runs.
 * OpenWindowsAfterClose records a page to open next and raises OnAbort, which the hosting wizard
 * handles by closing.
 */
using Common.Enum;
using Common.GlobalProperties;
using Common.Helper;
using Common.Model;
using NerpLabels._Labels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using VisualApplicationFramework.Controls.CustomControl;
using VisualApplicationFramework.LocalResources;
using VisualApplicationFramework.Wizard;

namespace VisualApplicationFramework
{
    public abstract class AncestralStepWizard : Page, IAncestralStepWizard
    {
        #region Costruttore

        public bool IsLast { get; private set; }
        public bool IsFirst { get; private set; }
        public bool IsEdit { get; private set; }
        public bool IsSelect { get; private set; }
        public bool IsSaveAndContinue { get; private set; }
        public bool IsSelectAndSave { get; private set; }

        /// <summary>
        /// Starts as the model passed to the constructor; PageWizard exposes the current step's
        /// value as the result of the whole wizard.
        /// </summary>
        public object ModelResult { get; set; }

        public PageAncestral PageWizard { get; set; }
        /// <summary>
        /// Set together with ParameterAfterClose by OpenWindowsAfterClose; both stay null
        /// otherwise, and they remain on the step after the wizard closes.
        /// </summary>
        public Type PageAfterClose { get; set; } = null;
        public object[] ParameterAfterClose { get; set; } = null;
        /// <summary>
        /// The handler is attached and the event raised inside the constructor, so every step
        /// queues its Drawing. Because that work goes through the dispatcher, it runs after the
        /// derived constructor has finished when the page is built on its UI thread.
        /// </summary>
        protected AncestralStepWizard(object model, string title, StepType stepType)
        {
            AfterCreateInstance += AncestralStepWizard_AfterCreateInstance;
            ModelResult = model;

            // Each flag is tested on its own, so one step can carry several roles; a one-step
            // wizard built with IsFirst | IsLast is both first and last.
            IsFirst = stepType.HasFlag(StepType.IsFirst);
            IsLast = stepType.HasFlag(StepType.IsLast);
            IsEdit = stepType.HasFlag(StepType.IsEdit);
            IsSelect = stepType.HasFlag(StepType.IsSelect);
            IsSaveAndContinue = stepType.HasFlag(StepType.IsSaveAndContinue);
            IsSelectAndSave = stepType.HasFlag(StepType.IsSelectAndSave);

            Style = CiD.GetStyle("PageWizard");
            Title = title;

            AfterCreateInstance?.Invoke(this, new EventArgs());
        }
        #endregion

        #region Event
        public delegate void AbortEvent(object sendere, EventArgs e);
        public event AbortEvent OnAbort;

        public delegate void AfterCreateInstanceEvent(object sendere, EventArgs e);
        public event AfterCreateInstanceEvent AfterCreateInstance;
        #endregion

        #region Metodi protected

        protected virtual void AfterLoad(object sender, EventArgs e) { }
        /// <summary>
        /// Item factory handed to DoubleList: each slave becomes a list item that holds the model
        /// and shows a label with its Name.
        /// </summary>
        protected ListViewItemExtended<ServerSlaveModel> ConstrLine(ServerSlaveModel serverSlaveModel)
        {
            return new ListViewItemExtended<ServerSlaveModel>(
                                                    null,
                                                    serverSlaveModel,
                                                    ListViewItemDictionary.ListViewItemDefault)
                                                    {
                                                      Content = CiD.AddLabel(null, 
                                                                             serverSlaveModel.Name , 
                                                                             LabelDictionary.LabelDoubleListItem)
                                                    };
        }
        /// <summary>
        /// Does nothing unless the current token's server type is Master, in which case
        /// _tabServerSlaves and _dblListServerSlave stay null. _tab must already hold the
        /// TabControl that the new tab is added to.
        /// </summary>
        protected void DrawingTabServerMap(ServerSlaveModel[] serverSlaves, Models models, bool allIncludeOnNew = true)
        {
            if (GlobalProperty.Instance().Token.ServerType == ServerType.Master)
            {
                _tabServerSlaves = CiD.AddTabItem(_tab, Labels.ServerSlaves, TabItemDictionary.TabItemWizard);
                WrapPanel wpTabServerSlaves = CiD.AddWrapPanel(_tabServerSlaves, WrapPanelDictionary.WrapPanelVerticalOrientation);

                List<ServerSlaveModel> AvailableServerSlaves;
                List<ServerSlaveModel> SelectedServerSlaves;

                // Example with slaves 1, 2 and 3 and an existing map for server 2: a saved entity
                // (ID 5) gets 1 and 3 available and 2 selected. A new entity (ID 0) starts with
                // all three selected when allIncludeOnNew is true. With allIncludeOnNew false, or
                // with a negative ID, all three start available.
                if (models.ID > 0)
                {
                    AvailableServerSlaves = serverSlaves.Where(w => !models.ServerMaps.Select(s => s.ServerID).Contains(w.ID)).ToList();
                    SelectedServerSlaves = serverSlaves.Where(w => models.ServerMaps.Select(s => s.ServerID).Contains(w.ID)).ToList();
                }
                else if(allIncludeOnNew && models.ID == 0)
                {
                    AvailableServerSlaves = new List<ServerSlaveModel>();
                    SelectedServerSlaves = serverSlaves.ToList();
                }
                else
                {
                    AvailableServerSlaves = serverSlaves.ToList();
                    SelectedServerSlaves = new List<ServerSlaveModel>();
                }    

                _dblListServerSlave = new DoubleList<ServerSlaveModel>(ConstrLine,
                                                                            AvailableServerSlaves,
                                                                            SelectedServerSlaves,
                                                                            Labels.AvailableServer,
                                                                            Labels.SelectedServer);
                _dblListServerSlave.SetWidthHeight(400, 500);
                // Both move-left handlers use the same check. When it fails they show a warning
                // and set Continue to false, so the move is stopped and the items stay selected.
                _dblListServerSlave.OnAllToLeft += (ServerSlaveModel[] itemsToLeft, DoubleList<ServerSlaveModel>.ContinueEventArgs e) =>
                {
                    if (!canRemoveFromServerSlave(itemsToLeft, models))
                    {
                        new PopUp(TypePopUp.Attention,
                                  Labels.CannotRemoveEntityFromServerSlave,                                  
                                  null,
                                  TextBlockDictionary.TextBlockTitlePopUp,
                                  LabelDictionary.LabelPopUpMessage,
                                  WindowsDictionary.WindowsPopUpBase).ShowEx();
                        e.Continue = false;
                    }
                };
                _dblListServerSlave.OnToLeft += (ServerSlaveModel[] itemsToLeft, DoubleList<ServerSlaveModel>.ContinueEventArgs e) =>
                {
                    if (!canRemoveFromServerSlave(itemsToLeft, models))
                    {
                        new PopUp(TypePopUp.Attention,
                                  Labels.CannotRemoveEntityFromServerSlave,
                                  null,
                                  TextBlockDictionary.TextBlockTitlePopUp,
                                  LabelDictionary.LabelPopUpMessage,
                                  WindowsDictionary.WindowsPopUpBase).ShowEx();
                        e.Continue = false;
                    }
                };

                wpTabServerSlaves.Children.Add(_dblListServerSlave);
            }
        }

        /// <summary>
        /// Refuses removal when the entity has a stored UpdateDate and any chosen slave has a later
        /// LastUpdate; for example, an entity updated at 10:00 and a slave updated at 10:05 blocks
        /// the move. A default UpdateDate (zero ticks) allows every removal, and any exception is
        /// logged and counted as a refusal.
        /// </summary>
        private bool canRemoveFromServerSlave(ServerSlaveModel[] itemsToLeft, Models models)
        {
            try
            {
                if (models.UpdateDate.Ticks > 0
                     && itemsToLeft.Where(w => w.LastUpdate > models.UpdateDate).Any())
                    return false;

                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }
        /// <summary>
        /// Rebuilds ServerMaps from the right side of the double list. Entries already present for
        /// a selected slave are kept as they are, newly selected slaves get a fresh map carrying
        /// this entity's ID, and maps for slaves moved back to the left are dropped. On a
        /// non-Master server, or with no token, ServerMaps becomes an empty array.
        /// </summary>
        protected void SetServerMap(Models models)
        {
            List<ServerMapModel> serverMaps = new List<ServerMapModel>();

            if (GlobalProperty.Instance()?.Token?.ServerType == ServerType.Master)
            {
                if (!ValidateServerSlave())
                {
                    new PopUp(TypePopUp.Attention,
                              Labels.ServerMapNotValid,                              
                              null,
                              TextBlockDictionary.TextBlockPopUp,
                              LabelDictionary.LabelPopUpMessage,
                              WindowsDictionary.WindowsPopUpBase).ShowEx();
                    throw new Exception("");
                }

                // Needs DrawingTabServerMap to have run on this step, because the list read here
                // is created there.
                foreach(ServerSlaveModel s in _dblListServerSlave.GetRightData())
                {
                    ServerMapModel sm = models.ServerMaps.Where(w => w.ServerID == s.ID).FirstOrDefault();

                    if (sm == null)
                        sm = new ServerMapModel { EntityID = models.ID, ServerID = s.ID };

                    serverMaps.Add(sm);
                }
            }

            models.ServerMaps = serverMaps.ToArray();
        }
        protected bool ValidateServerSlave()
        {
            return true;
        }
        #endregion

        #region Method public
        /// <summary>
        /// Stores the page type and arguments, then raises OnAbort; PageWizard handles that by
        /// closing and disposing the wizard while the stored values stay on the step.
        /// </summary>
        public void OpenWindowsAfterClose(Type page, params object[] parameter)
        {
            PageAfterClose = page;
            ParameterAfterClose = parameter;
            OnAbort?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// PageWizard calls these for Back and Continue. A null from GetNextStepPage finishes the
        /// wizard, while a null from GetPreviousStepPage keeps the current step.
        /// </summary>
        public abstract AncestralStepWizard GetPreviousStepPage();
        public abstract AncestralStepWizard GetNextStepPage();
        /// <summary>
        /// Called before moving forward or finishing; returning false keeps the wizard on this
        /// step.
        /// </summary>
        public abstract bool Validate();
        protected abstract void Drawing();
        #endregion

        #region Metodi privati

        /// <summary>
        /// Sets the wait cursor synchronously, then queues Drawing and AfterLoad on the dispatcher
        /// from a pool thread. AfterLoad runs only if Drawing completes. An exception from either
        /// is logged instead of thrown, and the arrow cursor is restored in every case.
        /// </summary>
        private void AncestralStepWizard_AfterCreateInstance(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() => GlobalStaticMethods.MouseStateWait());

            Task.Run(() =>
            {
                Dispatcher?.BeginInvoke(
                    new Action(() =>
                    {
                        try
                        {
                            Drawing();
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

        #endregion
        #region Component
        protected TabItem _tabServerSlaves;
        /// <summary>
        /// Created only by DrawingTabServerMap on Master servers, and read by SetServerMap.
        /// </summary>
        protected DoubleList<ServerSlaveModel> _dblListServerSlave;
        protected TabControl _tab;
        #endregion
    }
}
