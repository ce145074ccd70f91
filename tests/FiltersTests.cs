/*
 * Checks that the filter form's OK button turns on only once the chosen mode has valid input, and
 * that the form then reports that choice. Each test shows a form with one market, Chicago with Id
 * 3, which the test expects at index 1 of the market list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PodcastDiscovery;
using Xunit;

namespace Tests
{
	public class FiltersTests
	{
		/// <summary>
		/// Searches nested controls too, and throws unless exactly one control has that name.
		/// </summary>
		private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

		private static FrmFilters ShowFilters() 
		{
			var filters = new FrmFilters(new List<MarketInfo> { new MarketInfo { Id = 3, Name = "Chicago" } });
			filters.Show();
			return filters;
		}

		[Fact]
		public void QueueModeNeedsMarketLanguageAndSortOrder()
		{
			using (var filters = ShowFilters())
			{
				var ok = Find<Button>(filters, "btnOK");
				Find<RadioButton>(filters, "rbLoadQueue").Checked = true;
				Find<ComboBox>(filters, "mktComboBox").SelectedIndex = 1;
				Find<ComboBox>(filters, "langComboBox").SelectedIndex = 1;
				// Market and language alone do not enable OK; a sort order must also be chosen.
				Assert.False(ok.Enabled);

				Find<RadioButton>(filters, "mostSkippedBtn").Checked = true;
				Assert.True(ok.Enabled);
				Assert.False(filters.IsSearch);
				Assert.Equal((3, "Chicago"), (filters.MarketId, filters.Market));
				Assert.Equal((2, "Spanish"), (filters.LanguageId, filters.Language));
				// 5 is the sort order that the test server reads as most skipped first.
				Assert.Equal(5, filters.SortOrder);
			}
		}

		[Fact]
		public void FingerprintModeNeedsAPositiveWholeNumber()
		{
			using (var filters = ShowFilters())
			{
				var ok = Find<Button>(filters, "btnOK");
				var id = Find<TextBox>(filters, "txtFingerprintId");
				Find<RadioButton>(filters, "rbLoadFingerprint").Checked = true;
				// Empty text, a non-digit character and zero are each refused.
				foreach (var wrong in new[] { "", "12a", "0" })
				{
					id.Text = wrong;
					Assert.False(ok.Enabled);
					Assert.Equal(Color.LightPink, id.BackColor);
				}
				id.Text = "1007";
				Assert.True(ok.Enabled);
				Assert.True(filters.IsSearch);
				Assert.Equal(1007, filters.FingerprintId);
			}
		}
	}
}
