/*
 * Modal filter dialog that lets the user either load one fingerprint by numeric ID or load the
 * fingerprint queue narrowed by market, language and sort order, and exposes the choice through
 * read-only properties once it closes with OK. The constructor prepares the market and language
 * lists, the Load handler binds them and wires every input to one change handler, and that handler
 * switches which inputs are active and re-runs validation to enable OK. Validation both paints bad
 * inputs light pink and fills the result properties, so a caller should read them only after
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PodcastDiscovery
{
    public partial class FrmFilters : Form
    {
        private readonly IList<MarketInfo> _marketList;
        private readonly IList<Language> _languageList;
        /// <summary>
        /// True when the fingerprint-by-ID option passed validation; FingerprintId then holds the
        /// value, and the market, language and sort properties are not refreshed in that mode.
        /// </summary>
        public bool IsSearch { get; private set; }
        public int FingerprintId { get; private set; }
        public int MarketId { get; private set; }
        public string Market { get; private set; }
        public int LanguageId { get; private set; }
        public string Language { get; private set; }
        /// <summary>
        /// Sort code set by validation: 1 most frequent, 2 least frequent, 3 most recent, 4 oldest
        /// first, 5 most skipped, 0 when no sort button is checked.
        /// </summary>
        public int SortOrder { get; private set; }
        public string SortOrderDesc { get; private set; }

        /// <summary>
        /// Extra first market entry with Id -1, so choosing All yields MarketId -1.
        /// </summary>
        private readonly MarketInfo _allMarkets = new MarketInfo {Id = -1, Name = "All"};

        public FrmFilters(IList<MarketInfo> markets)
        {
            // The entry goes into the caller's own list, so the caller also sees it at index 0
            // afterwards; field initializers have already run, so _allMarkets is set here.
            markets.Insert(0, _allMarkets);
            _marketList = markets;
            _languageList = GenerateLanguageOptions();
            // The lists are prepared before the controls are built; binding them to the combo
            // boxes waits until Load.
            InitializeComponent();
        }

        private void FrmFilters_Load(object sender, EventArgs e)
        {
            // These bindings replace the market_id display and value members set by the designer
            // with the Name and Id properties of the list items.
            mktComboBox.DataSource = _marketList;
            mktComboBox.DisplayMember = "Name";
            mktComboBox.ValueMember = "Id";

            langComboBox.DataSource = _languageList;
            langComboBox.DisplayMember = "Name";
            langComboBox.ValueMember = "Id";

            // Handlers are attached only after binding, so the text changes caused by assigning
            // DataSource do not run validation.
            rbLoadFingerprint.CheckedChanged += frmFilters_SelectionsChanged;
            rbLoadQueue.CheckedChanged += frmFilters_SelectionsChanged;

            txtFingerprintId.TextChanged += frmFilters_SelectionsChanged;

            mktComboBox.TextChanged += frmFilters_SelectionsChanged;
            mktComboBox.SelectionChangeCommitted += frmFilters_SelectionsChanged;

            langComboBox.TextChanged += frmFilters_SelectionsChanged;
            langComboBox.SelectionChangeCommitted += frmFilters_SelectionsChanged;

            mostRecentBtn.CheckedChanged += frmFilters_SelectionsChanged;
            mostFreqBtn.CheckedChanged += frmFilters_SelectionsChanged;
            leastFreqBtn.CheckedChanged += frmFilters_SelectionsChanged;
            mostSkippedBtn.CheckedChanged += frmFilters_SelectionsChanged;
            oldestFirstBtn.CheckedChanged += frmFilters_SelectionsChanged;

            // OK starts disabled and only a later change event can enable it; with the queue
            // option checked by default and no sort button checked, the user must at least pick a
            // sort order first.
            btnOK.Enabled = false;
        }

        /// <summary>
        /// Builds one Language per DiscoveryLanguage value above zero, named after its enum member
        /// and sorted by Id; for example values 0, 1 and 2 give entries 1 and 2, with 0 left out.
        /// </summary>
        private IList<Language> GenerateLanguageOptions()
        {
            var options = new List<Language>();
            foreach (int id in Enum.GetValues(typeof(DiscoveryLanguage)))
            {
                if (id <= 0) continue;
                options.Add(new Language {Id = id, Name = Enum.GetName(typeof(DiscoveryLanguage), id)});
            }
            options.Sort((a, b) => a.Id - b.Id);
            return options;
        }

        /// <summary>
        /// Checks the current inputs, paints each invalid one light pink and stores accepted values
        /// in the public properties; returns false if any check fails. Every colour is reset first
        /// so corrected inputs lose their highlight.
        /// </summary>
        private bool ValidQuerySelections()
        {
            var valid = true;

            foreach (var c in Controls) ((Control)c).ResetBackColor();
            foreach (var c in loadOptionsBox.Controls) ((Control)c).ResetBackColor();
            foreach (var c in sortOrderBox.Controls) ((Control)c).ResetBackColor();

            // Fingerprint mode: the text must parse as a positive int, so "0", "-3" or a ten-digit
            // value above int.MaxValue are rejected, while "42" sets FingerprintId to 42.
            if (rbLoadFingerprint.Checked)
            {
                IsSearch = true;
                if (string.IsNullOrWhiteSpace(txtFingerprintId.Text))
                {
                    txtFingerprintId.BackColor = Color.LightPink;
                    valid = false;
                }
                else if (!int.TryParse(txtFingerprintId.Text, out int id) || id <= 0)
                {
                    txtFingerprintId.BackColor = Color.LightPink;
                    valid = false;
                }
                else this.FingerprintId = id;
            }
            else if (rbLoadQueue.Checked)
            {
                IsSearch = false;

                // FindStringExact matches an item's display text ignoring case; it covers text
                // typed to name an item while nothing is selected.
                var mktText = mktComboBox.Text;
                var mktIndex = mktComboBox.FindStringExact(mktText);

                // A bound selection gives the Id directly, e.g. choosing All gives MarketId -1 and
                // Market "All".
                if (mktComboBox.SelectedValue != null)
                {
                    this.MarketId = (int)mktComboBox.SelectedValue;
                    this.Market = mktText;
                }
                else if (mktIndex >= 0)
                {
                    // Typed text that matches an item: the item is selected and its Name written
                    // back, but MarketId is not assigned in this pass and the market still counts
                    // as valid.
                    mktComboBox.SelectedIndex = mktIndex;
                    mktComboBox.Text = (mktComboBox.Items[mktIndex] as MarketInfo)?.Name ?? mktText;
                }
                else
                {
                    // Text that matches no item marks the market invalid.
                    mktComboBox.BackColor = Color.LightPink;
                    valid = false;
                }

                // Language follows the same three cases as market, adding a check that the
                // selected Id is a defined DiscoveryLanguage value and clearing Language when no
                // item matches.
                var langText = langComboBox.Text;
                var langIndex = langComboBox.FindStringExact(langText);
                if (langComboBox.SelectedValue != null)
                {
                    this.LanguageId = (int)langComboBox.SelectedValue;
                    this.Language = langComboBox.Text;

                    if (!Enum.IsDefined(typeof(DiscoveryLanguage), LanguageId))
                    {
                        langComboBox.BackColor = Color.LightPink;
                        valid = false;
                    }
                }
                else if (langIndex >= 0)
                {
                    langComboBox.SelectedIndex = langIndex;
                    langComboBox.Text = (langComboBox.Items[langIndex] as Language)?.Name ?? langText;
                }
                else
                {
                    langComboBox.BackColor = Color.LightPink;
                    this.Language = "";
                    valid = false;
                }

                if (mostFreqBtn.Checked)
                {
                    this.SortOrder = 1;
                    this.SortOrderDesc = mostFreqBtn.Text;
                }
                else if (leastFreqBtn.Checked)
                {
                    this.SortOrder = 2;
                    this.SortOrderDesc = leastFreqBtn.Text;
                }
                else if (mostRecentBtn.Checked)
                {
                    this.SortOrder = 3;
                    this.SortOrderDesc = mostRecentBtn.Text;
                }
                else if (oldestFirstBtn.Checked)
                {
                    this.SortOrder = 4;
                    this.SortOrderDesc = oldestFirstBtn.Text;
                }
                else if (mostSkippedBtn.Checked)
                {
                    this.SortOrder = 5;
                    this.SortOrderDesc = mostSkippedBtn.Text;
                }
                else
                {
                    // No sort button checked: every child of the sort box is highlighted, and the
                    // cast relies on that box holding only radio buttons.
                    foreach (var c in sortOrderBox.Controls) ((RadioButton)c).BackColor = Color.LightPink;
                    this.SortOrder = 0;
                    this.SortOrderDesc = "";
                    valid = false;
                }
            }
            else
            {
                // Neither load option checked: both are highlighted and the dialog cannot be
                // accepted.
                IsSearch = false;
                rbLoadFingerprint.BackColor = rbLoadQueue.BackColor = Color.LightPink;
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Shared handler for every input: enables the controls that belong to the checked load
        /// option, then recomputes whether OK may be pressed.
        /// </summary>
        private void frmFilters_SelectionsChanged(object sender, EventArgs e)
        {
            if (rbLoadQueue.Checked)
            {
                txtFingerprintId.Enabled = false;
                mktComboBox.Enabled = langComboBox.Enabled = true;
                foreach (var c in sortOrderBox.Controls) ((Control)c).Enabled = true;
            }
            else if (rbLoadFingerprint.Checked)
            {
                txtFingerprintId.Enabled = true;
                // For fingerprint loads, market / language / sort are ignored.
                mktComboBox.Enabled = langComboBox.Enabled = false;
                // Focus moves to the ID box on each change event while fingerprint mode is
                // checked.
                txtFingerprintId.Focus();
                foreach (var c in sortOrderBox.Controls) ((Control)c).Enabled = false;
            }

            btnOK.Enabled = ValidQuerySelections();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Validation runs again on click so the properties reflect the final inputs; a failure
            // keeps the dialog open.
            if (!ValidQuerySelections())
            {
                MessageBox.Show("Invalid filter selection(s) made.");
                return;
            }

            // Setting DialogResult closes the dialog when it is shown modally.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
