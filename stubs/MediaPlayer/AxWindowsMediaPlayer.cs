// Stand-in for the media player ActiveX control (AxWMPLib.AxWindowsMediaPlayer) and the parts of its
// interop library (WMPLib) that the program uses; Mono's AxHost hosts no ActiveX. It plays no sound:
// it opens a WAV file by URL (http or file), takes the duration from its RIFF header, and keeps a
// play state and a position that advances with real time while playing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace WMPLib
{
	/// <summary>
	/// Only three states exist here, so the stub never reports the real control's other states,
	/// such as media ended (8); at the end of the media it stays Playing, with the position held at
	/// the duration.
	/// </summary>
	public enum WMPPlayState
	{
		wmppsStopped = 1,
		wmppsPaused = 2,
		wmppsPlaying = 3
	}

	public interface IWMPErrorItem2
	{
		int errorCode { get; }
		string errorDescription { get; }
		string customUrl { get; }
	}
}

namespace AxWMPLib
{
	public class _WMPOCXEvents_PlayStateChangeEvent
	{
		public int newState;

		public _WMPOCXEvents_PlayStateChangeEvent(int newState)
		{
			this.newState = newState;
		}
	}

	public class _WMPOCXEvents_PositionChangeEvent
	{
	}

	public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

	public delegate void _WMPOCXEvents_PositionChangeEventHandler(object sender, _WMPOCXEvents_PositionChangeEvent e);

	public class AxWindowsMediaPlayer : Control, ISupportInitialize
	{
		public sealed class Settings
		{
			/// <summary>
			/// The stub never shows error dialogs whatever this is set to; the real control shows
			/// them when it is true.
			/// </summary>
			public bool enableErrorDialogs { get; set; }
		}

		public sealed class Media
		{
			public double duration { get; internal set; }
		}

		public sealed class ErrorItem : WMPLib.IWMPErrorItem2
		{
			public int errorCode { get; internal set; }
			public string errorDescription { get; internal set; }
			public string customUrl { get; internal set; }
		}

		public sealed class ErrorQueue
		{
			internal readonly List<ErrorItem> Items = new List<ErrorItem>();
			public int errorCount => Items.Count;
			public WMPLib.IWMPErrorItem2 this[int index] => Items[index];
		}

		public sealed class PlayerControls
		{
			private readonly AxWindowsMediaPlayer _player;
			private readonly Stopwatch _sincePositionSet = new Stopwatch();
			private double _position;

			internal PlayerControls(AxWindowsMediaPlayer player)
			{
				_player = player;
			}

			public double currentPosition
			{
				get => Math.Min(_position + _sincePositionSet.Elapsed.TotalSeconds, _player.currentMedia?.duration ?? 0);
				set
				{
					if (!_player.IsMediaOpen)
						return;
					_position = Math.Max(0, Math.Min(value, _player.currentMedia.duration));
					_sincePositionSet.Reset();
					if (_player.State == WMPLib.WMPPlayState.wmppsPlaying)
						_sincePositionSet.Start();
					_player.Raise(() => _player.PositionChange?.Invoke(_player, new _WMPOCXEvents_PositionChangeEvent()));
				}
			}

			public void play()
			{
				if (_player.SetState(WMPLib.WMPPlayState.wmppsPlaying))
					_sincePositionSet.Start();
			}

			public void pause()
			{
				if (_player.State == WMPLib.WMPPlayState.wmppsPlaying)
					Hold(WMPLib.WMPPlayState.wmppsPaused);
			}

			public void stop()
			{
				if (Hold(WMPLib.WMPPlayState.wmppsStopped))
					_position = 0;
			}

			internal void Rewind()
			{
				_sincePositionSet.Reset();
				_position = 0;
			}

			private bool Hold(WMPLib.WMPPlayState state)
			{
				var position = currentPosition;
				if (!_player.SetState(state))
					return false;
				_sincePositionSet.Reset();
				_position = position;
				return true;
			}
		}

		private string _url = "";

		public AxWindowsMediaPlayer()
		{
			Ctlcontrols = new PlayerControls(this);
		}

		public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
		public event _WMPOCXEvents_PositionChangeEventHandler PositionChange;
		public event EventHandler ErrorEvent;

		public AxHost.State OcxState { get; set; }
		public Settings settings { get; } = new Settings();
		public bool Ctlenabled { get; set; } = true;
		public PlayerControls Ctlcontrols { get; }
		public Media currentMedia { get; private set; }
		public WMPLib.WMPPlayState playState => State;
		public ErrorQueue Error { get; } = new ErrorQueue();

		private WMPLib.WMPPlayState State { get; set; } = WMPLib.WMPPlayState.wmppsStopped;
		private bool IsMediaOpen => currentMedia != null && currentMedia.duration > 0;

		public string URL
		{
			get => _url;
			// The real control opens media asynchronously and, with its default autoStart setting,
			// starts playing it; this setter reads the file synchronously and leaves the player
			// stopped.
			set
			{
				Ctlcontrols.stop();
				Ctlcontrols.Rewind();
				_url = value ?? "";
				currentMedia = new Media();
				try
				{
					currentMedia.duration = ReadWaveDuration(_url);
				}
				catch (Exception ex)
				{
					Error.Items.Add(new ErrorItem { errorCode = ex.HResult, errorDescription = ex.Message, customUrl = _url });
					Raise(() => ErrorEvent?.Invoke(this, EventArgs.Empty));
				}
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		private bool SetState(WMPLib.WMPPlayState state)
		{
			if (!IsMediaOpen || State == state)
				return false;
			State = state;
			Raise(() => PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent((int)state)));
			return true;
		}

		// Events reach the program on the UI thread after the call that caused them, as the control's do.
		private void Raise(Action raise)
		{
			if (IsHandleCreated)
				BeginInvoke(raise);
			else
				raise();
		}

		// The duration of a RIFF WAVE file: the size of its data chunk over the byte rate in its fmt chunk.
		private static double ReadWaveDuration(string url)
		{
			using (var response = WebRequest.Create(url).GetResponse())
			using (var reader = new BinaryReader(response.GetResponseStream(), Encoding.ASCII))
			{
				if (new string(reader.ReadChars(4)) != "RIFF" || reader.ReadInt32() < 0 || new string(reader.ReadChars(4)) != "WAVE")
					throw new InvalidDataException("The media is not a WAV file.");
				var byteRate = 0;
				while (true)
				{
					var chunkId = new string(reader.ReadChars(4));
					var chunkSize = reader.ReadInt32();
					if (chunkId == "data")
					{
						if (byteRate <= 0)
							throw new InvalidDataException("The WAV file has no format chunk.");
						return (double)(uint)chunkSize / byteRate;
					}
					var chunk = reader.ReadBytes(chunkSize + chunkSize % 2);
					if (chunkId == "fmt " && chunk.Length >= 12)
						byteRate = BitConverter.ToInt32(chunk, 8);
				}
			}
		}
	}
}
