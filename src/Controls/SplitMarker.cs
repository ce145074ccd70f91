/*
 * Holds one split point: a fixed audio time, a creation index, a new random id and a pixel
 * location. It builds and owns the delete button, placed from the marker frame. Its owner sets the
 * two side types to describe the segments on its left and right. The unscaled x is kept so that
 * the location can be recomputed for any scale factor.
 */
using System;
using System.Drawing;

namespace PodcastDiscovery.Controls
{
    public class SplitMarker
    {
		private readonly Guid _id;
		private readonly int _index;
		private readonly TimeSpan _audioPosition;
		private readonly DeleteMarkerButton _deleteMarkerButton;

		private Point _location;
		private double _defaultLocationX;

		/// <summary>
		/// Marker frame height, used to place the delete button.
		/// </summary>
		private const int MarkerHeight = 30;
		
		public SegmentType SegmentTypeMarkerLeft { get; set; }
		public SegmentType SegmentTypeMarkerRight { get; set; }

		public SplitMarker(int index, Point location, int width, TimeSpan audioPosition, DeleteMarkerButton.MarkerDeleteHandler markerDeleteHandler, int scaleFactor, SegmentType segmentType = SegmentType.None)
		{
			_index = index;
			_audioPosition = audioPosition;
			_id = Guid.NewGuid();
			_location = location;
			SegmentTypeMarkerLeft = segmentType;
			// x 205 at scale 2 stores 102.5 and rescales to 205 at scale 2.
			_defaultLocationX = (double)location.X / scaleFactor;

			var frameBounds = new Rectangle(location, new Size(width, MarkerHeight));
			var markerEndLocation = GetMarkerEndLocation(frameBounds);
			_deleteMarkerButton = new DeleteMarkerButton(_id, _audioPosition, markerEndLocation, markerDeleteHandler, scaleFactor);
		}

		public Guid GetId()
		{
			return _id;
		}

		public int GetIndex()
		{
			return _index;
		}

		public Point GetLocation()
		{
			return _location;
		}

		public TimeSpan GetAudioTime()
		{
			return _audioPosition;
		}

		public DeleteMarkerButton GetDeleteMarkerButton()
		{
			return _deleteMarkerButton;
		}

		public void UpdateScaleFactor(int scaleFactor)
		{
			// Rounded from the stored unscaled x, so scaling back and forth does not drift.
			_location = new Point((int)Math.Round(_defaultLocationX * scaleFactor), _location.Y);
			_deleteMarkerButton.UpdateScaleFactor(scaleFactor);
		}

		/// <summary>
		/// The midpoint of the frame's left edge, lifted by one height: with Y 25 and height 30,
		/// the midpoint is 40 and the result is 10, half a height above the top.
		/// </summary>
		private Point GetMarkerEndLocation(Rectangle bounds)
		{
			var bottomOfTrackbarMarker = new Point(bounds.X, bounds.Bottom);
			var midPointLocation = CenterOfPoints(bounds.Location, bottomOfTrackbarMarker);
			var deleteMarkerLocationY = midPointLocation.Y - bounds.Height;
			return new Point(bounds.X, deleteMarkerLocationY);
		}

		private Point CenterOfPoints(Point point1, Point point2)
		{
			var centerX = (point1.X + point2.X) / 2;
			var centerY = (point1.Y + point2.Y) / 2;

			return new Point(centerX, centerY);
		}
	}
}
