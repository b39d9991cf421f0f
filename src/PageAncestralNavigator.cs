/*
 * Base for list pages that combine a top button bar, a collapsible filter, an optional summary and
 * a virtual navigator grid. The constructor builds only the button bar. AfterLoad later adds the
 * filter expander, the summary and the navigator, attaches the F2 handler, and hides the add and
 * delete buttons when the permission delegates deny them. Subclasses supply the filter fields,
 * columns, navigator and search through the abstract members. Shared helpers here handle server
 * assignment, Excel export and multi-row selection.
 */
using Common.Enum;
using Common.GlobalProperties;
using Common.Helper;
using Common.Helper.Extention;
using Common.Model;
using Common.Model.Filter;
using Common.Model.Internal;
using VisualApplicationFramework.Controls.CustomControl;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VisualApplicationFramework.Controls.CustomControl.CustomDateColums;
using Xceed.Wpf.Toolkit.Primitives;
using NerpLabels._Labels;

namespace VisualApplicationFramework
{
    public abstract class PageAncestralNavigator : PageAncestral
    {
        protected Button _btnSearch;

        protected Button _btnClear;

        protected Button _btnAdd;

        protected Button _btnDeleteTop;

        protected Button _btnExport;

        protected Button _btnAssignServer;

        /// <summary>
        /// Top button bar, built in the constructor and passed to CreateButton;
        /// DrawingBtnAssingServerSlave also appends its button here.
        /// </summary>
        protected WrapPanel _wrapPanelButton;

        /// <summary>
        /// Filled by CreateFastTabFilter during AfterLoad and scanned by the F2 handler for the
        /// first field to focus; null until AfterLoad has run.
        /// </summary>
        protected WrapPanel _wrapFilter;

        protected WrapPanel _wrapSummary;

        protected Expander _expFilter;

        protected GroupBox _summaryGroupBox;

        /// <summary>
        /// Permission delegate called with the concrete page type each time CanAdd is read; when it
        /// is null, adding counts as denied.
        /// </summary>
        protected CanAdd _canAdd;

        protected CanDelete _canDelete;

        /// <summary>
        /// Assigned by the subclass while building the grid; AfterLoad hides it only if it is
        /// already set when the permission check runs.
        /// </summary>
        protected DataGridColumnButtonCustom _btnDeleteRow;

        protected DataGridColumnButtonCustom _btnEditRow;

        protected ScrollViewer _filterScrollView;

        protected bool WithSummary { get; private set; }

        /// <summary>
        /// Re-evaluated on every read by invoking the delegate; with no delegate the result is
        /// false.
        /// </summary>
        public bool CanAdd => _canAdd?.Invoke(GetType()) ?? false;

        public bool CanDelete => _canDelete?.Invoke(GetType()) ?? false;

        /// <summary>
        /// Stores the permission delegates and summary flag, then builds only the top button bar.
        /// Filter, summary and navigator wait for AfterLoad. CreateButton runs inside this
        /// constructor, before the subclass constructor body.
        /// </summary>
        public PageAncestralNavigator(string keyTitle, Bitmap logo, string namePage, CanAdd canAdd, CanDelete canDelete, bool withSummary = false)
            : base(namePage)
        {
            WithSummary = withSummary;
            Title = keyTitle;
            Logo = logo;
            _canAdd = canAdd;
            _canDelete = canDelete;
            SuperMain(this, keyTitle, logo);
            TopBlock.LastChildFill = true;
            DetailBlock.LastChildFill = true;

            ScrollViewer scrollViewBase = CiD.AddScrollView(DetailBlock, ScrollViewDictionary.ScrollViewBase);
            DockPanel.SetDock(scrollViewBase, Dock.Top);

            _wrapPanelButton = CiD.AddWrapPanel(scrollViewBase, WrapPanelDictionary.WrapPanelTopButton);
            CreateButton(_wrapPanelButton);
        }

