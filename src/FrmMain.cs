/*
 * Drives a single-window workflow for reviewing podcast ad fingerprints: log in, pick filters,
 * lock one creative at a time, play its audio in the embedded Windows Media Player, and submit a
 * junk, skip, go-back, split or title decision. The login and filter dialogs fill the settings
 * used by _creative and _waClient. btnStart_Click loads a queue, GetCreative locks an item, and
 * FillUI and LoadAudio show it. Each decision handler calls _creative and then either locks the
 * next creative or, in search mode, returns to filter selection. Timers share state with the UI: a
 * one-second playback tick keeps audio inside the ad window and updates Junk/Complete, two
 * minimum-listen timers decide when those buttons may be used, and an idle timer opens a modal
 * popup whose open time is taken out of the reported elapsed time. Playback can also be driven by
 * numpad keys and by custom window messages from the picklist's process.
 */
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using PICKLISTFORSPOTSSOAPLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PICKLISTLib;
using System.Security.Permissions;
using WMPLib;

namespace PodcastDiscovery
{
    public sealed partial class FrmMain : Form
    {
        /// <summary>
        /// Outcome of the advertiser picklist as mapped by ShowAdvertiserPickList.
        /// btnOpenPicklist_Click turns Cancel into a skip, Junk into a junk, Title into filling the
        /// advertiser fields and GoBack into a go-back. Close and Unknown do nothing.
        /// </summary>
        private enum PickListStatusReturns
        {
            PickListUnknown = 0,
            PickListCancel = 1,
            PickListClose = 2,
            PickListJunk = 3,
            PickListTitle = 4,
            PicklistGoBack = 5
        }

        /// <summary>
        /// Registry subkey built from a fixed prefix plus the namespace name; here it is only
        /// handed to FrmLogin.
        /// </summary>
        private const string RegistrySubKey = @"Software\RALRIRO\AirCheck\" + nameof(PodcastDiscovery);

        /// <summary>
        /// Path segment that LoginAsync either finds in, or appends to, the service address to form
        /// the web API base address. The part before it becomes _serviceUrl for the picklist.
        /// </summary>
        private const string DiscoveryApiDir = "discovery-api";

        /// <summary>
        /// Used for txtDate: abbreviated day name, two-digit day, abbreviated month, four-digit
        /// year, then 12-hour time with seconds and an AM/PM designator. It is applied to the
        /// fingerprint date after conversion to local time.
        /// </summary>
        private const string LocalDateTimeFormat = "ddd dd MMM yyyy, hh:mm:ss tt";

        /// <summary>
        /// Custom window message ids handled in WndProc, each mapped to one playback action there.
        /// Any other message id passes straight through to the base handler.
        /// </summary>
        private const int WmPlaybackPlay = 0x8005;
        private const int WmPlaybackPause = 0x8006;
        private const int WmPlaybackPlayOrPause = 0x8007;
        private const int WmPlaybackSeek = 0x8008;
        private const int WmPlaybackSkipTrailer = 0x800C;
        private const int WmPlaybackRestart = 0x800D;
        private const int WmPlaybackEnd = 0x800E;
        private const int WmPlaybackBacktrack = 0x800F;
        private const int WmPlaybackSkipTrailerClip = 0x8010;
        private const int WmPlaybackBacktrackClip = 0x8011;
        private const int WmKeyDown = 0x8012;

        /// <summary>
        /// Values from the login dialog. Besides building ClsWebApiClient, they are copied into the
        /// SpotsInterfaceSoap picklist object.
        /// </summary>
        private string _username;
        private string _password;
        private string _serviceUrl;
        /// <summary>
        /// True when the user asked for one fingerprint by id rather than a market queue. Stop
        /// clears it. In this mode each finished decision returns to filter selection instead of
        /// locking the next queued creative, and Go Back stays disabled.
        /// </summary>
        private bool _isSearchMode;
        /// <summary>
        /// In search mode this holds the id typed in the filter dialog. After a successful lock,
        /// FillUI overwrites it with the locked creative's id.
        /// </summary>
        private int _fingerprintId;
        /// <summary>
        /// Queue filters from FrmFilters, passed to GetListOfCreatives and GetFingerprintIDs. The
        /// text forms appear only in log and message strings through GetCurrentFilterSelection.
        /// </summary>
        private int _marketId;
        private string _market;
        private int _languageId;
        private string _language;
        private int _sortOrder;
        private string _sortOrderDesc;
        private ClsWebApiClient _waClient;
        private ClsCreative _creative;
        private SpotsInterfaceSoap _spotPickList;
        private Fingerprint _fingerprint;
        /// <summary>
        /// Title id that Complete submits, with 0 meaning none chosen. FillUI seeds it from
        /// existing title data, the picklist replaces it, and selecting Self-Promo forces it to
        /// _selfPromoTitleId.
        /// </summary>
        private int _newTitleId;
        private PickListStatusReturns _plStatus;
        /// <summary>
        /// True only while ShowAdvertiserPickList runs. FrmMain_KeyDown ignores every shortcut
        /// while it is set, and GetActionDialogSource reports it in idle log lines.
        /// </summary>
        private bool _picklistOpen;
        /// <summary>
        /// True while the split dialog is shown modally. The playback tick forwards positions to
        /// _splittingWindow, and a media error cancels that window.
        /// </summary>
        private bool _splittingWindowOpen;
        private FrmSplitFingerprint _splittingWindow;
        /// <summary>
        /// Account id taken from the administrative parameters at login. Choosing Self-Promo sets
        /// the title to this id, and ValidateAdType requires it for that ad type.
        /// </summary>
        private int _selfPromoTitleId;
        private AdType _adType;
        /// <summary>
        /// Grows by one second per playback tick while a fingerprint is active. FillUI resets it to
        /// zero. Decisions report it minus _totalIdleAgentDuration.
        /// </summary>
        private TimeSpan _timeElapsed;
        /// <summary>
        /// Wall-clock time recorded by FillUI when a creative is shown; it is passed with every
        /// decision.
        /// </summary>
        private DateTimeOffset _processStartTime;
        /// <summary>
        /// StartOffset plus Duration of the fingerprint within the episode audio. CanStopPlayback
        /// may shorten it to the media length when the ad end lies past the end of the clip.
        /// </summary>
        private TimeSpan _adEndOffset;
        /// <summary>
        /// Full media length, read whenever playback enters the playing state. It is shown as the
        /// total in lblPlayerProgress and passed to the split dialog.
        /// </summary>
        private TimeSpan _audioFullDuration;
        private System.Timers.Timer _playbackTimer;
        /// <summary>
        /// While set, the code here skips every play, pause and stop call on the player. It is set
        /// when the user chooses to exit after a media error, and cleared by GetCreative and
        /// QueueFilterSelection.
        /// </summary>
        private bool _ignoreMediaErrors;
        /// <summary>
        /// True between SetBusyUI(true) and SetBusyUI(false). Decision handlers return at once
        /// while it is set, and the idle popup does not open.
        /// </summary>
        private bool _isUIBusy;
        /// <summary>
        /// When false, the playback tick holds the position between the ad start and end.
        /// PlayBeforeStart, PlayPastEnd and pausing at the ad end set it so audio outside the ad
        /// can be heard. Re-entering the ad window clears it.
        /// </summary>
        private bool _detachedAudioPlayback;
        /// <summary>
        /// Set once the final stretch of the ad has played for _minimumListenEndpointOk without a
        /// seek. Junk and Complete are only enabled while it is true. FillUI and Stop clear it.
        /// </summary>
        private bool _hasMetMinimumListenThreshold;
        /// <summary>
        /// Fires once after the full minimum listen duration. Because AutoReset is left at its
        /// default, it keeps firing until stopped, and each firing re-checks the countdown. A new
        /// instance is created on each successful filter selection.
        /// </summary>
        private System.Timers.Timer _minimumListenThresholdTimer;
        /// <summary>
        /// Ticks every 500 ms and lowers _minimumEndpointOkCountdown by half a second. Reaching
        /// exactly zero marks the threshold as met.
        /// </summary>
        private System.Timers.Timer _minimumListenCountdownTimer;
        /// <summary>
        /// Fires after _idlePopupTimeout with no play-state change. Pausing or seeking restarts it.
        /// </summary>
        private System.Timers.Timer _idlePopupCountdown;
        /// <summary>
        /// How far before the ad start PlayBeforeStart jumps; this is the SkipToStartLimit
        /// administrative parameter.
        /// </summary>
        private TimeSpan _playBeforeStartDuration;
        /// <summary>
        /// Lead before the ad end used by JumpToEnd and quoted in the junk warning; this is the
        /// SkipToEndLimit parameter.
        /// </summary>
        private TimeSpan _minimumListenEndpoint;
        /// <summary>
        /// Minimum listen duration: the length of the final stretch of the ad that must play
        /// uninterrupted, and the threshold timer's base interval.
        /// </summary>
        private TimeSpan _minimumListenEndpointOk;
        /// <summary>
        /// Seconds left in the minimum listen, kept half a second below the configured duration.
        /// See minimumListenCountdownTimer_Tick.
        /// </summary>
        private double _minimumEndpointOkCountdown;
        /// <summary>
        /// Timeout for the idle popup timer.
        /// </summary>
        private TimeSpan _idlePopupTimeout;
        /// <summary>
        /// An idle popup open for less than this adds nothing to the idle total.
        /// </summary>
        private TimeSpan _minimumDurationForIdleAgent;
        /// <summary>
        /// Sum of counted idle popup durations for the current creative. FillUI resets it, and it
        /// is subtracted from _timeElapsed in everything reported.
        /// </summary>
        private TimeSpan _totalIdleAgentDuration;
        /// <summary>
        /// UTC moment the idle popup opened, used to measure how long it stayed open.
        /// </summary>
        private DateTimeOffset _idleTimeStart;
        /// <summary>
        /// Seek steps for the numpad pairs 1/3, 4/6 and 7/9 in FrmMain_KeyDown.
        /// </summary>
        private const int SmallSeekStep = 3; // seconds
        private const int MediumSeekStep = 15; // seconds 
        private const int LargeSeekStep = 30; // seconds
        /// <summary>
        /// Twice the configured minimum split duration, so Split needs room for two minimum-length
        /// segments. For example, a 15 s minimum enables Split only for ads of 30 s or more. The
        /// value is halved again for FrmSplitFingerprint.
        /// </summary>
        private TimeSpan _minimumAdDurationForSplitting;
        /// <summary>
        /// Modeless instructions window; btnHelp_Click closes it and shows a fresh instance each
        /// time.
        /// </summary>
        private FrmPlayerInstructions _helpDlg;

