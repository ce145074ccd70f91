/*
 * A child control spanning a time range between two marker ids, where Guid.Empty stands for the
 * track start or end. It paints the system colour when unlabelled, green for UntitledSpot and
 * orange otherwise, and builds the text line shown in the segment window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PodcastDiscovery.Controls
{
    public sealed class SplitSegment : Control
	{
		public Guid StartSplitMarkerId { get; private set; }
		public Guid EndSplitMarkerId { get; private set; }
		public TimeSpan StartTime { get; private set; }
		public TimeSpan EndTime { get; private set; }
		private SegmentType _segmentType;

		private readonly Color JunkSegmentColor = Color.Orange;
		private readonly Color SpotSegmentColor = Color.Green;		
		/// <summary>
		/// Only RecurringJunk and UntitledSpot have text; any other type shows "_".
		/// </summary>
		private readonly Dictionary<SegmentType, string> SegmentLabels = new Dictionary<SegmentType, string>(2);
		private int _defaultWidth;

		public SplitSegment(Guid startMarkerId, Guid endMarkerId, TimeSpan startTime, TimeSpan endTime, Size bounds, int scaleFactor)
		{
			StartSplitMarkerId = startMarkerId;
			EndSplitMarkerId = endMarkerId;
			StartTime = startTime;
			EndTime = endTime;
			
			Height = bounds.Height;
			Width = bounds.Width;
			// Integer division: width 205 at scale 2 stores 102, which rescales to 204 at scale 2.
			_defaultWidth = Width / scaleFactor;

			SegmentLabels.Add(SegmentType.RecurringJunk, "Junk");
			SegmentLabels.Add(SegmentType.UntitledSpot, "Spot");
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{						
			base.OnPaintBackground(e);

			var backgroundColor = SystemColors.Control;
			e.Graphics.Clear(backgroundColor);

			// If this TimeSpan section is empty, keep the default background color otherwise provide a visual cue
			if (!IsUnlabeledSegment())
			{
				// Only None, RecurringJunk and UntitledSpot can be set, so orange here means
				// RecurringJunk.
				backgroundColor = _segmentType == SegmentType.UntitledSpot ? SpotSegmentColor : JunkSegmentColor;
				e.Graphics.Clear(backgroundColor);
			}
		}

		public string GetSegmentLabel(int number)
		{
			var typeLabel = SegmentLabels.TryGetValue(_segmentType, out var val) ? val : "_";
			// A 15 s spot from 10 s gives "#1: Spot -> 15 second(s) - (00:10.0 - 00:25.0)".
			return $"#{number}: {typeLabel}" + $" -> {GetSegmentDuration().TotalSeconds} second(s) - ({$"{Math.Floor(StartTime.TotalMinutes):0#}:{StartTime.ToString("ss\\.f")}"}" + " - " + $"{Math.Floor(EndTime.TotalMinutes):0#}:{EndTime.ToString("ss\\.f")}" + ")";
		}

		public SegmentType GetSegmentType()
		{
			return _segmentType;
		}

		/// <summary>
		/// Any other type is ignored, leaving the type unchanged with no repaint.
		/// </summary>
		public void UpdateSegmentType(SegmentType segmentType)
		{
			switch (segmentType)
			{
				case SegmentType.None:
				case SegmentType.RecurringJunk:
				case SegmentType.UntitledSpot:
					_segmentType = segmentType;
					Invalidate();
					break;
			}
		}

		public void UpdateScaleFactor(int scaleFactor)
		{			
			Width = _defaultWidth * scaleFactor;
			Invalidate();
		}

		public bool IsUnlabeledSegment()
		{
			return _segmentType == SegmentType.None;
		}

		public TimeSpan GetSegmentDuration()
		{
			return EndTime - StartTime;
		}
	}
}
