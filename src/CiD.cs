/*
 * Builds WPF user interface in code. Each Add* method creates a control and gives it a style found
 * by GetStyle from the name of an enum member. Many also put a caption Label and the control
 * together in a StackPanel made by AddControlStackPanel. The result is then attached to a parent
 * through AddChild, which knows how to insert into panels, content controls, ribbons, tree views,
 * items controls and borders. Other helpers fill combo boxes from enum values with display names
 * taken from MessageDictonaryManager, set up LiveCharts charts, add keyboard handling to data
 * grids and combo boxes, create bindings, and walk the visual tree. Style keys come from enum
 * member names through ToString, so renaming a member changes which resource is looked up.
 */
using Common.GlobalProperties;
using Common.Helper;
using Common.Helper.Extention;
using Common.MessageDictionary;
using Common.Model;
using Common.Model.Internal;
using Common.StringFormat;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ToggleSwitch;
using VisualApplicationFramework.Controls.CustomControl;
using VisualApplicationFramework.Controls.CustomControl.CustomDateColums;
using VisualApplicationFramework.Controls.Virtualization;
using VisualApplicationFramework.LocalResources;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using Bitmap = System.Drawing.Bitmap;
using Separator = System.Windows.Controls.Separator;

namespace VisualApplicationFramework
{
    /// <summary>
    /// A static factory. Its only shared state is the TooltipTestiLunghi switch. Every other value
    /// lives in the controls it creates and returns.
    /// </summary>
    public static class CiD
    {
        /// <summary>
        /// Tooltip content used by TooltipSeNonCiSta. It wraps text and caps its width, so long
        /// text shows as a paragraph instead of one very wide line.
        /// </summary>
        private sealed class TooltipTesto : TextBlock
        {
            public TooltipTesto()
            {
                TextWrapping = TextWrapping.Wrap;
                // LarghezzaTooltip is a compile-time constant, so declaring it further down causes
                // no ordering problem.
                MaxWidth = LarghezzaTooltip;
            }
        }

        /// <summary>
        /// Maximum tooltip width in device-independent units. Wrapped text breaks before reaching
        /// it.
        /// </summary>
        private const double LarghezzaTooltip = 600;

        /// <summary>
        /// Creates a styled Border and makes it a child of _mainObject. Nothing is placed inside
        /// the border; callers fill it later, for example through AddChild with the border as
        /// parent, which sets its Child.
        /// </summary>
        public static Border AddBorder(FrameworkElement _mainObject, BorderDictionary _style = BorderDictionary.BorderGlobal)
        {
            var border = new Border
            {
                Style = GetStyle(_style.ToString()),
            };

            // AddChild does nothing when the parent is null or of a type it does not handle. The
            // border is then returned unattached, without any error.
            AddChild(border, _mainObject);

            return border;
        }

        /// <summary>
        /// Creates a styled Canvas and attaches it to _mainObject through AddChild. The returned
        /// canvas has no children yet.
        /// </summary>
        public static Canvas AddCanvas(FrameworkElement _mainObject, CanvasDictionary style)
        {
            var canvas = new Canvas
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(canvas, _mainObject);

            return canvas;
        }

        /// <summary>
        /// Builds a column-style cartesian chart. A null step gives Y gridlines every 500 units.
        /// The X separator has step 1 and a transparent zero-width stroke, so every category label
        /// is shown but no vertical lines are drawn.
        /// </summary>
        public static CartesianChart AddCharColumns(
            FrameworkElement _mainObject,
            SeriesCollection series,
            string[] labelsX,
            Func<double, string> labelFormatter,
            double? step,
            double axisXRot = -15)
        {
            var cartesianChart = new CartesianChart
            {
                Series = series,
                AxisY = new AxesCollection
                {
                    new Axis {
                        // labelFormatter turns each Y axis value into its label text. For example,
                        // a formatter that appends a unit turns 1000 into "1000 kg".
                        LabelFormatter = labelFormatter,
                        Separator = new LiveCharts.Wpf.Separator
                        {
                            Step = step ?? 500,
                            StrokeThickness = 2,
                            Stroke = new SolidColorBrush(Colors.Gray)
                        }
                    }
                },
                AxisX = new AxesCollection
                {
                    new Axis {
                        // The default of -15 tilts the category labels slightly so that long
                        // labels overlap less.
                        LabelsRotation = axisXRot,
                        Labels = labelsX,
                        ShowLabels = true,
                        Separator = new LiveCharts.Wpf.Separator
                        {
                            Step = 1,
                            Stroke = new SolidColorBrush(Colors.Transparent),
                            StrokeThickness = 0
                        }
                    }
                },
            };

            AddChild(cartesianChart, _mainObject);

            return cartesianChart;
        }

        /// <summary>
        /// Builds a themed cartesian chart. Text and grid colours come from the resources
        /// "GraficoTesto" and "GraficoGriglia". GetResource has no fallback, so a missing key
        /// throws here.
        /// </summary>
        public static CartesianChart AddCharCartesian(FrameworkElement mainObject, SeriesCollection series, string[] labelsX, Func<double, string> labelFormatter)
        {
            var brushText = GetResource<Brush>("GraficoTesto");
            var brushGrid = GetResource<Brush>("GraficoGriglia");

            var cartesianChart = new CartesianChart
            {
                Series = series,
                LegendLocation = LegendLocation.None,
                FontSize = 12,
                FontWeight = FontWeights.Normal,
                Foreground = brushText,
            };
            cartesianChart.AxisY = new AxesCollection
            {
                new Axis {
                LabelFormatter = labelFormatter,
                FontSize = 12,
                Foreground = brushText,
                Separator = new LiveCharts.Wpf.Separator
                {
                    Stroke = brushGrid,
                    StrokeThickness = 1
                }}
            };
            // The X axis layout depends on how many labels there are. With more than 8 labels they
            // turn to -30 degrees: 10 labels are tilted, 8 stay flat. labelsX must not be null,
            // because its Length is read.
            var xAxis = new Axis
            {
                Labels = labelsX,
                ShowLabels = true,
                FontSize = 12,
                Foreground = brushText,
                LabelsRotation = labelsX.Length > 8 ? -30 : 0,
                Separator = labelsX.Length > 15
                    ? new LiveCharts.Wpf.Separator
                    {
                        StrokeThickness = 0
                    }
                    : new LiveCharts.Wpf.Separator
                    {
                        Step = 1,
                        StrokeThickness = 0
                    }
            };
            cartesianChart.AxisX = new AxesCollection
            {
                xAxis
            };

            AddChild(cartesianChart, mainObject);

            return cartesianChart;
        }

        /// <summary>
        /// Builds a doughnut-shaped pie chart with an inner radius of 55, where a slice moves out
        /// by 6 on hover. The built-in legend is turned off; AddCharLegendItem builds legend
        /// entries by hand instead.
        /// </summary>
        public static LiveCharts.Wpf.PieChart AddCharPie(FrameworkElement mainObject, SeriesCollection series)
        {
            var chart = new LiveCharts.Wpf.PieChart
            {
                Series = series,
                LegendLocation = LegendLocation.None,
                InnerRadius = 55,
                HoverPushOut = 6,
                FontSize = 12,
                FontWeight = FontWeights.Normal,
                Foreground = GetResource<Brush>("GraficoTesto"),
            };
            AddChild(chart, mainObject);
            return chart;
        }

        /// <summary>
        /// Builds one hand-made legend entry inside mainObject: a styled panel holding a coloured
        /// Border swatch followed by a TextBlock with the text.
        /// </summary>
        public static StackPanel AddCharLegendItem(FrameworkElement mainObject, Brush color, string text)
        {
            var stackPanel = AddStackPanel(mainObject, StackPanelDictionary.StackPanelVoceLegenda);
            // The swatch colour is set on the Border returned by AddBorder, after it has been
            // attached, so the style's own background is overridden by this local value.
            AddBorder(stackPanel, BorderDictionary.BorderLegendaColore).Background = color;
            AddTextBlock(stackPanel, text, TextBlockDictionary.TextBlockLegenda);
            return stackPanel;
        }

        /// <summary>
        /// Adds each given item to the CheckComboBox selection one by one. Items that are already
        /// selected stay selected, because the selection is never cleared first.
        /// </summary>
        public static void AddSelectedItems(this CheckComboBox checkComboBox, IEnumerable<object> selectedItems)
        {
            foreach (var selectedItem in selectedItems)
            {
                checkComboBox.SelectedItems.Add(selectedItem);
            }
        }

        /// <summary>
        /// Its member names are used as style key suffixes by AddCheckComboBox, so a new member
        /// needs a matching style resource.
        /// </summary>
        public enum CheckComboBoxDictionary
        {
            CheckComboBoxBase
        }

        /// <summary>
        /// Builds a caption and a CheckComboBox in a caption panel. A caller can pass a ready Label
        /// to reuse it. When labelText trims to empty, no caption is shown: a label is still made,
        /// but only to copy its FontSize, and it is never added to the panel.
        /// </summary>
        public static CheckComboBox AddCheckComboBox(this FrameworkElement mainObject, string labelText, LabelDictionary style = LabelDictionary.LabelAddControl, CheckComboBoxDictionary checkComboDictionary = CheckComboBoxDictionary.CheckComboBoxBase, Label label = null)
        {
            if (!labelText.Trim().IsNullOrEmpties())
            {
                if (label == null)
                {
                    label = AddControlLabel(labelText, style);
                }

                if (labelText.IsNullOrEmpties())
                {
                    label.Margin = new Thickness(0);
                }
            }
            var stackPanel = AddControlStackPanel();
            var checkComboBox = new CheckComboBox();
            checkComboBox.Style = GetStyle(checkComboDictionary.ToString());

            // This branch decides whether a caption is shown. A label that exists at this point,
            // whether passed in or made above, is added to the panel. Otherwise a throwaway label
            // gives the combo its font size.
            if (label != null)
            {
                stackPanel.Children.Add(label);
            }
            else
            {
                label = AddControlLabel(labelText, style);
            }

            // The font size is copied once, at creation. A later change to the label's size does
            // not reach the combo.
            checkComboBox.FontSize = label.FontSize;
            stackPanel.Children.Add(checkComboBox);

            AddChild(stackPanel, mainObject);

            return checkComboBox;
        }

        /// <summary>
        /// Shared body of the colour picker builders. The caption always gets ":" appended, even if
        /// it already ends with one.
        /// </summary>
        private static ColorPicker AddColorPickerBase(FrameworkElement mainObject, string fieldKey, ColorPickerDictionary style = ColorPickerDictionary.ColorPickerBase, string colorString = "", LabelDictionary styleLabel = LabelDictionary.LabelAddControl)
        {
            var label = AddControlLabel(fieldKey + ":", styleLabel);
            var stackPanel = AddControlStackPanel();
            var colorPicker = new ColorPicker();
            colorPicker.Style = GetStyle(style.ToString());
            // An empty string leaves SelectedColor at its default. Otherwise ColorConverter parses
            // forms such as "#FF0000" or a named colour, and text it cannot parse throws.
            if (colorString != "")
            {
                colorPicker.SelectedColor = (Color)ColorConverter.ConvertFromString(colorString);
            }
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(colorPicker);
            AddChild(stackPanel, mainObject);

            return colorPicker;
        }

        /// <summary>
        /// Like AddColorPickerBase, but with two captions above the picker: the field key with ":"
        /// appended, and listName exactly as given. Both use the same label style.
        /// </summary>
        public static ColorPicker AddColorPickerList(
            FrameworkElement mainObject,
            string fieldKey,
            string listName,
            ColorPickerDictionary style = ColorPickerDictionary.ColorPickerBase,
            string colorString = "",
            LabelDictionary styleLabel = LabelDictionary.LabelAddControl)
        {
            var labelId = AddControlLabel(fieldKey + ":", styleLabel);
            var stackPanel = AddControlStackPanel();
            var labelList = AddControlLabel(listName, styleLabel);
            var colorPicker = new ColorPicker();
            colorPicker.Style = GetStyle(style.ToString());
            if (colorString != "")
            {
                colorPicker.SelectedColor = (Color)ColorConverter.ConvertFromString(colorString);
            }
            stackPanel.Children.Add(labelId);
            stackPanel.Children.Add(labelList);
            stackPanel.Children.Add(colorPicker);
            AddChild(stackPanel, mainObject);

            return colorPicker;
        }

        /// <summary>
        /// Public entry point for a single-caption colour picker. Unlike the private base, the
        /// caller must pass the picker style.
        /// </summary>
        public static ColorPicker AddColorPicker(FrameworkElement mainObject, string fieldKey, ColorPickerDictionary style, string colorString = "", LabelDictionary styleLabel = LabelDictionary.LabelAddControl)
        {
            return AddColorPickerBase(mainObject, fieldKey, style, colorString, styleLabel);
        }

        /// <summary>
        /// Builds a caption and a CustomDateTimePicker. A null or empty format falls back to the
        /// year-month-day format from LR_StringFormat. Unlike most builders here, the caption is
        /// used as given, with no ":" added.
        /// </summary>
        public static CustomDateTimePicker AddCustomDateTimeUpDown(
            FrameworkElement _mainObject,
            string _fieldKey,
            LabelDictionary _styleLable = LabelDictionary.LabelAddControl,
            string format = null,
            CustomTimeSpanUpDownDictionary _style = CustomTimeSpanUpDownDictionary.CustomTimeSpanUpDownBase)
        {
            if (format.IsNullOrEmpties())
            {
                format = LR_StringFormat.YearMonthDay;
            }
            var dateTimeUpDown = new CustomDateTimePicker();
            dateTimeUpDown.StringFormat = format;
            var stackPanel = AddControlStackPanel();
            var label = AddControlLabel(_fieldKey, _styleLable);
            dateTimeUpDown.Style = GetStyle(_style.ToString());
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(dateTimeUpDown);
            AddChild(stackPanel, _mainObject);
            return dateTimeUpDown;
        }

        /// <summary>
        /// Shared body of the double up-down builders. It returns both controls so callers can
        /// change the caption later. A missing ":" is appended: "Amount" becomes "Amount:", while
        /// "Amount:" stays as it is.
        /// </summary>
        private static (DoubleUpDown, Label) AddDoubleUpDownBaseBase(FrameworkElement mainObject, string fieldKey, DoubleUpDownDictionary style = DoubleUpDownDictionary.DoubleUpDownBase, LabelDictionary styleLabel = LabelDictionary.LabelAddControl)
        {
            if (!fieldKey.EndsWith(":"))
            {
                fieldKey += ":";
            }
            var label = AddControlLabel(fieldKey, styleLabel);
            var stackPanel = AddControlStackPanel();
            var upDown = new DoubleUpDown();
            upDown.Style = GetStyle(style.ToString());
            // The label is not in the tree yet, so its FontSize here is whatever its style sets,
            // or the system default. Inherited font sizes are not taken into account.
            upDown.FontSize = label.FontSize;
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(upDown);
            AddChild(stackPanel, mainObject);
            return new(upDown, label);
        }

