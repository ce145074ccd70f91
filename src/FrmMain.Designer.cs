namespace PodcastDiscovery
{
    partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.txtCreativeURL = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCreativeID = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPublisher = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPodcast = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtDate = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtMarket = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtEpisode = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtClass = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtParent = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtAccount = new System.Windows.Forms.TextBox();
            this.adTypeGrpBox = new System.Windows.Forms.GroupBox();
            this.rbAppDownload = new System.Windows.Forms.RadioButton();
            this.rbSelfPromo = new System.Windows.Forms.RadioButton();
            this.rbTuneIn = new System.Windows.Forms.RadioButton();
            this.rbBrandAwareness = new System.Windows.Forms.RadioButton();
            this.rbDirectResponse = new System.Windows.Forms.RadioButton();
            this.btnOpenPicklist = new System.Windows.Forms.Button();
            this.btnJunk = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnComplete = new System.Windows.Forms.Button();
            this.btnGoBack = new System.Windows.Forms.Button();
            this.btnSplit = new System.Windows.Forms.Button();
            this.lblAdStartAdEnd = new System.Windows.Forms.Label();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.player = new AxWMPLib.AxWindowsMediaPlayer();
            this.lblTimeSpent = new System.Windows.Forms.Label();
            this.lblPlayerProgress = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblAudioDuration = new System.Windows.Forms.Label();
            this.lblTitlerName = new System.Windows.Forms.Label();
            this.txtTitlerName = new System.Windows.Forms.Label();
            this.lblSegmentType = new System.Windows.Forms.Label();
            this.txtSegmentType = new System.Windows.Forms.Label();
            this.adTypeGrpBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.player)).BeginInit();
            this.SuspendLayout();
            // 
            // txtCreativeURL
            // 
            this.txtCreativeURL.Location = new System.Drawing.Point(275, 45);
            this.txtCreativeURL.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtCreativeURL.Name = "txtCreativeURL";
            this.txtCreativeURL.ReadOnly = true;
            this.txtCreativeURL.Size = new System.Drawing.Size(540, 38);
            this.txtCreativeURL.TabIndex = 0;
            this.txtCreativeURL.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(48, 52);
            this.label1.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 32);
            this.label1.TabIndex = 1;
            this.label1.Text = "Creative URL";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(48, 124);
            this.label2.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(155, 32);
            this.label2.TabIndex = 3;
            this.label2.Text = "Creative ID";
            // 
            // txtCreativeID
            // 
            this.txtCreativeID.Location = new System.Drawing.Point(275, 117);
            this.txtCreativeID.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtCreativeID.Name = "txtCreativeID";
            this.txtCreativeID.ReadOnly = true;
            this.txtCreativeID.Size = new System.Drawing.Size(540, 38);
            this.txtCreativeID.TabIndex = 2;
            this.txtCreativeID.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(48, 267);
            this.label3.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(135, 32);
            this.label3.TabIndex = 7;
            this.label3.Text = "Publisher";
            // 
            // txtPublisher
            // 
            this.txtPublisher.Location = new System.Drawing.Point(275, 260);
            this.txtPublisher.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtPublisher.Name = "txtPublisher";
            this.txtPublisher.ReadOnly = true;
            this.txtPublisher.Size = new System.Drawing.Size(540, 38);
            this.txtPublisher.TabIndex = 6;
            this.txtPublisher.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(48, 196);
            this.label4.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(118, 32);
            this.label4.TabIndex = 5;
            this.label4.Text = "Podcast";
            // 
            // txtPodcast
            // 
            this.txtPodcast.Location = new System.Drawing.Point(275, 188);
            this.txtPodcast.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtPodcast.Name = "txtPodcast";
            this.txtPodcast.ReadOnly = true;
            this.txtPodcast.Size = new System.Drawing.Size(540, 38);
            this.txtPodcast.TabIndex = 4;
            this.txtPodcast.TabStop = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(48, 482);
            this.label5.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(75, 32);
            this.label5.TabIndex = 13;
            this.label5.Text = "Date";
            // 
            // txtDate
            // 
            this.txtDate.Location = new System.Drawing.Point(275, 475);
            this.txtDate.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtDate.Name = "txtDate";
            this.txtDate.ReadOnly = true;
            this.txtDate.Size = new System.Drawing.Size(540, 38);
            this.txtDate.TabIndex = 12;
            this.txtDate.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(48, 410);
            this.label6.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(101, 32);
            this.label6.TabIndex = 11;
            this.label6.Text = "Market";
            // 
            // txtMarket
            // 
            this.txtMarket.Location = new System.Drawing.Point(275, 403);
            this.txtMarket.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtMarket.Name = "txtMarket";
            this.txtMarket.ReadOnly = true;
            this.txtMarket.Size = new System.Drawing.Size(540, 38);
            this.txtMarket.TabIndex = 10;
            this.txtMarket.TabStop = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(48, 339);
            this.label7.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(119, 32);
            this.label7.TabIndex = 9;
            this.label7.Text = "Episode";
            // 
            // txtEpisode
            // 
            this.txtEpisode.Location = new System.Drawing.Point(275, 331);
            this.txtEpisode.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtEpisode.Name = "txtEpisode";
            this.txtEpisode.ReadOnly = true;
            this.txtEpisode.Size = new System.Drawing.Size(540, 38);
            this.txtEpisode.TabIndex = 8;
            this.txtEpisode.TabStop = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(48, 712);
            this.label8.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(86, 32);
            this.label8.TabIndex = 19;
            this.label8.Text = "Class";
            // 
            // txtClass
            // 
            this.txtClass.Location = new System.Drawing.Point(275, 705);
            this.txtClass.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtClass.Name = "txtClass";
            this.txtClass.ReadOnly = true;
            this.txtClass.Size = new System.Drawing.Size(540, 38);
            this.txtClass.TabIndex = 18;
            this.txtClass.TabStop = false;
            this.txtClass.TextChanged += new System.EventHandler(this.txtAdvertiserInfo_TextChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(48, 642);
            this.label9.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(99, 32);
            this.label9.TabIndex = 17;
            this.label9.Text = "Parent";
            // 
            // txtParent
            // 
            this.txtParent.Location = new System.Drawing.Point(275, 635);
            this.txtParent.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtParent.Name = "txtParent";
            this.txtParent.ReadOnly = true;
            this.txtParent.Size = new System.Drawing.Size(540, 38);
            this.txtParent.TabIndex = 16;
            this.txtParent.TabStop = false;
            this.txtParent.TextChanged += new System.EventHandler(this.txtAdvertiserInfo_TextChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(48, 573);
            this.label10.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(118, 32);
            this.label10.TabIndex = 15;
            this.label10.Text = "Account";
            // 
            // txtAccount
            // 
            this.txtAccount.Location = new System.Drawing.Point(275, 566);
            this.txtAccount.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.ReadOnly = true;
            this.txtAccount.Size = new System.Drawing.Size(540, 38);
            this.txtAccount.TabIndex = 14;
            this.txtAccount.TabStop = false;
            this.txtAccount.TextChanged += new System.EventHandler(this.txtAdvertiserInfo_TextChanged);
            // 
            // adTypeGrpBox
            // 
            this.adTypeGrpBox.Controls.Add(this.rbAppDownload);
            this.adTypeGrpBox.Controls.Add(this.rbSelfPromo);
            this.adTypeGrpBox.Controls.Add(this.rbTuneIn);
            this.adTypeGrpBox.Controls.Add(this.rbBrandAwareness);
            this.adTypeGrpBox.Controls.Add(this.rbDirectResponse);
            this.adTypeGrpBox.Location = new System.Drawing.Point(29, 843);
            this.adTypeGrpBox.Name = "adTypeGrpBox";
            this.adTypeGrpBox.Size = new System.Drawing.Size(1056, 141);
            this.adTypeGrpBox.TabIndex = 24;
            this.adTypeGrpBox.TabStop = false;
            this.adTypeGrpBox.Text = "Ad Type";
            // 
            // rbAppDownload
            // 
            this.rbAppDownload.AutoSize = true;
            this.rbAppDownload.Location = new System.Drawing.Point(53, 85);
            this.rbAppDownload.Name = "rbAppDownload";
            this.rbAppDownload.Size = new System.Drawing.Size(237, 36);
            this.rbAppDownload.TabIndex = 29;
            this.rbAppDownload.TabStop = true;
            this.rbAppDownload.Text = "App Download";
            this.rbAppDownload.UseVisualStyleBackColor = true;
            this.rbAppDownload.CheckedChanged += new System.EventHandler(this.adTypeRadioButtons_CheckedChanged);
            // 
            // rbSelfPromo
            // 
            this.rbSelfPromo.AutoSize = true;
            this.rbSelfPromo.Location = new System.Drawing.Point(441, 85);
            this.rbSelfPromo.Name = "rbSelfPromo";
            this.rbSelfPromo.Size = new System.Drawing.Size(194, 36);
            this.rbSelfPromo.TabIndex = 28;
            this.rbSelfPromo.TabStop = true;
            this.rbSelfPromo.Text = "Self-Promo";
            this.rbSelfPromo.UseVisualStyleBackColor = true;
            this.rbSelfPromo.CheckedChanged += new System.EventHandler(this.adTypeRadioButtons_CheckedChanged);
            // 
            // rbTuneIn
            // 
            this.rbTuneIn.AutoSize = true;
            this.rbTuneIn.Location = new System.Drawing.Point(859, 39);
            this.rbTuneIn.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.rbTuneIn.Name = "rbTuneIn";
            this.rbTuneIn.Size = new System.Drawing.Size(149, 36);
            this.rbTuneIn.TabIndex = 26;
            this.rbTuneIn.TabStop = true;
            this.rbTuneIn.Text = "Tune-In";
            this.rbTuneIn.UseVisualStyleBackColor = true;
            this.rbTuneIn.CheckedChanged += new System.EventHandler(this.adTypeRadioButtons_CheckedChanged);
            // 
            // rbBrandAwareness
            // 
            this.rbBrandAwareness.AutoSize = true;
            this.rbBrandAwareness.Location = new System.Drawing.Point(441, 39);
            this.rbBrandAwareness.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.rbBrandAwareness.Name = "rbBrandAwareness";
            this.rbBrandAwareness.Size = new System.Drawing.Size(275, 36);
            this.rbBrandAwareness.TabIndex = 25;
            this.rbBrandAwareness.TabStop = true;
            this.rbBrandAwareness.Text = "Brand Awareness";
            this.rbBrandAwareness.UseVisualStyleBackColor = true;
            this.rbBrandAwareness.CheckedChanged += new System.EventHandler(this.adTypeRadioButtons_CheckedChanged);
            // 
            // rbDirectResponse
            // 
            this.rbDirectResponse.AutoSize = true;
            this.rbDirectResponse.Location = new System.Drawing.Point(53, 39);
            this.rbDirectResponse.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.rbDirectResponse.Name = "rbDirectResponse";
            this.rbDirectResponse.Size = new System.Drawing.Size(261, 36);
            this.rbDirectResponse.TabIndex = 24;
            this.rbDirectResponse.TabStop = true;
            this.rbDirectResponse.Text = "Direct Response";
            this.rbDirectResponse.UseVisualStyleBackColor = true;
            this.rbDirectResponse.CheckedChanged += new System.EventHandler(this.adTypeRadioButtons_CheckedChanged);
            // 
            // btnOpenPicklist
            // 
            this.btnOpenPicklist.Location = new System.Drawing.Point(899, 566);
            this.btnOpenPicklist.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnOpenPicklist.Name = "btnOpenPicklist";
            this.btnOpenPicklist.Size = new System.Drawing.Size(181, 81);
            this.btnOpenPicklist.TabIndex = 25;
            this.btnOpenPicklist.Text = "Open picklist";
            this.btnOpenPicklist.UseVisualStyleBackColor = true;
            this.btnOpenPicklist.Click += new System.EventHandler(this.btnOpenPicklist_Click);
            // 
            // btnJunk
            // 
            this.btnJunk.Location = new System.Drawing.Point(347, 1283);
            this.btnJunk.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnJunk.Name = "btnJunk";
            this.btnJunk.Size = new System.Drawing.Size(173, 50);
            this.btnJunk.TabIndex = 27;
            this.btnJunk.Text = "Junk";
            this.btnJunk.UseVisualStyleBackColor = true;
            this.btnJunk.Click += new System.EventHandler(this.btnJunk_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Location = new System.Drawing.Point(629, 1283);
            this.btnSkip.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(173, 50);
            this.btnSkip.TabIndex = 28;
            this.btnSkip.Text = "Skip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnComplete
            // 
            this.btnComplete.Location = new System.Drawing.Point(912, 1283);
            this.btnComplete.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new System.Drawing.Size(173, 50);
            this.btnComplete.TabIndex = 29;
            this.btnComplete.Text = "Complete";
            this.btnComplete.UseVisualStyleBackColor = true;
            this.btnComplete.EnabledChanged += new System.EventHandler(this.btnComplete_EnabledChanged);
            this.btnComplete.Click += new System.EventHandler(this.btnComplete_Click);
            // 
            // btnGoBack
            // 
            this.btnGoBack.Enabled = false;
            this.btnGoBack.Location = new System.Drawing.Point(64, 1283);
            this.btnGoBack.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnGoBack.Name = "btnGoBack";
            this.btnGoBack.Size = new System.Drawing.Size(173, 50);
            this.btnGoBack.TabIndex = 34;
            this.btnGoBack.Text = "Go Back";
            this.btnGoBack.UseVisualStyleBackColor = true;
            this.btnGoBack.Click += new System.EventHandler(this.btnGoBack_Click);
            // 
            // btnSplit
            // 
            this.btnSplit.Enabled = false;
            this.btnSplit.Location = new System.Drawing.Point(912, 1133);
            this.btnSplit.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnSplit.Name = "btnSplit";
            this.btnSplit.Size = new System.Drawing.Size(173, 50);
            this.btnSplit.TabIndex = 35;
            this.btnSplit.Text = "Split";
            this.btnSplit.UseVisualStyleBackColor = true;
            this.btnSplit.Click += new System.EventHandler(this.btnSplit_Click);
            // 
            // lblAdStartAdEnd
            // 
            this.lblAdStartAdEnd.AutoSize = true;
            this.lblAdStartAdEnd.Location = new System.Drawing.Point(144, 1040);
            this.lblAdStartAdEnd.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.lblAdStartAdEnd.Name = "lblAdStartAdEnd";
            this.lblAdStartAdEnd.Size = new System.Drawing.Size(478, 32);
            this.lblAdStartAdEnd.TabIndex = 36;
            this.lblAdStartAdEnd.Text = "Ad starts at 10:15 and ends at 10:45.";
            this.lblAdStartAdEnd.Visible = false;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(912, 45);
            this.btnStart.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(157, 86);
            this.btnStart.TabIndex = 38;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(912, 145);
            this.btnStop.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(157, 86);
            this.btnStop.TabIndex = 39;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // player
            // 
            this.player.Enabled = true;
            this.player.Location = new System.Drawing.Point(29, 455);
            this.player.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.player.Name = "player";
            this.player.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("player.OcxState")));
            this.player.Size = new System.Drawing.Size(259, 48);
            this.player.TabIndex = 26;
            // 
            // lblTimeSpent
            // 
            this.lblTimeSpent.AutoSize = true;
            this.lblTimeSpent.Location = new System.Drawing.Point(875, 331);
            this.lblTimeSpent.Name = "lblTimeSpent";
            this.lblTimeSpent.Size = new System.Drawing.Size(246, 32);
            this.lblTimeSpent.TabIndex = 40;
            this.lblTimeSpent.Text = "Elapsed: 00:00:00";
            this.lblTimeSpent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTimeSpent.Visible = false;
            // 
            // lblPlayerProgress
            // 
            this.lblPlayerProgress.AutoSize = true;
            this.lblPlayerProgress.Location = new System.Drawing.Point(245, 1208);
            this.lblPlayerProgress.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.lblPlayerProgress.Name = "lblPlayerProgress";
            this.lblPlayerProgress.Size = new System.Drawing.Size(325, 32);
            this.lblPlayerProgress.TabIndex = 41;
            this.lblPlayerProgress.Text = "Time: 00:00:00/00:00:00";
            this.lblPlayerProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPlayerProgress.Visible = false;
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.BackColor = System.Drawing.Color.SteelBlue;
            this.btnHelp.Cursor = System.Windows.Forms.Cursors.Help;
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHelp.ForeColor = System.Drawing.Color.White;
            this.btnHelp.Location = new System.Drawing.Point(912, 243);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(157, 64);
            this.btnHelp.TabIndex = 42;
            this.btnHelp.Text = "?";
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Visible = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblAudioDuration
            // 
            this.lblAudioDuration.AutoSize = true;
            this.lblAudioDuration.Location = new System.Drawing.Point(320, 1003);
            this.lblAudioDuration.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.lblAudioDuration.Name = "lblAudioDuration";
            this.lblAudioDuration.Size = new System.Drawing.Size(210, 32);
            this.lblAudioDuration.TabIndex = 43;
            this.lblAudioDuration.Text = "Duration: 00:00";
            this.lblAudioDuration.Visible = false;
            // 
            // lblTitlerName
            // 
            this.lblTitlerName.AutoSize = true;
            this.lblTitlerName.Location = new System.Drawing.Point(48, 776);
            this.lblTitlerName.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.lblTitlerName.Name = "lblTitlerName";
            this.lblTitlerName.Size = new System.Drawing.Size(123, 32);
            this.lblTitlerName.TabIndex = 44;
            this.lblTitlerName.Text = "Titled by";
            this.lblTitlerName.Visible = false;
            // 
            // txtTitlerName
            // 
            this.txtTitlerName.AutoSize = true;
            this.txtTitlerName.Location = new System.Drawing.Point(270, 776);
            this.txtTitlerName.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.txtTitlerName.Name = "txtTitlerName";
            this.txtTitlerName.Size = new System.Drawing.Size(0, 32);
            this.txtTitlerName.TabIndex = 45;
            this.txtTitlerName.Tag = "";
            this.txtTitlerName.Visible = false;
            // 
            // lblSegmentType
            // 
            this.lblSegmentType.AutoSize = true;
            this.lblSegmentType.Location = new System.Drawing.Point(889, 756);
            this.lblSegmentType.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.lblSegmentType.Name = "lblSegmentType";
            this.lblSegmentType.Size = new System.Drawing.Size(207, 32);
            this.lblSegmentType.TabIndex = 46;
            this.lblSegmentType.Text = "Segment Type:";
            // 
            // txtSegmentType
            // 
            this.txtSegmentType.AutoSize = true;
            this.txtSegmentType.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSegmentType.Location = new System.Drawing.Point(908, 799);
            this.txtSegmentType.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.txtSegmentType.Name = "txtSegmentType";
            this.txtSegmentType.Size = new System.Drawing.Size(161, 32);
            this.txtSegmentType.TabIndex = 47;
            this.txtSegmentType.Text = "KnownSpot";
            this.txtSegmentType.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(16F, 31F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1149, 1366);
            this.Controls.Add(this.txtSegmentType);
            this.Controls.Add(this.lblSegmentType);
            this.Controls.Add(this.txtTitlerName);
            this.Controls.Add(this.lblTitlerName);
            this.Controls.Add(this.lblAudioDuration);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.lblPlayerProgress);
            this.Controls.Add(this.lblTimeSpent);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblAdStartAdEnd);
            this.Controls.Add(this.btnSplit);
            this.Controls.Add(this.btnGoBack);
            this.Controls.Add(this.btnComplete);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnJunk);
            this.Controls.Add(this.player);
            this.Controls.Add(this.btnOpenPicklist);
            this.Controls.Add(this.adTypeGrpBox);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txtClass);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.txtParent);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtAccount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtDate);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtMarket);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtEpisode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPublisher);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtPodcast);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtCreativeID);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtCreativeURL);
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.MinimumSize = new System.Drawing.Size(1139, 1338);
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Podcast Discovery";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMain_KeyDown);
            this.adTypeGrpBox.ResumeLayout(false);
            this.adTypeGrpBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.player)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtCreativeURL;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtCreativeID;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPublisher;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtPodcast;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtDate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtMarket;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtEpisode;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtClass;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtParent;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtAccount;
        private System.Windows.Forms.GroupBox adTypeGrpBox;
        private System.Windows.Forms.RadioButton rbTuneIn;
        private System.Windows.Forms.RadioButton rbBrandAwareness;
        private System.Windows.Forms.RadioButton rbDirectResponse;
        private System.Windows.Forms.Button btnOpenPicklist;
        private AxWMPLib.AxWindowsMediaPlayer player;
        private System.Windows.Forms.Button btnJunk;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnComplete;
        private System.Windows.Forms.Button btnGoBack;
        private System.Windows.Forms.Button btnSplit;
        private System.Windows.Forms.Label lblAdStartAdEnd;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label lblTimeSpent;
        private System.Windows.Forms.Label lblPlayerProgress;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label lblAudioDuration;
        private System.Windows.Forms.RadioButton rbSelfPromo;
        private System.Windows.Forms.RadioButton rbAppDownload;
        private System.Windows.Forms.Label lblTitlerName;
        private System.Windows.Forms.Label txtTitlerName;
        private System.Windows.Forms.Label lblSegmentType;
        private System.Windows.Forms.Label txtSegmentType;
    }
}
