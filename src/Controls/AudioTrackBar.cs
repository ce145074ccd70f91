using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PodcastDiscovery.Controls
{
	/// <summary>
	/// Control with cursor that displays seconds.
	/// </summary>
	public sealed class AudioTrackBar : Control
	{
		#region Global Variables

		private TrackBarThumbState _thumbState = TrackBarThumbState.Normal;
		private RectangleF _trackRectangle;
		private RectangleF _ticksRectangle;
		private RectangleF _thumbRectangle;
		private PointF _locationOffset;
		private double _audioStartOffset;

		private const int MinValueForTickScaling = 3600; // minimum value for ticks to be scaled in intervals
		private int _maxNumberTicks;
		private const int MinNumberTicks = 0;
		
		private int _currentTickPosition;
		private float _tickSpace;
		private int _maxValue;

		private FrmSplitFingerprint.SeekAudioHandler _seekAudioHandler;
		
		private readonly ToolTip _toolTip;
		private const int TooltipPositionOffset = 20;

		private const int DefaultWidth = 600;
		private const int DefaultMaxNumberTicks = 100;

		private IContainer components;

		#endregion

		#region Public Methods
		/// <summary>
		/// AudioTrackBar constructor
		/// </summary>
		/// <param name="location"> AudioTrackBar should be placed at </param>
		/// <param name="totalSeconds"> total number of seconds this AudioTrackBar represents </param>
		/// <param name="startOffsetInSeconds"> number of seconds from the beginning of the audio source to the start of this AudioTrackBar </param>
		/// <param name="seekAudioHandler"> handler to the method that seeks the audio file to a specific second </param>
		public AudioTrackBar(Point location, int totalSeconds, double startOffsetInSeconds, FrmSplitFingerprint.SeekAudioHandler seekAudioHandler)
		{
			InitializeComponent();
			
			// Double buffering and painting only in WM_PAINT keep the thumb from flickering, since
			// every mouse move invalidates the whole control.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
			
			this.Location = location;
			Dock = DockStyle.None;
			this.Size = new Size(DefaultWidth, 200);
			// Maximum is set before SetupTrackBar because SetupTrackBar divides the tick width by
			// _maxValue; a totalSeconds of zero makes WidthPerSecond infinite or NaN instead of
			// throwing, since the division is in float.
			this.Maximum = totalSeconds;
			this.Visible = this.Enabled = true;

			// Past one hour only 100 ticks are drawn so they stay visible; otherwise there is one
			// tick per second, e.g. 90 seconds gives 90 ticks.
			_maxNumberTicks = totalSeconds > MinValueForTickScaling ? DefaultMaxNumberTicks : totalSeconds;
			
			_audioStartOffset = startOffsetInSeconds;
			_seekAudioHandler = seekAudioHandler; // handler for the delegate method that will change the audio source player's current play position
			
			// The tooltip is created after SetupTrackBar, so a resize raised during setup must not
			// touch _toolTip.
			SetupTrackBar();

			this._toolTip = new ToolTip(this.components)
			{
				Active = false,
				InitialDelay = 0,
				OwnerDraw = false,
				UseFading = true,
				UseAnimation = true,
				ShowAlways = false
			};
		}
	   #endregion

		#region Private Methods
		/// <summary>
		/// Sets up the AudioTrackBar for this Control (initializes necessary global variables).
		/// </summary>
		private void SetupTrackBar()
		{
			using (Graphics graphics = CreateGraphics())
			{
				this._trackRectangle.X = ClientRectangle.X + 2;
				this._trackRectangle.Y = ClientRectangle.Y + 30;
				this._trackRectangle.Width = ClientRectangle.Width - 4;
				this._trackRectangle.Height = 5;

				this._ticksRectangle.X = _trackRectangle.X + 2;
				this._ticksRectangle.Y = _trackRectangle.Y - 10;
				this._ticksRectangle.Width = _trackRectangle.Width - 4;
				this._ticksRectangle.Height = 5;
				
				// Pixels per second, e.g. a default 600 px control gives a 592 px tick band, and
				// with 120 seconds that is about 4.93 px per second.
				this.WidthPerSecond = this._ticksRectangle.Width / this._maxValue;

				this._thumbRectangle.Size = TrackBarRenderer.GetTopPointingThumbSize(graphics, this._thumbState);
				this._thumbRectangle.X = this.CurrentTickXCoordinate();
				this._thumbRectangle.Y = this._trackRectangle.Y - 5;

				// Callers read this as the origin of second one: the track's left edge plus one
				// second's width, at the thumb's top.
				this._locationOffset = new PointF(this._trackRectangle.X + this.WidthPerSecond, this._thumbRectangle.Y);
			}
		}

		/// <summary>
		/// Gets the horizontal cursor coordinate represented by the current tick position.
		/// </summary>
		/// <returns> the horizontal coordinate (X) relative to the control's origin </returns>
		private float CurrentTickXCoordinate() { return this._tickSpace * this._currentTickPosition; }
		
		/// <summary>
		/// Gets the horizontal cursor coordinate for a given second of the timeline.
		/// </summary>
		/// <returns> the horizontal coordinate (X) relative to the control's origin </returns>
		private float TickXCoordinateAtPosition(int position) { return this._tickSpace * position; }

		/// <summary>
		/// Gets the second represented by the given xCoordinate
		/// </summary>
		/// <param name="xPos"> horizontal coordinate, in pixels </param>
		/// <returns> the second represented by the given xCoordinate </returns>
		private int GetThumbPositionFromXCoordinate(int xPos) => (int)Math.Ceiling((xPos - this._trackRectangle.Left) / this._trackRectangle.Width * this.Maximum);

		/// <summary>
		/// Gets the cursor position for the location where the user clicked (or if clicked within a second, the start of that second).
		/// </summary>
		/// <param name="eventPositionX"> event location (on the X axis), in pixels </param>
		/// <returns> updated position of the ThumbRectangle </returns>
		private int AdjustThumbPosition(int eventPositionX)
		{
			int updatedPosition = this.GetThumbPositionFromXCoordinate(eventPositionX);

			// Nudges the result one second forward when the pointer is more than a full tick past
			// that second's tick, but never onto or past the last tick index.
			if (updatedPosition < this._maxNumberTicks - 1 && eventPositionX > this.TickXCoordinateAtPosition(updatedPosition) + (int)this._tickSpace)
			{
				updatedPosition++;
			}
			else if (updatedPosition > 0 && eventPositionX < this.TickXCoordinateAtPosition(updatedPosition) - (int)(this._tickSpace / 2))
			{
				updatedPosition--;
			}

			// A pointer dragged past either end gives that end's second.
			return Math.Max(this.Minimum, Math.Min(updatedPosition, this.Maximum));
		}

		/// <summary>
		/// Updates the AudioTrackBar seek position tooltip.
		/// </summary>
		/// <param name="p"> current mouse position </param>
		/// <param name="updatedPosition"> time to be set to </param>
		private void UpdateSeekTooltip(PointF p, int updatedPosition)
		{
			if (this._toolTip.Active)
			{
				// Minutes are printed as a whole total, so 3725 seconds shows as 62:05 and not in
				// hours.
				TimeSpan timeSpan = new TimeSpan(0, 0, updatedPosition);

				this._toolTip.Show(
					$"{Math.Floor(timeSpan.TotalMinutes):0#}:{timeSpan.Seconds:00}",
					this,
					(int)Math.Ceiling(p.X - TooltipPositionOffset),
					(int)Math.Ceiling(this._thumbRectangle.Top - TooltipPositionOffset)
				);
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the position of the AudioTrackBar's cursor, in seconds.
		/// </summary>
		public int Value
		{
			get
			{
				return _currentTickPosition;
			}
			set
			{
				// No clamping: values outside 0..Maximum move the thumb off the track.
				_currentTickPosition = value;
				_thumbRectangle.X = CurrentTickXCoordinate();

				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the maximum value of the AudioTrackBar.
		/// </summary>
		public int Maximum
		{
			get { return _maxValue; }
			private set
			{
				_maxValue = value;
				// Assigning WidthPerSecond also repositions the thumb and repaints, so a new
				// maximum rescales the thumb without a separate step.
				WidthPerSecond = _ticksRectangle.Width / _maxValue;

				Invalidate();
			}
		}

		/// <summary>
		/// Gets the minimum value of the AudioTrackBar.
		/// </summary>
		public int Minimum { get { return 0; } }

		/// <summary>
		/// Gets or sets the horizontal width of each tick of the AudioTrackBar, in number of pixels.
		/// </summary>
		public float WidthPerSecond
		{
			get { return _tickSpace; }
			private set
			{
				_tickSpace = value;
				_thumbRectangle.X = CurrentTickXCoordinate();

				Invalidate();
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Updates the AudioTrackBar's scale factor and refreshes the control.
		/// </summary>
		/// <param name="scaleFactor"> scale factor value </param>
		public void UpdateScaleFactor(int scaleFactor)
		{
			// Only the width is scaled; OnResize then rebuilds every rectangle and the per-second
			// width from the new client size.
			Width = DefaultWidth * scaleFactor;
			
			Invalidate();
		}

		/// <summary>
		/// Gets the AudioTrackBar's offset from the calling Control (represented by the point of origin at the start of this AudioTrackBar cursor's rectangle).
		/// </summary>
		/// <returns> offset coordinates from the calling Control </returns>
		public PointF GetAudioTrackBarOffset() => this._locationOffset;

		/// <summary>
		/// Gets this AudioTrackBar's TrackRectangle location.
		/// </summary>
		/// <returns> the location of this AudioTrackBar's TrackRectangle </returns>
		public RectangleF GetAudioTrackBarBounds() => new RectangleF(this._trackRectangle.X, this._trackRectangle.Y, this._trackRectangle.Width, this._trackRectangle.Height);

		/// <summary>
		/// Gets this AudioTrackBar location's cursor coordinates.
		/// </summary>
		/// <returns> a value representing a point with its x and y position in the AudioTrackBar layout </returns>
		public PointF GetCurrentThumbLocation() => new PointF(this._thumbRectangle.X, this._thumbRectangle.Y);
		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Handles this AudioTrackBar Control's OnResize event; extends base's OnResize event.
		/// </summary>
		/// <param name="e"> event arguments </param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// The layout rectangles come from the client size, so they have to be rebuilt on every
			// resize or the thumb and ticks keep the old scale.
			SetupTrackBar();
			Invalidate();
		}

		/// <summary>
		/// Handles this AudioTrackBar Control's OnPaint event; extends base's OnPaint event.
		/// </summary>
		/// <param name="e"> event arguments </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The thumb X is recomputed on every paint so it follows both Value and the current
			// pixel scale.
			this._thumbRectangle.X = this.CurrentTickXCoordinate();
			
			TrackBarRenderer.DrawHorizontalTrack(e.Graphics, Rectangle.Round(this._trackRectangle));
			TrackBarRenderer.DrawTopPointingThumb(e.Graphics, Rectangle.Round(this._thumbRectangle), this._thumbState);
			TrackBarRenderer.DrawHorizontalTicks(e.Graphics, Rectangle.Round(this._ticksRectangle), this._maxNumberTicks, EdgeStyle.Etched);
		}
		
		/// <summary>
		/// Handles the OnMouseDown event; a click on the track moves the cursor and seeks the audio player to the clicked location.
		/// </summary>
		/// <param name="e"> event details </param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!TrackBarRenderer.IsSupported) return;

			// Pressing on the thumb marks it Hot, and OnMouseMove treats Hot as dragging.
			this._thumbState = (this._thumbRectangle.Contains(e.Location)) ? TrackBarThumbState.Hot : TrackBarThumbState.Normal;
			this.Cursor = this._thumbState == TrackBarThumbState.Hot ? Cursors.SizeWE : Cursors.Default;

			// A press on the thumb itself does not seek, so grabbing it to drag does not jump
			// playback.
			if (_trackRectangle.Contains(e.Location) && !_thumbRectangle.Contains(e.Location))
			{
				_currentTickPosition = AdjustThumbPosition(e.Location.X);
				// The handler gets an absolute audio time, this bar's second plus the start offset
				// of the segment.
				_seekAudioHandler.Invoke(_currentTickPosition + this._audioStartOffset);
				_thumbRectangle.X = CurrentTickXCoordinate();
			}

			Invalidate();
		}

		/// <summary>
		/// Handles the OnMouseUp event.
		/// </summary>
		/// <param name="e"> event details </param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!TrackBarRenderer.IsSupported) return;
				
			// Releasing anywhere ends the drag, because only the Hot state drives seeking in
			// OnMouseMove.
			_thumbState = TrackBarThumbState.Normal;
			Cursor = Cursors.Default;
			
			Invalidate();
		}
		
		/// <summary>
		/// Handles the OnMouseMove event.
		/// </summary>
		/// <param name="e"> event details </param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(!TrackBarRenderer.IsSupported) return;

			int updatedPosition = this._currentTickPosition;
			
			if (_thumbState == TrackBarThumbState.Hot)
			{
				this.Cursor = Cursors.SizeWE;
				// While dragging, every move seeks the player, even when the pointer has left the
				// track.
				this._currentTickPosition = this.AdjustThumbPosition(e.Location.X);
				this._seekAudioHandler.Invoke(this._currentTickPosition + this._audioStartOffset);
				this._thumbRectangle.X = this.CurrentTickXCoordinate();
				
				updatedPosition = this._currentTickPosition;

				this._toolTip.Active = this._trackRectangle.Contains(e.Location) || this._thumbRectangle.Contains(e.Location);
			}
			else
			{
				bool isMouseInTrack = this._trackRectangle.Contains(e.Location) || this._thumbRectangle.Contains(e.Location);
				this.Cursor = isMouseInTrack ? Cursors.Hand : Cursors.Default;
				// While only hovering, the tooltip previews the second under the pointer without
				// moving the thumb or seeking.
				updatedPosition = this.AdjustThumbPosition(e.Location.X);
				this._toolTip.Active = isMouseInTrack;
			}

			UpdateSeekTooltip(e.Location, updatedPosition);

			Invalidate();
		}
		#endregion
		
		#region Dispose Method

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();
			
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
		}
		#endregion
	}
}
