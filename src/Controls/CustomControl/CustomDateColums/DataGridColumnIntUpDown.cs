/*
 * Provides a DataGrid column that shows a two-way bound Xceed IntegerUpDown in each cell, with a
 * minimum of zero and select-on-focus. The controls' LostFocus and ValueChanged events are
 * re-raised as column events whose sender is the column. A preview of keyboard focus arriving at a
 * control and any value change both call DataGridOwner.BeginEdit, so the grid's current cell
 * enters edit mode as soon as the user starts interacting. The column must therefore be inside a
 * DataGrid before these events fire. The overridden DataGridColumn members add no behaviour of
 * their own and pass straight through to DataGridTemplateColumn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Common.Helper;
using Common.Helper.Extention;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    /// <summary>
    /// DataGridのIntegerUpDown列クラス
    /// </summary>
    public class DataGridColumnIntUpDown : DataGridTemplateColumn, IDataGridColumnName
    {
        /// <summary>
        /// IntegerUpDownの値チェンジ時に呼ばれるメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void OnValueChangedEvent(object sender, RoutedPropertyChangedEventArgs<object> e);
        /// <summary>
        /// IntegerUpDownの値チェンジ時に呼ばれるメソッドを定義
        /// </summary>
        public event OnValueChangedEvent OnValueChanged;
        /// <summary>
        /// IntegerUpDownのフォーカール失う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void OnLostFocusEvent(object sender, RoutedEventArgs e);
        /// <summary>
        /// IntegerUpDownのフォーカール失う時に呼ばれるメソッドを定義
        /// </summary>
        public event OnLostFocusEvent OnLostFocus;

        /// <summary>
        /// カラム名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// カラム順番
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// DataGridColumnIntUpDownコンストラクタ
        /// </summary>
        /// <param name="bindingPath">バインディングパス</param>
        /// <param name="header">ヘッダーテキスト</param>
        /// <param name="width">サイズ</param>
        /// <param name="stringFormat">Formatの文字列</param>
        /// <param name="order"></param>
        public DataGridColumnIntUpDown(string bindingPath, string header, int width = 80, string stringFormat = "", int order = 0)
        {
            Order = order;
            // Name is set to the binding path, so two columns bound to the same path end up with
            // the same Name.
            Name = bindingPath;
            Header = header;
            // The int converts implicitly to a pixel DataGridLength, so the default 80 gives a
            // column 80 device-independent units wide.
            Width = width;
            // The factory is a blueprint: WPF builds a fresh IntegerUpDown from it for every cell
            // and applies the binding with that row's item as the source.
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(IntegerUpDown));
            Binding upDownBinding = new Binding(bindingPath);
            upDownBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            upDownBinding.Mode = BindingMode.TwoWay;
            factory.SetValue(IntegerUpDown.ValueProperty, upDownBinding);
            // FormatString is set only when IsNullOrEmpties reports false; the default empty
            // string leaves the control's own formatting.
            if(!stringFormat.IsNullOrEmpties())
                factory.SetValue(IntegerUpDown.FormatStringProperty, stringFormat);
            factory.SetValue(IntegerUpDown.MinimumProperty, 0);
            // OnFocus selects the existing text when the control gains focus, so typing a number
            // replaces the current value instead of appending digits to it.
            factory.SetValue(IntegerUpDown.AutoSelectBehaviorProperty, AutoSelectBehavior.OnFocus);
            // Handlers added to the factory are attached to every generated control, and all of
            // them point at this column instance, so a single subscription to OnLostFocus or
            // OnValueChanged covers every row.
            factory.AddHandler(IntegerUpDown.LostFocusEvent, new RoutedEventHandler(LostFocus));
            factory.AddHandler(IntegerUpDown.ValueChangedEvent, new RoutedPropertyChangedEventHandler<object>(ValueChanged));
            factory.AddHandler(IntegerUpDown.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnGotKeyboardFocus));
            factory.AddHandler(IntegerUpDown.PreviewGotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnPreviewGotKeyboardFocus));
            factory.AddHandler(IntegerUpDown.GotFocusEvent, new RoutedEventHandler(OnGotFocus));
            DataTemplate cellTemplate = new DataTemplate();
            cellTemplate.VisualTree = factory;
            CellTemplate = cellTemplate;
        }

        private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }
        private void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Runs in the preview phase, before the control actually takes keyboard focus, so the
            // cell is already editing by the time the up-down receives input.
            this.DataGridOwner.BeginEdit();
        }
        private void OnGotFocus(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// フォーカスを失った時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LostFocus(object sender, RoutedEventArgs e)
        {
            // The column, not the IntegerUpDown, is passed as sender; the event arguments still
            // carry the routed source of the event.
            OnLostFocus?.Invoke(this, e);
        }
        /// <summary>
        /// 値が変更された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // BeginEdit runs before subscribers are notified, so handlers see the cell already in
            // edit mode.
            this.DataGridOwner.BeginEdit();
            OnValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// セル編集をキャンセルする
        /// </summary>
        /// <param name="editingElement"></param>
        /// <param name="uneditedValue"></param>
        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            base.CancelCellEdit(editingElement, uneditedValue);
        }
        /// <summary>
        /// データバインド
        /// </summary>
        /// <param name="editingElement"></param>
        /// <returns></returns>
        protected override bool CommitCellEdit(FrameworkElement editingElement)
        {
            return base.CommitCellEdit(editingElement);
        }
        /// <summary>
        /// Cellを生成する
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // The base builds the cell content from CellTemplate, so each displayed cell gets its
            // own IntegerUpDown.
            return base.GenerateElement(cell, dataItem);
        }
        protected override bool OnCoerceIsReadOnly(bool baseValue)
        {
            return base.OnCoerceIsReadOnly(baseValue);
        }
        /// <summary>
        /// 切貼板コンテンツアイテムをコピーする
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override object OnCopyingCellClipboardContent(object item)
        {
            // This column sets no ClipboardContentBinding of its own, so copying relies entirely
            // on the base handling.
            return base.OnCopyingCellClipboardContent(item);
        }
        /// <summary>
        /// 切貼板のコンテンツ貼り付ける
        /// </summary>
        /// <param name="item"></param>
        /// <param name="cellContent"></param>
        public override void OnPastingCellClipboardContent(object item, object cellContent)
        {
            base.OnPastingCellClipboardContent(item, cellContent);
        }
        /// <summary>
        /// １つのセルの編集状態
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // No CellEditingTemplate is set, so DataGridTemplateColumn falls back to CellTemplate
            // here and the editing element is again an IntegerUpDown.
            return base.GenerateEditingElement(cell, dataItem);
        }
        /// <summary>
        /// プロパティの変更通知
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        /// <summary>
        /// 編集モード遷移
        /// </summary>
        /// <param name="editingElement"></param>
        /// <param name="editingEventArgs"></param>
        /// <returns></returns>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }
        /// <summary>
        /// UI要素のコンテンツをリフレッシュする
        /// </summary>
        /// <param name="element"></param>
        /// <param name="propertyName"></param>
        protected override void RefreshCellContent(FrameworkElement element, string propertyName)
        {
            base.RefreshCellContent(element, propertyName);
        }
        /// <summary>
        /// 依存関係プロパティが対応する場合
        /// </summary>
        /// <param name="dp"></param>
        /// <returns></returns>
        protected override bool ShouldSerializeProperty(DependencyProperty dp)
        {
            return base.ShouldSerializeProperty(dp);
        }

        /// <summary>
        /// Explicit interface implementation that reads and writes the inherited IsReadOnly
        /// dependency property. Setting it through IDataGridColumnName therefore makes the whole
        /// column read-only in the grid.
        /// </summary>
        bool IDataGridColumnName.IsReadOnly
        {
            get
            {
                return IsReadOnly;
            }

            set
            {
                IsReadOnly = value;
            }
        }
    }
}
