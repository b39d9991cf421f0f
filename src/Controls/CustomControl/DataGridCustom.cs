/*
 * Extends DataGrid with named row filters, combined into one filter on the default collection view
 * of ItemsSource, plus flags for the edit state and for whether rows may be added. SetFilter
 * stores a type-checked predicate under a binding name and reapplies the whole set. ClearFilter
 * with a name removes one predicate, and a new ItemsSource has the stored predicates applied to
 * its view. The parameterless ClearFilter instead asks each column that implements
 * IDataGridColumnFilter to clear itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VisualApplicationFramework.Controls.CustomControl.CustomDateColums;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class DataGridCustom : DataGrid
    {
        public object OriginalSource;
        private Dictionary<string, object> _expressions;
        private Dictionary<string, Func<object, bool>> _predicates;
        private bool? _isReadOnlyMode;

		public bool IsInEditMode { get; set; }

		/// <summary>
		/// _isReadOnlyMode is null until the first SetFilter, and !null ?? false evaluates to
		/// false, so CanAdd stays false until then. After that, CanAdd is true only when no filter
		/// is stored and the grid was not read-only at that first call.
		/// </summary>
		public bool CanAdd => !_expressions.Any() && (!_isReadOnlyMode ?? false);

		/// <summary>
		/// The change callback only checks that the target is a DataGrid and throws otherwise.
		/// Nothing in this class reads the value.
		/// </summary>
		public static readonly DependencyProperty ProcessIsInEditModeProperty = DependencyProperty.RegisterAttached(
			"ProcessIsInEditMode", typeof(bool), typeof(DataGridCustom), new FrameworkPropertyMetadata(false, (d, e) =>
			{
				if (!(d is DataGrid))
				{
					throw new InvalidOperationException(
						$"ProcessIsInEditMode can only be used with instances of the {nameof(DataGrid)}-class");
				}
			}));

		public DataGridCustom()
        {
			_isReadOnlyMode = null;
			this.BeginningEdit += dataGrid_BeginningEdit;
			this.CellEditEnding += dataGrid_CellEditEnding;
			_expressions = new Dictionary<string, object>();
            _predicates = new Dictionary<string, Func<object, bool>>();
        }

        public void ClearFilter()
        {
			foreach (DataGridColumn column in Columns)
			{
				if (column is IDataGridColumnFilter dataColumn)
				{
					dataColumn.ClearFilter();
				}
			}
        }

        public void SetItemSource<T>(IEnumerable<T> source)
        {
			OriginalSource = source;
			ItemsSource = source;
		}

		public void SetFilter<T>(string bindingName, Func<T, bool> expression)
		{
			if (!_expressions.Any())
			{
				// The unfiltered source is captured when the first filter is added.
				OriginalSource = ItemsSource;
			}
			if (!_isReadOnlyMode.HasValue)
			{
				// IsReadOnly is recorded once, at the first filter, and is not refreshed later.
				_isReadOnlyMode = IsReadOnly;
			}
			_expressions[bindingName] = expression;
			// A filter under an existing binding name replaces the old one. The wrapper rejects
			// any item that is not a T.
			_predicates[bindingName] = o => o is T t ? expression(t) : false;
			applyFilters();
		}

		public bool ClearFilter<T>(string bindingName, Func<T, bool> expression)
		{
			if (!_expressions.ContainsKey(bindingName))
			{
				// Returns false and changes nothing when no filter is stored under bindingName.
				return false;
			}
			_expressions.Remove(bindingName);
			_predicates.Remove(bindingName);
			applyFilters();
			return true;
		}

		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			base.OnItemsSourceChanged(oldValue, newValue);
			// Replacing the source keeps the stored predicates and applies them to the new
			// source's view.
			OriginalSource = newValue;
			if (_predicates.Any())
			{
				applyFilters();
			}
		}

		private void applyFilters()
		{
			// The view refuses a new filter while a row edit is open, so the edit is committed
			// first.
			CommitEdit(DataGridEditingUnit.Row, true);
			var collectionView = CollectionViewSource.GetDefaultView(ItemsSource);
			// A null ItemsSource has no view, so the filters stay stored but nothing is applied.
			if (collectionView == null)
			{
				return;
			}
			if (!_predicates.Any())
			{
				collectionView.Filter = null;
			}
			else
			{
				// The predicates are copied, so the view's filter keeps the set as it was at this
				// call until filters are applied again. The new-item placeholder always passes so
				// the add row stays visible, and every predicate must accept a row for it to show.
				var predicates = _predicates.Values.ToArray();
				collectionView.Filter = o => o == CollectionView.NewItemPlaceholder || predicates.All(f => f(o));
			}
			collectionView.Refresh();
		}

		private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			// The flag tracks single cells, so it is reset whenever a cell edit ends, whether the
			// edit was committed or cancelled.
			IsInEditMode = false;
		}

		private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			IsInEditMode = true;
		}



	}
}
