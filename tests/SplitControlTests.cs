using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PodcastDiscovery;
using PodcastDiscovery.Controls;
using Xunit;

namespace Tests
{
	/// <summary>
	/// FingerprintSplitControl on a shown form, as FrmSplitFingerprint sets it up: a 45 s ad starting
	/// 70 s into the episode, with a minimum segment of 10 s. Segments are rebuilt when it paints.
	/// </summary>
	public sealed class SplitControlTests : IDisposable
	{
		private readonly Form _form = new Form();
		private readonly FingerprintSplitControl _control = new FingerprintSplitControl();
		private List<string> _segmentLabels = new List<string>();

		public SplitControlTests()
		{
			_form.Controls.Add(_control);
			_control.InitializeLogger(DiscoveryServer.Log);
			_control.InitializeAudioProgress(45, 10, 70, position => { }, labels => _segmentLabels = labels);
			_form.Show();
		}

		public void Dispose() => _form.Dispose();

		private void MarkAt(double adSeconds, SegmentType segmentType)
		{
			_control.UpdateAudioProgress(adSeconds, TimeSpan.FromSeconds(70 + adSeconds));
			_control.AddMarker(segmentType);
			_control.Refresh();
		}

		private List<(double, double, SegmentType)> Splits() =>
			_control.GetPodcastSplitSegments().Select(s => (s.StartOffset.TotalSeconds, s.Duration.TotalSeconds, s.SegmentType)).ToList();

		[Fact]
		public void SplitDialogScaleBoxZoomsTheTrack()
		{
			var creative = new Fingerprint { CreativeId = 1002, StartOffset = TimeSpan.FromSeconds(70), Duration = TimeSpan.FromSeconds(45) };
			using (var dialog = new FrmSplitFingerprint(creative, position => { }, (s, e) => { }, TimeSpan.FromSeconds(150), 10, DiscoveryServer.Log))
			{
				dialog.Show();
				dialog.UpdateAudioPlayback(90);
				var control = (FingerprintSplitControl)dialog.Controls.Find("fingerprintSplitControl", true).Single();
				var unscaled = control.GetAudioPlaybackThumbLocation().X;

				((ComboBox)dialog.Controls.Find("audioTrackScaleComboBox", true).Single()).SelectedIndex = 2;
				Assert.InRange(control.GetAudioPlaybackThumbLocation().X / unscaled, 3.9, 4.1);
			}
		}

		[Fact]
		public void MarkerKeepsTheMinimumFromNeighboursAndEnds()
		{
			MarkAt(5, SegmentType.None);
			MarkAt(40, SegmentType.None);
			Assert.Empty(_segmentLabels);

			MarkAt(15, SegmentType.None);
			MarkAt(20, SegmentType.None);
			Assert.Equal(2, _segmentLabels.Count);
			MarkAt(25, SegmentType.None);
			Assert.Equal(3, _segmentLabels.Count);
		}

		[Fact]
		public void MarkersLabelSegmentsAndEveryOneNeedsALabel()
		{
			MarkAt(15, SegmentType.UntitledSpot);
			MarkAt(30, SegmentType.RecurringJunk);
			Assert.False(_control.HasValidSplitSegments());
			Assert.Empty(Splits());

			MarkAt(40, SegmentType.UntitledSpot);
			Assert.True(_control.HasValidSplitSegments());
			Assert.Equal(new List<(double, double, SegmentType)>
			{
				(0, 15, SegmentType.UntitledSpot), (15, 15, SegmentType.RecurringJunk), (30, 15, SegmentType.UntitledSpot)
			}, Splits());
		}

		[Fact]
		public void DeletingTheLatestMarkerMergesItsSegmentsUnlabeled()
		{
			MarkAt(30, SegmentType.RecurringJunk);
			MarkAt(15, SegmentType.UntitledSpot);
			MarkAt(40, SegmentType.UntitledSpot);
			Assert.True(_control.HasValidSplitSegments());

			_control.DeleteLatestSplitMarker();
			_control.Refresh();
			Assert.Equal(2, _segmentLabels.Count);
			Assert.False(_control.HasValidSplitSegments());
			Assert.StartsWith("#1: _", _segmentLabels[0]);
			Assert.StartsWith("#2: Spot", _segmentLabels[1]);
		}
	}
}