        private readonly log4net.ILog _log;

        /// <summary>
        /// When true, btnStart_Click reuses the queue _creative already holds instead of fetching
        /// one. Stop sets it from its persistQueue argument, and btnStart_Click clears it after
        /// reading it.
        /// </summary>
        public bool _persistQueue;
        /// <summary>
        /// Makes frmMain_FormClosing skip the exit prompt and end the server session. It is set by
        /// the Yes choices in filter selection and in the media error dialog.
        /// </summary>
        private bool _forceClose;

        /// <summary>
        /// InitializeComponent must run first, because InitializePlayer subscribes to events on the
        /// player control that it creates.
        /// </summary>
        public FrmMain(ILog log)
        {
            InitializeComponent();
            InitializePlaybackTimer();
            InitializePlayer();

            _helpDlg = new FrmPlayerInstructions();

            _log = log ?? throw new ArgumentNullException(nameof(log));
            // Appends the executing assembly's version to the designer caption.
            Text = $"{Text} v{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version}";
        }

        private void InitializePlaybackTimer()
        {
            // One-second interval. Each tick adds exactly one second to _timeElapsed, so elapsed
            // time counts ticks rather than measured time. Elapsed is raised on a thread-pool
            // thread, which is why the handler marshals with BeginInvoke.
            _playbackTimer = new System.Timers.Timer(1000);
            _playbackTimer.Elapsed += playbackTimer_Tick;
        }

        private void InitializePlayer()
        {
            // Stops the control from showing its own error dialogs, so media errors reach
            // player_ErrorEvent.
            player.settings.enableErrorDialogs = false;
            player.PlayStateChange += player_PlayStateChange;
            player.PositionChange += player_PositionChange;
            player.ErrorEvent += player_ErrorEvent;
        }