        /// <summary>
        /// Returns only the DoubleUpDown. The caption stays on screen but the caller gets no
        /// reference to it.
        /// </summary>
        public static DoubleUpDown AddDoubleUpDown(FrameworkElement mainObject, string fieldKey, DoubleUpDownDictionary style, LabelDictionary styleLabel)
        {
            return AddDoubleUpDownBaseBase(mainObject, fieldKey, style, styleLabel).Item1;
        }

        /// <summary>
        /// Returns both the up-down and its caption, for callers that need to restyle or hide the
        /// label later.
        /// </summary>
        public static (DoubleUpDown, Label) AddDoubleUpDownOutLabel(FrameworkElement mainObject, string fieldKey, DoubleUpDownDictionary style, LabelDictionary styleLabel)
        {
            return AddDoubleUpDownBaseBase(mainObject, fieldKey, style, styleLabel);
        }

        /// <summary>
        /// Integer version of AddDoubleUpDownBaseBase. It adds ":" to the caption in the same way
        /// but returns only the IntegerUpDown.
        /// </summary>
        private static IntegerUpDown AddIntegerUpDownBaseBase(FrameworkElement mainObject, string fieldKey, IntegerUpDownDictionary style = IntegerUpDownDictionary.IntegerUpDownBase, LabelDictionary styleLabel = LabelDictionary.LabelAddControl)
        {
            if (!fieldKey.EndsWith(":"))
            {
                fieldKey += ":";
            }
            var label = AddControlLabel(fieldKey, styleLabel);
            var stackPanel = AddControlStackPanel();
            var upDown = new IntegerUpDown();
            upDown.Style = GetStyle(style.ToString());
            upDown.FontSize = label.FontSize;
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(upDown);
            AddChild(stackPanel, mainObject);
            return upDown;
        }

        /// <summary>
        /// Public wrapper that requires both styles, unlike the private base, which has defaults
        /// for them.
        /// </summary>
        public static IntegerUpDown AddIntegerUpDownBase(FrameworkElement mainObject, string fieldKey, IntegerUpDownDictionary style, LabelDictionary styleLabel)
        {
            return AddIntegerUpDownBaseBase(mainObject, fieldKey, style, styleLabel);
        }

        /// <summary>
        /// Builds a caption and an IpTextBox in one caption panel. The caption is used as given,
        /// with no ":" added, and the box takes the label's font size.
        /// </summary>
        public static IpTextBox AddIpTextBox(
                                                FrameworkElement _mainObject,
                                                string _fieldKey,
                                                LabelDictionary _style = LabelDictionary.LabelAddControl,
                                                IpTextBoxDictionary _styleTextBox = IpTextBoxDictionary.IpTextBoxBase)
        {
            var ipTextBox = new IpTextBox();
            var stackPanel = AddControlStackPanel();
            var label = AddControlLabel(_fieldKey, _style);
            ipTextBox.Style = GetStyle(_styleTextBox.ToString());
            ipTextBox.FontSize = label.FontSize;
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(ipTextBox);
            AddChild(stackPanel, _mainObject);

            return ipTextBox;
        }

        /// <summary>
        /// Creates a styled ListViewItem. When the parent is a ListView, AddChild reaches its
        /// ItemsControl branch and appends the item at the end.
        /// </summary>
        public static ListViewItem AddListViewItem(FrameworkElement _mainObject, ListViewItemDictionary _style = ListViewItemDictionary.ListViewItemDefault)
        {
            var item = new ListViewItem
            {
                Style = GetStyle(_style.ToString()),
            };

            AddChild(item, _mainObject);
            return item;
        }

        /// <summary>
        /// Builds a caption with ":" always appended, plus a MaskedTextBox. By default it uses the
        /// IP mask style, so callers wanting another mask must pass a different style.
        /// </summary>
        public static MaskedTextBox AddMaskTextBox(
                                FrameworkElement _mainObject,
                                string fieldKey,
                                LabelDictionary _style = LabelDictionary.LabelAddControl,
                                MaskedTextBoxDictionary _styleMasked = MaskedTextBoxDictionary.MaskedTextBoxIp)
        {
            var maskedTextBox = new MaskedTextBox();
            var stackPanel = AddControlStackPanel();
            var label = AddControlLabel(fieldKey + ":", _style);
            maskedTextBox.Style = GetStyle(_styleMasked.ToString());
            maskedTextBox.FontSize = label.FontSize;
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(maskedTextBox);
            AddChild(stackPanel, _mainObject);

            return maskedTextBox;
        }

        /// <summary>
        /// Creates a styled ProgressBar and attaches it. Minimum, Maximum and Value are left for
        /// the caller, or for the style, to set.
        /// </summary>
        public static ProgressBar AddProgressBar(FrameworkElement _mainObject, ProgressBarDictionary _style)
        {
            var progressBar = new ProgressBar
            {
                Style = GetStyle(_style.ToString()),
            };

            AddChild(progressBar, _mainObject);

            return progressBar;
        }

        /// <summary>
        /// Creates a styled Ribbon. The full type name is used because the bare name Ribbon also
        /// refers to the namespace imported above.
        /// </summary>
        public static System.Windows.Controls.Ribbon.Ribbon AddRibbon(FrameworkElement mainObject, RibbonDictionary style)
        {
            var ribbon = new System.Windows.Controls.Ribbon.Ribbon
            {
                Style = GetStyle(style.ToString())
            };
            AddChild(ribbon, mainObject);
            return ribbon;
        }

        /// <summary>
        /// Creates a styled RibbonTab. When the parent is a Ribbon, AddChild appends it to the
        /// ribbon's Items.
        /// </summary>
        public static RibbonTab AddRibbonTab(FrameworkElement mainObject, RibbonTabDictionary style)
        {
            var ribbonTab = new RibbonTab
            {
                Style = GetStyle(style.ToString())
            };
            AddChild(ribbonTab, mainObject);
            return ribbonTab;
        }

        /// <summary>
        /// Creates a RibbonGroup whose header is the plain label text, and attaches it, normally to
        /// a RibbonTab.
        /// </summary>
        public static RibbonGroup AddRibbonGroup(FrameworkElement mainObject, string label, RibbonGroupDictionary style)
        {
            var ribbonGroup = new RibbonGroup
            {
                Header = label,
                Style = GetStyle(style.ToString())
            };
            AddChild(ribbonGroup, mainObject);
            return ribbonGroup;
        }

        /// <summary>
        /// Creates a RibbonButton with a text label and no image. The image overload below builds
        /// on this one.
        /// </summary>
        public static RibbonButton AddRibbonButton(FrameworkElement mainObject, string label, RibbonButtonDictionary style)
        {
            var ribbonButton = new RibbonButton
            {
                Label = label,
                Style = GetStyle(style.ToString()),
            };
            AddChild(ribbonButton, mainObject);
            return ribbonButton;
        }

        /// <summary>
        /// Creates the button through the text overload, then places the image in the large or
        /// small slot. Only one slot is filled, so whether the ribbon shows the other size depends
        /// on the button's style.
        /// </summary>
        public static RibbonButton AddRibbonButton(FrameworkElement mainObject,
                                                    string label,
                                                    ImageSource imageSource,
                                                    bool large,
                                                    RibbonButtonDictionary style)
        {
            var ribbonButton = AddRibbonButton(mainObject, label, style);

            if (large) { ribbonButton.LargeImageSource = imageSource; }
            else { ribbonButton.SmallImageSource = imageSource; }

            return ribbonButton;
        }

        /// <summary>
        /// Creates the Xceed RichTextBox, whose Text property can be bound, unlike that of the
        /// standard WPF RichTextBox, and attaches it with its style.
        /// </summary>
        public static Xceed.Wpf.Toolkit.RichTextBox AddRichTextBox(FrameworkElement mainObject, RichTextBoxDictionary style)
        {
            var richTextBox = new Xceed.Wpf.Toolkit.RichTextBox
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(richTextBox, mainObject);

            return richTextBox;
        }

        /// <summary>
        /// Builds a vertical panel holding a caption, a slider, and a row of three state captions:
        /// Inactive on the left, OnError in the centre, Active on the right. Their text comes from
        /// MessageDictonaryManager under the enum name "State". The returned ControlSlider exposes
        /// the caption, slider and outer panel, but not the state labels.
        /// </summary>
        public static ControlSlider AddSliderLabels(
                                                FrameworkElement mainObject,
                                                string fieldKey,
                                                SliderDictionary sliderStyle,
                                                LabelDictionary labelDictionary)
        {
            var controlSlider = new ControlSlider();
            var panel = AddStackPanel(mainObject, StackPanelDictionary.StackPanelVerticalList);
            var label = AddLabel(panel, fieldKey, labelDictionary);
            var slider = AddSlider(panel, sliderStyle);

            var statePanel = AddStackPanel(panel, StackPanelDictionary.StackPanelHorizontalList);
            // Stretching the row lets the left, centre and right alignments of the three labels
            // spread them across the slider's width.
            statePanel.HorizontalAlignment = HorizontalAlignment.Stretch;
            var messageDictionary = MessageDictonaryManager.Instance();
            var inactiveLabel = AddLabel(statePanel, messageDictionary.GetNameFromEnumValue("State", "Inactive"), LabelDictionary.LabelSliderThreeState);
            inactiveLabel.HorizontalContentAlignment = HorizontalAlignment.Left;
            var onErrorLabel = AddLabel(statePanel, messageDictionary.GetNameFromEnumValue("State", "OnError"), LabelDictionary.LabelSliderThreeState);
            onErrorLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            var activeLabel = AddLabel(statePanel, messageDictionary.GetNameFromEnumValue("State", "Active"), LabelDictionary.LabelSliderThreeState);
            activeLabel.HorizontalContentAlignment = HorizontalAlignment.Right;

            controlSlider.Label = label;
            controlSlider.Slider = slider;
            controlSlider.Panel = panel;

            return controlSlider;
        }

        /// <summary>
        /// Creates a styled Slider and attaches it. It is also an extension method, so callers can
        /// write parent.AddSlider(style).
        /// </summary>
        public static Slider AddSlider(
                                                this FrameworkElement mainObject,
                                                SliderDictionary sliderStyle)
        {
            var slider = new Slider
            {
                Style = GetStyle(sliderStyle.ToString()),
            };

            AddChild(slider, mainObject);

            return slider;
        }

        /// <summary>
        /// Creates a styled TabControl. Tabs are added with AddTabItem, which writes straight to
        /// Items instead of going through AddChild.
        /// </summary>
        public static TabControl AddTabControl(FrameworkElement _mainObject, TabControlDictionary style)
        {
            var tabControl = new TabControl
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(tabControl, _mainObject);

            return tabControl;
        }

        /// <summary>
        /// Adds a tab with a text header at the end of the TabControl's Items. The returned TabItem
        /// has no content yet.
        /// </summary>
        public static TabItem AddTabItem(TabControl _tabControl, string header, TabItemDictionary style)
        {
            var tabItem = new TabItem
            {
                Header = header,
                Style = GetStyle(style.ToString()),
            };

            _tabControl.Items.Add(tabItem);

            return tabItem;
        }

        /// <summary>
        /// Same as the text overload, but the header is any element, such as a panel with an icon.
        /// An element already shown elsewhere cannot be used as a header.
        /// </summary>
        public static TabItem AddTabItem(TabControl _tabControl, FrameworkElement header, TabItemDictionary style)
        {
            var tabItem = new TabItem
            {
                Header = header,
                Style = GetStyle(style.ToString()),
            };

            _tabControl.Items.Add(tabItem);

            return tabItem;
        }

        /// <summary>
        /// Builds a caption and a TimePicker. ":" is always appended to the caption without
        /// checking, so "Start:" becomes "Start::".
        /// </summary>
        public static TimePicker AddTimePicker(
                                        FrameworkElement _mainObject,
                                        string fieldKey,
                                        LabelDictionary _styleLable = LabelDictionary.LabelAddControl,
                                        TimePickerDictionary _style = TimePickerDictionary.TimePickerBase)
        {
            var timePicker = new TimePicker();
            var stackPanel = AddControlStackPanel();
            var label = AddControlLabel(fieldKey + ":", _styleLable);
            timePicker.Style = GetStyle(_style.ToString());
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(timePicker);
            AddChild(stackPanel, _mainObject);
            return timePicker;
        }

        /// <summary>
        /// Builds a caption and a CustomTimeSpanUpDown. A null or empty format falls back to
        /// DaysHoursMinutesSeconds. The format decides the BaseTimePart handed to the control's
        /// constructor.
        /// </summary>
        public static CustomTimeSpanUpDown AddCustomTimeSpanUpDown(
                                                                FrameworkElement _mainObject,
                                                                string fieldKey,
                                                                LabelDictionary _styleLable = LabelDictionary.LabelAddControl,
                                                                string format = null,
                                                                CustomTimeSpanUpDownDictionary _style = CustomTimeSpanUpDownDictionary.CustomTimeSpanUpDownBase)
        {
            if (format.IsNullOrEmpties())
            {
                format = LR_StringFormat.DaysHoursMinutesSeconds;
            }
            // Each known format maps to the last unit in its own name: HoursMinutes gives Minute,
            // DaysHours gives Hour, and SecondsMilliseconds gives Millisecond. Formats are
            // compared by exact string equality, so any other string keeps Minute.
            var basePart = BaseTimePart.Minute;
            if (format == LR_StringFormat.Days) { basePart = BaseTimePart.Day; }
            else if (format == LR_StringFormat.DaysHours) { basePart = BaseTimePart.Hour; }
            else if (format == LR_StringFormat.DaysHoursMinutes) { basePart = BaseTimePart.Minute; }
            else if (format == LR_StringFormat.DaysHoursMinutesSeconds) { basePart = BaseTimePart.Second; }
            else if (format == LR_StringFormat.DaysHoursMinutesSecondsMilliseconds) { basePart = BaseTimePart.Millisecond; }
            else if (format == LR_StringFormat.Hours) { basePart = BaseTimePart.Hour; }
            else if (format == LR_StringFormat.HoursMinutes) { basePart = BaseTimePart.Minute; }
            else if (format == LR_StringFormat.HoursMinutesSeconds) { basePart = BaseTimePart.Second; }
            else if (format == LR_StringFormat.HoursMinutesSecondsMilliseconds) { basePart = BaseTimePart.Millisecond; }
            else if (format == LR_StringFormat.Minutes) { basePart = BaseTimePart.Minute; }
            else if (format == LR_StringFormat.MinutesSeconds) { basePart = BaseTimePart.Second; }
            else if (format == LR_StringFormat.MinutesSecondsMilliseconds) { basePart = BaseTimePart.Millisecond; }
            else if (format == LR_StringFormat.Seconds) { basePart = BaseTimePart.Second; }
            else if (format == LR_StringFormat.SecondsMilliseconds) { basePart = BaseTimePart.Millisecond; }
            else if (format == LR_StringFormat.Milliseconds) { basePart = BaseTimePart.Millisecond; }

            // The base part is passed at construction, and Format is set afterwards on the same
            // instance.
            var timeSpanUpDown = new CustomTimeSpanUpDown(basePart);
            timeSpanUpDown.Format = format;
            var stackPanel = AddControlStackPanel();
            // A missing ":" is appended, as in the numeric up-down builders.
            if (!fieldKey.EndsWith(":"))
            {
                fieldKey += ":";
            }
            var label = AddControlLabel(fieldKey, _styleLable);
            timeSpanUpDown.Style = GetStyle(_style.ToString());
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(timeSpanUpDown);
            AddChild(stackPanel, _mainObject);
            return timeSpanUpDown;
        }

