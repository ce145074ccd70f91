// Stand-in for System.Windows.Forms.TrackBarRenderer, which throws under Mono (visual styles are not
// supported there). Declared in PodcastDiscovery.Controls so that AudioTrackBar binds to it unchanged;
// it draws the track, a top-pointing thumb and the ticks with plain GDI+.
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace PodcastDiscovery.Controls
{
	public static class TrackBarRenderer
	{
		public static bool IsSupported => true;

		public static Size GetTopPointingThumbSize(Graphics g, TrackBarThumbState state) => new Size(11, 21);

		public static void DrawHorizontalTrack(Graphics g, Rectangle bounds)
		{
			g.FillRectangle(SystemBrushes.ControlLight, bounds);
			g.DrawRectangle(SystemPens.ControlDark, bounds);
		}

		public static void DrawTopPointingThumb(Graphics g, Rectangle bounds, TrackBarThumbState state)
		{
			var tipY = bounds.Top + bounds.Width / 2;
			var outline = new[]
			{
				new Point(bounds.Left + bounds.Width / 2, bounds.Top),
				new Point(bounds.Right, tipY),
				new Point(bounds.Right, bounds.Bottom),
				new Point(bounds.Left, bounds.Bottom),
				new Point(bounds.Left, tipY)
			};
			g.FillPolygon(state == TrackBarThumbState.Hot ? SystemBrushes.Highlight : SystemBrushes.ControlDark, outline);
			g.DrawPolygon(SystemPens.ControlDarkDark, outline);
		}

		public static void DrawHorizontalTicks(Graphics g, Rectangle bounds, int numTicks, EdgeStyle edgeStyle)
		{
			if (numTicks < 1)
				return;
			for (var i = 0; i <= numTicks; i++)
			{
				var x = bounds.Left + (float)bounds.Width * i / numTicks;
				g.DrawLine(SystemPens.ControlDark, x, bounds.Top, x, bounds.Bottom);
			}
		}
	}
}
