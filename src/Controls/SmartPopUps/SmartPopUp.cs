/*
 * Opens price-entry PopUp dialogs and returns the chosen price, or null when the dialog is not
 * confirmed or an exception occurs. ChangePrice shows the unit cost as read-only, plus an editable
 * margin percentage and an editable sell price that includes VAT. Two TextChanged handlers keep
 * margin and price in step through shared captured locals and a reentrancy flag. SetPrice shows
 * only the price box and reads it once, after the dialog closes.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using VisualApplicationFramework.LocalResources;

namespace VisualApplicationFramework.Controls.SmartPopUps
{
    public static class SmartPopUp
    {
        #region Class `SmartPopUp`

        /// <summary>
        /// vatVal is a fraction such as 0.23; currPrice includes VAT, while currCost is compared
        /// against the net price.
        /// </summary>
        public static double? ChangePrice(double currPrice, double vatVal, double currCost)
        {
            try
            {
                var price = currPrice;
                var margin = 0.0;
                var changed = false;

                // Removes VAT: 123 with a vatVal of 0.23 gives a net price of 100.
                var pWvat = price / (1 + vatVal);

                // This is margin on the net selling price, not markup on cost: a net price of 100
                // and a cost of 80 give 20.00. A net price of zero makes the double division
                // produce infinity or NaN instead of throwing.
                margin = Math.Round((pWvat - currCost) / pWvat * 100, 2);

                var popUp = new PopUp(
                    TypePopUp.Input,
                    Resources.ChangePrice, null,
                    TextBlockDictionary.TextBlockTitlePopUp,
                    LabelDictionary.LabelPopUpMessage,
                    WindowsDictionary.WindowsPopUpBase, null, false);

                var txtCost = CiD.AddTextBox(popUp.ControlWrapPanel, Resources.UnitCost, TextBoxDictionary.TextBoxBase, LabelDictionary.LabelAddControlBold);
                txtCost.Text = currCost.ToString();
                txtCost.IsReadOnly = true;
                txtCost.IsTabStop = false;

                var txtMargin = CiD.AddTextBox(popUp.ControlWrapPanel, Resources.MarginPerc, TextBoxDictionary.TextBoxBase, LabelDictionary.LabelAddControlBold);
                txtMargin.Text = margin.ToString();
                if (margin < 0) txtMargin.Foreground = Brushes.Red;

                var txtNewPrice = CiD.AddTextBox(popUp.ControlWrapPanel, Resources.SellPrice, TextBoxDictionary.TextBoxBase, LabelDictionary.LabelAddControlBold);
                txtNewPrice.Text = price.ToString();

                #region Events

                txtMargin.TextChanged += (_, e) =>
                {
                    // The flag stops the two handlers from driving each other: setting
                    // txtNewPrice.Text below fires its handler, which returns at once.
                    if (changed) return;
                    // Text that fails to parse, for example a lone minus sign while typing, leaves
                    // price and margin unchanged.
                    if (double.TryParse(txtMargin.Text, out var auxMargin))
                    {
                        changed = true;
                        // This inverts the margin formula: a cost of 80 and a margin of 20 give
                        // 80*100/80 = 100 net, which times 1.23 is 123.
                        price = Math.Round(currCost * 100 / (100 - auxMargin) * (1 + vatVal), 2);
                        txtNewPrice.Text = price.ToString();

                        margin = auxMargin;
                        if (margin < 0) txtMargin.Foreground = Brushes.Red;
                        else txtMargin.Foreground = Brushes.Black;

                        changed = false;
                    }
                };

                txtNewPrice.TextChanged += (_, e) =>
                {
                    if (changed) return;
                    if (double.TryParse(txtNewPrice.Text, out var auxPrice))
                    {
                        changed = true;
                        price = auxPrice;
                        // pWvat is the same captured variable set above, so it is updated here to
                        // match the new price.
                        pWvat = price / (1 + vatVal);
                        margin = Math.Round((pWvat - currCost) / pWvat * 100, 2);
                        txtMargin.Text = margin.ToString();
                        if (margin < 0) txtMargin.Foreground = Brushes.Red;
                        else txtMargin.Foreground = Brushes.Black;

                        changed = false;
                    }
                };

                #endregion Events

                txtNewPrice.Focus();
                txtNewPrice.SelectAll();

                popUp.ShowEx();

                // A false or null DialogResult returns null. Otherwise the method returns the
                // price last computed by a handler, not a fresh read of the box, so text that
                // never parsed is ignored.
                if (!popUp.DialogResult.GetValueOrDefault())
                    return null;
                else
                    return price;
            }
            catch (Exception)
            {
            }

            // Reached only after the catch above has swallowed an exception.
            return null;
        }

        /// <summary>
        /// A price-only variant with no cost or margin fields and no live handlers.
        /// </summary>
        public static double? SetPrice(double currPrice)
        {
            try
            {
                var price = currPrice;

                var popUp = new PopUp(
                    TypePopUp.Input,
                    Resources.ChangePrice, null,
                    TextBlockDictionary.TextBlockTitlePopUp,
                    LabelDictionary.LabelPopUpMessage,
                    WindowsDictionary.WindowsPopUpBase, null, false);

                var txtNewPrice = CiD.AddTextBox(popUp.ControlWrapPanel, Resources.SellPrice, TextBoxDictionary.TextBoxBase, LabelDictionary.LabelAddControlBold);
                txtNewPrice.Text = price.ToString();

                txtNewPrice.Focus();
                txtNewPrice.SelectAll();

                popUp.ShowEx();

                if (!popUp.DialogResult.GetValueOrDefault())
                    return null;
                else
                {
                    // If the text does not parse on confirmation, the original currPrice is
                    // returned.
                    if (double.TryParse(txtNewPrice.Text, out var newPrice)) return newPrice;
                    return price;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        #endregion Class `SmartPopUp`
    }
}