        /// <summary>
        /// Builds a caption with ":" always appended, plus an Xceed TimeSpanUpDown. This one has no
        /// format parameter, unlike AddCustomTimeSpanUpDown.
        /// </summary>
        public static TimeSpanUpDown AddTimeSpanUpDown(
                                                FrameworkElement _mainObject,
                                                string fieldKey,
                                                LabelDictionary _styleLable = LabelDictionary.LabelAddControl,
                                                TimeSpanUpDownDictionary _style = TimeSpanUpDownDictionary.TimeSpanUpDownBase)
        {
            var spanUpDown = new TimeSpanUpDown();
            var stackPanel = AddControlStackPanel();
            var label = AddControlLabel(fieldKey + ":", _styleLable);
            spanUpDown.Style = GetStyle(_style.ToString());
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(spanUpDown);
            AddChild(stackPanel, _mainObject);
            return spanUpDown;
        }

        /// <summary>
        /// Creates a HorizontalToggleSwitch and attaches it. No style is looked up here, so the
        /// switch keeps the look of its own template.
        /// </summary>
        public static HorizontalToggleSwitch AddToggleSwitch(FrameworkElement _mainObject, ToggleSwitchDictionary _style)
        {
            var toggle = new HorizontalToggleSwitch();
            AddChild(toggle, _mainObject);
            return toggle;
        }

        /// <summary>
        /// Builds a caption and a DateTimePicker. The picker always gets the fixed style key
        /// "DateTimePickerFilter", whatever the caller wants, and it takes the caption's font size.
        /// </summary>
        public static DateTimePicker AddDateTimePicker(FrameworkElement mainObject, string fieldKey, LabelDictionary labelStyle)
        {
            if (!fieldKey.EndsWith(":"))
            {
                fieldKey += ":";
            }
            var label = AddControlLabel(fieldKey, labelStyle);
            var stackPanel = AddControlStackPanel();
            var dateTimePicker = new DateTimePicker();
            dateTimePicker.Style = GetStyle("DateTimePickerFilter");
            dateTimePicker.FontSize = label.FontSize;
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(dateTimePicker);
            AddChild(stackPanel, mainObject);
            return dateTimePicker;
        }

        /// <summary>
        /// Creates a styled WPF Separator. The alias at the top picks the WPF control instead of
        /// the LiveCharts separator, which has the same name.
        /// </summary>
        public static Separator AddSeparator(FrameworkElement mainObject, SeparatorDictionary style)
        {
            var separator = new Separator
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(separator, mainObject);

            return separator;
        }

        /// <summary>
        /// Adds the separator, then sets its dock side. The dock side only has an effect when the
        /// parent is a DockPanel.
        /// </summary>
        public static Separator AddSeparator(FrameworkElement mainObject, SeparatorDictionary style, Dock dock)
        {
            var separator = AddSeparator(mainObject, style);
            DockPanel.SetDock(separator, dock);
            return separator;
        }

        /// <summary>
        /// Builds a caption with ":" always appended, plus a DatePicker that takes the caption's
        /// font size from the caption style.
        /// </summary>
        public static DatePicker AddDatePicker(FrameworkElement mainObject, string labelText, LabelDictionary labelStyle, DatePickerDictionary pickerDictionary)
        {
            var label = AddControlLabel(labelText + ":", labelStyle);
            var stackPanel = AddControlStackPanel();
            var datePicker = new DatePicker
            {
                Style = GetStyle(pickerDictionary.ToString()),
                FontSize = label.FontSize
            };
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(datePicker);
            AddChild(stackPanel, mainObject);
            return datePicker;
        }

        /// <summary>
        /// Creates an Expander whose header is an element the caller supplies. The body is empty
        /// until something is attached to the expander, which AddChild does by setting its Content.
        /// </summary>
        public static Expander AddExpander(FrameworkElement mainObject, FrameworkElement header, ExpanderDictionary style)
        {
            var expander = new Expander
            {
                Style = GetStyle(style.ToString()),
                Header = header
            };

            AddChild(expander, mainObject);

            return expander;
        }

        /// <summary>
        /// For a text header, a Label is made through AddLabel with a null parent. AddChild ignores
        /// a null parent, so the label stays unattached and can become the header.
        /// </summary>
        public static Expander AddExpander(FrameworkElement mainObject, string header, ExpanderDictionary style)
        {
            var expander = new Expander
            {
                Style = GetStyle(style.ToString()),
                Header = AddLabel(null, header, LabelDictionary.LabelExpanderTitle)
            };

            AddChild(expander, mainObject);

            return expander;
        }

        /// <summary>
        /// Builds a filter area: a body-styled Expander docked at the top, holding a DockPanel that
        /// holds a ScrollViewer. Filter controls go into the returned ScrollViewer, and the
        /// Expander is returned so callers can collapse it.
        /// </summary>
        public static (ScrollViewer, Expander) AddExpanderForFilter(FrameworkElement mainObject, string header)
        {
            var expander = AddExpander(mainObject, header, ExpanderDictionary.ExpanderBody);
            // The Expander control itself is left out of keyboard Tab navigation.
            expander.IsTabStop = false;
            DockPanel.SetDock(expander, Dock.Top);

            // The DockPanel becomes the expander's Content, and the ScrollViewer becomes the
            // DockPanel's child.
            var scrollViewer = AddScrollView(AddDockPanel(expander, DockPanelDictionary.DockPanelTabHeader), ScrollViewDictionary.ScrollViewBase);
            return (scrollViewer, expander);
        }

        /// <summary>
        /// Creates a styled ListView. AddChild gives it its items one by one, through the
        /// ItemsControl branch.
        /// </summary>
        public static ListView AddListView(FrameworkElement _mainObject, ListViewDictionary _style = ListViewDictionary.ListViewDefault)
        {
            var listView = new ListView
            {
                Style = GetStyle(_style.ToString()),
            };

            AddChild(listView, _mainObject);

            return listView;
        }

        /// <summary>
        /// Creates a styled Grid. Row and column definitions, and the placement of children, are
        /// left to the caller.
        /// </summary>
        public static Grid AddGrid(FrameworkElement mainObject, GridDictionary style)
        {
            var grid = new Grid
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(grid, mainObject);

            return grid;
        }

        /// <summary>
        /// Creates a GroupBox with a text header. GroupBox is a ContentControl, so attaching a
        /// second child to it through AddChild replaces the first.
        /// </summary>
        public static GroupBox AddGroupBox(FrameworkElement mainObject, string header, GroupBoxDictionary style)
        {
            var groupBox = new GroupBox
            {
                Header = header,
                Style = GetStyle(style.ToString()),
            };

            AddChild(groupBox, mainObject);

            return groupBox;
        }

        /// <summary>
        /// Same as the text overload, but the header is any element.
        /// </summary>
        public static GroupBox AddGroupBox(FrameworkElement mainObject, FrameworkElement header, GroupBoxDictionary style)
        {
            var groupBox = new GroupBox
            {
                Header = header,
                Style = GetStyle(style.ToString()),
            };

            AddChild(groupBox, mainObject);

            return groupBox;
        }

        /// <summary>
        /// Creates an Image from a System.Drawing Bitmap. A null bitmap leaves Source empty, and a
        /// null parent returns the image unattached.
        /// </summary>
        public static System.Windows.Controls.Image AddImage(FrameworkElement mainObject, Bitmap bitmap, ImageDictionary style)
        {
            var image = new System.Windows.Controls.Image();
            image.Style = GetStyle(style.ToString());
            if (bitmap != null)
            {
                image.Source = GetImageResource(bitmap);
            }
            if (mainObject != null)
            {
                AddChild(image, mainObject);
            }
            return image;
        }

        /// <summary>
        /// Byte-array version. The bytes are converted to an image source only when they are not
        /// null.
        /// </summary>
        public static System.Windows.Controls.Image AddImage(FrameworkElement mainObject, byte[] bytes, ImageDictionary style)
        {
            var image = new System.Windows.Controls.Image();
            image.Style = GetStyle(style.ToString());
            if (bytes != null)
            {
                image.Source = GetImageResource(bytes);
            }
            if (mainObject != null)
            {
                AddChild(image, mainObject);
            }
            return image;
        }

        /// <summary>
        /// ImageSource version. The source is used as it is, with no conversion.
        /// </summary>
        public static System.Windows.Controls.Image AddImage(FrameworkElement mainObject, ImageSource imageSource, ImageDictionary style)
        {
            var image = new System.Windows.Controls.Image();
            image.Style = GetStyle(style.ToString());
            if (imageSource != null)
            {
                image.Source = imageSource;
            }
            if (mainObject != null)
            {
                AddChild(image, mainObject);
            }
            return image;
        }

        /// <summary>
        /// BitmapSource version. It keeps the same rules for null input as the other AddImage
        /// overloads.
        /// </summary>
        public static System.Windows.Controls.Image AddImage(FrameworkElement mainObject, BitmapSource bitmapSource, ImageDictionary style)
        {
            var image = new System.Windows.Controls.Image();
            image.Style = GetStyle(style.ToString());
            if (bitmapSource != null)
            {
                image.Source = bitmapSource;
            }
            if (mainObject != null)
            {
                AddChild(image, mainObject);
            }
            return image;
        }

        /// <summary>
        /// Converts a GDI+ Bitmap to a WPF BitmapImage through the ToBitmapImage extension.
        /// </summary>
        public static BitmapImage GetImageResource(Bitmap _bitMap)
        {
            return _bitMap.ToBitmapImage();
        }

        /// <summary>
        /// Converts raw image bytes to a BitmapImage through the byte-array ToBitmapImage
        /// extension.
        /// </summary>
        public static BitmapImage GetImageResource(byte[] _bitMap)
        {
            return _bitMap.ToBitmapImage();
        }

        /// <summary>
        /// The path is treated as a relative URI. An absolute file path will not resolve through
        /// this overload.
        /// </summary>
        public static BitmapImage GetImageResource(string _path)
        {
            return new BitmapImage(new Uri(_path, UriKind.Relative));
        }

        /// <summary>
        /// Creates a styled ScrollViewer. Being a ContentControl, it holds a single child, set
        /// through AddChild.
        /// </summary>
        public static ScrollViewer AddScrollView(FrameworkElement mainObject, ScrollViewDictionary style)
        {
            var scrollViewer = new ScrollViewer
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(scrollViewer, mainObject);

            return scrollViewer;
        }

        /// <summary>
        /// Creates a bare TextBlock showing fieldKey as its text, with no caption and no tooltip,
        /// and attaches it directly to mainObject.
        /// </summary>
        public static TextBlock AddTextBlock(FrameworkElement mainObject, string fieldKey, TextBlockDictionary style = TextBlockDictionary.TextBlockBase)
        {
            var textBlock = new TextBlock
            {
                Style = GetStyle(style.ToString()),
                Text = fieldKey,
            };

            AddChild(textBlock, mainObject);

            return textBlock;
        }

        /// <summary>
        /// Shared body of the captioned TextBlock builders. With a null parent, it returns an
        /// unattached TextBlock without caption or tooltip, and label stays null. Otherwise the
        /// TextBlock goes into a caption panel, with a caption only when fieldKey is not empty.
        /// </summary>
        private static TextBlock AddTextBlockBase(FrameworkElement mainObject, string fieldKey, TextBlockDictionary style, LabelDictionary styleLabel, out Label label)
        {
            label = null;
            var textBlock = new TextBlock();
            textBlock.Style = GetStyle(style.ToString());
            if (mainObject != null)
            {
                var stackPanel = AddControlStackPanel();
                if (!fieldKey.IsNullOrEmpties())
                {
                    if (!fieldKey.EndsWith(":"))
                    {
                        fieldKey += ":";
                    }
                    label = AddControlLabel(fieldKey, styleLabel);
                    stackPanel.Children.Add(label);

                    textBlock.FontSize = label.FontSize;
                }

                // The tooltip is bound to the block's own Text, so hovering shows the full text
                // even when the block is clipped, and it updates when Text changes.
                var tooltipBinding = new Binding("Text");
                tooltipBinding.Source = textBlock;
                textBlock.SetBinding(FrameworkElement.ToolTipProperty, tooltipBinding);

                stackPanel.Children.Add(textBlock);
                // A local Margin outranks the style's setter, so this zero margin replaces
                // whatever margin the caption-panel style gives.
                stackPanel.Margin = new Thickness(0);
                AddChild(stackPanel, mainObject);
            }

            return textBlock;
        }

        /// <summary>
        /// Public wrapper that discards the caption label returned by the base method.
        /// </summary>
        public static TextBlock AddTextBlock(FrameworkElement mainObject, string fieldKey, TextBlockDictionary style, LabelDictionary styleLabel = LabelDictionary.LabelAddControl)
        {
            return AddTextBlockBase(mainObject, fieldKey, style, styleLabel, out var _);
        }

