// Stands in for the PlayScript runtime (flash API): flash.media Sound, SoundChannel,
// SoundMixer and SoundTransform. There is no audio device: a Sound knows its length (read from
// the Ogg Vorbis headers of its data), play() gives a SoundChannel whose position runs with the
// clock, and the channel sends soundComplete on the frame loop once all its loops have played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using flash.events;
using flash.utils;

namespace flash.media
{
	public class SoundTransform
	{
		public double volume;
		public double pan;

		public SoundTransform(double vol = 1, double panning = 0)
		{
			volume = vol;
			pan = panning;
		}
	}

	public static class SoundMixer
	{
		private static SoundTransform s_transform = new SoundTransform();

		/// <summary>The global volume and pan (a copy is kept).</summary>
		public static SoundTransform soundTransform
		{
			get { return new SoundTransform(s_transform.volume, s_transform.pan); }
			set { s_transform = value == null ? new SoundTransform() : new SoundTransform(value.volume, value.pan); }
		}

		/// <summary>"media", "ambient" or "voice".</summary>
		public static string audioPlaybackMode { get; set; } = "media";
	}

	public class Sound : EventDispatcher
	{
		private double m_length;
		private bool m_loaded;
		private int m_generation;

		public Sound(flash.net.URLRequest stream = null, object context = null)
		{
			if (stream != null) setURL(stream.url, false);
		}

		/// <summary>Milliseconds of sound.</summary>
		public double length
		{
			get { return m_length; }
		}

		/// <summary>Takes Ogg Vorbis data from memory.</summary>
		public void parseOGG(ByteArray data, uint size)
		{
			byte[] raw = data.getRawArray();
			int count = (int)Math.Min(size, (uint)raw.Length);
			m_length = OggLength(raw, count);
			m_loaded = true;
		}

		/// <summary>Loads (or, streaming, opens) a sound file; complete or ioError follows on the frame loop.</summary>
		public void setURL(string url, bool stream)
		{
			int generation = ++m_generation;
			string path = flash.net.Resources.IsHttp(url) ? null : flash.net.Resources.LocalPath(url);
			Task.Run(async () =>
			{
				byte[] bytes = null;
				try
				{
					bytes = path != null ? System.IO.File.ReadAllBytes(path) : await flash.net.Resources.Http.GetByteArrayAsync(url).ConfigureAwait(false);
				}
				catch (Exception)
				{
					bytes = null;
				}
				flash.desktop.NativeApplication.enqueueAction(() =>
				{
					if (generation != m_generation) return;
					if (bytes == null)
					{
						dispatchEvent(new IOErrorEvent(IOErrorEvent.IO_ERROR, false, false, "Error #2032: Stream Error. URL: " + url, 2032));
						return;
					}
					m_length = OggLength(bytes, bytes.Length);
					m_loaded = true;
					dispatchEvent(new Event(Event.COMPLETE));
				});
			});
		}

		public SoundChannel play(double startTime = 0, int loops = 0, SoundTransform sndTransform = null, int priority = 0)
		{
			if (!m_loaded) return null;
			return new SoundChannel(this, startTime, loops, sndTransform);
		}

		public void close()
		{
			m_generation++;
		}

		/// <summary>Length in milliseconds: the last granule position over the sample rate of the Vorbis identification header.</summary>
		private static double OggLength(byte[] d, int count)
		{
			int rate = 0;
			long lastGranule = -1;
			for (int at = 0; at + 27 <= count; )
			{
				if (d[at] != 'O' || d[at + 1] != 'g' || d[at + 2] != 'g' || d[at + 3] != 'S')
				{
					at++;
					continue;
				}
				long granule = BitConverter.ToInt64(d, at + 6);
				int segments = d[at + 26];
				int headerSize = 27 + segments;
				if (at + headerSize > count) break;
				int bodySize = 0;
				for (int i = 0; i < segments; i++) bodySize += d[at + 27 + i];
				int body = at + headerSize;
				if (rate == 0 && body + 16 <= count && d[body] == 1 && d[body + 1] == 'v' && d[body + 2] == 'o')
				{
					rate = BitConverter.ToInt32(d, body + 12);
				}
				if (granule >= 0) lastGranule = granule;
				at = body + bodySize;
			}
			if (rate <= 0 || lastGranule <= 0) return 0;
			return lastGranule * 1000.0 / rate;
		}
	}

	public class SoundChannel : EventDispatcher
	{
		private static readonly List<SoundChannel> s_playing = new List<SoundChannel>();

		private readonly double m_soundLength;
		private readonly double m_startTime;
		private readonly int m_plays;
		private readonly double m_started;
		private double m_stoppedAt = -1;
		private SoundTransform m_transform;

		internal SoundChannel(Sound sound, double startTime, int loops, SoundTransform transform)
		{
			m_soundLength = sound.length;
			m_startTime = Math.Max(0, Math.Min(startTime, sound.length));
			m_plays = Math.Max(1, loops);
			m_transform = transform == null ? new SoundTransform() : new SoundTransform(transform.volume, transform.pan);
			m_started = getTimer_fn.Now;
			lock (s_playing) s_playing.Add(this);
		}

		public SoundTransform soundTransform
		{
			get { return new SoundTransform(m_transform.volume, m_transform.pan); }
			set { m_transform = value == null ? new SoundTransform() : new SoundTransform(value.volume, value.pan); }
		}

		public void stop()
		{
			if (m_stoppedAt >= 0) return;
			m_stoppedAt = getTimer_fn.Now;
			lock (s_playing) s_playing.Remove(this);
		}

		/// <summary>Lets go of the sound effects kept ready for playing.</summary>
		public static void ReleaseSoundPool()
		{
		}

		/// <summary>Sends soundComplete for every channel that has played to its end (called each frame); a listener's error goes to onError when one is given.</summary>
		public static void SendCompletions(Action<Exception> onError = null)
		{
			SoundChannel[] channels;
			lock (s_playing) channels = s_playing.ToArray();
			double now = getTimer_fn.Now;
			foreach (SoundChannel c in channels)
			{
				double total = (c.m_soundLength - c.m_startTime) + (c.m_plays - 1) * c.m_soundLength;
				if (now - c.m_started >= total)
				{
					c.m_stoppedAt = c.m_started + total;
					lock (s_playing) s_playing.Remove(c);
					if (onError == null)
					{
						c.dispatchEvent(new Event(Event.SOUND_COMPLETE));
					}
					else
					{
						try { c.dispatchEvent(new Event(Event.SOUND_COMPLETE)); }
						catch (Exception e) { onError(e); }
					}
				}
			}
		}
	}
}
