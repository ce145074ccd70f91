/*
 * A WinForms control for splitting an audio track: the user places split markers on a track bar,
 * and the control builds typed segments between those markers. InitializeLogger and
 * InitializeAudioProgress must run first, since later calls use _log and _fpTrackBar without a
 * null check. AddMarker, the delete methods and UpdateTrackBarScale change the markers, set
 * _forceRefresh and invalidate. OnPaint then discards every SplitSegment and rebuilds them from
 * the sorted markers, then sends the new labels through the segment update handler. A segment's
 * type lives on the markers beside it (SegmentTypeMarkerLeft/Right) and is copied into each
 * segment at rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PICKLISTLib;
using log4net;

namespace PodcastDiscovery.Controls
{    
    public sealed class FingerprintSplitControl : UserControl
	{		
		/// <summary>
		/// Fixed position of the track bar inside this control.
		/// </summary>
		private readonly Point AudioTrackBarLocation = new Point(13, 25);

		/// <summary>
		/// Exact playback position from the last UpdateAudioProgress call, not floored; used to
		/// find the segment under playback and the markers either side of it.
		/// </summary>
		private TimeSpan _currentAdProgress;
		/// <summary>
		/// Full playback length, used as the end time of the last segment.
		/// </summary>
		private TimeSpan _endOffset;
		private int _audioTrackScaleFactor = 1;
		/// <summary>
		/// Whole seconds, truncated: 2.9 becomes 2.
		/// </summary>
		private int _minimumSegmentDurationInSeconds;

		private AudioTrackBar _fpTrackBar;
		/// <summary>
		/// Kept sorted by audio time after each add, because the neighbour lookups and the redraw
		/// read it in order.
		/// </summary>
		private List<SplitMarker> _splitMarkers;
		private List<SplitSegment> _splitSegments;
		private ILog _log;

		/// <summary>
		/// Set by each change so the next OnPaint rebuilds the segments; OnPaint clears it.
		/// </summary>
		private bool _forceRefresh;
		private FrmSplitFingerprint.SegmentUpdateHandler _segmentUpdateHandler;

		public FingerprintSplitControl()
		{
			InitializeComponent();

			_splitMarkers = new List<SplitMarker>();
			_splitSegments = new List<SplitSegment>();
		}

		public void InitializeLogger(ILog log)
		{
			_log = log ?? throw new ArgumentNullException(nameof(log));
		}

		/// <summary>
		/// The track bar gets floored seconds while _endOffset keeps the exact length: 95.7 gives a
		/// bar maximum of 95 and a last-segment end of 95.7 s.
		/// </summary>
		public void InitializeAudioProgress(
			double maxPlaybackSeconds, 
			double minimumSegmentDurationInSeconds,
			double startOffsetInSeconds,
			FrmSplitFingerprint.SeekAudioHandler seekAudioHandler,
			FrmSplitFingerprint.SegmentUpdateHandler segmentUpdateHandler)
		{			
			var totalSeconds = (int)Math.Floor(maxPlaybackSeconds);
			_minimumSegmentDurationInSeconds = (int) minimumSegmentDurationInSeconds;

			_endOffset = TimeSpan.FromSeconds(maxPlaybackSeconds);
			_segmentUpdateHandler = segmentUpdateHandler;

			_fpTrackBar = new AudioTrackBar(AudioTrackBarLocation, totalSeconds, startOffsetInSeconds, seekAudioHandler);
			Controls.Add(_fpTrackBar);
		}

		private bool HasSplitMarkers()
		{
			return _splitMarkers != null && _splitMarkers.Any();
		}

		/// <summary>
		/// Segments exist only after a paint has rebuilt them, so this is false until then, and
		/// false while any segment is still typed None.
		/// </summary>
		public bool HasValidSplitSegments()
		{
			return _splitSegments != null && _splitSegments.Any() && _splitSegments.All(segment => !segment.IsUnlabeledSegment());
		}
		
		/// <summary>
		/// Returns an empty list unless every segment is labelled; the order is by start time, as
		/// left by RedrawSplitSegments.
		/// </summary>
		public List<PodcastSplit> GetPodcastSplitSegments()
		{
			var validSegments = new List<PodcastSplit>();

			if (HasValidSplitSegments())
			{			
				_splitSegments.ForEach(s => validSegments.Add(new PodcastSplit
				{
					StartOffset = s.StartTime,
					Duration = s.GetSegmentDuration(),
					SegmentType = s.GetSegmentType(),
				}));
			}

			return validSegments;
		}

		/// <summary>
		/// Uses the track bar's whole-second value. If a marker fits the spacing rule it is added;
		/// otherwise a non-None type relabels the segment under playback.
		/// </summary>
		public void AddMarker(SegmentType segmentType)
		{			
			var value = _fpTrackBar.Value;
			var audioPosition = TimeSpan.FromSeconds(value);
			if(CanAddMarker(value))
			{
				// For 125 s this gives "02:05.0".
				var adDisplay = $"{Math.Floor(audioPosition.TotalMinutes):0#}:{audioPosition.ToString("ss\\.f")}";
				_log.Info($"Adding {{{segmentType}}} marker at ad duration: {adDisplay}");

				// The marker's pixel position is the thumb location plus the bar offset, each
				// rounded up.
				var thumbLocation = _fpTrackBar.GetCurrentThumbLocation();
				var barOffset = _fpTrackBar.GetAudioTrackBarOffset();
				var location = Point.Ceiling(thumbLocation);
				location.Offset(Point.Ceiling(barOffset));
				
				// The index is one past the highest index, so it records insertion order and is what
				// DeleteLatestSplitMarker uses to find the newest marker.
				var newSplitMarker = new SplitMarker(_splitMarkers.Select(m => m.GetIndex() + 1).DefaultIfEmpty().Max(), location, (int)_fpTrackBar.WidthPerSecond, audioPosition, DeleteASplitMarker, _audioTrackScaleFactor, segmentType);

				// The segment under playback keeps its type on the right of the new marker, so
				// only the part before the marker takes segmentType.
				var currentSegmentType = GetSplitSegmentAtDuration(_currentAdProgress)?.GetSegmentType() ?? SegmentType.None;
				newSplitMarker.SegmentTypeMarkerRight = currentSegmentType;

				_splitMarkers.Add(newSplitMarker);
				// The delete button becomes a child of this control so it can be seen and clicked.
				Controls.Add(newSplitMarker.GetDeleteMarkerButton());

				_splitMarkers = _splitMarkers.OrderBy(m => m.GetAudioTime()).ToList();

				// Update Previous and Next segment type to ensure there are no overlaps
				UpdateSegmentForNeighboringMarkers(audioPosition, segmentType, currentSegmentType);

				_forceRefresh = true;
				Invalidate();
			}
			else if (segmentType != SegmentType.None && _splitSegments.Any())
			{
				//Handle potential segment boundary conditions and update accordingly
				var segmentToUpdate = GetSplitSegmentAtDuration(_currentAdProgress);
				if(segmentToUpdate != null)
				{
					// Refreshes only when the type really changes; relabelling with the same type
					// does nothing and leaves _forceRefresh false.
					_forceRefresh = !(segmentToUpdate.GetSegmentType() == segmentType);
					if (_forceRefresh)
					{
						segmentToUpdate.UpdateSegmentType(segmentType);
					}

					if (_forceRefresh)
					{
						// The rebuild reads types from the markers, so both bounding markers get
						// the new type too; for the first or last segment one id is Guid.Empty, so
						// only one marker matches.
						var leftMarker = _splitMarkers.FirstOrDefault(s => s.GetId() == segmentToUpdate.StartSplitMarkerId);
						if (leftMarker != null)
						{
							leftMarker.SegmentTypeMarkerRight = segmentType;
						}
						
						var rightMarker = _splitMarkers.FirstOrDefault(s => s.GetId() == segmentToUpdate.EndSplitMarkerId);
						if (rightMarker != null)
						{
							rightMarker.SegmentTypeMarkerLeft = segmentType;
						}

						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// The highest index is the most recently added marker; its neighbours are then reset to
		/// None, so the merged segment comes back unlabelled.
		/// </summary>
		public void DeleteLatestSplitMarker()
		{
			if (HasSplitMarkers())
			{
				var latestMarker = _splitMarkers.OrderByDescending(s => s.GetIndex()).FirstOrDefault();

				var splitMarkerRemovalSuccess = _splitMarkers.Remove(latestMarker);
				if(splitMarkerRemovalSuccess)
				{
					UpdateSegmentForNeighboringMarkers(latestMarker.GetAudioTime(), SegmentType.None, SegmentType.None);

					var buttonToDelete = latestMarker.GetDeleteMarkerButton();
					// Hidden and disabled before it is removed and disposed.
					buttonToDelete.Enabled = buttonToDelete.Visible = false;
					Controls.Remove(buttonToDelete);
					buttonToDelete.Dispose();
					
					_forceRefresh = true;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Callback handed to each marker's delete button; it receives that marker's id.
		/// </summary>
		private void DeleteASplitMarker(Guid markerId)
		{
			var splitMarker = _splitMarkers.FirstOrDefault(m => m.GetId() == markerId);
			if (splitMarker != null)
			{
				var splitMarkerRemovalSuccess = _splitMarkers.Remove(splitMarker);
				if (splitMarkerRemovalSuccess)
				{
					UpdateSegmentForNeighboringMarkers(splitMarker.GetAudioTime(), SegmentType.None, SegmentType.None);

					var buttonToDelete = splitMarker.GetDeleteMarkerButton();
					// Mono leaves the focus on the clicked button once it is removed, so the dialog would
					// get no more keys; the focus is moved here first.
					Focus();
					buttonToDelete.Enabled = buttonToDelete.Visible = false;
					Controls.Remove(buttonToDelete);
					buttonToDelete.Dispose();
				}

				_forceRefresh = true;
				Invalidate();
			}
		}

		/// <summary>
		/// Segments are left in place here; the forced paint clears them and builds none, because
		/// no markers remain.
		/// </summary>
		public void DeleteAllSplitMarkers()
		{
			foreach (var splitMarker in _splitMarkers)
			{
				var buttonToDelete = splitMarker.GetDeleteMarkerButton();
				buttonToDelete.Enabled = buttonToDelete.Visible = false;
				Controls.Remove(buttonToDelete);
				buttonToDelete.Dispose();
			}

			_splitMarkers.Clear();

			_forceRefresh = true;
			Invalidate();
		}
		
		/// <summary>
		/// Markers rescale from their stored unscaled x; Invalidate(true) also repaints the child
		/// controls.
		/// </summary>
		public void UpdateTrackBarScale(int scaleFactor)
		{
			_audioTrackScaleFactor = scaleFactor;
			_fpTrackBar.UpdateScaleFactor(scaleFactor);
			_splitMarkers.ForEach(s => s.UpdateScaleFactor(scaleFactor));
			_splitSegments.ForEach(s => s.UpdateScaleFactor(scaleFactor));

			_forceRefresh = true;
			Invalidate(true);
		}
				
		public PointF GetAudioPlaybackThumbLocation()
		{
			return _fpTrackBar.GetCurrentThumbLocation();
		}

		/// <summary>
		/// Needs _splitMarkers sorted. A marker exactly at audioPosition is skipped on both sides,
		/// so a marker just added there is not changed. A null right type leaves the right
		/// neighbour alone.
		/// </summary>
		private void UpdateSegmentForNeighboringMarkers(TimeSpan audioPosition, SegmentType leftSegmentType, SegmentType? rightSegmentType)
		{
			var audioPositionDisplay = $"{Math.Floor(audioPosition.TotalMinutes):0#}:{audioPosition.Seconds:00}";
			_log.Info($"Updating neighboring segments for ad duration: {audioPositionDisplay}");

			var splitMarkerOnLeft = _splitMarkers.LastOrDefault(m => m.GetAudioTime() < audioPosition);			
			if(splitMarkerOnLeft != null)
			{
				_log.Info($"Updating segment type to {{{leftSegmentType}}} for left of ad duration: {audioPositionDisplay}");
				splitMarkerOnLeft.SegmentTypeMarkerRight = leftSegmentType;
			}

			var splitMarkerOnRight = _splitMarkers.FirstOrDefault(m => m.GetAudioTime() > audioPosition);
			if (splitMarkerOnRight != null && rightSegmentType.HasValue)
			{
				_log.Info($"Updating segment type to {{{rightSegmentType.Value}}} for right of ad duration: {audioPositionDisplay}");
				splitMarkerOnRight.SegmentTypeMarkerLeft = rightSegmentType.Value;
			}
		}

		/// <summary>
		/// Nearest marker at or before the time, or 0 when there is none.
		/// </summary>
		private double GetPreviousMarkerPosition(TimeSpan currentDuration)
		{
			var previousMarker = 0.0;
			if (HasSplitMarkers())
			{
				var splitMarker = _splitMarkers.LastOrDefault(m => m.GetAudioTime() <= currentDuration);
				previousMarker = splitMarker?.GetAudioTime().TotalSeconds ?? previousMarker;
			}

			return previousMarker;
		}

		/// <summary>
		/// Nearest marker at or after the time, or the track bar maximum when there is none.
		/// </summary>
		private double GetNextMarkerPosition(TimeSpan currentDuration)
		{
			double nextMarker = _fpTrackBar.Maximum;
			if (HasSplitMarkers())
			{
				var splitMarker = _splitMarkers.FirstOrDefault(m => m.GetAudioTime() >= currentDuration);
				nextMarker = splitMarker?.GetAudioTime().TotalSeconds ?? nextMarker;
			}

			return nextMarker;
		}

		/// <summary>
		/// Sorts the markers as a side effect. With a minimum of 5 and markers at 10 and 30: value
		/// 20 gives gaps of 10 and 10, so true; value 12 gives a gap of 2, so false. A position on
		/// an existing marker gives a gap of 0, and the track ends count as bounds.
		/// </summary>
		private bool CanAddMarker(double value)
		{
			var currentDuration = TimeSpan.FromSeconds(value);
			_splitMarkers = _splitMarkers.OrderBy(m => m.GetAudioTime()).ToList();

			var previousMarker = GetPreviousMarkerPosition(currentDuration);
			var nextMarker = GetNextMarkerPosition(currentDuration);

			// Check inequality gap between adjacent markers (if any)
			var distToPrev = value - previousMarker;
			var distToNext = nextMarker - value;

			// Return true if the distance between the selected location and adjacent marker(s) are more or equal to the minimum segment duration
			return distToPrev >= _minimumSegmentDurationInSeconds && distToNext >= _minimumSegmentDurationInSeconds;
		}

		/// <summary>
		/// Both ends are inclusive, so at a boundary the earlier segment, first in start order, is
		/// the one returned.
		/// </summary>
		private SplitSegment GetSplitSegmentAtDuration(TimeSpan currentDuration)
		{
			return _splitSegments.FirstOrDefault(s => currentDuration >= TimeSpan.Zero && currentDuration >= s.StartTime && currentDuration <= s.EndTime);
		}

		/// <summary>
		/// The bar is clamped to its range and floored (42.8 becomes 42), while _currentAdProgress
		/// keeps 42.8.
		/// </summary>
		public void UpdateAudioProgress(double audioPosition, TimeSpan audioTotalProgress)
		{			
			if (audioPosition > _fpTrackBar.Maximum)
			{
				_fpTrackBar.Value = _fpTrackBar.Maximum;
			}
			else
			{
				_fpTrackBar.Value = audioPosition < _fpTrackBar.Minimum ? _fpTrackBar.Minimum : (int)Math.Floor(audioPosition);
			}

			_currentAdProgress = TimeSpan.FromSeconds(audioPosition);
			Invalidate();
		}

		/// <summary>
		/// Pink means a marker cannot be placed at the current bar position.
		/// </summary>
		public Color GetAdDurationBackColor()
		{
			return !CanAddMarker(_fpTrackBar.Value) ? Color.Pink : Color.Lime;
		}
				
		/// <summary>
		/// Because of the &lt;= lookup, when playback sits exactly on a marker this returns that
		/// marker's own position.
		/// </summary>
		public double GetAudioPositionAtPreviousSplitMarker()
		{
			return !HasSplitMarkers() ? 0.0 : GetPreviousMarkerPosition(_currentAdProgress);
		}

		/// <summary>
		/// The fallback to the maximum makes the comparison false, so 0.0 means no later marker.
		/// </summary>
		public double GetAudioPositionAtNextSplitMarker()
		{
			var nextMarker = GetNextMarkerPosition(_currentAdProgress);
			return (int)nextMarker < _fpTrackBar.Maximum ? nextMarker : 0.0;
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// ShouldRefresh also catches markers added since the last rebuild; the segments are
			// cleared even when no markers are left.
			if(_forceRefresh || ShouldRefresh())
			{									
				ClearAllSegments();
				if (_splitMarkers.Any())
				{
					RedrawSplitSegments();
				}

				_log.Info($"Splitting UI Refreshed. Split marker count: {_splitMarkers.Count}. Segment count: {_splitSegments.Count}.");
				_forceRefresh = false;
			}
		}

		/// <summary>
		/// Numbered from 1 in start-time order.
		/// </summary>
		private void UpdateSegmentLabels()
		{
			var segmentInfo = new List<string>();
			var segmentCount = 1;
			_splitSegments.ForEach(s => segmentInfo.Add(s.GetSegmentLabel(segmentCount++)));

			var segmentLabels = string.Join("; ", segmentInfo);
			_log.Info($"Updating labels in segment window to {{ {segmentLabels} }}");

			_segmentUpdateHandler(segmentInfo);
		}

		/// <summary>
		/// Needs at least one marker. n markers give n+1 segments: track start to the first marker,
		/// one per adjacent pair, and the last marker to _endOffset. Pixel widths come from marker
		/// and button x positions, less half a second's width. Each segment takes the right-side
		/// type of the marker on its left; the first takes the first marker's left-side type.
		/// </summary>
		private void RedrawSplitSegments()
		{						
			var markerCount = _splitMarkers.Count;
			var halfWidthPerSecond = (int)_fpTrackBar.WidthPerSecond / 2;
			var trackBarBounds = _fpTrackBar.GetAudioTrackBarBounds();
			var segmentHeight = trackBarBounds.Height / 2;

			// start (0 - first marker)
			var firstMarker = _splitMarkers[0];			
			var firstSegmentSize = new SizeF(firstMarker.GetDeleteMarkerButton().Bounds.X - trackBarBounds.X - halfWidthPerSecond, segmentHeight);
			var firstSegment = new SplitSegment(
				Guid.Empty, 
				firstMarker.GetId(), 
				TimeSpan.Zero, 
				firstMarker.GetAudioTime(), 
				Size.Ceiling(firstSegmentSize), 
				_audioTrackScaleFactor)
			{
				Location = Point.Ceiling(trackBarBounds.Location)
			};
			firstSegment.UpdateSegmentType(firstMarker.SegmentTypeMarkerLeft);
			_splitSegments.Add(firstSegment);

			// end (last marker - end)
			var lastMarker = _splitMarkers.Last();			
			var lastSegmentSize = new SizeF(trackBarBounds.Right - lastMarker.GetDeleteMarkerButton().Bounds.X + halfWidthPerSecond, segmentHeight);
			var lastSegment = new SplitSegment(
				lastMarker.GetId(), 
				Guid.Empty, 
				lastMarker.GetAudioTime(), 
				_endOffset, 
				Size.Ceiling(lastSegmentSize), 
				_audioTrackScaleFactor)
			{
				Location = new Point(lastMarker.GetLocation().X - halfWidthPerSecond, (int)trackBarBounds.Location.Y)
			};
			lastSegment.UpdateSegmentType(lastMarker.SegmentTypeMarkerRight);
			_splitSegments.Add(lastSegment);

			//all other segments x-locations derived from markers
			for (var m = 1; m < markerCount; m++)
			{
				// if current marker index is lower than the total marker count, get the marker at the index, else return null
				var leftMarker = _splitMarkers[m - 1];
				var rightMarker = m >= markerCount ? null : _splitMarkers[m];

				var leftLocationX = leftMarker.GetLocation().X;
				var segmentSize = rightMarker == null ? new SizeF(lastSegment.Bounds.Left - leftLocationX, segmentHeight) : new SizeF(rightMarker.GetLocation().X - leftLocationX, segmentHeight);
				var segment = new SplitSegment(leftMarker.GetId(), rightMarker?.GetId() ?? lastSegment.StartSplitMarkerId, leftMarker.GetAudioTime(), rightMarker?.GetAudioTime() ?? lastSegment.StartTime, Size.Ceiling(segmentSize), _audioTrackScaleFactor)
				{
					Location = new Point(leftLocationX - halfWidthPerSecond, (int)trackBarBounds.Location.Y)
				};
				segment.UpdateSegmentType(leftMarker.SegmentTypeMarkerRight);

				_splitSegments.Add(segment);
			}

			// Sort this list as the initial is jumbled
			_splitSegments = _splitSegments.OrderBy(s => s.StartTime).ToList();

			// Added as children of the track bar so that they draw over it.
			_splitSegments.ForEach(s => _fpTrackBar.Controls.Add(s));
			UpdateSegmentLabels();
		}

		/// <summary>
		/// After a rebuild every marker ends one segment and starts another, so this stays false
		/// until the markers change.
		/// </summary>
		public bool ShouldRefresh()
		{
			// SplitMarkers which are not part of Left or Right segments
			return _splitMarkers.Any(m => IsUnboundSplitMarker(m.GetId()));
		}

		private bool IsUnboundSplitMarker(Guid markerId)
		{			
			return !_splitSegments.Any(s => s.EndSplitMarkerId == markerId) || !_splitSegments.Any(s => s.StartSplitMarkerId == markerId);			
		}

		/// <summary>
		/// Sending an empty list clears the label window before any rebuild.
		/// </summary>
		private void ClearAllSegments()
		{
			foreach (var segment in _splitSegments)
			{
				_fpTrackBar.Controls.Remove(segment);
				segment.Dispose();
			}

			// Clear the Splitting segment window of the previous entries
			_splitSegments.Clear();
			_log.Info($"Segments cleared. Split marker count: {_splitMarkers.Count}");
			_segmentUpdateHandler(new List<string>());
			this.Invalidate(true);
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private IContainer components = null;
		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(16F, 31F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;			
			this.AutoScroll = true;
			this.AutoSize = true;
			this.BackColor = SystemColors.Control;
			this.BorderStyle = BorderStyle.FixedSingle;			
			this.MinimumSize = new System.Drawing.Size(1800, 280);			
			this.Name = "FingerprintSplitControl";			
			this.Size = new System.Drawing.Size(1800, 280);			
			this.ResumeLayout(false);
		}
	}
}
