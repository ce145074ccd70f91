using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PodcastDiscovery.Controls
{
	/// <summary>
	/// X button to delete a marker.
	/// </summary>
	public class DeleteMarkerButton : UserControl
	{
		#region Global Variables

		private Rectangle _onClickBounds;
		
		private ToolTip _toolTip;
		private double _defaultLocationX;
		
		private readonly Guid _markerId;
		private readonly TimeSpan _audioPosition;
		private readonly MarkerDeleteHandler _deleteMarkerHandler;

		private const float DefaultPixelMarkerThickness = 1f;
		private const int DefaultPixelMarkerHeight = 30;

		private const int TooltipOffset = 30;

		private IContainer components;
		#endregion

		#region Delegate Methods

		public delegate void MarkerDeleteHandler(Guid markerId);
		#endregion

		#region Public Methods
		/// <summary>
		/// DeleteMarkerButton constructor.
		/// </summary>
		/// <param name="markerId"> id of the marker this button deletes </param>
		/// <param name="audioPosition"> audio position of the marker </param>
		/// <param name="topLocation"> location of the button </param>
		/// <param name="deleteMarkerHandler"> handler called with the marker id when the button is clicked </param>
		/// <param name="scaleFactor"> scale factor </param>
		public DeleteMarkerButton(Guid markerId, TimeSpan audioPosition, Point topLocation, MarkerDeleteHandler deleteMarkerHandler, int scaleFactor)
		{
			InitializeComponent();

			this.Location = topLocation;
			
			this._markerId = markerId;
			this._audioPosition = audioPosition;
			this._deleteMarkerHandler = deleteMarkerHandler;

			this.Enabled = this.Visible = true;

			// The unscaled X is kept so UpdateScaleFactor can rescale it, e.g. X 205 at scale 2
			// becomes 102.5 and returns as 205.
			this._defaultLocationX = (double)topLocation.X / scaleFactor;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Handles this DeleteMarkerButton Control's OnPaint event; extends base's OnPaint event.
		/// </summary>
		/// <param name="e"> event arguments </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (IsActive())
			{
				// The click bounds are the whole control, whichever area was repainted.
				this._onClickBounds = new Rectangle(
					ClientRectangle.X,
					ClientRectangle.Y,
					this.Width,
					this.Height
				);
				
				using (Font buttonFont = new Font("Arial", 8, FontStyle.Bold | FontStyle.Underline))
				using (SolidBrush textBrush = new SolidBrush(Color.White))
				using (Pen markerPen = new Pen(Color.Red, DefaultPixelMarkerThickness)
				{
					Alignment = PenAlignment.Center
				})
				using (SolidBrush circleBrush = new SolidBrush(Color.Red))
				{
					// The circle's diameter equals the control's width, whichever area is repainted.
					int circleSize = ClientRectangle.Width;

					Rectangle buttonBounds = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, circleSize);

					e.Graphics.DrawEllipse(markerPen, buttonBounds);
					e.Graphics.FillEllipse(circleBrush, buttonBounds);
					e.Graphics.DrawString("X", buttonFont, textBrush, buttonBounds);

					int xAxisDrawPoint = ClientRectangle.Left + ClientRectangle.Width / 2;

					var drawPixelPoint = new Point(xAxisDrawPoint, buttonBounds.Bottom);

					// The stem is drawn downward from the circle's bottom to the marker.
					e.Graphics.DrawLine(
						markerPen,
						drawPixelPoint.X, drawPixelPoint.Y,
						drawPixelPoint.X, drawPixelPoint.Y + DefaultPixelMarkerHeight
					);

					// Raised on every paint so the button stays above the track it marks.
					BringToFront();
				}
			}
		}

		/// <summary>
		/// Handles the DeleteMarkerButton OnPaintBackground event.
		/// </summary>
		/// <param name="e"> event arguments </param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// While visible, the whole control background is red.
			Color color = (this.Visible) ? Color.Red : this.BackColor;

			e.Graphics.Clear(color);
		}

		/// <summary>
		/// Updates the DeleteMarkerButton's scale factor and refreshes the control.
		/// </summary>
		/// <param name="scaleFactor"> scale factor value </param>
		public void UpdateScaleFactor(int scaleFactor)
		{
			this.Location = new Point((int)Math.Round(_defaultLocationX * scaleFactor), this.Location.Y);
			
			// triggers the Control refresh method (OnPaint)
			this.Invalidate(true);
		}
		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Handles the OnMouseEnter event, to display a tooltip.
		/// </summary>
		private void DeleteMarkerButton_MouseEnter(object sender, EventArgs e)
		{
			// Any earlier tooltip is disposed first so repeated enters do not pile up ToolTip
			// instances.
			this._toolTip?.Dispose();

			if (!_onClickBounds.Contains(PointToClient(Cursor.Position))) return;

			this._toolTip = new ToolTip
			{
				Active = false,
				InitialDelay = 0,
				IsBalloon = false,
				UseAnimation = false,
				UseFading = false
			};

			int xCoordinate = this._onClickBounds.X - TooltipOffset;
			int yCoordinate = this._onClickBounds.Y - TooltipOffset;

			this._toolTip.Active = true;

			this._toolTip.Show(
				"Delete marker (" + $"{Math.Floor(this._audioPosition.TotalMinutes):0#}:{this._audioPosition.Seconds:00}" + ")",
				this,
				xCoordinate,
				yCoordinate
			);
		}

		/// <summary>
		/// Handles the OnMouseLeave event to dispose the tooltip.
		/// </summary>
		private void DeleteMarkerButton_MouseLeave(object sender, EventArgs e)
		{
			this._toolTip?.Dispose();
		}

		/// <summary>
		/// Handles the OnMouseClick event to delete the marker.
		/// </summary>
		private void DeleteMarkerButton_MouseClick(object sender, MouseEventArgs e)
		{
			if (!_onClickBounds.Contains(e.Location)) return;

			this._toolTip?.Dispose();
			// Hidden and disabled before the handler runs, so IsActive stops painting it and a
			// second click cannot delete the marker twice.
			this.Enabled = this.Visible = false;
			this.Invalidate();

			this._deleteMarkerHandler.Invoke(this._markerId);
		}
		#endregion
		
		#region Dispose Method

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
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
			this.SuspendLayout();
			
			// DeleteMarkerButton
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Cursor = Cursors.Hand;
			this.Name = "DeleteMarkerButton";
			this.Size = new Size(10, 40);
			
			// DeleteMarkerButton event handlers
			this.MouseClick += new MouseEventHandler(DeleteMarkerButton_MouseClick);
			this.MouseEnter += new EventHandler(DeleteMarkerButton_MouseEnter);
			this.MouseLeave += new EventHandler(DeleteMarkerButton_MouseLeave);

			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// An empty marker id never paints, so such a button draws only its background.
		/// </summary>
		private bool IsActive() => this.Visible && this.Enabled && this._markerId != Guid.Empty;
	}
}