        /// <summary>
        /// Entry point for the login → filter selection → start sequence. Returning to login later
        /// re-enters it by calling this handler again.
        /// </summary>
        private async void FrmMain_Load(object sender, EventArgs e)
        {
            try
            {
                // Clears the fields and leaves Start disabled. On the first run _creative is still
                // null, so no creatives are released.
                Stop(true);
                if (await LoginAsync() == false)
                {
                    // Posted with BeginInvoke so the close runs after this Load handler has
                    // returned.
                    BeginInvoke(new MethodInvoker(Close));
                    return;
                }
                await QueueFilterSelection();
            }
            catch (Exception ex)
            {
                // Uses the message, or the full exception text when the message is blank, then
                // rethrows after the user has seen it.
                var message = !string.IsNullOrWhiteSpace(ex.Message) ? ex.Message : ex.ToString();
                MessageBox.Show($"Error: {message}",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                throw;
            }
        }

        /// <summary>
        /// Shows the filter dialog and, on success, resets the controls, builds new timers from the
        /// login parameters and starts the queue. On failure it asks the user: Yes closes the app,
        /// No ends the session and goes back to login, Cancel shows the filters again through
        /// recursion.
        /// </summary>
        private async Task QueueFilterSelection()
        {
            if (await GetFingerprintFilters() == false)
            {
                switch (MessageBox.Show("Exit application? Click 'No' to return to login.", "", MessageBoxButtons.YesNoCancel))
                {
                    case DialogResult.Yes:
                        _forceClose = true;
                        BeginInvoke(new MethodInvoker(Close));
                        break;
                    case DialogResult.No:
                        await _creative.EndSession();
                        FrmMain_Load(null, null);
                        break;
                    case DialogResult.Cancel:
                        await QueueFilterSelection();
                        break;
                }
                return;
            }
            // Entering busy state stops any running timers and the player before the controls are
            // reset.
            SetBusyUI(true);
            btnStart.Enabled = true;
            btnStop.Enabled = false;
            btnOpenPicklist.Enabled = false;
            btnJunk.Enabled = false;
            btnSkip.Enabled = false;
            btnSplit.Enabled = false;
            player.Ctlenabled = false;
            btnComplete.Enabled = false;
            _ignoreMediaErrors = false;
            ToggleAdTypeActive(false);
            // Timers are built only here, after login has loaded the durations they use.
            InitializeMinimumListenTimer();
            InitializeProductivityTimer();
            SetBusyUI(false);
            // Called directly so that a queue or searched fingerprint loads without a click.
            btnStart_Click(null, null);
        }

        /// <summary>
        /// Shows the login dialog until a session starts or the user cancels. It returns true only
        /// when the administrative parameters loaded and StartSession succeeded. After a failure
        /// the dialog reappears.
        /// </summary>
        private async Task<bool> LoginAsync()
        {
            _log.Info("Login method called");

            bool loggedIn = false;
            var myDlg = new FrmLogin(RegistrySubKey, _log);
            bool repeat = true;

            while (repeat)
            {
                if (myDlg.ShowDialog() == DialogResult.OK)
                {
                    SetBusyUI(true);
                    _username = myDlg.Username;
                    _password = myDlg.Password;
                    _serviceUrl = myDlg.ServiceSite;
                    string apiUrl = myDlg.ServiceSite;

                    // A blank site skips the server calls, and the dialog is shown again.
                    if (!string.IsNullOrWhiteSpace(apiUrl))
                    {
                        // Normalises the typed site. For example, ".../discovery-api" becomes
                        // ".../discovery-api/" and _serviceUrl becomes the part before the
                        // segment. A site without the segment gets "discovery-api/" appended, and
                        // _serviceUrl keeps the site as typed.
                        if (apiUrl[apiUrl.Length - 1] != '/')
                        {
                            apiUrl += "/";
                        }
                        var i = apiUrl.IndexOf(DiscoveryApiDir, StringComparison.InvariantCultureIgnoreCase);
                        if (i > -1)
                        {
                            _serviceUrl = apiUrl.Substring(0, i);
                        }
                        else
                        {
                            apiUrl += DiscoveryApiDir + "/";
                        }

                        _waClient = new ClsWebApiClient(_log, _username, _password, apiUrl);
                        _creative = new ClsCreative(_waClient, _log);

                        try
                        {
                            // These values drive the idle, minimum-listen, seek and split rules
                            // used for the rest of the session.
                            var adminParameters = await _creative.GetAdministrativeParameters();
                            _minimumDurationForIdleAgent = adminParameters.Productivity.Podcast.IdleAgentTimerDuration;
                            _idlePopupTimeout = adminParameters.Productivity.IdlePopupTimeout;
                            _playBeforeStartDuration = adminParameters.Playback.SkipToStartLimit;
                            _minimumListenEndpoint = adminParameters.Playback.SkipToEndLimit;
                            _minimumListenEndpointOk = adminParameters.Playback.MinListenDuration;
                            _minimumAdDurationForSplitting = TimeSpan.FromSeconds(adminParameters.Splitting.Podcast.MinSplitDuration.TotalSeconds * 2);
                            _selfPromoTitleId = adminParameters.Titling.Podcast.SelfPromoAccount.AccountId;
                            // Any exception above leaves loggedIn false, so the login dialog is
                            // shown again.
                            loggedIn = await _creative.StartSession();
                        }
                        catch (Exception e)
                        {
                            _log.Error($"An error occurred: {e}");
                            MessageBox.Show(
                                $"An error occurred: {e}",
                                "Error during Session Initialization",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                        }

                        if (loggedIn == true)
                        {
                            // The picklist is built only after a session exists, using the
                            // credentials and _serviceUrl derived above.
                            InitializeSpotServicePicklist();
                            _log.Info($"Self-Promo Title ID: {_selfPromoTitleId}");
                            repeat = false;
                        }
                        SetBusyUI(false);
                    }
                }
                else
                {
                    repeat = false;
                }
            }

            return loggedIn;
        }

        /// <summary>
        /// Builds the COM picklist object used for title selection. If construction fails,
        /// _spotPickList stays null and ShowAdvertiserPickList refuses to open.
        /// </summary>
        private void InitializeSpotServicePicklist()
        {
            try
            {
                _log.Info(nameof(InitializeSpotServicePicklist) + " method called");

                _spotPickList = new SpotsInterfaceSoap
                {
                    wsUserName = _username,
                    wsPassword = _password,
                    wsSite = _serviceUrl,
                    ViewAudioRelatedItems = false
                };
                // Passes the user name and this form's window handle, converted to a 32-bit
                // integer.
                _spotPickList?.InitParameter(_username, Handle.ToInt32());
            }
            catch (COMException ex)
            {
                _log.Error($"Title selection will be unavailable.\n\nAn error occurred: {ex}");
                // This one COM error code is reported as the missing Discovery Tools prerequisite.
                // Any other COM error is reported as a server configuration problem.
                if (ex.ErrorCode == -2147220204)
                {
                    MessageBox.Show(
                        $"Title selection will be unavailable due to missing pre-requisite: Discovery Tools.\n\n{ex}",
                        "Error initializing Picklist",
                        MessageBoxButtons.OK);
                }
                else
                {
                    MessageBox.Show(
                        $"Title selection will be unavailable. Check Spot String server configuration.\n\n{ex}",
                        "Error initializing Picklist",
                        MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Creates both minimum-listen timers. For a 5 s minimum, the threshold timer waits 5000
        /// ms, and the countdown starts at 4.5 and drops 0.5 every 500 ms, reaching 0.0 after nine
        /// ticks (4.5 s).
        /// </summary>
        private void InitializeMinimumListenTimer()
        {
            _log.Info($"Minimum endpoint listen requirement: {_minimumListenEndpoint.TotalSeconds} second(s)");
            _minimumListenThresholdTimer = new System.Timers.Timer(_minimumListenEndpointOk.TotalMilliseconds);
            _minimumListenThresholdTimer.Elapsed += minimumListenTimer_Tick;
            _minimumEndpointOkCountdown = _minimumListenEndpointOk.TotalSeconds - 0.5;
            _minimumListenCountdownTimer = new System.Timers.Timer(500);
            _minimumListenCountdownTimer.Elapsed += minimumListenCountdownTimer_Tick;
        }

        private void InitializeProductivityTimer()
        {
            _log.Info($"Idle popup timeout: {_idlePopupTimeout.TotalSeconds} second(s)");
            // Idle popup timer uses the administrative timeout; it is started by pauses and seeks,
            // not here.
            _idlePopupCountdown = new System.Timers.Timer(_idlePopupTimeout.TotalMilliseconds);
            _idlePopupCountdown.Elapsed += idlePopupCountdownTimer_Tick;
        }

        /// <summary>
        /// Returns true when a fingerprint id was entered, or when market filters match at least
        /// one fingerprint. It returns false when the dialog is cancelled, and also when no markets
        /// exist, in which case the dialog is never shown.
        /// </summary>
        private async Task<bool> GetFingerprintFilters()
        {
            _log.Info(nameof(GetFingerprintFilters) + " method called");

            SetBusyUI(true);
            bool filtersSelected = false;
            bool repeat = true;

            var markets = await _creative.GetListOfMarkets();
            if (markets.Count < 1)
            {
                _log.Warn("No markets available to query fingerprints.");
                MessageBox.Show("No markets available to query fingerprints.",
                    "Fingerprint Filters", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                repeat = false;
            }

            var myDlg = new FrmFilters(markets);
            SetBusyUI(false);

            while (repeat)
            {
                if (myDlg.ShowDialog() == DialogResult.OK)
                {
                    SetBusyUI(true);
                    _isSearchMode = myDlg.IsSearch;
                    // Search mode skips the availability check; a wrong id surfaces later as a
                    // lock error in GetCreative.
                    if (_isSearchMode)
                    {
                        _fingerprintId = myDlg.FingerprintId;
                        SetBusyUI(false);
                        repeat = false;
                        filtersSelected = true;
                    }
                    else
                    {
                        _marketId = myDlg.MarketId;
                        _market = myDlg.Market;
                        _languageId = myDlg.LanguageId;
                        _language = myDlg.Language;
                        _sortOrder = myDlg.SortOrder;
                        _sortOrderDesc = myDlg.SortOrderDesc;

                        var isAvailable = await CheckForAvailableFingerprints();
                        SetBusyUI(false);

                        // The same dialog instance is shown again after the warning, so the
                        // previous choices are still there.
                        if (!isAvailable)
                        {
                            var warningMessage = "Could not load any fingerprints.";
                            _log.Warn(warningMessage);
                            MessageBox.Show(warningMessage, "Warning", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        else
                        {
                            repeat = false;
                            filtersSelected = true;
                        }
                    }
                }
                else
                {
                    repeat = false;
                }
            }

            return filtersSelected;
        }

        private async Task<bool> CheckForAvailableFingerprints()
        {
            _log.Info(nameof(CheckForAvailableFingerprints) + " method called");
            // Only the count is used here; the ids themselves are fetched again by
            // GetListOfCreatives when Start runs.
            var fingerprintIds = await _waClient.GetFingerprintIDs(_marketId, _sortOrder, _languageId);
            return (fingerprintIds.Count > 0);
        }

        /// <summary>
        /// This handler is async void, so e.Cancel only takes effect if it is set before the first
        /// await. Both cancelling branches below set it first.
        /// </summary>
        private async void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            _log.Info("FormClosing method called");

            SetBusyUI(true);

            var exitDialogResult = DialogResult.None;
            // Captured before the prompt, so the session cleanup at the end uses the state from
            // when closing began.
            var hasActiveUserSession = _waClient?.HasActiveSession();

            if (!_forceClose && e.CloseReason == CloseReason.UserClosing)
            {
                bool? hasActiveFingerprint = _creative?.HasActiveFingerprint();
                bool? hasActiveQueue = _creative?.HasActiveQueue();
                // For example, queue mode with an active session and queue offers "No" as new
                // filter selection. With no active queue, "No" returns to login instead.
                bool returnToFilterSelection = _isSearchMode || hasActiveUserSession == true && hasActiveQueue == true;
                string dialogMessage = returnToFilterSelection
                    ? "Exit application? Click 'No' to make new filter selections instead."
                    : "Exit application? Click 'No' to return to login.";
                // Cancel is offered only while a fingerprint is locked, so the user can go back to
                // it.
                var dialogButtons = (hasActiveFingerprint == true) ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;

                SetBusyUI(false);
                exitDialogResult = MessageBox.Show(
                    dialogMessage,
                    "",
                    dialogButtons);
                switch (exitDialogResult)
                {
                    case DialogResult.Cancel:
                        // not closing the UI, so leave queue state intact
                        if (hasActiveFingerprint != true)
                        {
                            Stop(false);
                            btnStart.Enabled = false;
                        }
                        else
                        {
                            // Restarts the playback timer that SetBusyUI(true) paused, so elapsed
                            // time and the ad-window checks continue.
                            _playbackTimer.Start();
                        }                        
                        e.Cancel = true;
                        break;
                    case DialogResult.Yes:
                        // Timers are disposed here so their callbacks cannot BeginInvoke onto a
                        // closing form.
                        _playbackTimer?.Dispose();
                        _minimumListenThresholdTimer?.Dispose();
                        _minimumListenCountdownTimer?.Dispose();
                        _idlePopupCountdown?.Dispose();
                        break;
                    case DialogResult.No:
                        // Releases the current creatives and clears the UI before either returning
                        // to filter selection or logging in again.
                        Stop(disableStart: true);
                        e.Cancel = true;
                        if (_creative != null && returnToFilterSelection)
                        {
                            await QueueFilterSelection();
                        }
                        else
                        {
                            if (_creative != null)
                            {
                                await _creative.EndSession();
                            }
                            FrmMain_Load(sender, e);
                        }
                        break;
                }                
            }

            // In the No case this runs only after the awaited re-selection or login above.
            // Task.WaitAll blocks the UI thread until the server calls finish.
            if (hasActiveUserSession == true && _creative != null)
            {
                var taskList = new List<Task>();
                if (exitDialogResult == DialogResult.No)
                {
                    taskList.Add(Task.Run(() => _creative.RemoveCreatives(persistQueue: false)));
                }
                if (exitDialogResult == DialogResult.Yes || _forceClose)
                {
                    taskList.Add(Task.Run(() => _creative.EndSession()));
                }

                Task.WaitAll(taskList.ToArray());
            }
        }

        /// <summary>
        /// Loads the queue when not in search mode, then locks the first creative. If nothing
        /// loads, it offers a retry or returns to filter selection.
        /// </summary>
        private async void btnStart_Click(object sender, EventArgs e)
        {
            _log.Info("Start button clicked");

            btnStart.Enabled = false;
            SetBusyUI(true);

            // Use the active queue when it is kept; otherwise retrieve the latest queue
            bool hasCreativeRetrievalSuccess = false;
            if (!_isSearchMode)
            {
                // A queue kept by Stop(persistQueue: true) is reused when it still has items.
                // Otherwise a fresh list is requested with the same flag.
                bool hasQueuedFingerprints = _persistQueue && _creative.HasActiveQueue();
                if (!hasQueuedFingerprints)
                {
                    hasQueuedFingerprints = await _creative.GetListOfCreatives(_marketId, _sortOrder, _languageId, _persistQueue);
                }
                hasCreativeRetrievalSuccess = hasQueuedFingerprints;
            }
            // Consumed here, so only the Start that immediately follows a kept-queue Stop reuses
            // the queue.
            _persistQueue = false;

            if (_isSearchMode || hasCreativeRetrievalSuccess)
            {
                _log.Info(GetCurrentFilterSelection());
                await GetCreative();
            }
            else
            {
                var warningMessage = "Could not load any fingerprints.";
                _log.Warn(warningMessage + " " + GetCurrentFilterSelection());

                // A first empty result offers Retry, which runs Start again with the queue kept.
                // An empty result after a refresh always returns to filter selection.
                if (!_creative.HasPreviouslyRefreshedQueue())
                {
                    if (MessageBox.Show(warningMessage + "\n\n" + GetCurrentFilterSelection(), "Warning", MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning) == DialogResult.Retry)
                    {
                        _persistQueue = true;
                        btnStart_Click(null, null);
                    }
                    else
                    {
                        Stop(true);
                        await QueueFilterSelection();
                    }
                }
                else
                {
                    warningMessage = "Queue was refreshed, but no new fingerprints were loaded. Program will return to filter selection.";
                    _log.Warn(warningMessage + " " + GetCurrentFilterSelection());
                    MessageBox.Show(warningMessage + "\n\n" + GetCurrentFilterSelection(), "Warning", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    Stop(true);
                    await QueueFilterSelection();
                }
            }
        }

        /// <summary>
        /// In search mode, stops and returns to filter selection. In queue mode, stops but keeps
        /// the queue so the next Start resumes it.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            _log.Info("Stop button clicked");

            if (_isSearchMode)
            {
                // Posted so the stop and the filter dialog run after this click handler returns.
                BeginInvoke((Action)(async () =>
                {
                    Stop(true);
                    await QueueFilterSelection();
                }));
            }
            else
            {
                Stop(false, persistQueue: true);
                btnStart.Focus();
            }
        }

        /// <summary>
        /// Resets playback, timers, fields and buttons, and releases the current creatives. Because
        /// it is async void, code after a call to Stop continues as soon as Stop reaches its first
        /// await, not when it finishes. Start is enabled unless disableStart is true.
        /// </summary>
        private async void Stop(bool disableStart, bool persistQueue = false, bool loadQueue = false)
        {
            _log.Info(nameof(Stop) + " method called");

            SetBusyUI(true);

            // Skipped after the user chose to exit on a media error; the player is not driven
            // again then.
            if (!_ignoreMediaErrors)
            {
                player.Ctlcontrols.stop();
            }

            _minimumListenThresholdTimer?.Stop();
            _minimumListenCountdownTimer?.Stop();
            _idlePopupCountdown?.Stop();
            // Restores the full countdown so the next creative must meet the minimum listen again
            // from scratch.
            _minimumEndpointOkCountdown = _minimumListenEndpointOk.TotalSeconds - 0.5;
            _hasMetMinimumListenThreshold = false;

            _playbackTimer?.Stop();
            btnStop.Enabled = false;

            if (_creative != null)
            {
                // Remembered so the next Start either reuses or replaces the queue.
                _persistQueue = persistQueue;
                await _creative.RemoveCreatives(persistQueue);
            }
            
            // Clearing the account fields fires txtAdvertiserInfo_TextChanged, which recomputes
            // Complete. The explicit disabling below settles it.
            ResetUI();

            player.Ctlenabled = false;
            btnStart.Enabled = !disableStart;
            lblPlayerProgress.Visible = false;
            btnHelp.Visible = false;
            lblTimeSpent.Visible = false;
            lblAudioDuration.Visible = false;
            lblAdStartAdEnd.Visible = false;
            lblTitlerName.Visible = txtTitlerName.Visible = false;
            lblSegmentType.Visible = txtSegmentType.Visible = false;
            btnOpenPicklist.Enabled = false;
            btnJunk.Enabled = false;
            btnSkip.Enabled = false;
            btnSplit.Enabled = false;
            btnComplete.Enabled = false;
            btnGoBack.Enabled = false;
            // Leaving search mode means the next Start uses the stored market filters.
            _isSearchMode = false;
            _fingerprintId = 0;
            _fingerprint = null;
            _audioFullDuration = _adEndOffset = TimeSpan.Zero;

            // loadQueue is used when the user asked to lock the next creative after a lock error.
            if (_creative != null && _creative.HasActiveQueue() && loadQueue)
            {
                await GetCreative();
            }
            else
            {
                SetBusyUI(false);
            }
        }

        /// <summary>
        /// Locks either the searched fingerprint or the next (or, with isGoBack, previous) queue
        /// entry. On success it shows and plays it. On failure it refills the queue at its end, or
        /// shows the error and lets the user leave or retry.
        /// </summary>
        private async Task GetCreative(bool isGoBack = false)
        {
            _log.Info(nameof(GetCreative) + " method called");
            btnStart.Enabled = false;
            btnStop.Enabled = false;
            _ignoreMediaErrors = false;

            LockAndRetrievalResult lrr = new LockAndRetrievalResult();
            try
            {
                lrr = _isSearchMode ?
                    await _creative.LockCreativeById(_fingerprintId) :
                    await _creative.LockCreativeInQueue(isGoBack);
            }
            catch (Exception ex)
            {
                var message = !string.IsNullOrWhiteSpace(ex.Message) ? ex.Message : ex.ToString();
                _log.Error($"Exception occurred during creative lock: {message}");
                MessageBox.Show($"Error: {message}",
                    "Error while locking fingerprint",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                // The close is only posted; lrr keeps the instance created above and is still
                // checked below.
                BeginInvoke(new MethodInvoker(Close));
            }
            if (lrr.Success)
            {
                FillUI(lrr);
                // Started before the audio loads. Its first tick adds one second and applies the
                // ad-window checks.
                _playbackTimer.Start();
                LoadAudio();
                player.Ctlcontrols.play();
                player.Ctlenabled = true;
                btnOpenPicklist.Enabled = true;
                btnHelp.Visible = true;
                lblPlayerProgress.Visible = true;
                lblTimeSpent.Visible = true;
                lblAudioDuration.Visible = true;
                lblAdStartAdEnd.Visible = true;
                btnSkip.Enabled = true;
                // The titler name is shown only in search mode, and only when FillUI found a
                // titled known spot.
                bool isKnownSpotSearchMode = _isSearchMode && !string.IsNullOrWhiteSpace(txtTitlerName.Text);
                lblTitlerName.Visible = txtTitlerName.Visible = isKnownSpotSearchMode;
                lblSegmentType.Visible = txtSegmentType.Visible = _isSearchMode;
                UpdateGoBackActive();
                // Mono keeps the focus on a clicked button that was disabled meanwhile, and once another
                // window closes over it no control has the focus and the form gets only some keys. As on
                // Windows, the focus moves on to the next control, and is set again here.
                if (ActiveControl?.Enabled == false)
                {
                    SelectNextControl(ActiveControl, true, true, true, true);
                }
                Focus();
                SetBusyUI(false);
            }
            else
            {
                // full reset of player playback state
                btnStart.Enabled = !_isSearchMode;
                btnStop.Enabled = false;
                player.Ctlenabled = false;
                btnOpenPicklist.Enabled = false;
                btnJunk.Enabled = false;
                btnSplit.Enabled = false;
                btnSkip.Enabled = false;
                btnComplete.Enabled = false;
                ToggleAdTypeActive(false);

                var errorMessage = GetCurrentFilterSelection();
                // The queue ran out: keep it and run Start again, which fetches more creatives
                // with the same filters.
                if (lrr.EndOfQueue)
                {
                    _log.Debug("Rebuffering queue selection for criteria: " + errorMessage);
                    Stop(false, persistQueue: true);
                    btnStart_Click(null, null);
                }
                else
                {
                    MessageBox.Show($"Error: {lrr.ErrorMessage}",
                        "Error while locking fingerprint",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    if (_isSearchMode)
                    {
                        BeginInvoke((Action)(async () =>
                        {
                            Stop(true);
                            await QueueFilterSelection();
                        }));
                    }
                    else
                    {
                        // Asked synchronously; only the chosen action is posted to run after this
                        // method returns.
                        var retryQueueDialogResult = MessageBox.Show(
                            "Exit current queue? Click 'No' to lock next available creative instead.\n" + errorMessage,
                            "",
                            MessageBoxButtons.YesNo);
                        BeginInvoke((Action)(async () =>
                        {
                            if (retryQueueDialogResult == DialogResult.Yes)
                            {
                                Stop(false);
                                await QueueFilterSelection();
                            }
                            else
                            {
                                // loadQueue makes Stop lock the next creative from the kept queue
                                // as soon as it has reset the UI.
                                Stop(disableStart: true, persistQueue: true, loadQueue: true);
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Queue mode yields, for example, "Selected Filters: { Market: M, Language: L, Sort Order:
        /// S }". The doubled braces in the nested strings supply the literal braces.
        /// </summary>
        private string GetCurrentFilterSelection()
        {
            return _isSearchMode ?
                $"Selected Fingerprint: {_fingerprintId}" :
                $"Selected Filters: { $"{{ Market: {_market}" }, { $"Language: {_language}" }, { $"Sort Order: {_sortOrderDesc} }}" }";
        }

        /// <summary>
        /// Yields, for example, "Updated Selected Advertiser: { ID: 42, Ad Type: TuneIn, Account:
        /// A, Parent: P, Class: C }".
        /// </summary>
        private string GetCurrentAdvertiserSelection()
        {
            var advertiserSelection = string.Format("ID: {0}, Ad Type: {1}, Account: {2}, Parent: {3}, Class: {4}",
                _newTitleId, _adType, txtAccount.Text, txtParent.Text, txtClass.Text);
            return $"Updated Selected Advertiser: {{ {advertiserSelection} }}";
        }

        /// <summary>
        /// Copies the locked fingerprint into the fields and resets per-creative state: the listen
        /// threshold, elapsed and idle time, and the start time. It also restores the previous
        /// title and ad type.
        /// </summary>
        private void FillUI(LockAndRetrievalResult lrr)
        {
            _fingerprint = lrr.FingerprintData;
            _fingerprintId = lrr.FingerprintData.CreativeId;

            _log.Info($"Filling fingerprint form for fingerprint ID: {_fingerprint.CreativeId}");

            txtCreativeURL.Text = _fingerprint.AudioUrl.ToString();
            txtCreativeID.Text = _fingerprint.CreativeId.ToString();
            txtPodcast.Text = _fingerprint.Podcast;
            txtPublisher.Text = _fingerprint.Publisher;
            txtEpisode.Text = _fingerprint.Episode;
            txtMarket.Text = _fingerprint.Market.Name;
            txtDate.Text = _fingerprint.Date.LocalDateTime.ToString(LocalDateTimeFormat);

            var titleData = lrr.TitleData;
            // Existing title data is shown only for a known-spot segment with a positive title id.
            // Otherwise the advertiser fields start empty.
            var isKnownSpot = lrr.SegmentTypeId == SegmentType.KnownSpot && titleData.TitledId > 0;

            // Each assignment fires txtAdvertiserInfo_TextChanged. Complete stays off here because
            // _hasMetMinimumListenThreshold is about to be cleared.
            txtAccount.Text = isKnownSpot ? titleData.AccountName : "";
            txtParent.Text = isKnownSpot ? titleData.ParentName : "";
            txtClass.Text = isKnownSpot ? titleData.ClassName : "";
            // Set before ToggleAdTypeActive, because checking Self-Promo there runs
            // UpdateTitleFieldsActive, which replaces this id.
            _newTitleId = isKnownSpot ? titleData.TitledId : 0;
            txtTitlerName.Text = isKnownSpot ? lrr.TitleData.Titler : "";
            txtSegmentType.Text = Enum.GetName(typeof(SegmentType), lrr.SegmentTypeId);
            // The stored ad type is restored and the radios are enabled even when no known spot
            // was found.
            ToggleAdTypeActive(true, titleData.AdType);

            _hasMetMinimumListenThreshold = false;
            btnJunk.Enabled = false;
            btnComplete.Enabled = false;
            // Only fingerprints at least twice the minimum split duration can be split.
            btnSplit.Enabled = (_fingerprint.Duration >= _minimumAdDurationForSplitting);
            btnStop.Enabled = true;
            // Minutes are not capped at 60. For example, 95 s shows "01:35" and 3725 s shows
            // "62:05".
            string duration = string.Format("{0:0#}:{1:00;00}", (int)_fingerprint.Duration.TotalMinutes, _fingerprint.Duration.Seconds);
            lblAudioDuration.Text = "Duration: " + duration;
            // For example, start 615 s and duration 30 s put the end at 645 s. The label below
            // then reads "Ad starts at 00:10:15 and ends at 00:10:45."
            _adEndOffset = _fingerprint.StartOffset + _fingerprint.Duration;
            lblAdStartAdEnd.Text = "Ad starts at "
                + string.Format("{0:0#}:{1:mm\\:ss}", Math.Floor(_fingerprint.StartOffset.TotalHours), _fingerprint.StartOffset);
            lblAdStartAdEnd.Text += " and ends at "
                + string.Format("{0:0#}:{1:mm\\:ss}", Math.Floor(_adEndOffset.TotalHours), _adEndOffset) + ".";

            _timeElapsed = _totalIdleAgentDuration = TimeSpan.Zero;
            lblTimeSpent.Text = "Elapsed: "
                + string.Format("{0:0#}:{1:mm\\:ss}", Math.Floor(_timeElapsed.TotalHours), _timeElapsed);
            _processStartTime = DateTimeOffset.Now;
        }

        /// <summary>
        /// Clearing the advertiser fields fires their TextChanged handlers.
        /// ToggleAdTypeActive(false) also resets _adType to Unknown.
        /// </summary>
        private void ResetUI()
        {
            txtCreativeURL.Text = "";
            txtCreativeID.Text = "";
            txtPublisher.Text = "";
            txtPodcast.Text = "";
            txtEpisode.Text = "";
            txtMarket.Text = "";
            txtDate.Text = "";
            lblAudioDuration.Text = "";
            lblPlayerProgress.Text = "";
            lblAdStartAdEnd.Text = "";
            lblTimeSpent.Text = "";
            txtTitlerName.Text = "";
            txtSegmentType.Text = "";
            txtAccount.Text = "";
            txtParent.Text = "";
            txtClass.Text = "";
            ToggleAdTypeActive(false);
        }

        /// <summary>
        /// Entering busy state pauses every timer and stops the player, so no tick or idle popup
        /// runs during server calls. Leaving it only clears the flag and cursor; timers are
        /// restarted by GetCreative or the closing Cancel branch.
        /// </summary>
        private void SetBusyUI(bool isBusy)
        {
            if (isBusy)
            {
                _isUIBusy = UseWaitCursor = true;
                if (_minimumListenThresholdTimer != null && _minimumListenThresholdTimer.Enabled == true)
                {
                    _minimumListenThresholdTimer.Stop();
                    // The threshold interval goes back to the full duration, but the countdown
                    // value is left as it was.
                    _minimumListenThresholdTimer.Interval = _minimumListenEndpointOk.TotalMilliseconds;
                }
                if (_minimumListenCountdownTimer != null && _minimumListenCountdownTimer.Enabled == true)
                {
                    _minimumListenCountdownTimer.Stop();
                }
                if (_idlePopupCountdown != null && _idlePopupCountdown.Enabled == true)
                {
                    _idlePopupCountdown.Stop();
                }
                if (_playbackTimer != null && _playbackTimer.Enabled == true)
                {
                    _playbackTimer.Stop();
                }
                if (!_ignoreMediaErrors)
                {
                    // Stopping raises the stopped play state, which resets the minimum-listen
                    // timers and moves the position back to the ad start.
                    player.Ctlcontrols.stop();
                }
            }
            else
            {
                this._isUIBusy = UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Reads account, parent and class for _newTitleId from the picklist into the fields, which
        /// fires their TextChanged handlers. For the self-promo id it checks the Self-Promo radio
        /// and skips the log line; any lookup error is only shown in a message box.
        /// </summary>
        private void FillSelectedAdvertiserInfo()
        {
            try
            {
                txtAccount.Text = _spotPickList.GetElementFieldValue(_newTitleId, (int)FieldNumbers.FLN_ACCOUNTNAME);
                txtParent.Text = _spotPickList.GetElementFieldValue(_newTitleId, (int)FieldNumbers.FLN_SPLIT1);
                txtClass.Text = _spotPickList.GetElementFieldValue(_newTitleId, (int)FieldNumbers.FLN_SPLIT2);
                if (_newTitleId == _selfPromoTitleId)
                {
                    rbSelfPromo.Checked = true;
                    return;
                }
                _log.Info(GetCurrentAdvertiserSelection());
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, $"Exception occurred while loading advertiser info for title ID '{_newTitleId}':\n\n{ex.Message}",
                    "Error while loading advertiser fields",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        private void LoadAudio()
        {
            _log.Info(nameof(LoadAudio) + " method called");

            player.URL = _fingerprint.AudioUrl.ToString();
            // The seek is in whole seconds, so a fractional start offset is truncated.
            player.Ctlcontrols.currentPosition = (int)_fingerprint?.StartOffset.TotalSeconds;
        }

        /// <summary>
        /// Stopping triggers the stopped play state, which moves the position back to the ad start.
        /// It plays again only when playFromStart is true.
        /// </summary>
        private void RestartAudio(bool playFromStart = false)
        {
            if (!_ignoreMediaErrors)
            {
                player.Ctlcontrols.stop();
                if (playFromStart)
                {
                    player.Ctlcontrols.play();
                }
            }
        }

        private void JumpToStart()
        {
            // Truncates to whole seconds, like LoadAudio.
            player.Ctlcontrols.currentPosition = (int)_fingerprint?.StartOffset.TotalSeconds;
        }

        private void JumpToEnd()
        {
            // For example, an ad end of 45.7 s and a 10 s limit seek to floor(35.7) = 35 s,
            // leaving the final stretch of the ad to play.
            player.Ctlcontrols.currentPosition = (int)Math.Floor((_adEndOffset - _minimumListenEndpoint).TotalSeconds);
        }

        /// <summary>
        /// Detaches first, so the playback tick does not pull the position back into the ad. For
        /// example, a 600 s start and a 10 s limit play from 590 s.
        /// </summary>
        private void PlayBeforeStart()
        {
            _detachedAudioPlayback = true;
            player.Ctlcontrols.currentPosition = (int)(_fingerprint?.StartOffset - _playBeforeStartDuration)?.TotalSeconds;
            if (!_ignoreMediaErrors)
            {
                player.Ctlcontrols.play();
            }
        }

        /// <summary>
        /// Detaches and plays from the ad end onward, so the tick neither pauses at the end nor
        /// snaps back.
        /// </summary>
        private void PlayPastEnd()
        {
            _detachedAudioPlayback = true;
            player.Ctlcontrols.currentPosition = (int)_adEndOffset.TotalSeconds;
            if (!_ignoreMediaErrors)
            {
                player.Ctlcontrols.play();
            }
        }

        /// <summary>
        /// Moves to newPosition but, unless detached, clamps it into the ad window. For example,
        /// with start 600 and end 645, a seek to 597 lands on 600 while attached and on 597 while
        /// detached. Landing exactly on the whole-second start or end re-attaches.
        /// </summary>
        private void SeekAirplay(double newPosition)
        {
            if (_fingerprint != null)
            {
                if (newPosition <= _fingerprint.StartOffset.TotalSeconds)
                {
                    if (newPosition == (int)_fingerprint.StartOffset.TotalSeconds)
                    {
                        _detachedAudioPlayback = false;
                    }
                    player.Ctlcontrols.currentPosition = _detachedAudioPlayback ? newPosition
                        : _fingerprint.StartOffset.TotalSeconds;
                }
                else if (newPosition >= _adEndOffset.TotalSeconds)
                {
                    if (newPosition == (int)_adEndOffset.TotalSeconds)
                    {
                        _detachedAudioPlayback = false;
                    }
                    player.Ctlcontrols.currentPosition = _detachedAudioPlayback ? newPosition
                        : _adEndOffset.TotalSeconds;
                }
                else
                {
                    player.Ctlcontrols.currentPosition = newPosition;
                }
            }
        }

        /// <summary>
        /// Any play-state change stops the idle timer. Stopped resets the listen timers and
        /// rewinds, Paused freezes the countdown and arms the idle timer, and Playing refreshes the
        /// duration label and resumes an interrupted countdown.
        /// </summary>
        private void player_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            _idlePopupCountdown?.Stop();
            switch ((WMPLib.WMPPlayState)e.newState)
            {
                case WMPLib.WMPPlayState.wmppsStopped:
                    ResetMinimumListenTimers();
                    // Without a fingerprint the position goes to zero.
                    player.Ctlcontrols.currentPosition = _fingerprint != null ? _fingerprint.StartOffset.TotalSeconds : 0;
                    break;
                case WMPLib.WMPPlayState.wmppsPaused:
                    _minimumListenCountdownTimer?.Stop();
                    // The threshold timer is left running so the Playing branch can tell that a
                    // countdown was in progress.
                    _idlePopupCountdown?.Start();
                    break;
                case WMPLib.WMPPlayState.wmppsPlaying:
                    // The media length is re-read on every switch to playing, so a replaced clip
                    // updates the total.
                    _audioFullDuration = TimeSpan.FromSeconds(player.currentMedia.duration);
                    var startOffset = _fingerprint != null ? string.Format("{0:0#}:{1:mm\\:ss}", Math.Floor(_fingerprint.StartOffset.TotalHours), _fingerprint.StartOffset) : "--:--:--";
                    var duration = _fingerprint != null ? string.Format("{0:0#}:{1:mm\\:ss}", Math.Floor(_audioFullDuration.TotalHours), _audioFullDuration) : "--:--:--";
                    lblPlayerProgress.Text = "Time: " + startOffset + "/" + duration;
                    lblPlayerProgress.Visible = true;
                    // Resumes with the time left. For example, if the countdown was paused at 2.0,
                    // the threshold timer restarts at (2.0 + 0.5) × 1000 = 2500 ms.
                    if (_minimumListenThresholdTimer != null && _minimumListenThresholdTimer.Enabled == true)
                    {
                        _log.Info("Resuming playback with active minimum listen threshold timer");
                        if (_minimumListenCountdownTimer != null && _minimumListenCountdownTimer.Enabled == false)
                        {
                            _minimumListenThresholdTimer.Stop();
                            _minimumListenThresholdTimer.Interval = (_minimumEndpointOkCountdown + 0.5) * 1000;
                            _log.Info($"Resuming minimum listen threshold timer: {_minimumListenThresholdTimer.Interval / 1000} second(s) remaining");
                            _minimumListenThresholdTimer.Start();
                            _minimumListenCountdownTimer.Start();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A seek restarts the idle timer and cancels any minimum-listen countdown in progress, so
        /// the final stretch must then be heard again without seeking.
        /// </summary>
        private void player_PositionChange(object sender, AxWMPLib._WMPOCXEvents_PositionChangeEvent e)
        {
            _idlePopupCountdown?.Stop();
            _idlePopupCountdown?.Start();

            if (_minimumListenThresholdTimer.Enabled || _minimumListenCountdownTimer.Enabled)
            {
                _log.Info("Minimum listen threshold timer interrupted");
                if (_minimumListenThresholdTimer.Enabled)
                {
                    _minimumListenThresholdTimer.Stop();
                }
                if (_minimumListenCountdownTimer.Enabled)
                {
                    _minimumListenCountdownTimer.Stop();
                }
                // Junk and Complete are then recomputed each tick from
                // _hasMetMinimumListenThreshold.
                _minimumEndpointOkCountdown = _minimumListenEndpointOk.TotalSeconds - 0.5;
                btnJunk.Enabled = false;
                btnComplete.Enabled = false;
            }
        }

        private string GetActionDialogSource()
        {
            // Split window takes precedence over the picklist; the result only labels log lines.
            return _splittingWindowOpen ? "FrmSplitFingerprint" : _picklistOpen ? "Picklist" : "MainForm";
        }

        /// <summary>
        /// Posted to the UI thread. It cancels the split window, dismisses any idle popup, reports
        /// the newest error, and lets the user exit, skip the creative, or stay.
        /// </summary>
        private void player_ErrorEvent(object sender, EventArgs e)
        {
            BeginInvoke((Action)(() =>
            {
                if (_splittingWindowOpen == true)
                {
                    _splittingWindow.DialogResult = DialogResult.Cancel;
                    _splittingWindow.Close();
                }

                ToggleActiveIdleAgentNotification(false, GetActionDialogSource());

                // The error queue may hold several items; only the last one is reported.
                int index = player.Error.errorCount - 1;
                WMPLib.IWMPErrorItem2 err = (WMPLib.IWMPErrorItem2)player.Error[index];
                string message = $"Error playing media file (Code: {err.errorCode}). {err.errorDescription}";
                message += (!string.IsNullOrWhiteSpace(err.customUrl)) ? "\nMore info: " + err.customUrl : "";
                _log.Error(message);
                switch (MessageBox.Show("Exit application? Click 'No' to skip creative.\n\n" + message,
                        "Media Error",
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Hand))
                {
                    case DialogResult.Yes:
                        // Blocks later player calls while the form closes, and _forceClose skips
                        // the exit prompt.
                        _ignoreMediaErrors = true;
                        btnSplit.Enabled = false;
                        _forceClose = true;
                        BeginInvoke(new MethodInvoker(Close));
                        break;
                    case DialogResult.No:
                        // Clears the busy flag so btnSkip_Click's guard lets the skip go ahead.
                        SetBusyUI(false);
                        _splittingWindow?.Close();
                        btnSkip_Click(null, null);
                        break;
                    default:
                        btnSplit.Enabled = false;
                        break;
                }
            }));
        }

        /// <summary>
        /// Opens the picklist for the current title until it returns a status this form acts on. Go
        /// Back and Junk map to results only when their buttons are enabled; otherwise they yield
        /// Unknown, after an explanation where one applies.
        /// </summary>
        private PickListStatusReturns ShowAdvertiserPickList()
        {
            if (_spotPickList == null)
            {
                MessageBox.Show(
                    "Title selection will be unavailable due to missing pre-requisite: Discovery Tools.",
                    "Error loading Picklist", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return PickListStatusReturns.PickListClose;
            }

            var repeat = true;
            _picklistOpen = true;
            var picklistStatus = PickListStatusReturns.PickListUnknown;
            while (repeat)
            {
                repeat = false;

                // The current title id is passed in, and for a fully titled result the returned id
                // becomes the new title.
                var ret = _spotPickList.EditElement(_newTitleId, out StatusTypesEnum enmStatus);
                switch (enmStatus)
                {
                    case StatusTypesEnum.IAircheckPickList_StatusTypeCancel:
                        picklistStatus = PickListStatusReturns.PickListCancel;
                        break;
                    case StatusTypesEnum.IAircheckPickList_StatusTypeClose:
                        picklistStatus = PickListStatusReturns.PickListClose;
                        break;
                    case StatusTypesEnum.IAircheckPickList_StatusTypeFullyTitledSpot:
                        picklistStatus = PickListStatusReturns.PickListTitle;
                        _newTitleId = ret;
                        break;
                    case StatusTypesEnum.IAircheckPickList_StatusTypeGoBack:
                        if (btnGoBack.Enabled)
                        {
                            picklistStatus = PickListStatusReturns.PicklistGoBack;
                        }
                        else
                        {
                            var warningMessage = "No fingerprints found in previous queue position.";
                            _log.Warn(warningMessage);
                            MessageBox.Show(warningMessage);
                        }
                        break;
                    case StatusTypesEnum.IAircheckPickList_StatusTypeJunk:
                        if (btnJunk.Enabled)
                        {
                            picklistStatus = PickListStatusReturns.PickListJunk;
                        }
                        else if (!_hasMetMinimumListenThreshold)
                        {
                            MessageBox.Show($"Must listen to at least last {_minimumListenEndpoint.TotalSeconds} second(s) of fingerprint before junking.");
                        }
                        break;
                    default:
                        // Any status not listed opens the picklist again.
                        repeat = true;
                        break;
                }
            }
            _picklistOpen = false;

            return picklistStatus;
        }

        /// <summary>
        /// Formats the idle total as hours:minutes:seconds, for example 90 s as "00:01:30".
        /// </summary>
        private void LogAgentIdleTime() {
            _log.Info("Total agent time idle: "
                + string.Format("{0:0#}:{1:mm\\:ss}", Math.Floor(_totalIdleAgentDuration.TotalHours), _totalIdleAgentDuration));
        }

        /// <summary>
        /// Reports the creative as junk, then locks the next one, or in search mode returns to
        /// filter selection.
        /// </summary>
        private async void btnJunk_Click(object sender, EventArgs e)
        {
            if (_isUIBusy)
            {
                return;
            }

            _log.Info("Junk button clicked");
            SetBusyUI(true);
            LogAgentIdleTime();
            // Time reported excludes idle time. For example, 95 s elapsed with 30 s idle sends 65
            // s.
            await _creative.JunkCreative(_timeElapsed - _totalIdleAgentDuration, _processStartTime, _isSearchMode);

            if (_isSearchMode)
            {
                Stop(true);
                await QueueFilterSelection();
            }
            else
            {
                await GetCreative();
            }
            SetBusyUI(false);
        }

        /// <summary>
        /// Same flow as Junk, reporting a skip instead.
        /// </summary>
        private async void btnSkip_Click(object sender, EventArgs e)
        {
            if (_isUIBusy)
            {
                return;
            }

            _log.Info("Skip button clicked");
            SetBusyUI(true);
            LogAgentIdleTime();
            await _creative.SkipCreative(_timeElapsed - _totalIdleAgentDuration, _processStartTime, _isSearchMode);

            if (_isSearchMode)
            {
                Stop(true);
                await QueueFilterSelection();
            }
            else
            {
                await GetCreative();
            }

            SetBusyUI(false);
        }

        /// <summary>
        /// Records the current creative as skipped, passing true as the last argument where the
        /// other handlers pass _isSearchMode, then locks the previous queue entry.
        /// </summary>
        private async void btnGoBack_Click(object sender, EventArgs e)
        {
            if (_isUIBusy)
            {
                return;
            }

            _log.Info("Go Back button clicked");
            SetBusyUI(true);
            LogAgentIdleTime();
            await _creative.SkipCreative(_timeElapsed - _totalIdleAgentDuration, _processStartTime, true);
            await GetCreative(isGoBack: true);
            SetBusyUI(false);
        }

        /// <summary>
        /// Submits the chosen title and ad type, then moves on in the same way as Junk.
        /// </summary>
        private async void btnComplete_Click(object sender, EventArgs e)
        {
            if (_isUIBusy)
            {
                return;
            }

            _log.Info("Complete button clicked");
            SetBusyUI(true);
            LogAgentIdleTime();
            await _creative.TitleCreative(_newTitleId, _adType, _timeElapsed - _totalIdleAgentDuration, _processStartTime, _isSearchMode);

            if (_isSearchMode)
            {
                Stop(true);
                await QueueFilterSelection();
            }
            else
            {
                await GetCreative();
            }

            SetBusyUI(false);
        }

        /// <summary>
        /// For a fingerprint that already had a title, Complete stays off until the ad type or the
        /// title differs from the original. Setting Enabled false re-enters this handler, which
        /// then stops because Enabled is false.
        /// </summary>
        private void btnComplete_EnabledChanged(object sender, EventArgs e)
        {
            if (btnComplete.Enabled && _creative.HasTitledFingerprint())
            {
                // Only allow completing an already titled fingerprint when the ad type or title changed
                btnComplete.Enabled = !(_creative.IsOriginalAdType(_adType) && _creative.IsOriginalTitle(_newTitleId));
            }
        }

        /// <summary>
        /// True only when the ad type is valid and all advertiser fields are filled.
        /// </summary>
        private bool ValidateSelections()
        {
            return ValidateAdType() && ValidateAdvertiserInfo();
        }

        private bool ValidateAdvertiserInfo()
        {
            // Needs a non-zero title id and non-blank account, parent and class.
            return !(_newTitleId == 0 || string.IsNullOrWhiteSpace(txtAccount.Text)
                || string.IsNullOrWhiteSpace(txtParent.Text) || string.IsNullOrWhiteSpace(txtClass.Text));
        }

        /// <summary>
        /// Wired to account, parent and class; any text change re-evaluates Complete.
        /// </summary>
        private void txtAdvertiserInfo_TextChanged(object sender, EventArgs e)
        {
            btnComplete.Enabled = _hasMetMinimumListenThreshold && ValidateSelections();
        }

        private bool ValidateAdType()
        {
            // For example, Self-Promo with any id other than _selfPromoTitleId is invalid, and any
            // other ad type is valid unless it is Unknown.
            return _adType == AdType.SelfPromo ? _newTitleId == _selfPromoTitleId : _adType != AdType.Unknown;
        }

        /// <summary>
        /// Fires for both the radio that was unchecked and the one that was checked. _adType is
        /// recomputed from whichever radio is checked, falling back to Unknown.
        /// </summary>
        private void adTypeRadioButtons_CheckedChanged(object sender, EventArgs e)
        {
            btnComplete.Enabled = false;
            // Captured before recomputing, so leaving Self-Promo can clear the forced advertiser
            // fields.
            var prevSelfPromo = _adType == AdType.SelfPromo;
            
            if (rbBrandAwareness.Checked)
            {
                _adType = AdType.BrandAssociation;
            }
            else if (rbDirectResponse.Checked)
            {
                _adType = AdType.DirectResponse;
            }
            else if (rbTuneIn.Checked)
            {
                _adType = AdType.TuneIn;
            }
            else if (rbSelfPromo.Checked)
            {
                _adType = AdType.SelfPromo;
            }
            else if (rbAppDownload.Checked)
            {
                _adType = AdType.AppDownload;
            }
            else
            {
                _adType = AdType.Unknown;
            }

            // Logged only for the newly checked radio, so a user change writes one pair of log
            // lines.
            var rb = sender as RadioButton;
            if (rb != null && rb.Checked)
            {
               _log.Info($"Updated Ad Type selection: {_adType}");
               _log.Info(GetCurrentAdvertiserSelection());
            }

            UpdateTitleFieldsActive(prevSelfPromo);
            btnComplete.Enabled = _hasMetMinimumListenThreshold && ValidateSelections();
        }

        /// <summary>
        /// Self-Promo locks the advertiser fields and picklist and loads the self-promo account.
        /// Leaving Self-Promo unlocks them and clears the title. Any other change just keeps them
        /// unlocked.
        /// </summary>
        private void UpdateTitleFieldsActive(bool prevSelfPromo)
        {         
            bool selfPromoActive = (_adType == AdType.SelfPromo);
            if (selfPromoActive)
            {
                txtAccount.Enabled = txtParent.Enabled = txtClass.Enabled = btnOpenPicklist.Enabled = false;
                _newTitleId = _selfPromoTitleId;
                FillSelectedAdvertiserInfo();
            }
            else if (prevSelfPromo)
            {
                txtAccount.Enabled = txtParent.Enabled = txtClass.Enabled = btnOpenPicklist.Enabled = !selfPromoActive;
                txtAccount.Text = txtParent.Text = txtClass.Text = "";
                _newTitleId = 0;
            }
            else
            {
                txtAccount.Enabled = txtParent.Enabled = txtClass.Enabled = btnOpenPicklist.Enabled = true;
            }
        }

        private void UpdateGoBackActive()
        {
            // Go Back is offered only in queue mode when _creative allows it, and the picklist
            // mirrors that state.
            btnGoBack.Enabled = !_isSearchMode && _creative.CanGoBack();
            if (_spotPickList != null)
            {
                _spotPickList.ViewGoBack = btnGoBack.Enabled;
            }
        }

        /// <summary>
        /// Enables or disables all five ad-type radios and checks only the one matching
        /// previousAdType; Unknown leaves none checked.
        /// </summary>
        private void ToggleAdTypeActive(bool isActive, AdType previousAdType = AdType.Unknown)
        {
            rbBrandAwareness.Enabled = isActive;
            rbDirectResponse.Enabled = isActive;
            rbTuneIn.Enabled = isActive;
            rbSelfPromo.Enabled = isActive;
            rbAppDownload.Enabled = isActive;
            rbBrandAwareness.Checked = previousAdType == AdType.BrandAssociation;
            rbDirectResponse.Checked = previousAdType == AdType.DirectResponse;
            rbTuneIn.Checked = previousAdType == AdType.TuneIn;
            rbSelfPromo.Checked = previousAdType == AdType.SelfPromo;
            rbAppDownload.Checked = previousAdType == AdType.AppDownload;
            // Assigned last because each Checked change above can fire
            // adTypeRadioButtons_CheckedChanged, which sets _adType from the radios part-way
            // through.
            _adType = previousAdType;
        }

        /// <summary>
        /// Runs on the UI thread each second while a fingerprint is active. It updates elapsed
        /// time, pauses at the ad end, keeps attached playback in the ad window, feeds the split
        /// window, refreshes the position label, and re-evaluates Junk and Complete.
        /// </summary>
        private void playbackTimer_Tick(object sender, EventArgs e)
        {
            BeginInvoke((Action)(() => {
                if (_creative.HasActiveFingerprint())
                {
                    _timeElapsed = _timeElapsed.Add(TimeSpan.FromSeconds(1));
                    var idleAdjustedDuration = _timeElapsed - _totalIdleAgentDuration;
                    lblTimeSpent.Text = "Elapsed: "
                        + string.Format("{0:0#}:{1:mm\\:ss}", Math.Floor(idleAdjustedDuration.TotalHours), idleAdjustedDuration);

                    // Pauses when attached playback reaches the ad end, and detaches so the next
                    // step does not snap the position back.
                    if (CanStopPlayback())
                    {
                        _log.Info("Pausing playing at end of ad. Entering detached mode.");
                        player.Ctlcontrols.pause();
                        _detachedAudioPlayback = true;
                    }

                    UpdatePlayerDetachedState();

                    var currentPosition = player.Ctlcontrols.currentPosition;

                    if (_splittingWindowOpen == true)
                    {
                        _splittingWindow.UpdateAudioPlayback(currentPosition);
                    }

                    // For example, a position of 3723 s shows as "01:02:03".
                    var playerProgress = TimeSpan.FromSeconds(player.Ctlcontrols.currentPosition);
                    lblPlayerProgress.Text = string.Format("Time: {0:0#}:{1:1}", Math.Floor(playerProgress.TotalHours), playerProgress.ToString("mm\\:ss"))
                        + string.Format("/{0:0#}:{1:1}", Math.Floor(_audioFullDuration.TotalHours), _audioFullDuration.ToString("mm\\:ss"));

                    UpdateJunkAndCompleteState();
                }
            }));
        }

        /// <summary>
        /// Marks the threshold met only when the countdown has also run out.
        /// </summary>
        private void minimumListenTimer_Tick(object sender, EventArgs e)
        {
            BeginInvoke((Action)(() =>
            {
                _log.Info("End of minimum listen threshold timer");
                // The <= test also covers a countdown that stepped past zero. For example, a 5.2 s
                // duration counts 4.7, 4.2 … 0.2, -0.3 and never equals 0.0.
                if (_creative.HasActiveFingerprint() && _minimumEndpointOkCountdown <= 0.0)
                {
                    _hasMetMinimumListenThreshold = true;
                    ResetMinimumListenTimers();
                    _log.Info("Has met minimum listen threshold");
                }
            }));
        }

        /// <summary>
        /// Lowers the countdown only while the threshold timer is armed, so a pause, which stops
        /// only this timer, freezes it.
        /// </summary>
        private void minimumListenCountdownTimer_Tick(object sender, EventArgs e)
        {
            BeginInvoke((Action)(() =>
            {
                if (_creative.HasActiveFingerprint() && _minimumListenThresholdTimer.Enabled)
                {
                    _minimumEndpointOkCountdown -= 0.5;
                    // Exact equality is reached when the duration is a multiple of 0.5 s.
                    if (_minimumEndpointOkCountdown == 0.0)
                    {
                        _log.Info("End of minimum listen countdown timer");
                        _hasMetMinimumListenThreshold = true;
                        ResetMinimumListenTimers();
                        _log.Info("Has met minimum listen threshold");
                    }
                }
            }));
        }

        /// <summary>
        /// Shows the idle popup only while a creative is active and the UI is not busy. The idle
        /// timer is stopped while the popup is open.
        /// </summary>
        private void idlePopupCountdownTimer_Tick(object sender, EventArgs e)
        {
            BeginInvoke((Action)(() =>
            {
                if (_creative.HasActiveFingerprint() && !_isUIBusy)
                {
                    var dlgSource = GetActionDialogSource();
                    _idlePopupCountdown.Stop();
                    _idleTimeStart = DateTimeOffset.UtcNow;
                    _log.Info(dlgSource + ": Idle popup enabled");
                    ToggleActiveIdleAgentNotification(true, dlgSource);
                }
            }));
        }

        /// <summary>
        /// When activating, shows the modal idle popup. When dismissing, looks for a window titled
        /// "Idle" and sends it a message.
        /// </summary>
        private void ToggleActiveIdleAgentNotification(bool isActive, string dlgSource)
        {
            if (isActive)
            {
                // Modal: the UI thread waits here until the user clicks OK.
                MessageBox.Show(this, "Click 'OK' to resume Discovery session.", "Idle", MessageBoxButtons.OK, MessageBoxIcon.Information);
                _log.Info(dlgSource + ": Idle popup dismissed");
                _idlePopupCountdown.Start();
                var currIdleDuration = DateTimeOffset.UtcNow - _idleTimeStart;
                // An idle spell shorter than the minimum counts as zero, otherwise the whole spell
                // counts. For example, with a 60 s minimum, 45 s adds nothing and 90 s adds 90 s.
                _totalIdleAgentDuration += (currIdleDuration < _minimumDurationForIdleAgent) ? TimeSpan.Zero : currIdleDuration;
            }
            else
            {
                IntPtr dlgHandle = FindWindow("#32770", "Idle");
                if (dlgHandle != IntPtr.Zero)
                {
                    SendMessage(dlgHandle, 0x0010, IntPtr.Zero, IntPtr.Zero);
                    _log.Info(dlgSource + ": Idle popup dismissed");
                }
            }
        }

        /// <summary>
        /// Stops both timers and restores the full countdown, without changing whether the
        /// threshold was already met.
        /// </summary>
        private void ResetMinimumListenTimers()
        {
            _log.Info("Resetting all minimum listen timers");
            _minimumListenThresholdTimer?.Stop();
            _minimumListenCountdownTimer?.Stop();
            _minimumEndpointOkCountdown = _minimumListenEndpointOk.TotalSeconds - 0.5;
        }

        /// <summary>
        /// True when attached playback has reached the whole-second ad end, or the clip's end when
        /// the ad extends past it. In that case it also moves _adEndOffset to the clip length and
        /// rewrites the labels.
        /// </summary>
        private bool CanStopPlayback()
        {
            var currentPosition = (int)player.Ctlcontrols.currentPosition;
            var canStopByEndpoint = currentPosition >= (int)Math.Floor(_adEndOffset.TotalSeconds);
            var clipEnd = (int)Math.Floor(player.currentMedia.duration);
            // For example, an ad end of 1830 s in an 1800 s clip makes 1800 s the new end and
            // shortens the shown duration.
            if (_fingerprint != null && clipEnd > 0 && Math.Floor(_adEndOffset.TotalSeconds) > clipEnd)
            {
                // best attempt to determine a larger or changed endpoint for spliced audio
                canStopByEndpoint |= currentPosition == clipEnd;
                _adEndOffset = TimeSpan.FromSeconds((int)player.currentMedia.duration);
                lblAdStartAdEnd.Text = string.Format("Ad starts at {0:0#}:{1:1}", Math.Floor(_fingerprint.StartOffset.TotalHours), _fingerprint.StartOffset.ToString("mm\\:ss"));
                lblAdStartAdEnd.Text += string.Format(" and ends at {0:0#}:{1:1}.", Math.Floor(_adEndOffset.TotalHours), _adEndOffset.ToString("mm\\:ss"));
                TimeSpan adDuration = _adEndOffset - _fingerprint.StartOffset;
                lblAudioDuration.Text = "Duration: " + string.Format("{0:0#}:{1:00;00}", (int)adDuration.TotalMinutes, adDuration.Seconds);
            }
            return !_detachedAudioPlayback && canStopByEndpoint;
        }

        /// <summary>
        /// Starts the minimum-listen timers when the position enters the last stretch of the ad,
        /// then sets Junk and Complete from the threshold result.
        /// </summary>
        private void UpdateJunkAndCompleteState()
        {
            var currentPosition = (int)Math.Floor(player.Ctlcontrols.currentPosition);
            // For example, an ad end of 45 s with a 5 s minimum starts the timers during second
            // 40. Since this is checked once per tick, that whole second must be played.
            var endPosition = (int)Math.Floor((_adEndOffset - _minimumListenEndpointOk).TotalSeconds);
            if (currentPosition == endPosition && !_minimumListenThresholdTimer.Enabled && !_hasMetMinimumListenThreshold)
            {
                _minimumEndpointOkCountdown = _minimumListenEndpointOk.TotalSeconds - 0.5;
                _minimumListenThresholdTimer.Interval = _minimumListenEndpointOk.TotalMilliseconds;
                _minimumListenThresholdTimer.Start();
                _minimumListenCountdownTimer.Start();
                _log.Info("Minimum listen threshold timer activated");
            }
            // Segments of type RecurringJunk never enable Junk.
            bool isRecurringJunk = string.Equals(txtSegmentType.Text, Enum.GetName(typeof(SegmentType), SegmentType.RecurringJunk));
            btnJunk.Enabled = (_hasMetMinimumListenThreshold && !isRecurringJunk);
            btnComplete.Enabled = _hasMetMinimumListenThreshold && ValidateSelections();
        }

        /// <summary>
        /// Inside the ad window playback re-attaches. While attached, a position past the end snaps
        /// to the end and a position before the start jumps to the start.
        /// </summary>
        private void UpdatePlayerDetachedState()
        {
            var currentPosition = player.Ctlcontrols.currentPosition;
            if (_fingerprint != null)
            {
                if (_fingerprint.StartOffset.TotalSeconds <= currentPosition && currentPosition < _adEndOffset.TotalSeconds)
                {
                    _detachedAudioPlayback = false;
                }
                if (!_detachedAudioPlayback && currentPosition >= _adEndOffset.TotalSeconds)
                {
                    player.Ctlcontrols.currentPosition = (int)_adEndOffset.TotalSeconds;
                }
                if (!_detachedAudioPlayback && currentPosition < _fingerprint.StartOffset.TotalSeconds)
                {
                    JumpToStart();
                }
            }
        }
        
        /// <summary>
        /// KeyPreview is on, so the form sees keys before the focused control. Shortcuts work only
        /// while a creative is active and the picklist is closed.
        /// </summary>
        private void FrmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Note: Numpad keys chosen to make use of distinct right keyboard num pad layout
            if (_creative.HasActiveFingerprint() && !_picklistOpen)
            {
                var currentPosition = player.Ctlcontrols.currentPosition;
                // KeyData includes modifiers, so Ctrl or Shift with a numpad key matches no case.
                switch (e.KeyData)
                {
                    case Keys.NumPad1:
                        SeekAirplay(currentPosition - SmallSeekStep);
                        break;
                    case Keys.NumPad3:
                        SeekAirplay(currentPosition + SmallSeekStep);
                        break;
                    case Keys.NumPad4:
                        SeekAirplay(currentPosition - MediumSeekStep);
                        break;
                    case Keys.NumPad6:
                        SeekAirplay(currentPosition + MediumSeekStep);
                        break;
                    case Keys.NumPad7:
                        SeekAirplay(currentPosition - LargeSeekStep);
                        break;
                    case Keys.NumPad9:
                        SeekAirplay(currentPosition + LargeSeekStep);
                        break;
                    case Keys.NumPad2:
                    case Keys.NumPad8:
                        if (!_ignoreMediaErrors)
                        {
                            player.Ctlcontrols.pause();
                        }
                        break;
                    case Keys.NumPad5:
                        if (!_ignoreMediaErrors)
                        {
                            player.Ctlcontrols.play();
                        }
                        break;
                    case Keys.Control | Keys.End:
                        JumpToEnd();
                        break;
                    case Keys.Control | Keys.Home:
                        RestartAudio();
                        break;
                    case Keys.Control | Keys.Add:
                        PlayPastEnd();
                        break;
                    case Keys.Control | Keys.Subtract:
                        PlayBeforeStart();
                        break;
                    case Keys.F1:
                        btnHelp_Click(sender, e);
                        break;
                    // Letter shortcuts only move focus to their button, except O, which opens the
                    // picklist directly.
                    case Keys.J:
                        btnJunk.Focus();
                        break;
                    case Keys.N:
                        btnSkip.Focus();
                        break;
                    case Keys.S:
                        btnSplit.Focus();
                        break;
                    case Keys.C:
                        btnComplete.Focus();
                        break;
                    case Keys.O:
                        btnOpenPicklist_Click(null, null);
                        break;
                    case Keys.P:
                        btnGoBack.Focus();
                        break;
                    case Keys.Escape:
                        btnStop.Focus();
                        break;
                }
            }
        }

        /// <summary>
        /// Used only by ToggleActiveIdleAgentNotification to reach the idle popup.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        // For support of the PluginInterface app, which currently relies upon the Spot-String
        // Tools Pick List ActiveX control:
        // Expose external (native wndproc) message handling to receive custom messages, like playback
        // updates, which will be sent by set or launched Spot String Tools ActiveX exe process.
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WmPlaybackPlay:
                    if (!_ignoreMediaErrors)
                    {
                        player.Ctlcontrols.play();
                    }
                    break;
                case WmPlaybackPause:
                    if (!_ignoreMediaErrors)
                    {
                        player.Ctlcontrols.pause();
                    }
                    break;
                case WmPlaybackPlayOrPause:
                    if (!_ignoreMediaErrors)
                    {
                        if (player.playState == WMPPlayState.wmppsPlaying)
                        {
                            player.Ctlcontrols.pause();
                        }
                        else
                        {
                            player.Ctlcontrols.play();
                        }
                    }
                    break;
                case WmPlaybackSeek:
                    // WParam is a signed step in seconds. For example, -5 seeks five seconds back,
                    // subject to SeekAirplay's clamping.
                    int increment = (int)m.WParam;
                    SeekAirplay(player.Ctlcontrols.currentPosition + increment);
                    break;
                case WmPlaybackRestart:
                    JumpToStart();
                    break;
                case WmPlaybackEnd:
                    JumpToEnd();
                    break;
                case WmPlaybackBacktrack:
                    PlayBeforeStart();
                    break;

                case WmPlaybackBacktrackClip:
                    PlayBeforeStart();
                    break;
                case WmPlaybackSkipTrailer:
                    PlayPastEnd();
                    break;
                case WmPlaybackSkipTrailerClip:
                    PlayPastEnd();
                    break;
                case WmKeyDown:
                    if ((int)m.WParam == (int)Keys.F1)
                    {
                        btnHelp_Click(null, null);
                    }
                    break;

            }
            // Every message, handled or not, is still passed to the base window procedure.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Opens the picklist and acts on the returned status; Close and Unknown leave the creative
        /// as it is.
        /// </summary>
        private void btnOpenPicklist_Click(object sender, EventArgs e)
        {
            if (_isUIBusy)
            {
                return;
            }

            _log.Info("Picklist opened");
            _plStatus = ShowAdvertiserPickList();
            _log.Info("Picklist dismissed");

            switch (_plStatus)
            {
                case PickListStatusReturns.PickListCancel:
                    btnSkip_Click(null, null);
                    break;
                case PickListStatusReturns.PickListJunk:
                    btnJunk_Click(null, null);
                    break;
                case PickListStatusReturns.PickListTitle:
                    FillSelectedAdvertiserInfo();
                    break;
                case PickListStatusReturns.PicklistGoBack:
                    btnGoBack_Click(null, null);
                    break;
            }
        }

        private async void btnSplit_Click(object sender, EventArgs e)
        {
            if (_isUIBusy)
            {
                return;
            }

            _log.Info("Split button clicked");

            if (!_ignoreMediaErrors)
            {
                player.Ctlcontrols.stop();
            }

            // Any previous split window is closed and a new one is built with SeekAirplay and this
            // form's key handler, so seeking and shortcuts behave as on the main form.
            _splittingWindow?.Close();
            _splittingWindow = new FrmSplitFingerprint(
                _fingerprint,
                new FrmSplitFingerprint.SeekAudioHandler(SeekAirplay),
                FrmMain_KeyDown,
                _audioFullDuration,
                _minimumAdDurationForSplitting.TotalSeconds / 2.0,
                _log);
            // Seeded with the current position; afterwards the playback tick keeps it updated
            // while _splittingWindowOpen is set.
            _splittingWindow.UpdateAudioPlayback(player.Ctlcontrols.currentPosition);

            _splittingWindowOpen = true;
            _log.Info("Fingerprint Splitting dialog opened");

            // Modal: the rest of the split flow waits here while the tick and the key handler keep
            // working through the delegates.
            if (_splittingWindow.ShowDialog() == DialogResult.OK)
            {
                SetBusyUI(true);
                var splitSegments = _splittingWindow.SplitSegments;
                // Fewer than two segments means nothing is submitted and the same creative stays
                // loaded.
                if (splitSegments.Count > 1)
                {
                    _log.Info($"{splitSegments.Count} segments submitted for splitting fingerprint ID '{_fingerprint.CreativeId}'");
                    LogAgentIdleTime();
                    await _creative.SplitCreative(_timeElapsed - _totalIdleAgentDuration, _processStartTime, splitSegments, _isSearchMode);

                    if (_isSearchMode)
                    {
                        Stop(true);
                        await QueueFilterSelection();
                    }
                    else
                    {
                        await GetCreative();
                    }
                }
                SetBusyUI(false);
            }
            _log.Info("Fingerprint Splitting dialog closed");
            Focus();
            // Cleared after the dialog closes, so the tick stops forwarding positions to the
            // window.
            _splittingWindowOpen = false;
        }

        /// <summary>
        /// Each press replaces the instructions window with a new modeless instance.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            _log.Info("MainForm: Help button clicked");
            _helpDlg?.Close();
            _helpDlg = new FrmPlayerInstructions();
            _helpDlg.Show();
        }
    }
}
