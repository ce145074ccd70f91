using System.Drawing;
using System.Windows.Forms;

namespace PodcastDiscovery
{
    public partial class FrmFilters
    {
        private System.ComponentModel.IContainer components;

        private Label label1;
        private Button btnOK;
        private Button btnCancel;

        private ComboBox mktComboBox;

        private GroupBox sortOrderBox;
        private RadioButton mostFreqBtn;
        private RadioButton leastFreqBtn;
        private RadioButton mostRecentBtn;
        private RadioButton oldestFirstBtn;
        private RadioButton mostSkippedBtn;

        private Label label2;
        private ComboBox langComboBox;

        private GroupBox loadOptionsBox;
        private RadioButton rbLoadQueue;
        private RadioButton rbLoadFingerprint;
        private TextBox txtFingerprintId;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.mktComboBox = new ComboBox();
            this.sortOrderBox = new GroupBox();
            this.mostSkippedBtn = new RadioButton();
            this.oldestFirstBtn = new RadioButton();
            this.mostRecentBtn = new RadioButton();
            this.leastFreqBtn = new RadioButton();
            this.mostFreqBtn = new RadioButton();
            this.label2 = new Label();
            this.langComboBox = new ComboBox();
            this.loadOptionsBox = new GroupBox();
            this.txtFingerprintId = new TextBox();
            this.rbLoadQueue = new RadioButton();
            this.rbLoadFingerprint = new RadioButton();
            this.sortOrderBox.SuspendLayout();
            this.loadOptionsBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(64, 259);
            this.label1.Margin = new Padding(8, 0, 8, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(133, 32);
            this.label1.TabIndex = 0;
            this.label1.Text = "Market(s)";
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(278, 631);
            this.btnOK.Margin = new Padding(8, 7, 8, 7);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(195, 83);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(636, 631);
            this.btnCancel.Margin = new Padding(8, 7, 8, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(195, 83);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // mktComboBox
            // 
            this.mktComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.mktComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.mktComboBox.DisplayMember = "market_id";
            this.mktComboBox.FormattingEnabled = true;
            this.mktComboBox.Location = new Point(304, 252);
            this.mktComboBox.Margin = new Padding(8, 7, 8, 7);
            this.mktComboBox.Name = "mktComboBox";
            this.mktComboBox.Size = new Size(745, 39);
            this.mktComboBox.TabIndex = 1;
            this.mktComboBox.ValueMember = "market_id";
            // 
            // sortOrderBox
            // 
            this.sortOrderBox.Controls.Add(this.mostSkippedBtn);
            this.sortOrderBox.Controls.Add(this.oldestFirstBtn);
            this.sortOrderBox.Controls.Add(this.mostRecentBtn);
            this.sortOrderBox.Controls.Add(this.leastFreqBtn);
            this.sortOrderBox.Controls.Add(this.mostFreqBtn);
            this.sortOrderBox.Location = new Point(57, 422);
            this.sortOrderBox.Margin = new Padding(8, 7, 8, 7);
            this.sortOrderBox.Name = "sortOrderBox";
            this.sortOrderBox.Padding = new Padding(8, 7, 8, 7);
            this.sortOrderBox.Size = new Size(992, 184);
            this.sortOrderBox.TabIndex = 3;
            this.sortOrderBox.TabStop = false;
            this.sortOrderBox.Text = "Sort Order";
            // 
            // mostSkippedBtn
            // 
            this.mostSkippedBtn.AutoSize = true;
            this.mostSkippedBtn.Location = new Point(381, 52);
            this.mostSkippedBtn.Margin = new Padding(8, 7, 8, 7);
            this.mostSkippedBtn.Name = "mostSkippedBtn";
            this.mostSkippedBtn.Size = new Size(286, 36);
            this.mostSkippedBtn.TabIndex = 5;
            this.mostSkippedBtn.TabStop = true;
            this.mostSkippedBtn.Text = "Most Skipped First";
            this.mostSkippedBtn.UseVisualStyleBackColor = true;
            // 
            // oldestFirstBtn
            // 
            this.oldestFirstBtn.AutoSize = true;
            this.oldestFirstBtn.Location = new Point(763, 52);
            this.oldestFirstBtn.Margin = new Padding(8, 7, 8, 7);
            this.oldestFirstBtn.Name = "oldestFirstBtn";
            this.oldestFirstBtn.Size = new Size(197, 36);
            this.oldestFirstBtn.TabIndex = 6;
            this.oldestFirstBtn.TabStop = true;
            this.oldestFirstBtn.Text = "Oldest First";
            this.oldestFirstBtn.UseVisualStyleBackColor = true;
            // 
            // mostRecentBtn
            // 
            this.mostRecentBtn.AutoSize = true;
            this.mostRecentBtn.Location = new Point(29, 52);
            this.mostRecentBtn.Margin = new Padding(8, 7, 8, 7);
            this.mostRecentBtn.Name = "mostRecentBtn";
            this.mostRecentBtn.Size = new Size(272, 36);
            this.mostRecentBtn.TabIndex = 4;
            this.mostRecentBtn.TabStop = true;
            this.mostRecentBtn.Text = "Most Recent First";
            this.mostRecentBtn.UseVisualStyleBackColor = true;
            // 
            // leastFreqBtn
            // 
            this.leastFreqBtn.AutoSize = true;
            this.leastFreqBtn.Location = new Point(29, 103);
            this.leastFreqBtn.Margin = new Padding(8, 7, 8, 7);
            this.leastFreqBtn.Name = "leastFreqBtn";
            this.leastFreqBtn.Size = new Size(305, 36);
            this.leastFreqBtn.TabIndex = 7;
            this.leastFreqBtn.TabStop = true;
            this.leastFreqBtn.Text = "Least Frequent First";
            this.leastFreqBtn.UseVisualStyleBackColor = true;
            // 
            // mostFreqBtn
            // 
            this.mostFreqBtn.AutoSize = true;
            this.mostFreqBtn.Location = new Point(381, 103);
            this.mostFreqBtn.Margin = new Padding(8, 7, 8, 7);
            this.mostFreqBtn.Name = "mostFreqBtn";
            this.mostFreqBtn.Size = new Size(296, 36);
            this.mostFreqBtn.TabIndex = 8;
            this.mostFreqBtn.TabStop = true;
            this.mostFreqBtn.Text = "Most Frequent First";
            this.mostFreqBtn.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(64, 338);
            this.label2.Margin = new Padding(8, 0, 8, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(175, 32);
            this.label2.TabIndex = 15;
            this.label2.Text = "Language(s)";
            // 
            // langComboBox
            // 
            this.langComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.langComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.langComboBox.FormattingEnabled = true;
            this.langComboBox.Location = new Point(304, 331);
            this.langComboBox.Margin = new Padding(8, 7, 8, 7);
            this.langComboBox.Name = "langComboBox";
            this.langComboBox.Size = new Size(745, 39);
            this.langComboBox.TabIndex = 2;
            // 
            // loadOptionsBox
            // 
            this.loadOptionsBox.BackColor = Color.Transparent;
            this.loadOptionsBox.Controls.Add(this.txtFingerprintId);
            this.loadOptionsBox.Controls.Add(this.rbLoadQueue);
            this.loadOptionsBox.Controls.Add(this.rbLoadFingerprint);
            this.loadOptionsBox.Font = new Font("Microsoft Sans Serif", 8.1f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.loadOptionsBox.Location = new Point(17, 38);
            this.loadOptionsBox.Margin = new Padding(8, 7, 8, 7);
            this.loadOptionsBox.Name = "loadOptionsBox";
            this.loadOptionsBox.Padding = new Padding(8, 7, 8, 7);
            this.loadOptionsBox.Size = new Size(1082, 198);
            this.loadOptionsBox.TabIndex = 9;
            this.loadOptionsBox.TabStop = false;
            this.loadOptionsBox.Text = "Load options";
            // 
            // txtFingerprintId
            // 
            this.txtFingerprintId.Enabled = false;
            this.txtFingerprintId.Location = new Point(454, 67);
            this.txtFingerprintId.MaxLength = 10;
            this.txtFingerprintId.Name = "txtFingerprintId";
            this.txtFingerprintId.Size = new Size(364, 38);
            this.txtFingerprintId.TabIndex = 7;
            this.txtFingerprintId.WordWrap = false;
            // 
            // rbLoadQueue
            // 
            this.rbLoadQueue.AutoSize = true;
            this.rbLoadQueue.Checked = true;
            this.rbLoadQueue.Location = new Point(16, 152);
            this.rbLoadQueue.Margin = new Padding(8, 7, 8, 7);
            this.rbLoadQueue.Name = "rbLoadQueue";
            this.rbLoadQueue.Size = new Size(369, 36);
            this.rbLoadQueue.TabIndex = 6;
            this.rbLoadQueue.TabStop = true;
            this.rbLoadQueue.Text = "Load fingerprint queue:";
            this.rbLoadQueue.UseVisualStyleBackColor = true;
            // 
            // rbLoadFingerprint
            // 
            this.rbLoadFingerprint.AutoSize = true;
            this.rbLoadFingerprint.Location = new Point(16, 69);
            this.rbLoadFingerprint.Margin = new Padding(8, 7, 8, 7);
            this.rbLoadFingerprint.Name = "rbLoadFingerprint";
            this.rbLoadFingerprint.Size = new Size(378, 36);
            this.rbLoadFingerprint.TabIndex = 4;
            this.rbLoadFingerprint.Text = "Load a fingerprint by ID:";
            this.rbLoadFingerprint.UseVisualStyleBackColor = true;
            // 
            // FrmFilters
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(16F, 31F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(1116, 740);
            this.Controls.Add(this.loadOptionsBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.sortOrderBox);
            this.Controls.Add(this.langComboBox);
            this.Controls.Add(this.mktComboBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Margin = new Padding(8, 7, 8, 7);
            this.Name = "FrmFilters";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Fingerprint Filters";
            this.Load += new System.EventHandler(this.FrmFilters_Load);
            this.sortOrderBox.ResumeLayout(false);
            this.sortOrderBox.PerformLayout();
            this.loadOptionsBox.ResumeLayout(false);
            this.loadOptionsBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
