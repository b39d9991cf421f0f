/*
 * Abstract base for header/detail windows. The constructor stacks a header tab control above a
 * detail tab control, and derived classes fill them through DrawingHeader, DrawingDetail and
 * CreateButton, which runs after load. On a master server, DrawingTabServerMap adds a detail tab
 * with a two-column list of slave servers. The list is split by the model's existing ServerMaps,
 * and moves back to the left column can be vetoed. SetServerMap later turns the right column into
 * the model's ServerMaps. On a master, it must therefore run after DrawingTabServerMap, because it
 * reads the list that method creates.
 */
using Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VisualApplicationFramework.Controls.CustomControl;
using _Labels = NerpLabels._Labels;
using Common.Helper;
using VisualApplicationFramework.LocalResources;
using Common.GlobalProperties;
using Common.Enum;

namespace VisualApplicationFramework {
   public abstract class PageAncestralHeaderDetail: PageAncestral {
      protected Button _btnSave;
      protected Button _btnDelete;
      protected Button _btnReport;
      protected Button _btnClose;
      protected TabControl _tabHeader;
      protected TabControl _tabDetail;//! tem sia i dettaglio che dell' elenco
      protected TabItem _tabServerSlaves;
      /// <summary>
      /// Set only by DrawingTabServerMap on a master server, and null otherwise.
      /// </summary>
      protected DoubleList<ServerSlaveModel> _dblListServerSlave;

      /// <summary>
      /// Called from AfterLoad with the wrap panel that AfterLoad has placed inside a scroll viewer
      /// in TopBlock.
      /// </summary>
      protected abstract void CreateButton(WrapPanel wrapPanel);
      protected abstract void DrawingHeader();
      protected abstract void DrawingDetail();

