using Common;
using Common.BindingConverter;
using Common.Helper;
using Common.Helper.Extention;
using StandardHelper.Enum;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    /// <summary>
    /// Colonna della dataGridCustom di tipo testo con la possibilità di filtrare
    /// </summary>
    public class DataGridTextColumnCustom : DataGridTextColumn, IDataGridColumnName, IDataGridColumnFilter
    {
        #region [= EVENT =]
        public delegate void OnTextChangedEvent(object sender, TextChangedEventArgs e);
        public event OnTextChangedEvent OnTextChanged;

        public delegate void OnLostFocusEvent(object sender, RoutedEventArgs e);
        public event OnLostFocusEvent OnLostFocus;

        /// <summary>
        /// delegate per impostare il context menu della cella
        /// </summary>
        public delegate IEnumerable<MenuItem> BuilderContextMenu();
        #endregion

        #region [= PROPERTY =]
        /// <summary>
        /// ordine della colonna 
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// binding della colonna
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// bottone filtro
        /// </summary>
        public ButtonCust BtnFilter { get; set; }

        /// <summary>
        /// bottone per togliere il filtro se ce
        /// </summary>
        public ButtonCust BtnClear { get; set; }

        /// <summary>
        /// template della colonna
        /// </summary>
        public Grid ButtonGrid { get; set; }

        #endregion

        #region [= FIELD =]
        //Per il set alcolonne del prezzo
        private bool _setAlert;
        private string _bindingPath;

        //per il contextmenu per l'aggiunta delle voci
        private BuilderContextMenu _builderContextMenu;

        //daategrid padre
        private DataGridCustom _dateGrid;

        //funzione per il filtro stringa
        private FilterFunction _filter;

        //funzione per il filtro numerico
        private FilterNumericFunction _filterNumeric;

        //funzione per il filtro data
        private FilterDateFunction _filterDate;

        //funzioen per il filtro di tempo
        private FilterTimeSpanFunction _filterTimeSpan;
        #endregion

        #region [= INIT =]
        /// <summary>
        /// costruttore per la creazione del header della colonna
        /// </summary>
        /// <param name="bindingPath">binding della colonna</param>
        /// <param name="header">per l'header della colonna</param>
        /// <param name="width">width della colonna si piò passare ${int} per le celle in char(quelle standard di visual studio) o ${int}* per quelle di percentuale o auto</param>
        /// <param name="isReadOnly">se non può cambiare la colonnaq</param>
        /// <param name="bindingMode">tebella di databinding</param>
        /// <param name="updateSource">(LostFocus per una sola volta, PropertyChanged ogni volta che viene cambiato)</param>
        /// <param name="delay">riesco a mettere un ritardo per l'aggiornamento dei dati</param>
        /// <param name="valueConverter">label dove si può mettere la logica di conversione</param>
        public DataGridTextColumnCustom(string bindingPath,string header,DataGridLength width, string stringFormat = "", bool isReadOnly = false,
                                        BindingMode bindingMode = BindingMode.TwoWay, UpdateSourceTrigger updateSource = UpdateSourceTrigger.PropertyChanged, int delay = 0,
                                        IValueConverter valueConverter = null, BuilderContextMenu builderContextMenu = null, int order = 0, DataGridCustom dateGrid = null,
                                      FilterFunction filter = null, FilterNumericFunction filterNumeric = null, FilterDateFunction filterDate = null, FilterTimeSpanFunction filterTimeSpan = null)
        {
            //ordine della colonna
            Order = order;
            
            //imposto il nome che di default è il binding della colonna
            Name = bindingPath;

            //indicator per il set delle colonne del pezzo
            this._setAlert = false;


            //assegnazione del filtro
            _filter = filter;
            _filterNumeric = filterNumeric;
            _filterDate = filterDate;
            _filterTimeSpan = filterTimeSpan;

            //daategrid padre
            _dateGrid = dateGrid;

            //contextmenu per l'aggiunta delle voci
            _builderContextMenu = builderContextMenu;

            //per la visualizzazione
            Header = header;

            //width della colonna
            Width = width;

            //se la colonna può cambiare o no
            IsReadOnly = isReadOnly;

            //binding della colonna e tutto quello che serve a lei!
            Binding binding = new Binding(bindingPath)
            {
                Mode = bindingMode,
                Delay = delay,
                UpdateSourceTrigger = updateSource,
                FallbackValue = null,

            };

            //la logica della colonna
            if (binding != null)
                binding.Converter = valueConverter;

            //binding al datagrid
            Binding = binding;

            //formattazione della colonna che di solito sono numeriche o datetime
            if (!stringFormat.IsNullOrEmpties())
                binding.StringFormat = stringFormat;

            #region [= TEMPLATE / GRID / FILTER =]
            #region TEMPLATE

            //aggiunta del template della colonna
            HeaderTemplate = TemplateGenerator.CreateDataTemplate(() =>
            {
                // The header template builds a new grid each time it is applied, so ButtonGrid,
                // BtnFilter and BtnClear always point at the most recently built header, and
                // setFilter and clearFilter act on that one.
                ButtonGrid = CiD.AddGrid(null, GridDictionary.GridHeader);

                // The grid's DataContext is this column, so its width follows the column's
                // ActualWidth and the header fills the whole column as it is resized.
                ButtonGrid.SetBinding(FrameworkElement.WidthProperty, "ActualWidth");
                ButtonGrid.DataContext = this;
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                // The negative margin stretches the grid 5 units past each edge of the header's
                // own space.
                ButtonGrid.Margin = new Thickness(-5);

                // The label is also bound through the column, so changing Header later updates the
                // text shown.
                var label = new Label();
                label.SetBinding(Label.ContentProperty, "Header");
                label.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                label.HorizontalAlignment = HorizontalAlignment.Stretch;

                label.DataContext = this;
                label.Margin = new Thickness(0);
                Grid.SetColumn(label, 0);
                ButtonGrid.Children.Add(label);

                #region FILTER
                // Only the filter button goes into the grid here. The clear button is created
                // without a parent and is swapped in for the filter button once a filter has been
                // applied.
                if (_filter != null)
                {

                    BtnFilter = CiD.AddButton(ButtonGrid, NerpLabels._Labels.Labels.Search_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnFilter.Margin = new Thickness(0);

                    BtnClear = CiD.AddButton(null, NerpLabels._Labels.Labels.Clear_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnClear.Margin = new Thickness(0);

                    Grid.SetColumn(BtnFilter, 1);

                    BtnFilter.Click += (object sender, RoutedEventArgs e) => setFilter();
                    BtnClear.Click += (object sender, RoutedEventArgs e) => clearFilter();
                }
                if (_filterNumeric != null)
                {

                    BtnFilter = CiD.AddButton(ButtonGrid, NerpLabels._Labels.Labels.Search_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnFilter.Margin = new Thickness(0);

                    BtnClear = CiD.AddButton(null, NerpLabels._Labels.Labels.Clear_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnClear.Margin = new Thickness(0);

                    Grid.SetColumn(BtnFilter, 1);

                    BtnFilter.Click += (object sender, RoutedEventArgs e) => setFilter();
                    BtnClear.Click += (object sender, RoutedEventArgs e) => clearFilter();
                }
                else if (_filterDate != null)
                {

                    BtnFilter = CiD.AddButton(ButtonGrid, NerpLabels._Labels.Labels.Search_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnFilter.Margin = new Thickness(0);

                    BtnClear = CiD.AddButton(null, NerpLabels._Labels.Labels.Clear_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnClear.Margin = new Thickness(0);

                    Grid.SetColumn(BtnFilter, 1);
                    BtnFilter.Click += (object sender, RoutedEventArgs e) => setFilter();
                    BtnClear.Click += (object sender, RoutedEventArgs e) => clearFilter();

                }
                else if (_filterTimeSpan != null)
                {
                    BtnFilter = CiD.AddButton(ButtonGrid, NerpLabels._Labels.Labels.Search_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnFilter.Margin = new Thickness(0);

                    BtnClear = CiD.AddButton(null, NerpLabels._Labels.Labels.Clear_Img, ButtonDictionary.ButtonGridFilter, ImageDictionary.ImageGridFilter);
                    BtnClear.Margin = new Thickness(0);

                    Grid.SetColumn(BtnFilter, 1);

                    BtnFilter.Click += (object sender, RoutedEventArgs e) => setFilter();
                    BtnClear.Click += (object sender, RoutedEventArgs e) => clearFilter();
                }
                #endregion

                return ButtonGrid;

            });
            #endregion

            _filterDate = filterDate;
            #endregion
        }
        
        /// <summary>
        /// costruttore per la creazione del header della colonna per il filtro stringa
        /// </summary>
        /// <param name="bindingPath">binding della colonna</param>
        /// <param name="header">per l'header della colonna</param>
        /// <param name="width">width della colonna si piò passare ${int} per le celle in char(quelle standard di visual studio) o ${int}* per quelle di percentuale o auto</param>
        /// <param name="dateGrid">datagrid dove è impostata la colonna</param>
        /// <param name="filter">FilterFunction (funzione per la gestione del filtro)</param>
        /// <param name="isReadOnly">se non può cambiare la colonnaq</param>
        /// <param name="bindingMode">tebella di databinding</param>
        /// <param name="updateSource">(LostFocus per una sola volta, PropertyChanged ogni volta che viene cambiato)</param>
        /// <param name="delay">riesco a mettere un ritardo per l'aggiornamento dei dati</param>
        /// <param name="valueConverter">label dove si può mettere la logica di conversione</param>
        public DataGridTextColumnCustom(string bindingPath, string header, DataGridLength width,DataGridCustom dateGrid,FilterFunction filter, string stringFormat = "",
                                        bool isReadOnly = false, BindingMode bindingMode = BindingMode.TwoWay, UpdateSourceTrigger updateSource = UpdateSourceTrigger.PropertyChanged,
                                        int delay = 0, IValueConverter valueConverter = null, BuilderContextMenu builderContextMenu = null, int order = 0) : 
                                       this(bindingPath, header, width, stringFormat, isReadOnly, bindingMode, updateSource, delay, valueConverter, builderContextMenu, order, dateGrid, filter: filter)
        { }

        /// <summary>
        /// costruttore per la creazione del header della colonna per il filtro numerico
        /// </summary>
        /// <param name="bindingPath">binding della colonna</param>
        /// <param name="header">per l'header della colonna</param>
        /// <param name="width">width della colonna si piò passare ${int} per le celle in char(quelle standard di visual studio) o ${int}* per quelle di percentuale o auto</param>
        /// <param name="dateGrid">datagrid dove è impostata la colonna</param>
        /// <param name="filterNumeric">FilterNumericFunction (funzione per la gestione del filtro)</param>
        /// <param name="isReadOnly">se non può cambiare la colonnaq</param>
        /// <param name="bindingMode">tebella di databinding</param>
        /// <param name="updateSource">(LostFocus per una sola volta, PropertyChanged ogni volta che viene cambiato)</param>
        /// <param name="delay">riesco a mettere un ritardo per l'aggiornamento dei dati</param>
        /// <param name="valueConverter">label dove si può mettere la logica di conversione</param>
        public DataGridTextColumnCustom(string bindingPath, string header, DataGridLength width, DataGridCustom dateGrid, FilterNumericFunction filterNumeric, string stringFormat = "",
                                        bool isReadOnly = false, BindingMode bindingMode = BindingMode.TwoWay, UpdateSourceTrigger updateSource = UpdateSourceTrigger.PropertyChanged,
                                        int delay = 0, IValueConverter valueConverter = null, BuilderContextMenu builderContextMenu = null, int order = 0) :
                                       this(bindingPath, header, width, stringFormat, isReadOnly, bindingMode, updateSource, delay, valueConverter, builderContextMenu, order, dateGrid, filterNumeric: filterNumeric)
        { }

        /// <summary>
        /// costruttore per la creazione del header della colonna per il filtro data
        /// </summary>
        /// <param name="bindingPath">binding della colonna</param>
        /// <param name="header">per l'header della colonna</param>
        /// <param name="width">width della colonna si piò passare ${int} per le celle in char(quelle standard di visual studio) o ${int}* per quelle di percentuale o auto</param>
        /// <param name="dateGrid">datagrid dove è impostata la colonna</param>
        /// <param name="filterDate">FilterDateFunction (funzione per la gestione del filtro)</param>
        /// <param name="isReadOnly">se non può cambiare la colonnaq</param>
        /// <param name="bindingMode">tebella di databinding</param>
        /// <param name="updateSource">(LostFocus per una sola volta, PropertyChanged ogni volta che viene cambiato)</param>
        /// <param name="delay">riesco a mettere un ritardo per l'aggiornamento dei dati</param>
        /// <param name="valueConverter">label dove si può mettere la logica di conversione</param>
        public DataGridTextColumnCustom(string bindingPath, string header, DataGridLength width, DataGridCustom dateGrid, FilterDateFunction filterDate, string stringFormat = "",
                                        bool isReadOnly = false, BindingMode bindingMode = BindingMode.TwoWay, UpdateSourceTrigger updateSource = UpdateSourceTrigger.PropertyChanged,
                                        int delay = 0, IValueConverter valueConverter = null, BuilderContextMenu builderContextMenu = null, int order = 0) :
                                       this(bindingPath, header, width, stringFormat, isReadOnly, bindingMode, updateSource, delay, valueConverter, builderContextMenu, order, dateGrid, filterDate: filterDate)
        { }
        #endregion

        #region [= METHOD =]
        /// <summary>
        /// visualizza la finestra per il filtro e se viene confermato aggiunta il filtro e se è presente il datagrid lo implemneta
        /// </summary>
        private void setFilter()
        {
            #region [= FITLER NUMERICO =]
            // The checks run in a fixed order: numeric, then string, then date, then time. If more
            // than one filter function was given, only the first one that is not null opens a
            // popup.
            if (_filterNumeric != null)
            {
                //var per la finestra popup
                PopUp popUp = new PopUp(TypePopUp.Input, NerpLabels._Labels.Labels.Filter);

                //CB
                var cb = CiD.AddComboBox(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.Type, LabelDictionary.LabelBase);

                //ci aggiungo gli enum per il filtro numeric
                CiD.AddSourceEnum(cb, typeof(FilterNumericType));

                //imposto di default equal
                cb.SelectedValue = FilterNumericType.Equal.ToInt();

                //txtbox per l'inserimento del vaolre per il filtro numerico
                var txt = CiD.AddTextBox(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.Value, TextBoxDictionary.TextBoxBase);

                //focus nella txtbox
                txt.Focus();

                //visualizzazione del popup
                popUp.ShowEx();

                //se la finestra viene chiusa correttamente quindi confermato
                if (popUp.DialogResult == true)
                {
                    //estraggo il valore
                    var value = txt.Text ?? string.Empty;

                    //se il datagridpadre è != null allora setta il filtro
                    if (_dateGrid != null)
                    {
                        //setfilter nel datagrid
                        _dateGrid.SetFilter(Name, _filterNumeric(cb.SelectedValue.ToIntOrNull().ToEnumOrNull<FilterNumericType>().GetValueOrDefault(), value.ToLower()));

                        //visto che c'è il filtro quindi non può aggiungere dati disabilito l'aggiunta
                        _dateGrid.CanUserAddRows = false;
                    }

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnFilter);
                    ButtonGrid.Children.Add(BtnClear);
                    Grid.SetColumn(BtnClear, 1);
                }

            }
            #endregion

            #region [= FILTER STRING =]
            else if (_filter != null)
            {
                    //var per la finestra popup
                    PopUp popUp = new PopUp(TypePopUp.Input, NerpLabels._Labels.Labels.Filter);

                //CB
                var cb = CiD.AddComboBox(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.Type, LabelDictionary.LabelBase);

                //ci aggiungo gli enum per il filtro stringa
                CiD.AddSourceEnum(cb, typeof(FilterStringType));

                //imposto di default equal
                cb.SelectedValue = FilterStringType.Equal.ToInt();

                //txtbox per l'inserimento del vaolre per il filtro numerico
                var txt = CiD.AddTextBox(popUp.ControlWrapPanel,NerpLabels._Labels.Labels.Value, TextBoxDictionary.TextBoxBase);

                //focus nella txtbox
                txt.Focus();

                //visualizzazione del popup
                popUp.ShowEx();

                //se la finestra viene chiusa correttamente quindi confermato
                if (popUp.DialogResult == true)
                {
                    //estraggo il valore
                    var value = txt.Text ?? string.Empty;

                    //se il datagridpadre è != null allora setta il filtro
                    if (_dateGrid != null)
                    {
                        //setfilter nel datagrid
                        _dateGrid.SetFilter(Name, _filter(cb.SelectedValue.ToIntOrNull().ToEnumOrNull<FilterStringType>().GetValueOrDefault(), value.ToLower()));

                        //visto che c'è il filtro quindi non può aggiungere dati disabilito l'aggiunta
                        _dateGrid.CanUserAddRows = false;
                    }

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnFilter);
                    ButtonGrid.Children.Add(BtnClear);
                    Grid.SetColumn(BtnClear, 1);
                }
            }
            #endregion

            #region [= FILTER DATE =]
            else if (_filterDate != null)
            {
                    //var per la finestra popup
                    PopUp popUp = new PopUp(TypePopUp.Input, NerpLabels._Labels.Labels.Filter);

                //CB
                var cb = CiD.AddComboBox(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.Type, LabelDictionary.LabelBase);

                //ci aggiungo gli enum per il filtro numeric
                CiD.AddSourceEnum(cb, typeof(FilterDateTimeType));

                //imposto di default equal
                cb.SelectedValue = FilterDateTimeType.Equal.ToInt();

                //dataore nella finestra
                var dtDateFrom = CiD.AddDateTimePicker(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.FromDate, LabelDictionary.LabelAddControl);
                // Each picker takes focus as it is added, so the one added last ends up holding
                // it.
                dtDateFrom.Focus();
                var dtDateTo = CiD.AddDateTimePicker(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.ToDate, LabelDictionary.LabelAddControl);
                dtDateTo.Focus();

                //visualizzazione del popup
                popUp.ShowEx();

                //se la finestra viene chiusa correttamente quindi confermato
                if (popUp.DialogResult == true)
                {
                    //se il datagridpadre è != null allora setta il filtro
                    if (_dateGrid != null)
                    {
                        //setfilter nel datagrid
                        _dateGrid.SetFilter(Name, _filterDate(cb.SelectedValue.ToIntOrNull().ToEnumOrNull<FilterDateTimeType>().GetValueOrDefault(), dtDateFrom.Value, dtDateTo.Value));

                        //visto che c'è il filtro quindi non può aggiungere dati disabilito l'aggiunta
                        _dateGrid.CanUserAddRows = false;
                    }

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnFilter);
                    ButtonGrid.Children.Add(BtnClear);
                    Grid.SetColumn(BtnClear, 1);
                }
            }
            #endregion

            #region [= FILTER TIMESPAN =]
            else if (_filterTimeSpan != null)
            {
                    //var per la finestra popup
                    PopUp popUp = new PopUp(TypePopUp.Input, NerpLabels._Labels.Labels.Filter);

                //CB
                var cb = CiD.AddComboBox(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.Type, LabelDictionary.LabelBase);

                //ci aggiungo gli enum per il filtro numeric
                CiD.AddSourceEnum(cb, typeof(FilterTimeType));

                //imposto di default equal
                cb.SelectedValue = FilterTimeType.Equal.ToInt();

                //dataore nella finestra
                var dtDateFrom = CiD.AddTimePicker(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.FromTime);
                dtDateFrom.Focus();
                var dtDateTo = CiD.AddTimePicker(popUp.ControlWrapPanel, NerpLabels._Labels.Labels.ToTime);
                dtDateTo.Focus();

                //visualizzazione del popup
                popUp.ShowEx();

                //se la finestra viene chiusa correttamente quindi confermato
                if (popUp.DialogResult == true)
                {
                    //se il datagridpadre è != null allora setta il filtro
                    if (_dateGrid != null)
                    {
                        //setfilter nel datagrid
                        _dateGrid.SetFilter(Name, _filterTimeSpan(cb.SelectedValue.ToIntOrNull().ToEnumOrNull<FilterTimeType>().GetValueOrDefault(), dtDateFrom.Value?.TimeOfDay, dtDateTo.Value?.TimeOfDay));

                        //visto che c'è il filtro quindi non può aggiungere dati disabilito l'aggiunta
                        _dateGrid.CanUserAddRows = false;
                    }

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnFilter);
                    ButtonGrid.Children.Add(BtnClear);
                    Grid.SetColumn(BtnClear, 1);
                }

            }
            #endregion

        }

        /// <summary>
        /// toglie il filtro stringa e lo toglie dal datagrid
        /// </summary>
        private void clearFilter()
        {
            #region [= FITLER NUMERICO =]
            if (_filterNumeric != null )
            {
                // Clearing calls the filter function with a null value to build the key for
                // removal. Without a grid there is no filter to remove.
                if (_dateGrid != null && _dateGrid.ClearFilter(Name,_filterNumeric(FilterNumericType.Equal,null)))
                {
                    //lo reimposto a com'era prima (readonlyproperty)
                    _dateGrid.CanUserAddRows = _dateGrid.CanAdd;

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnClear);
                    ButtonGrid.Children.Add(BtnFilter);
                    Grid.SetColumn(BtnFilter, 1);
                }
            }
            #endregion

            #region [= FILTER STRING =]
            else if (_filter != null)
            {
                if (_dateGrid != null && _dateGrid.ClearFilter(Name, _filter(FilterStringType.Equal,null)))
                {
                    //lo reimposto a com'era prima (readonlyproperty)
                    _dateGrid.CanUserAddRows = _dateGrid.CanAdd;

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnClear);
                    ButtonGrid.Children.Add(BtnFilter);
                    Grid.SetColumn(BtnFilter, 1);
                }
            }
            #endregion

            #region [= FILTER DATE =]
            else if (_filterDate != null)
            {
                // The date filter function is called with null bounds to produce the filter that
                // is removed.
                if (_dateGrid != null && _dateGrid.ClearFilter(Name, _filterDate?.Invoke(FilterDateTimeType.Equal, null, null)))
                {
                    //lo reimposto a com'era prima (readonlyproperty)
                    _dateGrid.CanUserAddRows = _dateGrid.CanAdd;

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnClear);
                    ButtonGrid.Children.Add(BtnFilter);
                    Grid.SetColumn(BtnFilter, 1);
                }
            }
            #endregion

            #region [= FILTER TIMESPAN =]
            else if (_filterTimeSpan != null)
            {
                if (_dateGrid != null && _dateGrid.ClearFilter(Name, _filterTimeSpan(FilterTimeType.Equal, null, null)))
                {
                    //lo reimposto a com'era prima (readonlyproperty)
                    _dateGrid.CanUserAddRows = _dateGrid.CanAdd;

                    //aggiornamento delle icone dei filtri
                    ButtonGrid.Children.Remove(BtnClear);
                    ButtonGrid.Children.Add(BtnFilter);
                    Grid.SetColumn(BtnFilter, 1);
                }
            }
            #endregion
        }

        private void textChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChanged?.Invoke(sender, e);
        }

        private void lostFocus(object sender, RoutedEventArgs e)
        {
            OnLostFocus?.Invoke(sender, e);
        }
        #endregion





        /// <summary>
        /// This is called for each display cell, so every cell gets its own context menu and Copy
        /// item.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            TextBlock tb = (TextBlock)base.GenerateElement(cell, dataItem);

            tb.FontFamily = CiD.GetResource<System.Windows.Media.FontFamily>("MainFont"); 


            ContextMenu contextMenu = new ContextMenu();

            MenuItem Mi_Copy = new MenuItem();
            Mi_Copy.Header = LocalResources.Resources.Copy;
            Mi_Copy.Click += Mi_CopyClick;
            // CommandTarget holds the TextBlock so the shared click handler can find the text to
            // copy.
            Mi_Copy.CommandTarget = tb;

            contextMenu.Items.Add(Mi_Copy);

            tb.ContextMenu = contextMenu;

            // The ellipsis is forced only when text neither wraps nor already has trimming, so a
            // wrapping or trimmed style is left as it is.
            if (CiD.TooltipTestiLunghi && tb.ToolTip == null)
            {
                if (tb.TextWrapping == TextWrapping.NoWrap)
                    if (tb.TextTrimming == TextTrimming.None)
                    {
                        tb.TextTrimming = TextTrimming.CharacterEllipsis;
                    }

                CiD.TooltipSeNonCiSta(tb);
            }


            // SetAlert must be called before cells are generated. Cells built earlier keep their
            // normal foreground.
            if (_setAlert)
                tb.SetBinding(TextBlock.ForegroundProperty, new Binding(_bindingPath) { Converter = new BindConvAlertPrice() });

            return tb;
        }

        private void Mi_CopyClick(object sender, RoutedEventArgs e)
        {
            // Clipboard.SetText can throw when another process holds the clipboard. The error is
            // logged and the copy is skipped without breaking the grid.
            try
            {
                if (sender is MenuItem mi)
                    if (mi.CommandTarget is TextBlock textBlock)
                        Clipboard.SetText(textBlock.Text);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }


        /// <summary>
        /// This is called for each editing cell. The text and focus events of the TextBox are
        /// passed on through OnTextChanged and OnLostFocus.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            TextBox tb = (TextBox)base.GenerateEditingElement(cell, dataItem);

            tb.TextChanged += textChanged;
            tb.LostFocus += lostFocus;

            ContextMenu contextMenu = new ContextMenu();
            tb.FontFamily = CiD.GetResource<System.Windows.Media.FontFamily>("MainFont");

            MenuItem Mi_Copy = new MenuItem();
            Mi_Copy.Header = LocalResources.Resources.Copy;
            Mi_Copy.Click += Mi_CopyClick;
            Mi_Copy.CommandTarget = tb;
            contextMenu.Items.Add(Mi_Copy);

            // The builder is invoked for every editing element. It must return new MenuItem
            // instances each time, because a MenuItem can belong to only one menu.
            if(_builderContextMenu != null)
            foreach(var mi in _builderContextMenu?.Invoke())
            {
                // The extra entries are aimed at the editing TextBox, so their commands act on the
                // cell being edited.
                mi.CommandTarget = tb;
                contextMenu.Items.Add(mi);
            }

            

            tb.ContextMenu = contextMenu;

            if (CiD.TooltipTestiLunghi && tb.ToolTip == null)
            {
                CiD.TooltipSeNonCiSta(tb);
            }

            return tb;
        }

        /// <summary>
        /// This is the public entry for clearing. It follows the same rules as the header's clear
        /// button.
        /// </summary>
        public void ClearFilter()
        {
            clearFilter();
        }

        /// <summary>
        /// This turns on price-alert colouring for cells generated from now on. bindingPath is the
        /// property whose value drives the colour.
        /// </summary>
        public void SetAlert(string bindingPath)
        {
            this._setAlert = true;
            this._bindingPath = bindingPath;
        }

        bool IDataGridColumnName.IsReadOnly { get => IsReadOnly; set => IsReadOnly = value; }
    }
}
