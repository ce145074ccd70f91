/*
 * Reuses the player help window's layout with the split window's own title and shortcut text,
 * passed through the base class's protected constructor, so both help windows look alike.
 */
namespace PodcastDiscovery
{
    /// <summary>
    /// Help window listing the shortcuts that FrmSplitFingerprint_KeyDown handles.
    /// </summary>
    public sealed class FrmSplitInstructions : FrmPlayerInstructions
    {
        /// <summary>
        /// The last lines refer to the player shortcuts instead of listing them, so a change to
        /// those keys means checking both texts.
        /// </summary>
        public FrmSplitInstructions() : base("Split Instructions",
            "M                 Place a marker at the playback position\n" +
            "J                 Place a Junk marker, or label the segment Junk\n" +
            "S                 Place a Spot marker, or label the segment Spot\n" +
            "Ctrl+Z            Delete the latest marker\n" +
            "Ctrl+Left         Jump to the previous marker\n" +
            "Ctrl+Right        Jump to the next marker\n" +
            "X                 Select Split\n" +
            "F1                Show this help\n\n" +
            "Markers keep the minimum split duration from each other and from both ends;\n" +
            "the red X above a marker deletes it. Every segment needs a label to split.\n" +
            "Other keys go to the main window: NumPad seeks, pause and play, Ctrl+Home,\n" +
            "Ctrl+End, Ctrl+NumPad - and Ctrl+NumPad + work here as there.")
        {
        }
    }
}