        /// <summary>
        /// Shared body of the image-and-text buttons. Content ends up as a StackPanel holding an
        /// optional image, present when _bitmap is not null, and an optional caption label, present
        /// when _fieldKey is not empty. With btnDict null, no button style is set here.
        /// </summary>
        private static ButtonCust AddButtonBase(
            FrameworkElement _mainObject,
            string _fieldKey,
            Bitmap _bitmap,
            ImageDictionary imageDictionary = ImageDictionary.ImageButtonBase,
            LabelDictionary? labelDictionary = LabelDictionary.LabelPanelButtonBase,
            ButtonDictionary? btnDict = null)
        {
            var button = new ButtonCust();

            // This text content is temporary; the panel assigned further down replaces it.
            button.Content = _fieldKey;
            if (btnDict != null)
            {
                button.Style = GetStyle(btnDict.ToString());
            }

            var stackPanel = new StackPanel();
            stackPanel.Style = GetStyle(StackPanelDictionary.StackPanelButtonBase.ToString());

            if (_bitmap != null)
            {
                button.Image = new System.Windows.Controls.Image();
                button.Image.Style = GetStyle(imageDictionary.ToString());
                button.Image.Source = GetImageResource(_bitmap);
                stackPanel.Children.Add(button.Image);
            }

            if (!_fieldKey.IsNullOrEmpties())
            {
                button.Label = new Label();
                button.Label.Style = GetStyle(labelDictionary.ToString());
                button.Label.Content = _fieldKey;
                // The caption's FontSize is bound to the button's, so changing the button's font
                // size also resizes its caption.
                var fontSizeBinding = new Binding("FontSize");
                fontSizeBinding.Source = button;
                BindingOperations.SetBinding(button.Label, Control.FontSizeProperty, fontSizeBinding);
                stackPanel.Children.Add(button.Label);
            }

            button.Content = stackPanel;
            AddChild(button, _mainObject);
            return button;
        }

        /// <summary>
        /// Byte-array version. The bytes are turned into a Bitmap and passed to the Bitmap-based
        /// base, without a button style.
        /// </summary>
        private static ButtonCust AddButtonBase(
            FrameworkElement _mainObject,
            string _fieldKey,
            byte[] bytes,
            ImageDictionary imageDictionary = ImageDictionary.ImageButtonBase,
            LabelDictionary labelDictionary = LabelDictionary.LabelPanelButtonBase)
        {
            return AddButtonBase(
                _mainObject,
                _fieldKey,
                bytes.ToBitmap(),
                imageDictionary,
                labelDictionary);
        }

        /// <summary>
        /// Makes an unattached caption label in the pop-up style, with fieldKey as its text, then
        /// builds the pop-up button around it.
        /// </summary>
        public static ButtonCust AddButtonPopUp(
            FrameworkElement mainObject,
            string fieldKey,
            Bitmap bitmap)
        {
            Label label = AddLabel(null, fieldKey, LabelDictionary.LabelPopUpButton);
            return AddButtonPopUp(mainObject, fieldKey, bitmap, label);
        }

        /// <summary>
        /// Image-only button: fieldKey is null, so AddButtonBase adds no caption label.
        /// </summary>
        public static ButtonCust AddButton(FrameworkElement mainObject, byte[] bytes, ButtonDictionary buttonDictionary, ImageDictionary imageDictionary)
        {
            return AddButtonBase(mainObject, null, bytes.ToBitmap(), imageDictionary, LabelDictionary.LabelPanelButtonBase, buttonDictionary);
        }

        /// <summary>
        /// Builds a button with a styled image and, optionally, a caller-supplied label. When
        /// fieldKey is not empty it replaces the label's text. The label is added to the button's
        /// panel, so it must not already belong to another parent; WPF throws in that case.
        /// </summary>
        public static ButtonCust AddButton(FrameworkElement mainObject, string fieldKey, Bitmap bitmap, Label label, ButtonDictionary buttonDictionary, ImageDictionary imageDictionary)
        {
            ButtonCust button = new ButtonCust();
            button.Style = GetStyle(buttonDictionary.ToString());
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = GetStyle(StackPanelDictionary.StackPanelPopUpButton.ToString());
            button.Image = new System.Windows.Controls.Image();
            button.Image.Style = GetStyle(imageDictionary.ToString());
            button.Image.Source = GetImageResource(bitmap);
            stackPanel.Children.Add(button.Image);
            if (label != null)
            {
                button.Label = label;

                if (!fieldKey.IsNullOrEmpties())
                {
                    button.Label.Content = fieldKey;
                }

                AddChild(button.Label, stackPanel);
                var fontSizeBinding = new Binding("FontSize");
                fontSizeBinding.Source = button;
                // The binding makes the label follow the button's font size, as in AddButtonBase.
                BindingOperations.SetBinding(label, Control.FontSizeProperty, fontSizeBinding);
            }
            button.Content = stackPanel;
            AddChild(button, mainObject);
            return button;
        }

        /// <summary>
        /// Builds an image-only button with a pop-up-style panel. No caption label is created or
        /// bound.
        /// </summary>
        public static ButtonCust AddButton(FrameworkElement mainObject, Bitmap bitmap, LabelDictionary labelDictionary, ButtonDictionary buttonDictionary, ImageDictionary imageDictionary)
        {
            ButtonCust button = new ButtonCust();
            button.Style = GetStyle(buttonDictionary.ToString());
            StackPanel stackPanel = new StackPanel();
            stackPanel.Style = GetStyle(StackPanelDictionary.StackPanelPopUpButton.ToString());
            button.Image = new System.Windows.Controls.Image();
            button.Image.Style = GetStyle(imageDictionary.ToString());
            button.Image.Source = GetImageResource(bitmap);
            stackPanel.Children.Add(button.Image);
            button.Content = stackPanel;
            AddChild(button, mainObject);
            return button;
        }

        /// <summary>
        /// Builds a pop-up-styled button from an image and a caller-supplied label. The label keeps
        /// its own text; fieldKey only becomes the temporary Content, which the panel replaces at
        /// the end. The label must not be null, because it is added to a panel.
        /// </summary>
        public static ButtonCust AddButtonPopUp(
            FrameworkElement mainObject,
            string fieldKey,
            Bitmap bitmap,
            Label label)
        {
            var button = new ButtonCust();
            button.Style = GetStyle(ButtonDictionary.ButtonPopUp.ToString());
            button.Content = fieldKey;
            button.Label = label;

            var stackPanel = new StackPanel();
            stackPanel.Style = GetStyle(StackPanelDictionary.StackPanelPopUpButton.ToString());

            button.Image = new System.Windows.Controls.Image();
            button.Image.Style = GetStyle(ImageDictionary.ImageButtonPopUp.ToString());
            button.Image.Source = GetImageResource(bitmap);
            stackPanel.Children.Add(button.Image);

            // The label is placed after the image, so the caption appears after it in the panel's
            // layout direction.
            AddChild(label, stackPanel);
            var fontSizeBinding = new Binding("FontSize");
            fontSizeBinding.Source = button;
            BindingOperations.SetBinding(label, Control.FontSizeProperty, fontSizeBinding);
            button.Content = stackPanel;

            AddChild(button, mainObject);
            return button;
        }

        /// <summary>
        /// Byte-array version. The bytes are converted with ToBitmap and passed to the Bitmap
        /// version.
        /// </summary>
        public static ButtonCust AddButtonPopUp(
            FrameworkElement mainObject,
            string fieldKey,
            byte[] bytes,
            Label label)
        {
            return AddButtonPopUp(mainObject, fieldKey, bytes.ToBitmap(), label);
        }

        /// <summary>
        /// Builds a home-panel button: an image above or beside a Label whose content is a
        /// TextBlock, so the text can wrap through its style. The button goes into the GroupBox's
        /// current Content. That content must already be a FrameworkElement: a string throws on the
        /// cast, and a null content leaves the button unattached.
        /// </summary>
        public static ButtonCust AddButtonHomePanel(GroupBox groupBox, string fieldKey, Bitmap bitmap)
        {
            var button = new ButtonCust();
            var textBlock = new TextBlock();
            textBlock.Style = GetStyle(TextBlockDictionary.TextBlockButtonHomePanel.ToString());
            button.Style = GetStyle(ButtonDictionary.ButtonHome.ToString());
            var stackPanel = new StackPanel();
            stackPanel.Style = GetStyle(StackPanelDictionary.StackPanelHomeButton.ToString());
            var image = new System.Windows.Controls.Image();
            image.Style = GetStyle(ImageDictionary.ImageButtonHome.ToString());
            var label = new Label();
            label.Style = GetStyle(LabelDictionary.LabelButtonHome.ToString());

            textBlock.Text = fieldKey;
            label.Content = textBlock;
            image.Source = GetImageResource(bitmap);

            stackPanel.Children.Add(image);
            stackPanel.Children.Add(label);

            button.Content = stackPanel;
            AddChild(button, (FrameworkElement)groupBox.Content);
            return button;
        }

        /// <summary>
        /// Cade se non trova un stackPanel con dentro l'immagine, e non cambia nulla.
        /// </summary>
        public static void ChangeImageButton(this ButtonCust buttonCust, Bitmap bitmap)
        {
            if (buttonCust.Content is StackPanel stackPanel)
            {
                // Only Images that are direct children of the content panel are changed. An image
                // nested deeper is left as it is.
                foreach (var child in stackPanel.Children)
                {
                    if (child is System.Windows.Controls.Image image)
                    {
                        image.Source = GetImageResource(bitmap);
                    }
                }
            }
        }

        /// <summary>
        /// Byte-array version of AddButtonHomePanel. The bytes are turned into a Bitmap and passed
        /// on.
        /// </summary>
        public static ButtonCust AddButtonHomePanel(GroupBox groupBox, string fieldKey, byte[] bytes)
        {
            return AddButtonHomePanel(groupBox, fieldKey, bytes.ToBitmap());
        }

        /// <summary>
        /// Builds the button through AddButtonBase, which sets no button style, then applies the
        /// given style. The button is already attached when its style is set.
        /// </summary>
        public static ButtonCust AddButton(
            FrameworkElement _mainObject,
            string _fieldKey,
            Bitmap _bitmap,
            ButtonDictionary style,
            ImageDictionary imageDictionary = ImageDictionary.ImageButtonBase,
            LabelDictionary labelDictionary = LabelDictionary.LabelPanelButtonBase)
        {
            var button = AddButtonBase(
                _mainObject,
                _fieldKey,
                _bitmap,
                imageDictionary,
                labelDictionary);
            button.Style = GetStyle(style.ToString());
            return button;
        }

        /// <summary>
        /// A null or empty byte array gives a null bitmap, so the button has no image and only the
        /// text caption.
        /// </summary>
        public static ButtonCust AddButton(
                                        FrameworkElement _mainObject,
                                        string _fieldKey,
                                        byte[] bytes,
                                        ButtonDictionary style,
                                        ImageDictionary imageDictionary = ImageDictionary.ImageButtonBase,
                                        LabelDictionary labelDictionary = LabelDictionary.LabelPanelButtonBase)
        {
            return AddButton(
                _mainObject,
                _fieldKey,
                bytes != null && bytes.Any() ? bytes.ToBitmap() : null,
                style,
                imageDictionary,
                labelDictionary);
        }

        /// <summary>
        /// Shared body of the checkbox builders. An empty fieldKey attaches a bare CheckBox.
        /// Otherwise the box and a caption, with ":" appended if missing, go into a caption panel.
        /// Visibility.Hidden keeps the caption's space, so a row with a hidden caption stays
        /// aligned with its neighbours.
        /// </summary>
        private static CheckBox AddCheckBoxBase(FrameworkElement _mainObject, string fieldKey, LabelDictionary _style, CheckBoxDictionary _styleCheckBox, bool _showLabel, bool _defaultValue, bool firstCheckBox)
        {
            var control = new CheckBox();
            control.IsChecked = _defaultValue;
            control.Style = GetStyle(_styleCheckBox.ToString());
            if (fieldKey.IsNullOrEmpties())
            {
                AddChild(control, _mainObject);
            }
            else
            {
                var panel = AddControlStackPanel();
                if (!fieldKey.EndsWith(":"))
                {
                    fieldKey += ":";
                }
                var label = AddControlLabel(fieldKey, _style);
                control.FontSize = label.FontSize;
                if (!_showLabel)
                {
                    label.Visibility = Visibility.Hidden;
                }
                // With firstCheckBox set, the box comes before the caption, as in "[x] Enabled:".
                // Otherwise the caption comes first.
                if (firstCheckBox)
                {
                    panel.Children.Add(control);
                    panel.Children.Add(label);
                }
                else
                {
                    panel.Children.Add(label);
                    panel.Children.Add(control);
                }
                AddChild(panel, _mainObject);
            }
            return control;
        }

        /// <summary>
        /// Public entry point. By default it shows the caption, starts unchecked, and puts the
        /// caption before the box.
        /// </summary>
        public static CheckBox AddCheckBox(FrameworkElement _mainObject, string _fieldKey, LabelDictionary _style = LabelDictionary.LabelAddControl, CheckBoxDictionary _styleCheckBox = CheckBoxDictionary.CheckBoxBody, bool _showLabel = true, bool _defaultValue = false, bool firstCheckBox = false)
        {
            return AddCheckBoxBase(_mainObject, _fieldKey, _style, _styleCheckBox, _showLabel, _defaultValue, firstCheckBox);
        }

        /// <summary>
        /// Shared body of the ComboBox builders. A supplied label is reused as it is; otherwise one
        /// is made from labelText with ":" appended. The items panel is changed to a
        /// VirtualizingStackPanel, so a long list only builds containers for the visible rows.
        /// </summary>
        private static ComboBox AddComboBoxBase(FrameworkElement mainObject, string labelText, LabelDictionary style = LabelDictionary.LabelAddControl, Label label = null, ComboboxDictionary styleCmb = ComboboxDictionary.ComboBoxBody)
        {
            if (label == null)
            {
                label = AddControlLabel(labelText + ":", style);
            }
            var stackPanel = AddControlStackPanel();
            var comboBox = new ComboBox();
            comboBox.Style = GetStyle(styleCmb.ToString());
            comboBox.FontSize = label.FontSize;
            comboBox.ItemsPanel = new ItemsPanelTemplate();
            comboBox.ItemsPanel.VisualTree = new FrameworkElementFactory(typeof(VirtualizingStackPanel));
            // After the drop-down closes, the selected text is cleared so that the next keystroke
            // does not overwrite the chosen entry.
            comboBox.DropDownClosed += ComboBox_DropDownClosed;
            comboBox.KeyUp += (sender, e) =>
            {
                // Gestito l'evento molto prima per evitare problemi con la combo come il codice finito d'utilizzo sbaglaito e poi la gestione del cancella
                if (comboBox.Text.IsNullOrEmpties())
                {
                    // Clearing both SelectedValue and SelectedItem leaves no selection behind, so
                    // code bound to either one sees null.
                    comboBox.SelectedValue = null;
                    comboBox.SelectedItem = null;
                }
            };
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(comboBox);
            AddChild(stackPanel, mainObject);
            return comboBox;
        }
        /// <summary>
        /// Overload that accepts a ready caption Label and always uses the LabelBase caption style.
        /// </summary>
        public static ComboBox AddComboBox(FrameworkElement mainObject, string fieldKey, Label label = null, ComboboxDictionary styleCmb = ComboboxDictionary.ComboBoxBody)
        {
            return AddComboBoxBase(mainObject, fieldKey, LabelDictionary.LabelBase, label, styleCmb);
        }