        /// <summary>
        /// Converts the logo bytes with ToBitmap and forwards everything to the Bitmap constructor.
        /// </summary>
        public PageAncestralNavigator(string keyTitle, byte[] logo, string namePage, CanAdd canAdd, CanDelete canDelete, bool withSummary = false)
         : this(keyTitle, logo.ToBitmap(), namePage, canAdd, canDelete, withSummary)
        {
        }

        protected abstract void CreateButton(WrapPanel wrapPanel);

        /// <summary>
        /// Order matters here. The filter expander is added to DetailBlock before the summary and
        /// the navigator. The permission checks run after CreateVirtualNavigator, so they also see
        /// buttons and columns created there.
        /// </summary>
        protected override void AfterLoad(object sender, EventArgs e)
        {
            base.AfterLoad(sender, e);
            (ScrollViewer, Expander) filterExpander = CiD.AddExpanderForFilter(DetailBlock, LocalResources.Resources.Filter);
            _filterScrollView = filterExpander.Item1;
            _expFilter = filterExpander.Item2;
            _wrapFilter = CiD.AddWrapPanel(_filterScrollView, WrapPanelDictionary.WrapPanelFilter);
            CreateFastTabFilter(_wrapFilter);
            if (WithSummary)
            {
                CreateSummary();
            }
            CreateVirtualNavigator();
            // Attached to the preview (tunnelling) event, so F2 reaches this handler before child
            // controls can handle it.
            MainDockPanel.PreviewKeyDown += previewKeyDown;
            // The null check lets subclasses that create no add button skip this step.
            if (!CanAdd && _btnAdd != null)
            {
                _btnAdd.Visibility = Visibility.Collapsed;
            }
            if (!CanDelete)
            {
                if (_btnDeleteTop != null)
                {
                    _btnDeleteTop.Visibility = Visibility.Collapsed;
                }
                if (_btnDeleteRow != null)
                {
                    _btnDeleteRow.Visibility = Visibility.Hidden;
                }
            }
        }

        protected abstract void CreateFastTabFilter(WrapPanel wrapPanel);

        protected abstract void InitColumnsBinding(DataGridCustom gridView);

        protected abstract void CreateVirtualNavigator();

        protected abstract void Search();

        protected abstract void ButtonEnable(bool enabled);

        protected abstract void ClearFieldFilter();

        protected abstract GenericFilter GetFilter();

        protected abstract dynamic GetVirtualNavigator();

        /// <summary>
        /// Forwards a row checkbox change to whatever GetVirtualNavigator returns, through dynamic
        /// dispatch. A null navigator is skipped. A navigator with no SelectorHandler(bool, object)
        /// that can be bound at run time makes the call throw a runtime binder exception.
        /// </summary>
        protected void SelectorHandler(bool isChecked, object model)
        {
            dynamic virtualNavigator = GetVirtualNavigator();
            virtualNavigator?.SelectorHandler(isChecked, model);
        }

        /// <summary>
        /// Docks a summary group box at the bottom of DetailBlock and returns its wrap panel, which
        /// is also stored in _wrapSummary. AfterLoad calls this only when withSummary was true and
        /// ignores the return value.
        /// </summary>
        protected virtual WrapPanel CreateSummary()
        {
            _summaryGroupBox = CiD.AddGroupBox(DetailBlock, Labels.Summary, GroupBoxDictionary.GroupBoxSummary);
            DockPanel.SetDock(_summaryGroupBox, Dock.Bottom);
            _wrapSummary = CiD.AddWrapPanel(_summaryGroupBox, WrapPanelDictionary.WrapPanelSummary);
            return _wrapSummary;
        }

