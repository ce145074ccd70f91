using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
		private readonly List<double> _seeks = new List<double>();

		public SplitControlTests()
		{
			_form.Controls.Add(_control);
			_control.InitializeLogger(DiscoveryServer.Log);
			_control.InitializeAudioProgress(45, 10, 70, _seeks.Add, labels => _segmentLabels = labels);
			_form.Show();
		}

		public void Dispose() => _form.Dispose();

		private void MarkAt(double adSeconds, SegmentType segmentType)
		{
			_control.UpdateAudioProgress(adSeconds, TimeSpan.FromSeconds(70 + adSeconds));
			_control.AddMarker(segmentType);
			_control.Refresh();
		}

		// The mouse as Windows Forms raises it on the control.
		private static void Mouse(Control control, string handler, int x, int y) =>
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });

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

		[Fact]
		public void TrackClickSeeksToTheClickedSecondAndADragStopsAtTheEnds()
		{
			var track = _control.Controls.OfType<AudioTrackBar>().Single();
			// The tick of second 30 is 394.7 px from the left of the 600 px track.
			Mouse(track, "OnMouseDown", 394, 32);
			Mouse(track, "OnMouseUp", 394, 32);
			Mouse(track, "OnMouseDown", 400, 32);
			Mouse(track, "OnMouseMove", -100, 32);
			Mouse(track, "OnMouseMove", 2000, 32);
			Mouse(track, "OnMouseUp", 2000, 32);
			Assert.Equal(new List<double> { 100, 70, 115 }, _seeks);
		}

		[Fact]
		public void RedXDeletesItsMarkerAfterAPartialRepaintAndCtrlZThenTheNewest()
		{
			MarkAt(35, SegmentType.None);
			MarkAt(10, SegmentType.None);
			MarkAt(20, SegmentType.None);
			var redX = _control.Controls.OfType<DeleteMarkerButton>().OrderBy(button => button.Left).Last();
			Application.DoEvents();
			redX.Invalidate(new Rectangle(0, 20, redX.Width, 20));
			Application.DoEvents();
			Mouse(redX, "OnMouseClick", 5, 5);
			_control.Refresh();
			Assert.Equal(3, _segmentLabels.Count);

			MarkAt(35, SegmentType.None);
			_control.DeleteLatestSplitMarker();
			_control.Refresh();
			Assert.EndsWith("(00:20.0 - 00:45.0)", _segmentLabels.Last());
		}
	}
}
