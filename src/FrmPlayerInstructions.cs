/*
 * Builds a help window from a title and a block of shortcut text. The public constructor passes
 * the player's shortcut list, and a subclass can pass its own title and text through the protected
 * constructor to get the same layout. The form sizes itself around a single monospaced label, so
 * the space-padded columns of the text line up.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PodcastDiscovery
{
    /// <summary>
    /// Help window listing the shortcuts that FrmMain_KeyDown handles.
    /// </summary>
    public class FrmPlayerInstructions : Form
    {
        /// <summary>
        /// The columns are aligned with spaces, so they only line up because the label below uses a
        /// monospaced font.
        /// </summary>
        public FrmPlayerInstructions() : this("Player Instructions",
            "NumPad 1 / 3      Seek back / forward 3 seconds\n" +
            "NumPad 4 / 6      Seek back / forward 15 seconds\n" +
            "NumPad 7 / 9      Seek back / forward 30 seconds\n" +
            "NumPad 2 or 8     Pause\n" +
            "NumPad 5          Play\n" +
            "Ctrl+End          Jump to the last seconds of the ad\n" +
            "Ctrl+Home         Restart the ad\n" +
            "Ctrl+NumPad -     Play from before the ad start\n" +
            "Ctrl+NumPad +     Play past the ad end\n" +
            "J                 Select Junk\n" +
            "N                 Select Skip\n" +
            "S                 Select Split\n" +
            "C                 Select Complete\n" +
            "P                 Select Go Back\n" +
            "Esc               Select Stop\n" +
            "O                 Open the picklist\n" +
            "F1                Show this help\n\n" +
            "Seeks stay inside the ad. A selected button is pressed with Enter or Space.")
        {
        }

        protected FrmPlayerInstructions(string title, string shortcuts)
        {
            Text = title;
            AutoSize = true;
            // GrowAndShrink fits the form to the label, so longer or shorter text needs no size
            // set here, and the user cannot resize the window.
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Without padding, the auto-sized form would sit tight against the label's text.
            Padding = new Padding(12);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label
            {
                AutoSize = true,
                Font = new Font(FontFamily.GenericMonospace, 10F),
                Text = shortcuts
            });
        }
    }
}