        /// <summary>
        /// Adds the assign-server button only when the current token's server type is Master.
        /// Otherwise nothing is added and none of the delegates is ever used. On click it loads
        /// server slaves into a check combo box popup, then assigns the selected element IDs to the
        /// chosen servers.
        /// </summary>
        public void DrawingBtnAssingServerSlave(EntityType entityType, GetServerSlaves getServerSlaves, AssignServerSlave assignServerSlave,
            GetSelectedElements selectedElements)
        {
            if (GlobalProperty.Instance().Token.ServerType == ServerType.Master)
            {
                _btnAssignServer = CiD.AddButton(_wrapPanelButton, Labels.AssignServerSlave, Labels.AssignServerSlave_Img,
                 ButtonDictionary.ButtonTopBlock, ImageDictionary.ImageButtonBase, LabelDictionary.LabelPanelButtonBase);
                _btnAssignServer.Click += (sender, e) =>
                {
                    try
                    {
                        ServerSlaveModel[] serverSlaves = getServerSlaves?.Invoke(new ServerSlaveFilter(false, true));
                        PopUp popUpServer = new PopUp(TypePopUp.Input, Labels.SelectServerSlaves, null, TextBlockDictionary.TextBlockTitlePopUp,
                            LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase);
                        var checkComboBoxServer = CiD.AddCheckComboBox(popUpServer.ControlWrapPanel, Labels.Server,
                            LabelDictionary.LabelAddControlBold_200, CiD.CheckComboBoxDictionary.CheckComboBoxBase);
                        CiD.AddSource(checkComboBoxServer, serverSlaves, "ID", "Name");
                        popUpServer.ShowEx();
                        // The cast to ServerSlaveModel matches the array given to AddSource, and
                        // the "ID" member named there is what gets collected.
                        long[] idServers = checkComboBoxServer.SelectedItems.Cast<ServerSlaveModel>().Select(s => s.ID).ToArray();
                        long[] selected = selectedElements?.Invoke();
                        // Because && short-circuits, assignServerSlave runs only after three
                        // checks pass: at least one server is picked, at least one element is
                        // selected, and the popup returned true. Any other outcome, including a
                        // false delegate result, falls through to the failure popup.
                        if (idServers.Any() && (selected?.Any() ?? false) && popUpServer.DialogResult == true && (assignServerSlave?.Invoke(entityType, selected, idServers) ?? false))
                        {
                            new PopUp(TypePopUp.Info, Labels.OperationDone, null, TextBlockDictionary.TextBlockTitlePopUp,
                                LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase).ShowEx();
                            return;
                        }
                        new PopUp(TypePopUp.Error, Labels.OperationFailed, null, TextBlockDictionary.TextBlockTitlePopUp,
                            LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase).ShowEx();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the delegates or popups are only logged; no failure
                        // popup is shown in that case.
                        Logger.Error(ex);
                    }
                };
            }
        }

        /// <summary>
        /// Item factory for the DoubleList in Export: wraps a KeyString in a list item whose
        /// content is a label showing its Value.
        /// </summary>
        protected ListViewItemExtended<KeyString> ConstrLine(KeyString keyString)
        {
            return new ListViewItemExtended<KeyString>(null, keyString, ListViewItemDictionary.ListViewItemDefault)
            {
                Content = CiD.AddLabel(null, keyString.Value, LabelDictionary.LabelDoubleListItem)
            };
        }

