/*
 * Lets the user pick one of the given objects from a drop-down in an AskForm; Value and
 * KeyItemValue read the chosen object back.
 */
using System.Windows.Forms;

namespace Utils.Dialog
{
    // asks to choose one of the items (shown by displayMember) in a list; OK or Cancel
    public class AskItem : AskForm
    {
        ComboBox combo_ = new ComboBox();

        public AskItem(object[] items, string valueMember, string displayMember)
        {
            // DropDownList forbids typed text, so the selection is one of the items or none.
            combo_.DropDownStyle = ComboBoxStyle.DropDownList;
            combo_.SetBounds(10, 10, 280, 24);
            combo_.DisplayMember = displayMember;
            combo_.ValueMember = valueMember;
            combo_.Items.AddRange(items);
            // The first item is preselected; with no items, SelectedItem stays null.
            if (items.Length > 0) combo_.SelectedIndex = 0;
            Ask("Choose", combo_);
        }

        public object Value
        {
            get { return combo_.SelectedItem; }
            set { combo_.SelectedItem = value; }
        }

        /// <summary>
        /// Null when nothing is selected or the selected item is not a KeyItem.
        /// </summary>
        public KeyItem KeyItemValue => combo_.SelectedItem as KeyItem;
    }
}
