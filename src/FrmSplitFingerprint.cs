/*
 * Runs a dialog where the user places split markers across one fingerprinted ad inside a longer
 * audio track; FingerprintSplitControl keeps the markers and segments. The parent pushes absolute
 * playback positions into UpdateAudioPlayback. That method turns them into an offset within the
 * ad, refreshes the labels and scroll position, and re-checks whether Split may be enabled.
 * Keyboard shortcuts add or remove markers, or seek the parent's audio through the supplied
 * delegate after adding the ad's start offset back. Split copies the control's segments into
 * SplitSegments and closes with OK only when they validate; a user close without OK clears markers
 * and segments.
 */
using log4net;
using PodcastDiscovery.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PodcastDiscovery {

  public sealed class FrmSplitFingerprint : Form {
    /// <summary>
    /// Receives an absolute position in the full audio, in seconds; this form always passes whole
    /// seconds.
    /// </summary>
    public delegate void SeekAudioHandler(double audioPosition);
    public delegate void SegmentUpdateHandler(List<string> segmentInfo);
    readonly private double _minimumSegmentDurationInSeconds;
    readonly private KeyEventHandler _parentShortcutKeyHandler;
    private FrmSplitInstructions _helpDlg;
    private SeekAudioHandler _seekAudioHandler;
    /// <summary>
    /// Length of the whole audio, used only for the playback-time label.
    /// </summary>
    private TimeSpan _completeAudioDuration;
    private readonly Fingerprint _fingerprint;
    private readonly ILog _log;
    private IContainer components;
    private FingerprintSplitControl fingerprintSplitControl;
    private SplitContainer splitContainer1;
    private Label label1;
    private ListBox segmentList;
    private Button btnHelp;
    private Button btnReset;
    private Button btnCancel;
    private Button btnSplit;
    private Label label2;
    private Label lblAdDuration;
    private Label lblPlaybackTime;
    private ComboBox audioTrackScaleComboBox;
    private Label label3;
    private CheckBox cbFollowPlayback;
    /// <summary>
    /// Read by the caller after the dialog closes; it is filled only when Split succeeds and is
    /// cleared otherwise.
    /// </summary>
    public List<PodcastSplit> SplitSegments { get; set; }
    /// <summary>
    /// Last accepted magnification, restored when the combo box text matches no item.
    /// </summary>
    private int _audioTrackScaleFactor = 1;

    /// <summary>
    /// Only log is null-checked. _fingerprint must be assigned before InitializeAudio, because that
    /// call reads its duration and start offset.
    /// </summary>
    public FrmSplitFingerprint(Fingerprint creative, SeekAudioHandler seekAudioHandler, KeyEventHandler parentShortcutKeyHandler, TimeSpan completeAudioDuration, double minimumSegmentDurationInSeconds, ILog log) {
      _log = log ?? throw new ArgumentNullException(nameof(log));
      InitializeComponent();
      _helpDlg = new FrmSplitInstructions();
      _seekAudioHandler = seekAudioHandler;
      _parentShortcutKeyHandler = parentShortcutKeyHandler;
      _minimumSegmentDurationInSeconds = minimumSegmentDurationInSeconds;

      // initialize vars
      var minimumDuration = TimeSpan.FromSeconds(minimumSegmentDurationInSeconds);
      // Example: a 95.4 s ad gives TotalMinutes 1.59, truncated to "01", and seconds "35.4", so
      // the result is "01:35.4".
      var durationString  = $"{(int)creative.Duration.TotalMinutes:0#}:{creative.Duration.ToString(@"ss\.f")}";
      // With a 5 s minimum the title begins "[Minimum Split Duration: 00:05]".
      Text                = $"[Minimum Split Duration: {$"{(int)minimumDuration.TotalMinutes:0#}:{minimumDuration.Seconds:00;00}"}]"; 
      Text                = $"{Text}  |  Fingerprint ID: {creative.CreativeId}; Ad Duration: {durationString}";
      _fingerprint        = creative;
      SplitSegments       = new List<PodcastSplit>();
      _completeAudioDuration = completeAudioDuration;

      // initialize audio
      InitializeAudio();
      fingerprintSplitControl.InitializeLogger(log);
      // Moving from no selection to index 0 raises SelectedIndexChanged, which pushes the scale
      // "1" to the split control.
      audioTrackScaleComboBox.SelectedIndex = 0;

      // Starts from a clean state: no markers, Split disabled, and the same synthetic keys a Reset
      // click sends.
      btnReset_Click(null, null);
    }

    public void InitializeAudio() {
      // UpdateSegmentListPanel is handed over as the callback the control uses to report its
      // segment strings.
      fingerprintSplitControl.InitializeAudioProgress(_fingerprint.Duration.TotalSeconds, _minimumSegmentDurationInSeconds, _fingerprint.StartOffset.TotalSeconds, _seekAudioHandler, UpdateSegmentListPanel);
    }

    // Key: M/J/S => place marker, Key: Ctrl+Z => delete latest marker, Key: Ctrl+Left/Right => jump to previous/next marker
    private void FrmSplitFingerprint_KeyDown(object sender, KeyEventArgs e) {
      _log.Info("KeyDown method called");
      var  markerAudioPosition    = 0d;

      // KeyData includes modifiers, so a combination such as Shift+M matches no case and goes to
      // the parent handler.
      switch (e.KeyData) {
        case Keys.M:
          _log.Info($"AddMarker method called for segment type: {{{SegmentType.None}}}");
          fingerprintSplitControl.AddMarker(SegmentType.None);
          e.Handled = true;
          break;
        case Keys.J:
          _log.Info($"AddMarker method called for segment type: {{{SegmentType.RecurringJunk}}}");
          fingerprintSplitControl.AddMarker(SegmentType.RecurringJunk);
          e.Handled = true;
          break;
        case Keys.S:
          _log.Info($"AddMarker method called for segment type: {{{SegmentType.UntitledSpot}}}");
          fingerprintSplitControl.AddMarker(SegmentType.UntitledSpot);
          e.Handled = true;
          break;
        case Keys.Control | Keys.Z:
          _log.Info($"DeleteLatestSplitMarker method called");
          fingerprintSplitControl.DeleteLatestSplitMarker();
          e.Handled = true;
          break;
        case Keys.Control | Keys.Left:
          markerAudioPosition = fingerprintSplitControl.GetAudioPositionAtPreviousSplitMarker();
          // A result of 0 or less is treated as no marker in that direction, and nothing is
          // sought.
          if (markerAudioPosition > 0) {
            _log.Info($"Jump to previous marker at ad duration: {markerAudioPosition}");
            // Converts the ad-relative position to the full track, then truncates; for example
            // 12.7 + 60 seeks to 72.
            markerAudioPosition += _fingerprint.StartOffset.TotalSeconds;
            _seekAudioHandler((int)markerAudioPosition);
          }
          e.Handled = true;
          break;
        case Keys.Control | Keys.Right:
          markerAudioPosition = fingerprintSplitControl.GetAudioPositionAtNextSplitMarker();
          if (markerAudioPosition > 0) {
            _log.Info($"Jump to next marker at ad duration: {markerAudioPosition}");
            markerAudioPosition += _fingerprint.StartOffset.TotalSeconds;
            _seekAudioHandler((int)markerAudioPosition);
          }
          e.Handled = true;
          break;
        case Keys.F1:
          btnHelp_Click(sender, e);
          break;
        case Keys.X:
          _log.Info($"Attempt focus on Split button");
          btnSplit.Focus();
          break;
        // Unhandled keys are forwarded, so the parent's shortcuts still work while this dialog has
        // focus.
        default:
          _log.Info($"Action sent to parent key handler: {e.KeyData}");
          _parentShortcutKeyHandler(sender, e);
          break;
      }
    }

    private void frmSplitFingerprint_FormClosing(object sender, FormClosingEventArgs e) {
      _log.Info("FormClosing method called");
      _helpDlg?.Dispose();
      // Only user-initiated closes that did not end in OK discard the markers; an OK close keeps
      // SplitSegments for the caller.
      if (e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK) {
        DeleteAllSplitMarkers();
        SplitSegments.Clear();
      }
    }

    // clear current split placements to reset to initial settings
    private void btnReset_Click(object sender, EventArgs e) {
      _log.Info($"Reset button clicked");

      DeleteAllSplitMarkers();
      SplitSegments.Clear();
      btnSplit.Enabled = false;
      // Sends Ctrl+Home and waits for it to be processed, then pushes a NumPad5 key through the
      // default branch to the parent handler.
      SendKeys.SendWait("^({HOME})");

      KeyEventArgs fKeyDown = new KeyEventArgs(Keys.NumPad5);
      FrmSplitFingerprint_KeyDown(sender, fKeyDown);
    }

    private void btnSplit_Click(object sender, EventArgs e) {
      _log.Info($"Split button clicked");
      var segments        = fingerprintSplitControl.GetPodcastSplitSegments();
      // Both checks must pass: the control's own validation, which also updates the button, and at
      // least two segments.
      var isValidSegments = ValidateSplitSegments() && !(segments.Count < 2);

      if (isValidSegments)
        SplitSegments = segments; // assign the finalized list of split markers before closing the form
      else
        SplitSegments.Clear();

      // btnSplit's DialogResult is OK in the designer and is applied before Click runs; resetting
      // it to None keeps the dialog open when validation fails.
      DialogResult = isValidSegments ? DialogResult.OK : DialogResult.None;
    }

    private void btnSplit_EnabledChanged(object sender, EventArgs e) {
      btnSplit.BackColor = btnSplit.Enabled ? Color.LimeGreen : SystemColors.Control;
      _log.Info($"Split button {(btnSplit.Enabled ? "enabled" : "disabled")}");
    }

    public void UpdateAudioPlayback(double currentPlaybackDuration) {
      _log.Info("UpdateAudioPlayback method called");

      // Example: playback 75.8 s with a 60 s start offset gives an ad position of 15.8 s and a
      // playback duration of 75 s.
      var audioPosition     = currentPlaybackDuration - _fingerprint.StartOffset.TotalSeconds;
      var playbackDuration  = (int) Math.Floor(currentPlaybackDuration);
      _log.Info($"UpdateAudioPlayback: {{ Ad Progress: {audioPosition}, Playback Duration: {playbackDuration} }}");

      var audioTotalProgress  = TimeSpan.FromSeconds(playbackDuration);
      fingerprintSplitControl.UpdateAudioProgress(audioPosition, audioTotalProgress);
      UpdateDurationLabels(audioPosition, audioTotalProgress);

      // update track scroll position
      if (cbFollowPlayback.Checked)
        splitContainer1.Panel1.HorizontalScroll.Value = (int) (fingerprintSplitControl.GetAudioPlaybackThumbLocation().X * 0.75);

      // Running validation on every update keeps the Split button in step with marker changes.
      ValidateSplitSegments();
      _log.Info("UpdateAudioPlayback method completed");
    }

    private void UpdateDurationLabels(double audioPosition, TimeSpan audioTotalProgress) {
      // Examples: an ad position of 75.8 s shows "01:15"; a 95.4 s ad shows a maximum of "01:35".
      // A playback of 3725 s shows "01:02:05".
      var adDuration            = TimeSpan.FromSeconds(audioPosition);
      var maximumDuration       = TimeSpan.FromSeconds((int)Math.Floor(_fingerprint.Duration.TotalSeconds));
      // The "00;00" format prints a negative seconds value without a sign, such as a position
      // before the ad starts.
      var adDurationString      = $"{(int)adDuration.TotalMinutes:0#}:{adDuration.Seconds:00;00}";
      var maximumDurationString = $"{Math.Floor(maximumDuration.TotalMinutes):0#}:{maximumDuration.Seconds:00;00}";
      var playbackTimeString    = $"{Math.Floor(audioTotalProgress.TotalHours):0#}:{audioTotalProgress:mm\\:ss}";
      var totalDurationString   = $"{Math.Floor(_completeAudioDuration.TotalHours):0#}:{_completeAudioDuration:mm\\:ss}";

      lblAdDuration.Text    = $"Ad Duration: {adDurationString}/{maximumDurationString}";
      lblPlaybackTime.Text  = $"Playback Time: {playbackTimeString}/{totalDurationString}";
      lblAdDuration.BackColor = fingerprintSplitControl.GetAdDurationBackColor();
      Invalidate(true);
    }

    private void UpdateSegmentListPanel(List<string> segmentInfo) {
      // The list is refilled from the control's latest segment strings. Items are replaced rather
      // than the DataSource, which throws under Mono for a list with SelectionMode.None.
      segmentList.Items.Clear();
      segmentList.Items.AddRange(segmentInfo.ToArray());
      Invalidate(true);
    }

    /// <summary>
    /// Returns the control's verdict and enables or disables Split to match it; the EnabledChanged
    /// handler then recolours the button.
    /// </summary>
    private bool ValidateSplitSegments() {
      _log.Info("ValidateSplitSegments method called");

      var validSegments   = fingerprintSplitControl.HasValidSplitSegments();
      btnSplit.Enabled    = validSegments;
      _log.Info($"SplitSegments valid for submission: {validSegments}");
      _log.Info("ValidateSplitSegments method completed");
      return validSegments;
    }

    private void DeleteAllSplitMarkers() {
      _log.Info("DeleteAllSplitMarkers method called");

      fingerprintSplitControl.DeleteAllSplitMarkers();
      Invalidate();
    }

    private void btnHelp_Click(object sender, EventArgs e) {
      _log.Info("FrmSplitFingerprint: Help button clicked");

      // Closes any earlier help window and opens a new modeless one, so this form keeps at most
      // one open.
      _helpDlg?.Close();
      _helpDlg = new FrmSplitInstructions();
      _helpDlg.Show();
    }

    /// <summary>
    /// Bound to both TextChanged and SelectedIndexChanged. Text that exactly matches an item
    /// selects that item and is parsed as the scale; otherwise the last accepted factor is written
    /// back. Example: choosing "8" selects index 3 and sets the scale to 8.
    /// </summary>
    private void audioTrackScaleFactorComboBox_TextChanged(object sender, EventArgs e) {
      var comboBoxText      = audioTrackScaleComboBox.Text;
      var stringEntryIndex  = audioTrackScaleComboBox.FindStringExact(comboBoxText);

      if (audioTrackScaleComboBox.SelectedValue is int scaleFactor)
        _audioTrackScaleFactor = scaleFactor;
      else if (stringEntryIndex >= 0) {
        audioTrackScaleComboBox.SelectedIndex = stringEntryIndex;
        audioTrackScaleComboBox.Text = ((string)audioTrackScaleComboBox.Items[stringEntryIndex]) ?? comboBoxText;
        _audioTrackScaleFactor = int.Parse(audioTrackScaleComboBox.Text);
      }
      else
        audioTrackScaleComboBox.SelectedValue = audioTrackScaleComboBox.Text = _audioTrackScaleFactor.ToString();

      _log.Info($"{Name} audio track bar scale updated. New value: {_audioTrackScaleFactor}.");
      // The control receives the scale even when it has not changed, because this runs on every
      // text or selection event.
      fingerprintSplitControl.UpdateTrackBarScale(_audioTrackScaleFactor);
      Invalidate(true);
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// KeyPreview is set here, so the form's KeyDown shortcuts run before child controls see the
    /// keys; btnCancel is also the form's CancelButton, so Escape cancels.
    /// </summary>
    private void InitializeComponent() {
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.label3 = new System.Windows.Forms.Label();
      this.audioTrackScaleComboBox = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.lblPlaybackTime = new System.Windows.Forms.Label();
      this.lblAdDuration = new System.Windows.Forms.Label();
      this.segmentList = new System.Windows.Forms.ListBox();
      this.label1 = new System.Windows.Forms.Label();
      this.btnHelp = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnReset = new System.Windows.Forms.Button();
      this.btnSplit = new System.Windows.Forms.Button();
      this.cbFollowPlayback = new System.Windows.Forms.CheckBox();
      this.fingerprintSplitControl = new PodcastDiscovery.Controls.FingerprintSplitControl();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Margin = new System.Windows.Forms.Padding(5);
      this.splitContainer1.MaximumSize = new System.Drawing.Size(3100, 950);
      this.splitContainer1.MinimumSize = new System.Drawing.Size(2553, 950);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.AutoScroll = true;
      this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Control;
      this.splitContainer1.Panel1.Controls.Add(this.fingerprintSplitControl);
      this.splitContainer1.Panel1MinSize = 20;
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.AutoScroll = true;
      this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Control;
      this.splitContainer1.Panel2.Controls.Add(this.cbFollowPlayback);
      this.splitContainer1.Panel2.Controls.Add(this.label3);
      this.splitContainer1.Panel2.Controls.Add(this.audioTrackScaleComboBox);
      this.splitContainer1.Panel2.Controls.Add(this.label2);
      this.splitContainer1.Panel2.Controls.Add(this.lblPlaybackTime);
      this.splitContainer1.Panel2.Controls.Add(this.lblAdDuration);
      this.splitContainer1.Panel2.Controls.Add(this.segmentList);
      this.splitContainer1.Panel2.Controls.Add(this.label1);
      this.splitContainer1.Panel2MinSize = 0;
      this.splitContainer1.Size = new System.Drawing.Size(2553, 950);
      this.splitContainer1.SplitterDistance = 324;
      this.splitContainer1.SplitterWidth = 10;
      this.splitContainer1.TabIndex = 44;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Location = new System.Drawing.Point(2325, 70);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(29, 32);
      this.label3.TabIndex = 48;
      this.label3.Text = "x";
      // 
      // audioTrackScaleComboBox
      // 
      this.audioTrackScaleComboBox.BackColor = System.Drawing.SystemColors.Window;
      this.audioTrackScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.audioTrackScaleComboBox.FormattingEnabled = true;
      this.audioTrackScaleComboBox.Items.AddRange(new object[] {
            "1",
            "2",
            "4",
            "8",
            "16",
            "32",
            "64",
            "128"});
      this.audioTrackScaleComboBox.Location = new System.Drawing.Point(2363, 67);
      this.audioTrackScaleComboBox.Name = "audioTrackScaleComboBox";
      this.audioTrackScaleComboBox.Size = new System.Drawing.Size(123, 39);
      this.audioTrackScaleComboBox.TabIndex = 1;
      this.audioTrackScaleComboBox.TextChanged += new System.EventHandler(this.audioTrackScaleFactorComboBox_TextChanged);
      // Mono raises no TextChanged when a drop-down list's selection changes, so the selection change is handled too.
      this.audioTrackScaleComboBox.SelectedIndexChanged += new System.EventHandler(this.audioTrackScaleFactorComboBox_TextChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.1F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.Location = new System.Drawing.Point(2029, 23);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(462, 32);
      this.label2.TabIndex = 45;
      this.label2.Text = "Audio Track Magnification Scale:";
      // 
      // lblPlaybackTime
      // 
      this.lblPlaybackTime.AutoEllipsis = true;
      this.lblPlaybackTime.AutoSize = true;
      this.lblPlaybackTime.Location = new System.Drawing.Point(52, 74);
      this.lblPlaybackTime.Name = "lblPlaybackTime";
      this.lblPlaybackTime.Size = new System.Drawing.Size(448, 32);
      this.lblPlaybackTime.TabIndex = 5;
      this.lblPlaybackTime.Text = "Playback Time: 00:00:00/00:00:00";
      this.lblPlaybackTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // lblAdDuration
      // 
      this.lblAdDuration.AutoEllipsis = true;
      this.lblAdDuration.AutoSize = true;
      this.lblAdDuration.Location = new System.Drawing.Point(52, 24);
      this.lblAdDuration.Name = "lblAdDuration";
      this.lblAdDuration.Size = new System.Drawing.Size(364, 32);
      this.lblAdDuration.TabIndex = 4;
      this.lblAdDuration.Text = "Ad Duration: 000:00/000:00";
      this.lblAdDuration.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // segmentList
      // 
      this.segmentList.ColumnWidth = 250;
      this.segmentList.FormattingEnabled = true;
      this.segmentList.HorizontalScrollbar = true;
      this.segmentList.ItemHeight = 31;
      this.segmentList.Location = new System.Drawing.Point(27, 234);
      this.segmentList.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
      this.segmentList.MinimumSize = new System.Drawing.Size(2500, 345);
      this.segmentList.MultiColumn = true;
      this.segmentList.Name = "segmentList";
      this.segmentList.ScrollAlwaysVisible = true;
      this.segmentList.SelectionMode = System.Windows.Forms.SelectionMode.None;
      this.segmentList.Size = new System.Drawing.Size(2500, 345);
      this.segmentList.TabIndex = 3;
      this.segmentList.TabStop = false;
      this.segmentList.UseTabStops = false;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.label1.Location = new System.Drawing.Point(951, 172);
      this.label1.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(661, 32);
      this.label1.TabIndex = 2;
      this.label1.Text = "List of split segments in order of marker placements";
      // 
      // btnHelp
      // 
      this.btnHelp.AutoSize = true;
      this.btnHelp.BackColor = System.Drawing.Color.SteelBlue;
      this.btnHelp.Cursor = System.Windows.Forms.Cursors.Help;
      this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnHelp.ForeColor = System.Drawing.Color.White;
      this.btnHelp.Location = new System.Drawing.Point(17, 1007);
      this.btnHelp.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(197, 72);
      this.btnHelp.TabIndex = 2;
      this.btnHelp.Text = "?";
      this.btnHelp.UseVisualStyleBackColor = false;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(2339, 1007);
      this.btnCancel.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(197, 72);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnReset
      // 
      this.btnReset.BackColor = System.Drawing.Color.Khaki;
      this.btnReset.Location = new System.Drawing.Point(1892, 1007);
      this.btnReset.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
      this.btnReset.Name = "btnReset";
      this.btnReset.Size = new System.Drawing.Size(197, 72);
      this.btnReset.TabIndex = 3;
      this.btnReset.Text = "Reset";
      this.btnReset.UseVisualStyleBackColor = false;
      this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
      // 
      // btnSplit
      // 
      this.btnSplit.BackColor = System.Drawing.Color.CornflowerBlue;
      this.btnSplit.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnSplit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.btnSplit.Location = new System.Drawing.Point(2115, 1007);
      this.btnSplit.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
      this.btnSplit.Name = "btnSplit";
      this.btnSplit.Size = new System.Drawing.Size(197, 72);
      this.btnSplit.TabIndex = 4;
      this.btnSplit.Text = "Split";
      this.btnSplit.UseVisualStyleBackColor = false;
      this.btnSplit.EnabledChanged += new System.EventHandler(this.btnSplit_EnabledChanged);
      this.btnSplit.Click += new System.EventHandler(this.btnSplit_Click);
      // 
      // cbFollowPlayback
      // 
      this.cbFollowPlayback.AutoSize = true;
      this.cbFollowPlayback.Checked = true;
      this.cbFollowPlayback.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbFollowPlayback.Cursor = System.Windows.Forms.Cursors.Hand;
      this.cbFollowPlayback.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.1F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.cbFollowPlayback.Location = new System.Drawing.Point(1082, 23);
      this.cbFollowPlayback.Name = "cbFollowPlayback";
      this.cbFollowPlayback.Size = new System.Drawing.Size(416, 36);
      this.cbFollowPlayback.TabIndex = 50;
      this.cbFollowPlayback.Text = "Scroll to Playback Position";
      this.cbFollowPlayback.UseVisualStyleBackColor = true;
      // 
      // fingerprintSplitControl
      // 
      this.fingerprintSplitControl.AutoScroll = true;
      this.fingerprintSplitControl.AutoSize = true;
      this.fingerprintSplitControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.fingerprintSplitControl.BackColor = System.Drawing.SystemColors.Control;
      this.fingerprintSplitControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.fingerprintSplitControl.Location = new System.Drawing.Point(0, 13);
      this.fingerprintSplitControl.Margin = new System.Windows.Forms.Padding(0);
      this.fingerprintSplitControl.MinimumSize = new System.Drawing.Size(2553, 300);
      this.fingerprintSplitControl.Name = "fingerprintSplitControl";
      this.fingerprintSplitControl.Size = new System.Drawing.Size(2553, 300);
      this.fingerprintSplitControl.TabIndex = 4;
      this.fingerprintSplitControl.TabStop = false;
      // 
      // FrmSplitFingerprint
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(16F, 31F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.AutoSize = true;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(2553, 1112);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.btnSplit);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnReset);
      this.KeyPreview = true;
      this.MinimumSize = new System.Drawing.Size(2585, 1200);
      this.Name = "FrmSplitFingerprint";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Splitting Fingerprint ID:";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSplitFingerprint_FormClosing);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmSplitFingerprint_KeyDown);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