        /// <summary>
        /// Lets the user pick fields in a DoubleList popup, then writes the navigator's selected
        /// rows to Excel under the page title. availableFields is filled by ListDescriptorTrue from
        /// typeof(T).
        /// </summary>
        protected void Export<T>(VirtualRepeater<T> _virtualNavigator) where T : Models, new()
        {
            try
            {
                var availableFields = new List<Common.Model.Internal.KeyString>();
                ExportToExcelHelper.ListDescriptorTrue(availableFields, typeof(T));
                var selectedFields = new List<Common.Model.Internal.KeyString>();
                // selectedFields starts empty and is handed to the DoubleList. After the popup
                // closes, it is the field list passed to ExportToExcel.
                var doubleList = new DoubleList<Common.Model.Internal.KeyString>(ConstrLine, availableFields, selectedFields, Labels.DoubleListLeft, Labels.DoubleListRight);
                PopUp popUp = new PopUp(TypePopUp.Input, Labels.SelectField, this, TextBlockDictionary.TextBlockTitlePopUp,
                            LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase)
                {
                    ControlWrapPanel = { Children = { doubleList } }
                };
                popUp.ShowEx();
                // Only an explicit false returns early; if DialogResult is null, the export still
                // runs.
                if (popUp.DialogResult == false)
                {
                    return;
                }
                // Only the rows returned by GetSelectedRow are exported. If any row is not a T,
                // Cast throws and control moves to the catch block.
                var all = _virtualNavigator.GetSelectedRow().Cast<T>().ToList();
                if (ExportToExcelHelper.ExportToExcel(selectedFields, Title, all))
                {
                    new PopUp(TypePopUp.Info, Labels.ExportCompleted, this, TextBlockDictionary.TextBlockTitlePopUp,
                            LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase).ShowEx();
                }
                else
                {
                    new PopUp(TypePopUp.Info, Labels.ExportFailed, this, TextBlockDictionary.TextBlockTitlePopUp,
                            LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase).ShowEx();
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as one from the cast or the export helper, is logged at
                // debug level and reported with the same ExportFailed popup used for a false
                // export result.
                Logger.DebugError(ex);
                new PopUp(TypePopUp.Info, Labels.ExportFailed, this, TextBlockDictionary.TextBlockTitlePopUp,
                         LabelDictionary.LabelPopUpMessage, WindowsDictionary.WindowsPopUpBase).ShowEx();
            }
        }

        /// <summary>
        /// Acts only when a single change adds more than one item, as in a range selection. It then
        /// marks every currently selected Models row as Selected and calls DataChanged so the row
        /// refreshes. Single-item additions and deselections are ignored, and Selected is never
        /// cleared here.
        /// </summary>
        public void gridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 1)
            {
                var dataGrid = sender as DataGrid;

                if (dataGrid != null)
                {
                    foreach (var item in dataGrid.SelectedItems)
                    {
                        {
                            if (item is Models model)
                            {
                                model.Selected = true;
                                model.DataChanged();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On F2, clears the filter and opens the filter expander. After a 300 ms pause on a worker
        /// thread, it goes back to the UI thread through Dispatcher and moves keyboard focus to the
        /// first non-label Control in _wrapFilter.
        /// </summary>
        private void previewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F2)
                {
                    ClearFieldFilter();
                    _expFilter.IsExpanded = true;
                    Task.Run(() =>
                    {
                        Thread.Sleep(300);

                        Dispatcher?.BeginInvoke(new Action(() =>
                        {
                            foreach (var field in _wrapFilter.Children)
                            {
                                if (!(field is Label))
                                {
                                    Control control = field as Control;
                                    if (control != null)
                                    {
                                        // Focusable is forced to true so that Keyboard.Focus can
                                        // take effect even on controls that are not focusable by
                                        // default.
                                        control.Focusable = true;
                                        Keyboard.Focus(control);
                                        return;
                                    }
                                    // Panels are not Controls, so a Panel child is searched one
                                    // level deep for its first non-label Control. A Panel holding
                                    // only labels is passed over, and the outer scan goes on.
                                    Panel panel = field as Panel;
                                    if (panel != null)
                                    {
                                        foreach (var panelField in panel.Children)
                                        {
                                            if (!(panelField is Label))
                                            {
                                                Control panelControl = panelField as Control;
                                                if (panelControl != null)
                                                {
                                                    panelControl.Focusable = true;
                                                    Keyboard.Focus(panelControl);
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }));

                    });

                }
            }
            catch (Exception ex)
            {
                // Only the synchronous part is covered here; exceptions raised later in the task
                // or in the dispatcher callback are not caught by this block.
                Logger.Error(ex);
            }
        }
    }
}
