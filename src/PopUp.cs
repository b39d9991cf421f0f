/*
 * Shows a modal message dialog set up by PopUpMain and reduces its nullable DialogResult to a
 * bool, so a dialog closed without a result counts as false. The static helpers open owner-less
 * yes/no prompts and return true only when DialogResult is true.
 */
using System.Windows;
using StandardHelper;

namespace VisualApplicationFramework
{
	public partial class PopUp : PopUpAncestral
	{
		public PopUp(TypePopUp typePopUp, string keyMsg, Window owner = null, TextBlockDictionary textBlockDictionary = TextBlockDictionary.TextBlockPopUp, LabelDictionary labelDictionary = LabelDictionary.LabelPopUpMessage, WindowsDictionary windowsDictionary = WindowsDictionary.WindowsPopUpBase, byte[] image = null, bool canMoveWindows = false)
		{
			InitializeComponent();
			PopUpMain(this, typePopUp, keyMsg, owner, textBlockDictionary, labelDictionary, windowsDictionary, image, canMoveWindows);
		}

		public bool ShowEx()
		{
			bool? dialogResult = base.ShowDialog();
			return (!dialogResult.HasValue) ? false : dialogResult.Value;
		}

		public static bool ShowConfirmDelete(int count = 1)
		{
			// A count of 0 or 1 uses the single-object message. A larger count is formatted into
			// the plural message, so 3 produces ConfirmDeleteObjects with 3.
			PopUp popUp = ((count <= 1) ? new PopUp(TypePopUp.YesNo, MessageDictionary._LR_Message.LR_Message.ConfirmDeleteObject, null) : new PopUp(TypePopUp.YesNo, string.Format(MessageDictionary._LR_Message.LR_Message.ConfirmDeleteObjects, count), null));
			popUp.ShowEx();
			bool? dialogResult = popUp.DialogResult;
			if (!dialogResult.HasValue || dialogResult == false)
			{
				return false;
			}
			return true;
		}

		public static bool ShowConfirm(string msg)
		{
			PopUp popUp = new PopUp(TypePopUp.YesNo, msg, null);
			// The bool returned by ShowEx is discarded. DialogResult is read again below with the
			// same rule.
			popUp.ShowEx();
			bool? dialogResult = popUp.DialogResult;
			if (!dialogResult.HasValue || dialogResult == false)
			{
				return false;
			}
			return true;
		}

		protected override void OnDispose()
		{
		}

		protected override void OnFinalize()
		{
		}
	}
}