        /// <summary>
        /// Extension overload that builds its own caption with the given label style.
        /// </summary>
        public static ComboBox AddComboBox(this FrameworkElement mainObject, string fieldKey, LabelDictionary style = LabelDictionary.LabelBase, ComboboxDictionary styleCmb = ComboboxDictionary.ComboBoxBody)
        {
            return AddComboBoxBase(mainObject, fieldKey, style, null, styleCmb);
        }

        /// <summary>
        /// Builds a caption and a VirtualComboBox that takes its items page by page from
        /// itemProvider, itemPerPage at a time, showing displayPath and selecting valuePath. It has
        /// the same virtualized panel, closing behaviour and clearing on empty text as
        /// AddComboBoxBase. Pressing F1 calls Refresh on the combo.
        /// </summary>
        public static VirtualComboBox<T> AddVirtualComboBox<T>(
            FrameworkElement mainObject,
            string fieldKey,
            IItemsProvider<T> itemProvider,
            int itemPerPage,
            string displayPath,
            string valuePath,
            LabelDictionary style = LabelDictionary.LabelBase,
            ComboboxDictionary styleCmb = ComboboxDictionary.ComboBoxBody) where T : Models, new()
        {
            var label = AddControlLabel(fieldKey + ":", style);
            var stackPanel = AddControlStackPanel();
            var comboBox = new VirtualComboBox<T>(itemProvider, itemPerPage, displayPath, valuePath);
            comboBox.Style = GetStyle(styleCmb.ToString());
            comboBox.FontSize = label.FontSize;
            comboBox.ItemsPanel = new ItemsPanelTemplate();
            comboBox.ItemsPanel.VisualTree = new FrameworkElementFactory(typeof(VirtualizingStackPanel));
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(comboBox);
            AddChild(stackPanel, mainObject);
            comboBox.DropDownClosed += ComboBox_DropDownClosed;
            comboBox.PreviewKeyUp += (sender, e) =>
            {
                if (e.Key == Key.F1)
                {
                    comboBox.Refresh();
                }
            };
            comboBox.KeyUp += (sender, e) =>
            {
                // Gestito l'evento molto prima per evitare problemi con la combo come il codice finito d'utilizzo sbaglaito e poi la gestione del cancella
                if (comboBox.Text.IsNullOrEmpties())
                {
                    comboBox.SelectedValue = null;
                    comboBox.SelectedItem = null;
                }
            };
            // Text search is turned off, so typing does not move the selection to matching items.
            comboBox.IsTextSearchEnabled = false;
            return comboBox;
        }