      public bool ClosedConfirm {
         get; set;
      }
      /// <summary>
      /// Returns null unless a derived class overrides it, and with null HasUnsavedChanges reports
      /// false.
      /// </summary>
      protected virtual Models CurrentModel {
         get { return null; }
      }
      //========================================================================
      public bool HasUnsavedChanges {
         get {
            // A null model gives false, and otherwise the result is the model's IsChanged flag.
            return CurrentModel?.IsChanged??false;
         }
      }
      //========================================================================
      public PageAncestralHeaderDetail(string title,System.Drawing.Bitmap logo,string namePage):base(namePage) {
         Title=title;
         Logo=logo;
         SuperMain(this,title,logo);
         // With LastChildFill off, the scroll viewer added later stays docked at the top instead
         // of filling the block.
         TopBlock.LastChildFill=false;
         DockPanel.SetDock(TopBlock,Dock.Top);
         DetailBlock.LastChildFill=true;
         this._tabHeader=CiD.AddTabControl(DetailBlock,TabControlDictionary.TabHeader);
         DockPanel.SetDock(this._tabHeader,Dock.Top);
         // The detail tab control is added last to a block whose LastChildFill is on, so it takes
         // all the height below the header.
         this._tabDetail=CiD.AddTabControl(DetailBlock,TabControlDictionary.TabDetail);
         Style=CiD.GetStyle(WindowsDictionary.WindowsHeaderDetail.ToString());
      }
      //========================================================================
      protected override void AfterLoad(object sender,EventArgs e) {
         // The base load logic runs first, and only then are the button row and its wrap panel
         // built.
         base.AfterLoad(sender,e);
         ScrollViewer sw=CiD.AddScrollView(TopBlock,ScrollViewDictionary.ScrollViewBase);
         DockPanel.SetDock(sw,Dock.Top);
         WrapPanel wrapPanel=CiD.AddWrapPanel(sw,WrapPanelDictionary.WrapPanelTopButton);
         CreateButton(wrapPanel);
      }
      //========================================================================
      protected ListViewItemExtended<ServerSlaveModel> ConstrLine(ServerSlaveModel serverSlaveModel) {
         return new ListViewItemExtended<ServerSlaveModel>(
            null,serverSlaveModel,ListViewItemDictionary.ListViewItemDefault) {
               Content=CiD.AddLabel(null,serverSlaveModel.Name,LabelDictionary.LabelDoubleListItem)
            };
      }
      //========================================================================
      protected void DrawingTabServerMap(ServerSlaveModel[] serverSlaves,Models models,bool allIncludeOnNew=true) {
         // On any other server type nothing is built, so the tab and the double list stay null.
         if (GlobalProperty.Instance().Token.ServerType==ServerType.Master) {
            this._tabServerSlaves=CiD.AddTabItem(_tabDetail,_Labels.Labels.ServerSlaves,TabItemDictionary.TabItemDetail);
            WrapPanel frmSlave=CiD.AddWrapPanel(this._tabServerSlaves,WrapPanelDictionary.WrapPanelVerticalOrientation);
            List<ServerSlaveModel> 
               idServerNotInArray,
               idServerInArray;
            // Example: servers with IDs 1, 2 and 3, and a saved model (ID 5) whose ServerMaps hold
            // ServerID 2, give {1,3} on the left and {2} on the right. A new model (ID 0) with
            // allIncludeOnNew puts all three on the right. With allIncludeOnNew off, or with a
            // negative ID, all three go on the left.
            if (models.ID>0) {
               idServerNotInArray=serverSlaves.Where(w => !models.ServerMaps.Select(s => s.ServerID).Contains(w.ID)).ToList();
               idServerInArray=serverSlaves.Where(w => models.ServerMaps.Select(s => s.ServerID).Contains(w.ID)).ToList();
            } else if (allIncludeOnNew && models.ID==0) {
               idServerNotInArray=new List<ServerSlaveModel>();
               idServerInArray=serverSlaves.ToList();
            } else {
               idServerNotInArray=serverSlaves.ToList();
               idServerInArray=new List<ServerSlaveModel>();
            }
            this._dblListServerSlave=new DoubleList<ServerSlaveModel>(ConstrLine,idServerNotInArray,
               idServerInArray,_Labels.Labels.AvailableServer,_Labels.Labels.SelectedServer);
            // The double list has a fixed size of 400 by 500.
            this._dblListServerSlave.SetWidthHeight(400,500);
            // Moving all items left and moving selected items left go through the same check. A
            // refusal shows a pop-up and sets Continue to false, which cancels the move.
            _dblListServerSlave.OnAllToLeft+=(ServerSlaveModel[] itemsToLeft,VisualApplicationFramework.Controls.CustomControl.DoubleList<ServerSlaveModel>.ContinueEventArgs e) => {
               if (canRemoveFromServerSlave(itemsToLeft,models)==false) {
                  new PopUp(TypePopUp.Attention,_Labels.Labels.CannotRemoveEntityFromServerSlave,null,TextBlockDictionary.TextBlockTitlePopUp,LabelDictionary.LabelPopUpMessage,WindowsDictionary.WindowsPopUpBase).ShowEx();
                  e.Continue=false;
               }
            };
            _dblListServerSlave.OnToLeft+=(ServerSlaveModel[] itemsToLeft,VisualApplicationFramework.Controls.CustomControl.DoubleList<ServerSlaveModel>.ContinueEventArgs e) => {
               if (canRemoveFromServerSlave(itemsToLeft,models)==false) {
                  new PopUp(TypePopUp.Attention,_Labels.Labels.CannotRemoveEntityFromServerSlave,null,TextBlockDictionary.TextBlockTitlePopUp,LabelDictionary.LabelPopUpMessage,WindowsDictionary.WindowsPopUpBase).ShowEx();
                  e.Continue=false;
               }
            };
            frmSlave.Children.Add(this._dblListServerSlave);
         }
      }
      //========================================================================
      private bool canRemoveFromServerSlave(ServerSlaveModel[] itemsToLeft,Models models) {
         try {
            if (models is SellPromoModel sellPromoModel) return !sellPromoModel.Confirmed;
            else if (models.UpdateDate.Ticks>0 && itemsToLeft.Where(w => w.LastUpdate>models.UpdateDate).Any()) return false;
            else return true;
         } catch (Exception ex) {
            Logger.Error(ex,1000,nameof(canRemoveFromServerSlave));
            return false;
         }
      }
      //========================================================================
      protected void SetServerMap(Models models) {
         // The list starts empty, so on a non-master server ServerMaps is set to an empty array.
         List<ServerMapModel> serverMaps=new List<ServerMapModel>();
         if (GlobalProperty.Instance().Token.ServerType==ServerType.Master) {
            if (!ValidateServerSlave()) {
               new PopUp(TypePopUp.Attention,_Labels.Labels.ServerMapNotValid,null,TextBlockDictionary.TextBlockPopUp,LabelDictionary.LabelPopUpMessage,WindowsDictionary.WindowsPopUpBase).ShowEx();
               throw new Exception("");
            }
            // Only servers in the right column are kept, so a server moved left loses its mapping.
            // Existing maps are matched by ServerID and reused with their current data, and new
            // ones get the model's ID as EntityID.
            foreach (ServerSlaveModel srv in _dblListServerSlave.GetRightData()) {
               ServerMapModel serverMapModel=models.ServerMaps.Where(w => w.ServerID==srv.ID).FirstOrDefault();
               if (serverMapModel==null) {
                  serverMapModel=new ServerMapModel() {
                     EntityID=models.ID,ServerID=srv.ID
                  };
               }
               serverMaps.Add(serverMapModel);
            }
         }
         // The whole array is replaced rather than merged with the old one.
         models.ServerMaps=serverMaps.ToArray();
      }
      protected bool ValidateServerSlave() {
         return true;
      }
   }
}
