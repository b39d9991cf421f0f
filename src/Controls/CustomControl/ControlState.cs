/*
 * Builds a vertical panel that holds a collapsed label, a slider and a centred row of tick labels,
 * which together show a two- or three-position state switch. Each slider value change is raised
 * again as OnChangeState. The tick texts are looked up under "State" in the message dictionary,
 * and the slider style enum decides how many there are and how they are aligned. The panel is
 * passed to AddChild with mainObject before its children are added.
 */
using System;
using Common.MessageDictionary;
using System.Windows;
using System.Windows.Controls;

namespace VisualApplicationFramework.Controls.CustomControl
{    
    public class ControlState : StackPanel
    {

        public Label Label { get; set; }
        public Slider Slider { get; set; }

        #region TickLabel
        public Label TickLabel1 { get; set; }
        public Label TickLabel2 { get; set; }
        public Label TickLabel3 { get; set; }
        #endregion

        public bool IsStateChanged;

        public delegate void OnChangeStateEvent(object sender, EventArgs e);
        public event OnChangeStateEvent OnChangeState;

        public ControlState(FrameworkElement mainObject, string fieldKey, SliderDictionary sliderStyle, LabelDictionary labelDictionary)
        {
            this.Style = CiD.GetStyle(StackPanelDictionary.StackPanelVerticalList.ToString());
            this.AddChild(mainObject);

            Label label = this.AddLabel(fieldKey, labelDictionary);
            // The label for fieldKey is built and kept on Label but collapsed, so it takes no
            // space until a caller makes it visible.
            label.Visibility = Visibility.Collapsed;

            Slider slider = this.AddSlider(sliderStyle);

            StackPanel stackpanel = this.AddStackPanel(StackPanelDictionary.StackPanelHorizontalList, false);
            stackpanel.HorizontalAlignment = HorizontalAlignment.Center;

            MessageDictonaryManager messageDictionary = MessageDictonaryManager.Instance();
            // Three-state puts Active at the left, OnError in the centre and Inactive at the
            // right, so each word sits under one slider position.
            if(sliderStyle == SliderDictionary.SliderThreeState)
            {
                TickLabel1 = stackpanel.AddLabel(messageDictionary.GetNameFromEnumValue("State", "Active", null), LabelDictionary.LabelSliderThreeState);
                TickLabel1.HorizontalContentAlignment = HorizontalAlignment.Left;

                TickLabel2 = stackpanel.AddLabel(messageDictionary.GetNameFromEnumValue("State", "OnError", null), LabelDictionary.LabelSliderThreeState);
                TickLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;

                TickLabel3 = stackpanel.AddLabel(messageDictionary.GetNameFromEnumValue("State", "Inactive", null), LabelDictionary.LabelSliderThreeState);
                TickLabel3.HorizontalContentAlignment = HorizontalAlignment.Right;
            }
            else if(sliderStyle== SliderDictionary.SliderTwoState)
            {
                // Two-state puts Active at the left and Inactive at the right and leaves
                // TickLabel2 null. Any other slider style adds no tick labels, so the centred row
                // stays empty.
                TickLabel1 = stackpanel.AddLabel(messageDictionary.GetNameFromEnumValue("State", "Active", null), LabelDictionary.LabelSliderTwoState);
                TickLabel1.HorizontalContentAlignment = HorizontalAlignment.Left;

                
                TickLabel3 = stackpanel.AddLabel(messageDictionary.GetNameFromEnumValue("State", "Inactive", null), LabelDictionary.LabelSliderTwoState);
                TickLabel3.HorizontalContentAlignment = HorizontalAlignment.Right;
            }

            


            Label = label;
            Slider = slider;
            // The handler is attached only after the slider is built, so values set during
            // construction raise no OnChangeState.
            Slider.ValueChanged += Slider_ValueChanged;

            
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's RoutedPropertyChangedEventArgs is passed on as plain EventArgs, so
            // handlers must cast it back to read OldValue and NewValue.
            OnChangeState?.Invoke(this, e);
        }


    }
}