        /// <summary>
        /// After the drop-down closes, the editable text is deselected so the next keystroke does
        /// not overwrite the whole chosen text. A non-editable combo has no TextBox in its template
        /// and is left as it is.
        /// </summary>
        private static void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // sender as ComboBox gives null for any other sender. GetDescendantByType then returns
            // null and the handler exits.
            TextBox textBox = (TextBox)GetDescendantByType(sender as ComboBox, typeof(TextBox));
            if (textBox == null) { return; }
            textBox.SelectionStart = 0;
            textBox.SelectionLength = 0;
        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns the first element whose runtime type
        /// is exactly type; subclasses do not match, unlike FindVisualChild. Applying templates on
        /// the way creates the template parts of controls that have not been laid out yet, so the
        /// search also works right after creation.
        /// </summary>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) { return null; }
            if (element.GetType() == type) { return element; }
            Visual foundElement = null;
            if (element is FrameworkElement) { (element as FrameworkElement).ApplyTemplate(); }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                foundElement = GetDescendantByType(VisualTreeHelper.GetChild(element, i) as Visual, type);
                if (foundElement != null) { break; }
            }
            return foundElement;
        }

        /// <summary>
        /// Fills a ComboBox with one KeyValue per enum member. The shown text is localized and the
        /// selected value is the member's int value, so SelectedValue returns an int.
        /// </summary>
        public static void AddSourceEnum(this System.Windows.Controls.ComboBox combobox, Type enumerator, ResourceManager rm = null)
        {
            combobox.DisplayMemberPath = "Display";
            combobox.SelectedValuePath = "Value";
            combobox.ItemsSource = GetSourceEnum(enumerator, rm);
        }

        /// <summary>
        /// Builds Display/Value pairs for every value of the enum, in the order Enum.GetValues
        /// returns them, which is by unsigned value. Each display name is looked up by enum type
        /// name and member name. Any exception, such as one from an enum whose underlying type is
        /// not int and so cannot be unboxed to int, is logged, and an empty array is returned.
        /// </summary>
        public static KeyValue[] GetSourceEnum(Type enumerator, ResourceManager rm = null)
        {
            try
            {
                List<KeyValue> items = new List<KeyValue>();
                MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
                foreach (int entry in Enum.GetValues(enumerator))
                {
                    items.Add(new KeyValue()
                    {
                        Display = messageDictionary.GetNameFromEnumValue(enumerator.Name, Enum.GetName(enumerator, entry), rm),
                        Value = entry
                    });
                }
                return items.ToArray();
            }
            catch (Exception ex)
            {
                Logger.DebugError(ex);
                return Array.Empty<KeyValue>();
            }
        }

        /// <summary>
        /// Returns pairs only for members whose value appears in include. The output follows the
        /// enum's own order, not the order of include. Display uses the member name and Value its
        /// ToInt conversion. Exceptions are logged and give an empty array.
        /// </summary>
        public static KeyValue[] GetSourceEnum<T>(T[] include, ResourceManager rm = null)
        {
            try
            {
                List<KeyValue> items = new List<KeyValue>();
                MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
                // EnumsNET's All selection lists every declared member. When two names share a
                // value and that value is included, both names produce an entry.
                List<EnumsNET.EnumMember> entries = EnumsNET.Enums.GetMembers(typeof(T), EnumsNET.EnumMemberSelection.All).ToList();
                foreach (var entry in entries)
                {
                    if (include.Contains((T)entry.Value))
                    {
                        items.Add(new KeyValue()
                        {
                            Display = messageDictionary.GetNameFromEnumValue(typeof(T).Name, entry.ToString(), rm),
                            Value = entry.Value.ToInt()
                        });
                    }
                }
                return items.ToArray();
            }
            catch (Exception ex)
            {
                Logger.DebugError(ex);
                return Array.Empty<KeyValue>();
            }
        }

        /// <summary>
        /// Converts every value of the enum to T through the ToEnum extension. This method has no
        /// try/catch, so a failure to unbox a value to int reaches the caller.
        /// </summary>
        public static T[] ListEnum<T>(Type enumerator) where T : struct, IConvertible
        {
            List<T> items = new List<T>();
            foreach (int entry in Enum.GetValues(enumerator))
            {
                items.Add(entry.ToEnum<T>());
            }
            return items.ToArray();
        }

        /// <summary>
        /// Fills a ComboBox from an enum. With avoidNoneValue, a blank entry with a null Value is
        /// inserted just before the member whose value is 0. The zero member is still listed. For
        /// example, {None=0, A=1} gives a blank entry, then None, then A. An enum without a zero
        /// value gets no blank entry.
        /// </summary>
        public static void AddSourceEnum(System.Windows.Controls.ComboBox combobox, Type enumerator, bool avoidNoneValue, ResourceManager rm = null)
        {
            if (avoidNoneValue)
            {
                // KeyValueNull is used here because the blank entry needs a null Value, which lets
                // SelectedValue become null.
                List<KeyValueNull> items = new List<KeyValueNull>();
                combobox.DisplayMemberPath = "Display";
                combobox.SelectedValuePath = "Value";
                MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
                foreach (int entry in Enum.GetValues(enumerator))
                {
                    if (avoidNoneValue && entry == 0)
                    {
                        items.Add(new KeyValueNull()
                        {
                            Display = "",
                            Value = null
                        });
                    }
                    items.Add(new KeyValueNull()
                    {
                        Display = messageDictionary.GetNameFromEnumValue(enumerator.Name, Enum.GetName(enumerator, entry), rm),
                        Value = entry
                    });
                }
                combobox.ItemsSource = items.ToArray();
                return;
            }
            // Without avoidNoneValue, the result matches GetSourceEnum but has no exception
            // handling.
            List<KeyValue> items1 = new List<KeyValue>();
            combobox.DisplayMemberPath = "Display";
            combobox.SelectedValuePath = "Value";
            MessageDictonaryManager messageDictionary1 = MessageDictonaryManager.Instance();
            foreach (int entry in Enum.GetValues(enumerator))
            {
                items1.Add(new KeyValue()
                {
                    Display = messageDictionary1.GetNameFromEnumValue(enumerator.Name, Enum.GetName(enumerator, entry), rm),
                    Value = entry
                });
            }
            combobox.ItemsSource = items1.ToArray();
        }

        /// <summary>
        /// Lists only the enum values found in arrayInt, in enum order. No ResourceManager is
        /// passed, so display names come from the dictionary's default source.
        /// </summary>
        public static void AddSourceEnum(System.Windows.Controls.ComboBox combobox, Type enumerator, params int[] arrayInt)
        {
            List<KeyValue> items = new List<KeyValue>();
            combobox.DisplayMemberPath = "Display";
            combobox.SelectedValuePath = "Value";
            MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
            foreach (int entry in Enum.GetValues(enumerator))
            {
                if (arrayInt.Contains(entry))
                {
                    items.Add(new KeyValue()
                    {
                        Display = messageDictionary.GetNameFromEnumValue(enumerator.Name, Enum.GetName(enumerator, entry)),
                        Value = entry
                    });
                }
            }
            combobox.ItemsSource = items.ToArray();
        }

        /// <summary>
        /// Lists every enum value except those in exclude, in enum order, with display names taken
        /// through rm.
        /// </summary>
        public static void AddSourceEnum(System.Windows.Controls.ComboBox combobox, Type enumerator, ResourceManager rm, List<int> exclude)
        {
            List<KeyValue> items = new List<KeyValue>();
            combobox.DisplayMemberPath = "Display";
            combobox.SelectedValuePath = "Value";
            MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
            foreach (int entry in Enum.GetValues(enumerator))
            {
                if (!exclude.Contains(entry))
                {
                    items.Add(new KeyValue()
                    {
                        Display = messageDictionary.GetNameFromEnumValue(enumerator.Name, Enum.GetName(enumerator, entry), rm),
                        Value = entry
                    });
                }
            }
            combobox.ItemsSource = items.ToArray();
        }

        /// <summary>
        /// params version of the exclusion overload. Passing no values excludes nothing.
        /// </summary>
        public static void AddSourceEnum(System.Windows.Controls.ComboBox combobox, Type enumerator, ResourceManager rm, params int[] exclude)
        {
            List<KeyValue> items = new List<KeyValue>();
            combobox.DisplayMemberPath = "Display";
            combobox.SelectedValuePath = "Value";
            MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
            foreach (int entry in Enum.GetValues(enumerator))
            {
                if (!exclude.Contains(entry))
                {
                    items.Add(new KeyValue()
                    {
                        Display = messageDictionary.GetNameFromEnumValue(enumerator.Name, Enum.GetName(enumerator, entry), rm),
                        Value = entry
                    });
                }
            }
            combobox.ItemsSource = items.ToArray();
        }

        /// <summary>
        /// Lists exactly the given enum values, in argument order and without sorting. Each display
        /// name is looked up under that value's own enum type name, so values from different enums
        /// can be mixed in one list. Value parses the name back and casts it to int.
        /// </summary>
        public static void AddSourceEnum(System.Windows.Controls.ComboBox combobox, params Enum[] enumerator)
        {
            List<KeyValue> items = new List<KeyValue>();
            combobox.DisplayMemberPath = "Display";
            combobox.SelectedValuePath = "Value";
            MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
            for (int i = 0; i < enumerator.Length; i++)
            {
                items.Add(new KeyValue()
                {
                    Display = messageDictionary.GetNameFromEnumValue(enumerator[i].GetType().Name, enumerator[i].ToString()),
                    Value = (int)Enum.Parse(enumerator[i].GetType(), enumerator[i].ToString())
                });
            }
            combobox.ItemsSource = items.ToArray();
        }

        /// <summary>
        /// Binds any collection with caller-chosen member paths. An exception from setting
        /// ItemsSource, which WPF throws for instance when Items already holds items added
        /// directly, is logged. The paths set before it stay set.
        /// </summary>
        public static void AddSource(System.Windows.Controls.ComboBox combobox, IEnumerable source, string valuePath, string displayPath)
        {
            try
            {
                combobox.DisplayMemberPath = displayPath;
                combobox.SelectedValuePath = valuePath;
                combobox.ItemsSource = source;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// A plain string array needs no member paths; the selected value is the string itself.
        /// </summary>
        public static void AddSource(System.Windows.Controls.ComboBox combobox, string[] source)
        {
            combobox.ItemsSource = source;
        }

        /// <summary>
        /// Fills a CheckComboBox with enum pairs sorted by display text and returns them. The pairs
        /// are returned even when combobox is null, so callers can use the list to look up values.
        /// </summary>
        public static KeyValue[] AddSourceEnum(this Xceed.Wpf.Toolkit.CheckComboBox combobox, Type enumerator, ResourceManager rm = null)
        {
            KeyValue[] items = GetSourceEnum(enumerator, rm).OrderBy(o => o.Display).ToArray();
            if (combobox != null)
            {
                combobox.DisplayMemberPath = "Display";
                combobox.ValueMemberPath = "Value";
                combobox.ItemsSource = items;
            }
            return items;
        }

        /// <summary>
        /// Lists every enum value except those given in exclude, sorted by display text.
        /// Cast&lt;int&gt; unboxes each excluded enum value, which requires an int-based enum.
        /// </summary>
        public static void AddSourceEnum(Xceed.Wpf.Toolkit.CheckComboBox combobox, Type enumerator, ResourceManager rm, params Enum[] exclude)
        {
            List<KeyValue> items = new List<KeyValue>();
            combobox.DisplayMemberPath = "Display";
            combobox.ValueMemberPath = "Value";
            MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
            var excludeArray = exclude.Cast<int>().ToArray();
            foreach (int entry in Enum.GetValues(enumerator))
            {
                if (!excludeArray.Contains(entry))
                {
                    items.Add(new KeyValue()
                    {
                        Display = messageDictionary.GetNameFromEnumValue(enumerator.Name, Enum.GetName(enumerator, entry), rm),
                        Value = entry
                    });
                }
            }
            combobox.ItemsSource = items.OrderBy(o => o.Display).ToArray();
        }

        /// <summary>
        /// Lists exactly the given values, but sorted by display text, unlike the ComboBox version,
        /// which keeps argument order.
        /// </summary>
        public static void AddSourceEnum(Xceed.Wpf.Toolkit.CheckComboBox combobox, params Enum[] enumerator)
        {
            List<KeyValue> items = new List<KeyValue>();
            combobox.DisplayMemberPath = "Display";
            combobox.ValueMemberPath = "Value";
            MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
            for (int i = 0; i < enumerator.Length; i++)
            {
                items.Add(new KeyValue()
                {
                    Display = messageDictionary.GetNameFromEnumValue(enumerator[i].GetType().Name, enumerator[i].ToString()),
                    Value = (int)Enum.Parse(enumerator[i].GetType(), enumerator[i].ToString())
                });
            }
            combobox.ItemsSource = items.OrderBy(o => o.Display).ToArray();
        }

        /// <summary>
        /// An empty valuePath leaves ValueMemberPath as it was, for example set by the style or by
        /// an earlier call.
        /// </summary>
        public static void AddSource(Xceed.Wpf.Toolkit.CheckComboBox combobox, IEnumerable source, string valuePath, string displayPath)
        {
            combobox.DisplayMemberPath = displayPath;
            if (!valuePath.IsNullOrEmpties())
            {
                combobox.ValueMemberPath = valuePath;
            }
            combobox.ItemsSource = source;
        }

        /// <summary>
        /// Creates a styled DockPanel. With onTop set and a Panel as parent, it is inserted first
        /// instead of being appended.
        /// </summary>
        public static DockPanel AddDockPanel(FrameworkElement mainObject, DockPanelDictionary style, bool onTop = false)
        {
            var dockPanel = new DockPanel
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(dockPanel, mainObject, onTop);

            return dockPanel;
        }

        /// <summary>
        /// Shared body of the data grid builders. Users may add, delete, sort and resize rows and
        /// columns but not reorder them. Columns are not generated automatically, so they must come
        /// from AddColumns or AddColumnsButton. Both keyboard handlers here use Columns[0], so the
        /// grid needs at least one column before rows are edited.
        /// </summary>
        private static DataGridCustom AddDataGridBase(FrameworkElement _mainObject, int _freezeColumn)
        {
            var dataGrid = new DataGridCustom
            {
                CanUserAddRows = true,
                CanUserDeleteRows = true,
                CanUserSortColumns = true,
                CanUserResizeColumns = true,
                IsEnabled = true,
                AutoGenerateColumns = false,
                EnableRowVirtualization = true,
                CanUserReorderColumns = false,
            };
            dataGrid.KeyUp += (sender, e) =>
            {
                // Pressing Space on the new-item placeholder row moves to the first column and
                // begins editing, which starts a new row without using the mouse.
                if (e.Key == Key.Space)
                {
                    if (sender is DataGrid grid)
                    {
                        if (grid.CurrentItem == CollectionView.NewItemPlaceholder)
                        {
                            grid.CurrentColumn = grid.Columns[0];
                            grid.BeginEdit();
                        }
                    }
                }
            };
            dataGrid.InitializingNewItem += DataGrid_InitializingNewItem;
            AddChild(dataGrid, _mainObject);

            return dataGrid;
        }

        /// <summary>
        /// When the grid creates a new item, the current column moves to the first column, so
        /// editing of a fresh row starts there.
        /// </summary>
        private static void DataGrid_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                dataGrid.CurrentColumn = dataGrid.Columns[0];
            }
        }

        /// <summary>
        /// Creates the base grid, styles it, and adds two more key handlers. On Space, the base
        /// handler's KeyUp lambda runs before DataGrid_KeyUp because it was subscribed first.
        /// </summary>
        public static DataGridCustom AddDataGrid(FrameworkElement _mainObject, DataGridDictionary style = DataGridDictionary.DataGridBase)
        {
            var dataGrid = AddDataGridBase(_mainObject, 2);
            dataGrid.Style = GetStyle(style.ToString());
            dataGrid.KeyUp += DataGrid_KeyUp;
            dataGrid.PreviewKeyDown += DataGrid_PreviewKeyDown;
            return dataGrid;
        }

        /// <summary>
        /// Space on a cell of a DataGridComboBoxColumn begins editing that cell.
        /// </summary>
        private static void DataGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (sender is DataGrid dataGrid)
                {
                    if (dataGrid.CurrentColumn is DataGridComboBoxColumn)
                    {
                        dataGrid.BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Tab moves between editable columns by their Order value instead of visual position,
        /// skipping read-only columns. Columns with Order 0 or less, columns that do not implement
        /// IDataGridColumnName and the case of no current cell are left to the default Tab handling.
        /// </summary>
        private static void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                if (e.Key == Key.Tab)
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        var currentCell = dataGrid.CurrentCell;
                        // rende il precedente in ordine
                        var order = (currentCell.Column as IDataGridColumnName)?.Order ?? 0;
                        if (order > 0)
                        {
                            // minIndex starts at 0 and climbs, so the loop keeps the editable
                            // column with the largest Order below the current one. For Orders 1, 2
                            // (read-only), 3 and 5, Shift+Tab from 5 lands on 3.
                            int minIndex = 0;
                            DataGridColumn targetColumn = null;
                            foreach (var column in dataGrid.Columns)
                            {
                                if (column is IDataGridColumnName dataGridColumnName)
                                {
                                    if (dataGridColumnName.Order < order
                                        && dataGridColumnName.Order > minIndex
                                        && !dataGridColumnName.IsReadOnly)
                                    {
                                        minIndex = dataGridColumnName.Order;
                                        targetColumn = column;
                                    }
                                }
                            }

                            // With no earlier editable column, the key is not marked handled, so
                            // WPF's own Shift+Tab focus movement runs.
                            if (targetColumn is null)
                            {
                                return;
                            }

                            dataGrid.CurrentCell = new DataGridCellInfo(currentCell.Item, targetColumn);
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        var currentCell = dataGrid.CurrentCell;
                        // rende il successivo in ordine
                        var order = (currentCell.Column as IDataGridColumnName)?.Order ?? 0;
                        if (order > 0)
                        {
                            // maxIndex starts at int.MaxValue and shrinks, so the loop keeps the
                            // editable column with the smallest Order above the current one. For
                            // Orders 1, 2 (read-only), 3 and 5, Tab from 1 lands on 3.
                            int maxIndex = int.MaxValue;
                            DataGridColumn targetColumn = null;
                            foreach (var column in dataGrid.Columns)
                            {
                                if (column is IDataGridColumnName dataGridColumnName)
                                {
                                    if (dataGridColumnName.Order > order
                                        && dataGridColumnName.Order < maxIndex
                                        && !dataGridColumnName.IsReadOnly)
                                    {
                                        maxIndex = dataGridColumnName.Order;
                                        targetColumn = column;
                                    }
                                }
                            }

                            if (targetColumn is not null)
                            {
                                dataGrid.CurrentCell = new DataGridCellInfo(currentCell.Item, targetColumn);
                            }

                            // Forward Tab is swallowed even when no later column exists, so focus
                            // stays on the last editable cell instead of leaving the grid.
                            e.Handled = true;
                        }
                    }
                }
                else if (e.Key == Key.Delete && ((DataGridCustom)dataGrid).IsInEditMode == false)
                {
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape && ((DataGridCustom)dataGrid).IsInEditMode == false && dataGrid.SelectedItem == CollectionView.NewItemPlaceholder)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Focuses the first cell of the row at rowIndex. With row virtualization, a row that is
        /// scrolled out of view has no container, so nothing is focused.
        /// </summary>
        public static void SelectRowByIndex(System.Windows.Controls.DataGrid dataGrid, int rowIndex)
        {
            var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            if (row is not null)
            {
                DataGridCell cell = GetCell(dataGrid, rowIndex, 0);
                if (cell is not null)
                {
                    cell.Focus();
                }
            }
        }

        /// <summary>
        /// Finds a cell by row index. It returns null when the row container does not exist yet.
        /// </summary>
        public static DataGridCell GetCell(System.Windows.Controls.DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            return GetCell(dataGrid, row, columnIndex);
        }

        /// <summary>
        /// Finds the cell at the given column index inside a row container. If the row's template
        /// is not applied yet, it is applied and the search tried again. If the cell container is
        /// missing, the grid is asked to scroll it into view and the lookup is tried once more, so
        /// the result can still be null.
        /// </summary>
        public static DataGridCell GetCell(System.Windows.Controls.DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer is not null)
            {
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter is null)
                {
                    rowContainer.ApplyTemplate();
                    presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }

                if (presenter is not null)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    if (cell is null)
                    {
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a column bound to _keyColumn, which also becomes the header text. The binding is
        /// TwoWay by default. Text columns get the string format, combo columns bind through
        /// SelectedValueBinding, and checkbox columns bind IsChecked. Only these three ColumType
        /// values are handled; any other leaves column null, and setting its Header then throws.
        /// </summary>
        private static DataGridColumn AddColumnsBase(
                            System.Windows.Controls.DataGrid _dataGrid,
                            ColumType _columType,
                            string _keyColumn,
                            string _stringFormat = "",
                            BindingMode _bindingMode = BindingMode.TwoWay)
        {
            DataGridColumn column = null;
            var binding = new Binding(_keyColumn);
            binding.Mode = _bindingMode;
            switch (_columType)
            {
                case ColumType.TextColum:
                    {
                        column = new DataGridTextColumn();
                        binding.StringFormat = _stringFormat;
                        (column as DataGridTextColumn).Binding = binding;
                        break;
                    }
                case ColumType.ComboBoxColumn:
                    {
                        // Only the selected value is bound. ItemsSource and the member paths of
                        // the returned combo column must be set by the caller.
                        column = new DataGridComboBoxColumn();
                        (column as DataGridComboBoxColumn).SelectedValueBinding = binding;
                        break;
                    }
                case ColumType.CheckBoxColum:
                    {
                        column = new DataGridCheckBoxColumn();
                        (column as DataGridCheckBoxColumn).Binding = binding;
                        break;
                    }
            }
            column.Header = _keyColumn;
            _dataGrid.Columns.Add(column);
            return column;
        }

        /// <summary>
        /// Public wrapper around AddColumnsBase. It keeps the same defaults: an empty string format
        /// and TwoWay binding.
        /// </summary>
        public static DataGridColumn AddColumns(
                                            System.Windows.Controls.DataGrid _dataGrid,
                                            ColumType _columType,
                                            string _keyColumn, string _stringFormat = "", BindingMode _bindingMode = BindingMode.TwoWay)
        {
            return AddColumnsBase(_dataGrid, _columType, _keyColumn, _stringFormat, _bindingMode);
        }

        /// <summary>
        /// Adds a narrow template column, 10 units wide, whose cell is a bold red "X" button in the
        /// grid button style. Every button's Click goes to DataGridButtonClick. The button's Name
        /// is set to _keyColumn, which WPF only accepts if it is a valid element name: letters,
        /// digits and underscores, not starting with a digit.
        /// </summary>
        private static DataGridTemplateColumn AddColumnsButtonBase(
            System.Windows.Controls.DataGrid _dataGrid,
            string _keyColumn
            )
        {
            DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn();
            var dataTemplate = new DataTemplate();

            var btnFactory = new FrameworkElementFactory(typeof(Button));
            btnFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            btnFactory.SetValue(FrameworkElement.StyleProperty, GetStyle(ButtonDictionary.ButtonGrid.ToString()));
            btnFactory.SetValue(Button.FontWeightProperty, FontWeights.ExtraBold);
            btnFactory.SetValue(Button.ForegroundProperty, Brushes.Red);
            btnFactory.SetValue(Button.ContentProperty, "X");
            btnFactory.SetValue(FrameworkElement.NameProperty, _keyColumn);
            btnFactory.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(DataGridButtonClick));

            dataTemplate.VisualTree = btnFactory;
            dataGridTemplateColumn.CellTemplate = dataTemplate;
            dataGridTemplateColumn.Header = "";
            dataGridTemplateColumn.Width = 10;
            _dataGrid.Columns.Add(dataGridTemplateColumn);
            return dataGridTemplateColumn;
        }
        /// <summary>
        /// Public wrapper around AddColumnsButtonBase.
        /// </summary>
        public static DataGridTemplateColumn AddColumnsButton(System.Windows.Controls.DataGrid _dataGrid, string _keyColumn)
        {
            return AddColumnsButtonBase(_dataGrid, _keyColumn);
        }

        public static void DataGridButtonClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Creates a Label showing fieldKey exactly as given, with no ":" appended, and attaches
        /// it. A null parent returns it unattached.
        /// </summary>
        private static Label AddLabelBase(FrameworkElement mainObject, string fieldKey, LabelDictionary style)
        {
            var label = new Label
            {
                Style = GetStyle(style.ToString()),
                Content = fieldKey,
            };
            AddChild(label, mainObject);
            return label;
        }

        /// <summary>
        /// Extension entry point for plain labels. The default style is LabelBase.
        /// </summary>
        public static Label AddLabel(this FrameworkElement mainObject, string fieldKey, LabelDictionary style = LabelDictionary.LabelBase)
        {
            return AddLabelBase(mainObject, fieldKey, style);
        }

        /// <summary>
        /// Creates an unattached caption label. The composite builders place it in a caption panel
        /// next to their control.
        /// </summary>
        private static Label AddControlLabel(string fieldKey, LabelDictionary style = LabelDictionary.LabelBase)
        {
            return new Label
            {
                Style = GetStyle(style.ToString()),
                Content = fieldKey,
            };
        }

        /// <summary>
        /// Key and value labels that share one style.
        /// </summary>
        public static Label[] AddDoubleLabelBase(FrameworkElement mainObject, string fieldKey, string fieldValue, LabelDictionary style)
        {
            return AddDoubleLabelBaseStyle(mainObject, fieldKey, fieldValue, style, style);
        }

        /// <summary>
        /// Builds a read-only "key: value" pair in a caption panel. The key always gets ":"
        /// appended. The value is capped at 300 units wide, and its tooltip is bound to its
        /// Content, so a clipped value can still be read. A context menu on the value offers a copy
        /// command. The method returns the key label first and the value label second.
        /// </summary>
        public static Label[] AddDoubleLabelBaseStyle(
            FrameworkElement mainObject,
            string fieldKey,
            string fieldValue,
            LabelDictionary styleKey,
            LabelDictionary styleValue)
        {
            var stackPanel = new StackPanel
            {
                Style = GetStyle(StackPanelDictionary.StackPanelLabelAndTextBox.ToString())
            };

            var key = new Label();
            var value = new Label();

            key.Style = GetStyle(styleKey.ToString());
            key.Content = fieldKey + ":";

            value.Style = GetStyle(styleValue.ToString());
            value.Content = fieldValue;
            value.MaxWidth = 300;
            var tooltipBinding = new Binding("Content");
            tooltipBinding.Source = value;
            value.SetBinding(FrameworkElement.ToolTipProperty, tooltipBinding);

            stackPanel.Children.Add(key);
            stackPanel.Children.Add(value);
            AddChild(stackPanel, mainObject);

            ContextMenu myContextMenu = new ContextMenu();
            MenuItem copyMenuItem = new MenuItem();
            // Resources.Copy supplies the localized menu text.
            copyMenuItem.Header = Resources.Copy;
            copyMenuItem.Click += (sender, e) =>
            {
                if (sender is MenuItem item)
                {
                    // CommandTarget is only used here to carry the value label to the handler. A
                    // null Content copies an empty string.
                    Clipboard.SetText(((Label)item.CommandTarget).Content?.ToString() ?? string.Empty);
                }
            };
            copyMenuItem.CommandTarget = value;
            myContextMenu.Items.Add(copyMenuItem);
            value.ContextMenu = myContextMenu;

            return new Label[] { key, value };
        }

        /// <summary>
        /// Shared body of the password builders. A supplied label is reused; otherwise one is made
        /// with ":" appended. The box always uses the style key "PasswordBoxBase" and takes the
        /// caption's font size.
        /// </summary>
        private static PasswordBox AddPasswordBoxBase(FrameworkElement mainObject, string fieldKey, LabelDictionary style = LabelDictionary.LabelAddControl, Label label = null)
        {
            if (label == null)
            {
                label = AddControlLabel(fieldKey + ":", style);
            }
            var stackPanel = AddControlStackPanel();
            var passwordBox = new PasswordBox();
            passwordBox.Style = GetStyle("PasswordBoxBase");
            passwordBox.FontSize = label.FontSize;
            passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
            stackPanel.Children.Add(label);
            stackPanel.Children.Add(passwordBox);
            AddChild(stackPanel, mainObject);
            return passwordBox;
        }

        /// <summary>
        /// Overload that accepts a ready caption Label and uses the LabelBase style only when no
        /// label is given.
        /// </summary>
        public static PasswordBox AddPasswordBox(FrameworkElement mainObject, string fieldKey, Label label = null)
        {
            return AddPasswordBoxBase(mainObject, fieldKey, LabelDictionary.LabelBase, label);
        }

        /// <summary>
        /// Overload that builds its own caption with the given style.
        /// </summary>
        public static PasswordBox AddPasswordBox(FrameworkElement mainObject, string fieldKey, LabelDictionary style = LabelDictionary.LabelBase)
        {
            return AddPasswordBoxBase(mainObject, fieldKey, style);
        }

        /// <summary>
        /// Copies every password change into a TextBox named "RevealedPassword" in the box's
        /// template, so a template with a reveal view can show the plain text. A template without
        /// that part is left alone. Text typed into that TextBox is not copied back here.
        /// </summary>
        private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = (PasswordBox)e.Source;
            if (passwordBox is not null)
            {
                if (passwordBox.Template.FindName("RevealedPassword", passwordBox) is TextBox textBox)
                {
                    textBox.Text = passwordBox.Password;
                }
            }
        }

        /// <summary>
        /// Creates the unattached panel that groups a caption label and its control in the
        /// composite builders.
        /// </summary>
        private static StackPanel AddControlStackPanel()
        {
            return new()
            {
                Style = GetStyle(StackPanelDictionary.StackPanelLabelAndTextBox.ToString())
            };
        }

        /// <summary>
        /// Creates a styled StackPanel and attaches it. With onTop set and a Panel as parent, it is
        /// inserted first.
        /// </summary>
        public static StackPanel AddStackPanel(this FrameworkElement mainObject, StackPanelDictionary style, bool onTop = false)
        {
            var stackPanel = new StackPanel
            {
                Style = GetStyle(style.ToString()),
            };

            AddChild(stackPanel, mainObject, onTop);

            return stackPanel;
        }

        /// <summary>
        /// Adds the panel and then sets its dock side, which only has an effect inside a DockPanel.
        /// </summary>
        public static StackPanel AddStackPanel(FrameworkElement mainObject, StackPanelDictionary style, Dock dock)
        {
            var stackPanel = AddStackPanel(mainObject, style);
            DockPanel.SetDock(stackPanel, dock);
            return stackPanel;
        }

        /// <summary>
        /// Application-wide switch that AddTextBoxBase reads when it creates a text box. When on,
        /// tooltips only appear for text that does not fit. Changing it later has no effect on text
        /// boxes already created.
        /// </summary>
        public static bool TooltipTestiLunghi
        {
            get;
            set;
        }

        /// <summary>
        /// Gives a TextBox or TextBlock a tooltip that opens only when its text is empty-free and
        /// clipped. Other element types are left alone. The tooltip stays visible for up to 60000
        /// ms, that is 60 seconds.
        /// </summary>
        public static void TooltipSeNonCiSta(FrameworkElement element)
        {
            if (!(element is TextBox) && !(element is TextBlock))
            {
                return;
            }

            var contenuto = new TooltipTesto();
            element.ToolTip = contenuto;
            ToolTipService.SetShowDuration(element, 60000);
            element.ToolTipOpening += (sender, e) =>
            {
                // If other code has replaced ToolTip since then, this handler leaves that tooltip
                // alone.
                if (element.ToolTip != contenuto)
                {
                    return;
                }

                var testo = element is TextBox textBox ? textBox.Text : ((TextBlock)element).Text;
                if (string.IsNullOrEmpty(testo) || !nonCiSta(element, testo))
                {
                    // Marking ToolTipOpening as handled stops the tooltip from showing when the
                    // text is empty or fits.
                    e.Handled = true;
                    return;
                }

                contenuto.Text = testo;
            };
        }

        /// <summary>
        /// Reports whether the text does not fit the element. A laid-out TextBox compares its
        /// scroll extent with its viewport, allowing 1 unit: ExtentWidth 250.5 against
        /// ViewportWidth 250 counts as fitting. Without a viewport, the measured text is compared
        /// with the inner width. For ActualWidth 200, padding 2+2 and border 1+1, the limit is
        /// 200-4-2-6 = 188, so 190 units of text do not fit.
        /// </summary>
        private static bool nonCiSta(FrameworkElement element, string testo)
        {
            var testoMisurato = testoFormattato(element, testo);
            if (element is TextBox box)
            {
                return box.ViewportWidth > 0 ?
                    box.ExtentWidth > box.ViewportWidth + 1 || box.ExtentHeight > box.ViewportHeight + 1
                    : testoMisurato.WidthIncludingTrailingWhitespace > box.ActualWidth - box.Padding.Left - box.Padding.Right
                        - box.BorderThickness.Left - box.BorderThickness.Right - 6; // 3+3
            }

            // Only a TextBlock can reach this point. A block with no laid-out width has nothing to
            // compare against and counts as fitting.
            var textBlock = (TextBlock)element;
            var textBlockWidth = textBlock.ActualWidth - textBlock.Padding.Left - textBlock.Padding.Right;
            if (textBlockWidth <= 0)
            {
                return false;
            }

            // Text that does not wrap overflows when its single-line width or height passes the
            // block's size by more than 1 unit.
            if (textBlock.TextWrapping == TextWrapping.NoWrap)
            {
                return testoMisurato.WidthIncludingTrailingWhitespace > textBlockWidth + 1 || testoMisurato.Height > textBlock.ActualHeight + 1;
            }

            // For wrapping text, the measured width is limited to the block's width, so Height
            // becomes the wrapped height, which is compared with the inner height.
            testoMisurato.MaxTextWidth = textBlockWidth;
            return testoMisurato.Height > textBlock.ActualHeight - textBlock.Padding.Top - textBlock.Padding.Bottom + 1;
        }

        /// <summary>
        /// Measures text with the element's current font family, style, weight, stretch and size,
        /// read through TextElement's inherited properties, so the measurement matches what is
        /// drawn. The brush does not affect size, and PixelsPerDip uses the element's DPI.
        /// </summary>
        private static FormattedText testoFormattato(FrameworkElement element, string testo)
        {
            var typeface = new Typeface(
                (FontFamily)element.GetValue(TextElement.FontFamilyProperty),
                (FontStyle)element.GetValue(TextElement.FontStyleProperty),
                (FontWeight)element.GetValue(TextElement.FontWeightProperty),
                (FontStretch)element.GetValue(TextElement.FontStretchProperty));
            return new FormattedText(
                testo,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                typeface,
                (double)element.GetValue(TextElement.FontSizeProperty),
                Brushes.Black,
                VisualTreeHelper.GetDpi(element).PixelsPerDip);
        }

        /// <summary>
        /// Shared body of the text box builders. With a null parent, it returns an unattached box
        /// without caption or bound tooltip, but the Enter handling for the multiline style is
        /// still added. Otherwise the box goes into a caption panel, with a caption only when
        /// fieldKey is not empty.
        /// </summary>
        private static TextBox AddTextBoxBase(FrameworkElement mainObject, string fieldKey, TextBoxDictionary style, LabelDictionary styleLabel, out Label label)
        {
            label = null;
            var textbox = new TextBox();
            textbox.Style = GetStyle(style.ToString());
            // This must run before the tooltip binding below: when the switch is on, the binding
            // is skipped so the overflow tooltip is kept.
            if (TooltipTestiLunghi)
            {
                TooltipSeNonCiSta(textbox);
            }

            if (mainObject is not null)
            {
                var stackPanel = AddControlStackPanel();
                if (!fieldKey.IsNullOrEmpties())
                {
                    if (!fieldKey.EndsWith(":"))
                    {
                        fieldKey += ":";
                    }
                    label = AddControlLabel(fieldKey, styleLabel);
                    stackPanel.Children.Add(label);

                    textbox.FontSize = label.FontSize;
                }

                // With the switch off, the tooltip is bound to the box's own Text and always shows
                // the full text.
                if (!TooltipTestiLunghi)
                {
                    var tooltipBinding = new Binding("Text");
                    tooltipBinding.Source = textbox;
                    textbox.SetBinding(FrameworkElement.ToolTipProperty, tooltipBinding);
                }

                stackPanel.Children.Add(textbox);
                stackPanel.Margin = new Thickness(0);
                AddChild(stackPanel, mainObject);
            }
            // For the multiline style, Enter puts a line break in place of the selection, with the
            // caret after it, and the key is swallowed so it does not reach the default button.
            if (style == TextBoxDictionary.TextBoxMultiLine)
            {
                textbox.PreviewKeyDown += (sender, e) =>
                {
                    if (e.Key == Key.Return)
                    {
                        // With text "ab|cd", the caret at 2 and nothing selected, Enter gives
                        // "ab", a newline, then "cd", with the caret at 4. If "bc" is selected
                        // starting at 1, the result is "a", a newline, then "d", with the caret at
                        // 3. On Windows, Environment.NewLine is two characters long.
                        int caret = textbox.SelectionStart;
                        textbox.SelectedText = Environment.NewLine;
                        textbox.CaretIndex = caret + Environment.NewLine.Length;
                        e.Handled = true;
                    }
                };
            }
            return textbox;
        }

        /// <summary>
        /// Public overload that returns the caption label through out. The label is null when
        /// fieldKey is empty or when no parent was given.
        /// </summary>
        public static TextBox AddTextBox(FrameworkElement mainObject, string fieldKey, TextBoxDictionary style, LabelDictionary styleLabel, out Label label)
        {
            return AddTextBoxBase(mainObject, fieldKey, style, styleLabel, out label);
        }

        /// <summary>
        /// Public overload that discards the caption label.
        /// </summary>
        public static TextBox AddTextBox(FrameworkElement mainObject, string fieldKey, TextBoxDictionary style, LabelDictionary styleLabel = LabelDictionary.LabelAddControl)
        {
            return AddTextBoxBase(mainObject, fieldKey, style, styleLabel, out var _);
        }

        /// <summary>
        /// Byte-array version. The image bytes are converted with ToBitmap and passed to the Bitmap
        /// version.
        /// </summary>
        public static (TextBox, Button) AddTextBoxAndButton(
            FrameworkElement mainObject,
            string fieldKey,
            byte[] bytes,
            LabelDictionary styleLabel = LabelDictionary.LabelAddControl,
            TextBoxDictionary style = TextBoxDictionary.TextBoxBaseWithBtn,
            ButtonDictionary buttonDictionary = ButtonDictionary.ButtonTextBox)
        {
            return AddTextBoxAndButton(
                mainObject,
                fieldKey,
                bytes.ToBitmap(),
                styleLabel,
                style,
                buttonDictionary);
        }

        /// <summary>
        /// Builds a horizontal row holding a captioned text box and a button with no text that
        /// shows the given image. The button style defaults to ButtonTextBox. The caption label is
        /// not returned.
        /// </summary>
        public static (TextBox, Button) AddTextBoxAndButton(
                                                    FrameworkElement mainObject,
                                                    string fieldKey,
                                                    Bitmap imgBtn,
                                                    LabelDictionary styleLabel = LabelDictionary.LabelAddControl,
                                                    TextBoxDictionary style = TextBoxDictionary.TextBoxBaseWithBtn,
                                                    ButtonDictionary buttonDictionary = ButtonDictionary.ButtonTextBox)
        {
            var stackPanel = AddStackPanel(mainObject, StackPanelDictionary.StackPanelHorizontalList);
            var textBox = AddTextBoxBase(stackPanel, fieldKey, style, styleLabel, out var label);
            var button = AddButton(
                    stackPanel,
                    "",
                    imgBtn,
                    buttonDictionary,
                    imageDictionary: ImageDictionary.ImageTextBoxImage,
                    labelDictionary: LabelDictionary.LabelPanelButtonBase);

            return new(textBox, button);
        }

        /// <summary>
        /// Same row as AddTextBoxAndButton, but also returns the caption label, which is null when
        /// fieldKey is empty, and the row panel, so callers can hide or restyle the whole row.
        /// </summary>
        public static (Label, TextBox, Button, StackPanel) AddTextBoxAndButtonWithLabel(
                                                    FrameworkElement mainObject,
                                                    string fieldKey,
                                                    Bitmap imgBtn,
                                                    LabelDictionary styleLabel = LabelDictionary.LabelAddControl,
                                                    TextBoxDictionary style = TextBoxDictionary.TextBoxBaseWithBtn,
                                                    ButtonDictionary buttonDictionary = ButtonDictionary.ButtonTextBox)
        {
            var stackPanel = AddStackPanel(mainObject, StackPanelDictionary.StackPanelHorizontalList);
            var textBox = AddTextBoxBase(stackPanel, fieldKey, style, styleLabel, out var label);
            var button = AddButton(
                    stackPanel,
                    "",
                    imgBtn,
                    buttonDictionary,
                    imageDictionary: ImageDictionary.ImageTextBoxImage,
                    labelDictionary: LabelDictionary.LabelPanelButtonBase);

            return new(label, textBox, button, stackPanel);
        }

        /// <summary>
        /// Creates a TreeView, styled only when a style is given. Its Name is always the literal
        /// "_fieldKey".
        /// </summary>
        public static TreeView AddTreeView(FrameworkElement parent, TreeViewDictionary? style = null)
        {
            var treeView = new TreeView();
            if (style != null)
            {
                treeView.Style = GetStyle(style.ToString());
            }
            treeView.Name = "_fieldKey";
            AddChild(treeView, parent);

            return treeView;
        }

        /// <summary>
        /// Byte-array version. The image bytes become a Bitmap and are passed to the Bitmap
        /// version.
        /// </summary>
        public static TreeViewItem AddTreeViewItemStandard(FrameworkElement parent,
            string _fieldKey,
            byte[] _bitMap,
            TreeViewItemDictionary style,
            ImageDictionary imageDictionary,
            LabelDictionary labelDictionary,
            int? index,
            bool? onTop = false)
        {
            return AddTreeViewItemStandard(
                parent,
                _fieldKey,
                _bitMap.ToBitmap(),
                style,
                imageDictionary,
                labelDictionary,
                index,
                onTop);
        }

        /// <summary>
        /// Builds a tree item whose header is a DockPanel with the image and then the caption, both
        /// docked left. LastChildFill is off, so the caption is not stretched across the row.
        /// </summary>
        public static TreeViewItem AddTreeViewItemStandard(FrameworkElement parent,
                                            string _fieldKey,
                                            Bitmap _bitMap,
                                            TreeViewItemDictionary style,
                                            ImageDictionary imageDictionary,
                                            LabelDictionary labelDictionary,
                                            int? index,
                                            bool? onTop = false)
        {
            var treeViewItem = new TreeViewItem();
            treeViewItem.Style = GetStyle(style.ToString());
            treeViewItem.Name = "_fieldKey";

            var dockPanel = new DockPanel();
            dockPanel.LastChildFill = false;

            var image = new System.Windows.Controls.Image();
            image.Style = GetStyle(imageDictionary.ToString());
            image.Source = GetImageResource(_bitMap);

            dockPanel.Children.Add(image);
            DockPanel.SetDock(image, Dock.Left);

            var label = new Label();
            label.Style = GetStyle(labelDictionary.ToString());
            label.Content = _fieldKey;

            dockPanel.Children.Add(label);
            DockPanel.SetDock(label, Dock.Left);

            treeViewItem.Header = dockPanel;

            // Placement: a null index with onTop set inserts the item first. Otherwise AddChild
            // receives index ?? 0. For a TreeView or TreeViewItem parent, an index above 0 inserts
            // at that position, while 0 or null appends at the end. onTop is ignored whenever an
            // index is given.
            if (index is null && (onTop ?? false))
            {
                AddChild(treeViewItem, parent, true);
            }
            else
            {
                AddChild(treeViewItem, parent, false, index ?? 0);
            }

            return treeViewItem;
        }

        /// <summary>
        /// Builds a first-level menu item with fixed level-one styles for the panel, image and
        /// label, and appends it directly to the TreeView's Items.
        /// </summary>
        public static TreeViewItem AddTreeViewItemBase(TreeView _treeView, string _fieldKey, Bitmap _bitMap, TreeViewItemDictionary style)
        {
            var treeViewItem = new TreeViewItem();
            treeViewItem.Style = GetStyle(style.ToString());
            treeViewItem.Name = "_fieldKey";

            var stackPanel = new StackPanel();
            stackPanel.Style = GetStyle(StackPanelDictionary.StackPanelItemTreeMenu_L1.ToString());

            var image = new System.Windows.Controls.Image();
            image.Style = GetStyle(ImageDictionary.ImageItemTreeMenu_L1.ToString());

            //label
            var label = new Label();
            label.Style = GetStyle(LabelDictionary.LabelItemTreeMenu_L1.ToString());
            label.Content = _fieldKey;
            image.Source = GetImageResource(_bitMap);

            //aggiunta
            stackPanel.Children.Add(image);
            stackPanel.Children.Add(label);
            treeViewItem.Header = stackPanel;
            _treeView.Items.Add(treeViewItem);

            return treeViewItem;
        }

        /// <summary>
        /// Byte-array version. The bytes are converted to a Bitmap and passed to the Bitmap
        /// version.
        /// </summary>
        public static TreeViewItem AddTreeViewItemBase(TreeView _treeView, string _fieldKey, byte[] _bitMap, TreeViewItemDictionary style)
        {
            return AddTreeViewItemBase(_treeView, _fieldKey, _bitMap.ToBitmap(), style);
        }

        /// <summary>
        /// Creates a styled WrapPanel through the unattached overload, then attaches it to
        /// mainObject.
        /// </summary>
        public static WrapPanel AddWrapPanel(FrameworkElement mainObject, WrapPanelDictionary style)
        {
            var wrapPanel = AddWrapPanel(style);
            AddChild(wrapPanel, mainObject);
            return wrapPanel;
        }

        /// <summary>
        /// Creates a styled WrapPanel without attaching it, for callers that place it themselves.
        /// </summary>
        public static WrapPanel AddWrapPanel(WrapPanelDictionary style)
        {
            var wrapPanel = new WrapPanel
            {
                Style = GetStyle(style.ToString()),
            };
            return wrapPanel;
        }

        /// <summary>
        /// Attaches _child according to the parent's type. A Panel appends, or inserts first when
        /// onTop is set, and ignores index. A ContentControl, such as Expander, GroupBox, Button or
        /// ScrollViewer, has its content replaced, and a Border has its Child replaced. TreeView
        /// and TreeViewItem honour onTop and a positive index. Other items controls always append.
        /// A null parent, or an unhandled type, leaves the child unattached. An element that
        /// already has a parent makes WPF throw.
        /// </summary>
        public static void AddChild(this UIElement _child, FrameworkElement _parent, bool onTop = false, int index = 0)
        {
            if (_parent is Panel panel)
            {
                if (onTop)
                {
                    panel.Children.Insert(0, _child);
                }
                else
                {
                    panel.Children.Add(_child);
                }
            }
            else if (_parent is ContentControl contentControl)
            {
                contentControl.Content = _child;
            }
            else if (_parent is Ribbon ribbon)
            {
                ribbon.Items.Add(_child);
            }
            else if (_parent is RibbonTab ribbonTab)
            {
                ribbonTab.Items.Add(_child);
            }
            else if (_parent is RibbonGroup ribbonGroup)
            {
                ribbonGroup.Items.Add(_child);
            }
            else if (_parent is TreeView treeView)
            {
                if (onTop)
                {
                    treeView.Items.Insert(0, _child);
                }
                else if (index > 0)
                {
                    treeView.Items.Insert(index, _child);
                }
                else
                {
                    treeView.Items.Add(_child);
                }
            }
            else if (_parent is TreeViewItem treeViewItem)
            {
                if (onTop)
                {
                    treeViewItem.Items.Insert(0, _child);
                }
                else if (index > 0)
                {
                    treeViewItem.Items.Insert(index, _child);
                }
                else
                {
                    treeViewItem.Items.Add(_child);
                }
            }
            else if (_parent is ItemsControl itemsControl)
            {
                itemsControl.Items.Add(_child);
            }
            else if (_parent is Border border)
            {
                border.Child = _child;
            }
        }

        /// <summary>
        /// Looks up the style key "&lt;StylePrefix&gt;_&lt;styleName&gt;", taking the prefix from
        /// ConfigurationSetup. If that lookup throws, it tries the default prefix from
        /// GlobalProperty, and if that also fails it returns null. Setting a Style to null leaves
        /// the control's default or implicit style in place. For example, prefix "Blue" and name
        /// "LabelBase" give the key "Blue_LabelBase".
        /// </summary>
        public static Style GetStyle(string styleName)
        {
            try
            {
                // A new FrameworkElement is not in any tree, so FindResource only searches
                // application and theme resources. Styles defined only in a window's resources are
                // not found.
                var resourceElement = new FrameworkElement();
                return (Style)resourceElement.FindResource(ConfigurationSetup.Instance().StylePrefix + "_" + styleName);
            }
            catch
            {
                try
                {
                    var resourceElement = new FrameworkElement();
                    return (Style)resourceElement.FindResource(GlobalProperty.Instance().DEFAULT_STYLE_PREFIX + "_" + styleName);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Finds an application-level resource by key with no fallback. A missing key makes
        /// FindResource throw, and a value of another type fails the cast.
        /// </summary>
        public static T GetResource<T>(string name)
        {
            var resourceElement = new FrameworkElement();
            return (T)resourceElement.FindResource(name);
        }

        /// <summary>
        /// Removes children from the end until at most maxItem remain. For example, 25 children
        /// with a limit of 20 lose the last 5. A negative limit is treated as 20, and 0 removes
        /// every child.
        /// </summary>
        public static void truncateItemsStackPanel(StackPanel stackList, int maxItem)
        {
            if (maxItem < 0)
            {
                maxItem = 20;
            }
            while (stackList.Children.Count > maxItem)
            {
                stackList.Children.RemoveAt(stackList.Children.Count - 1);
            }
        }

        /// <summary>
        /// Copies the alpha, red, green and blue channels of a System.Drawing colour into a WPF
        /// colour.
        /// </summary>
        public static Color ToMediaColor(System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Creates a binding on element and returns it. A null source leaves the binding to resolve
        /// against the DataContext. A null updateTrigger keeps the property's default trigger. An
        /// empty stringFormat and a null converter are not applied.
        /// </summary>
        public static Binding AddBinding(
            FrameworkElement element,
            string path,
            DependencyProperty property,
            object source,
            BindingMode bindingMode = BindingMode.TwoWay,
            IValueConverter converter = null,
            string stringFormat = "",
            UpdateSourceTrigger? updateTrigger = null)
        {
            var binding = new Binding(path);
            if (source != null)
            {
                binding.Source = source;
            }
            if (updateTrigger != null)
                binding.UpdateSourceTrigger = (UpdateSourceTrigger)updateTrigger;
            binding.Mode = bindingMode;
            if (!stringFormat.IsNullOrEmpties())
            {
                binding.StringFormat = stringFormat;
            }
            if (converter != null)
            {
                binding.Converter = converter;
            }

            element.SetBinding(property, binding);
            return binding;
        }

        /// <summary>
        /// Combines the given bindings into one MultiBinding. A converter receives their values in
        /// list order. NotifyOnSourceUpdated makes the SourceUpdated event fire. WPF needs either a
        /// converter or a string format for a MultiBinding.
        /// </summary>
        public static MultiBinding AddMultiBinding(
                                        FrameworkElement element,
                                        DependencyProperty property,
                                        List<Binding> bindingList,
                                        IMultiValueConverter converter = null,
                                        string stringFormat = "")
        {
            var multiBinding = new MultiBinding();
            if (converter != null)
            {
                multiBinding.Converter = converter;
            }
            foreach (var binding in bindingList)
            {
                multiBinding.Bindings.Add(binding);
            }
            if (!stringFormat.IsNullOrEmpties())
            {
                multiBinding.StringFormat = stringFormat;
            }
            multiBinding.NotifyOnSourceUpdated = true;

            element.SetBinding(property, multiBinding);
            return multiBinding;
        }

        /// <summary>
        /// E' da specificare un tipo base (FrameworkElement) per evitare di tornarsi a casa troppo indietro (root non inclusi).
        /// Pu tornare null.
        /// </summary>
        public static T SearchParent<T>(FrameworkElement currentItem) where T : FrameworkElement
        {
            // The search starts at the visual parent, so currentItem itself is never returned.
            // After 1000 levels it stops, and the final `as T` gives null if that ancestor is not
            // a T.
            var level = 0;
            var parent = VisualTreeHelper.GetParent(currentItem);

            while (!(parent is T) && level < 1000)
            {
                if (parent == null)
                {
                    return null;
                }

                parent = VisualTreeHelper.GetParent(parent);
                level++;
            }

            return parent as T;
        }

        /// <summary>
        /// Depth-first, pre-order search. Each child is tested before its own descendants, and the
        /// first child's whole subtree is searched before its next sibling. `is T` also matches
        /// subclasses. Templates are not applied, so an element that has not been rendered can give
        /// null, which is why GetCell applies the row template and searches again.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is not null && child is T)
                    return (T)child;
                else
                {
                    var childOfChild = FindVisualChild<T>(child);
                    if (childOfChild is not null)
                        return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks up the visual tree and returns the nearest ancestor of type TObject. Unlike
        /// SearchParent it has no level limit, and it stops with null when it meets a parent that
        /// is not a UIElement.
        /// </summary>
        private static TObject FindVisualParent<TObject>(UIElement child) where TObject : UIElement
        {
            if (child is null)
            {
                return null;
            }

            var parentObject = VisualTreeHelper.GetParent(child) as UIElement;

            while (parentObject is not null)
            {
                var parent = parentObject as TObject;

                if (parent is not null)
                {
                    return parent;
                }

                parentObject = VisualTreeHelper.GetParent(parentObject) as UIElement;
            }

            return null;
        }

        /// <summary>
        /// Appends tag to the element's Tag with "_": a null Tag and "a" give "a", and adding "b"
        /// then gives "a_b". A Tag that is not a string becomes text through its ToString. Any
        /// exception, such as one from a null element, is logged and gives null.
        /// </summary>
        public static string AddTag(FrameworkElement element, string tag)
        {
            try
            {
                if (element.Tag == null)
                {
                    element.Tag = $"{tag}";
                }
                else
                {
                    element.Tag = $"{element.Tag}_{tag}";
                }
                return element.Tag.ToString();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }
    }
}
