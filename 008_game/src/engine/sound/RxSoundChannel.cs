/*
 * Plays sounds through flash SoundChannel objects and keeps a static registry of everything
 * playing, so muting, pausing and stopping can act on all channels of one of the four sound types.
 * Each instance plays one sound at a time. Play stores the requested volume, pan and loop count
 * and derives distance attenuation and pan from an optional world position relative to the shared
 * listener position. The channel stays registered until playback completes or Stop is called. The
 * volume sent to the channel is the stored volume times one minus attenuation, or zero while the
 * type is muted.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.media;
using engine.math;
using engine.core;
using engine.profile;

namespace engine.sound
{
	public class RxSoundChannel : _root.Object
	{
		/**
		 * Sound effect type.
		 */
		public const int TYPE_SOUND   = 0;

		/**
		 * Music type, non-stream.
		 */
		public const int TYPE_MUSIC   = 1;

		/**
		 * Music type, stream, intro.
		 */
		public const int TYPE_MUSIC_INTRO = 2;
		
		/**
		 * Music type, hardware.
		 */
		public const int TYPE_MUSIC_HARDWARE = 3;

		/**
		 * Number of sound types.
		 */
		public const int NUM_TYPES    = 4;

		/// <summary>
		/// Distance at which a positioned sound is fully attenuated; NaN until Initialize sets it,
		/// so Initialize must run before positioned sounds are played.
		/// </summary>
		private static double                 s_attenuationDistance = double.NaN;
		private static _root.Vector<RxSoundChannel>    s_playing = new _root.Vector<RxSoundChannel>(0, false);
		private static RxVector4              s_listenerPosition = new RxVector4(0, 0, 0, 0);
		/// <summary>
		/// Indexed by sound type; s_paused marks the types muted by an application pause rather
		/// than by the game.
		/// </summary>
		private static _root.Vector<bool>     s_muted = new _root.Vector<bool>(NUM_TYPES, true);
		private static _root.Vector<bool>     s_paused = new _root.Vector<bool>(NUM_TYPES, true);
		private static _root.Vector<global::System.Delegate>  s_muteCallbacks = new _root.Vector<global::System.Delegate> (0, false);


		private SoundChannel                  m_channel;
		private SoundTransform                m_transform;
		private int                           m_type;
		private int                           m_priority;
		private double                        m_volume = double.NaN;
		private double                        m_attenuation = double.NaN;
		private double                        m_pan = double.NaN;
		private global::System.Delegate                        m_callback;
		private int                           m_loops;

		/**
		 * Set to define the global attenuation distance, which is the distance 
		 * at which a sound played with a position, relative to the listener
		 * position, will be attenuated fully by the distance.
		 */
		
		public RxSoundChannel( int type, int priority )
		{
			this.m_type = type;
			this.m_priority = priority;
		}
		
		public static void Initialize( double attenuationDistance )
		{
			s_attenuationDistance = attenuationDistance;

			// Registers for the native application's pause event so OnApplicationPaused can mute
			// sounds while the application is paused.
			flash.desktop.NativeApplication.nativeApplication.addEventListener("pause", new Action<flash.events.PauseEvent>(OnApplicationPaused), false, 0, false);

		}
		
		public static void SetListenerPosition( RxVector4 position )
		{
			s_listenerPosition.Copy(position);
		}
		
		public static void SetGlobalVolume( double volume )
		{
			SoundTransform transform = new SoundTransform(1.0, 0.0);
			transform.volume = volume;
			SoundMixer.soundTransform = transform;
		}

		public static void OnApplicationPaused(flash.events.PauseEvent @event)
		{
			int t;

			// On pause only types not already muted are muted and flagged, so on resume the types
			// muted before the pause stay muted.
			if(@event.state)
			{
				for (t = 0; t < NUM_TYPES; ++t)
				{
					if(s_muted[t] == false)
					{
						MuteAll(t);
						s_paused[t] = true;
					}
				}
			}
			else
			{
				for (t = 0; t < NUM_TYPES; ++t)
				{
					if(s_paused[t])
					{
						UnmuteAll(t);
						s_paused[t] = false;
					}
				}
			}
		}
		
		public static void MuteAll( int type )
		{
			s_muted[type] = true;
			for (int i = 0; i < s_playing.length; ++i)
			{
				RxSoundChannel p = s_playing[i];
				if(p != null && p.m_type == type)
				{
					p.Mute();
				}
			}

			// Every registered callback runs without arguments on any mute change, whichever type
			// changed.
			for (int i = 0; i < s_muteCallbacks.length; ++i)
			{
				global::System.Delegate s = s_muteCallbacks[i];
				if(s != null)
				{
					s.DynamicInvoke();
				}
			}
		}
		
		public static void UnmuteAll( int type )
		{
			s_muted[type] = false;
			for (int i = 0; i < s_playing.length; ++i)
			{
				RxSoundChannel p = s_playing[i];
				if(p != null && p.m_type == type)
				{
					p.Unmute();
				}
			}	

			for (int i = 0; i < s_muteCallbacks.length; ++i)
			{
				global::System.Delegate s = s_muteCallbacks[i];
				if(s != null)
				{
					s.DynamicInvoke();
				}
			}
		}

		public static bool IsMute( int type )
		{
			return s_muted[type];
		}
		
		public static void StopAll( int type )
		{
			// Walks backwards because Stop removes the channel from s_playing through
			// OnPlayComplete.
			for(int i = (int)s_playing.length - 1; i >= 0; i--)
			{
				RxSoundChannel p = s_playing[i];
				if(p != null && p.m_type == type)
				{
					p.Stop();
				}
			}	
		}
		
		public static void AddMuteCallback( global::System.Delegate callback )
		{
			s_muteCallbacks.push(callback);
		}
		
		public static void RemoveMuteCallback(global::System.Delegate callback)
		{
			int i = s_muteCallbacks.indexOf(callback);
			if(i != -1)
			{
				s_muteCallbacks.splice(i, 1);
			}
		}
		
		public virtual bool Play( flash.media.Sound sound, double volume, double pan, int loops, RxVector4 position = null, global::System.Delegate callback = null )
		{
			RxProfiler.BeginSection("ChannelPlay");
			if(sound != null)
			{
				// A negative loop count means loop for as long as possible.
				if(loops < 0)
				{
					loops = int.MaxValue;
				}	
				
				m_volume = volume;
				m_pan = pan;
				m_loops = loops;
				// Attenuation is reset so a call without a position plays at full volume with the
				// given pan; _set3DPosition overwrites both when a position is given.
				m_attenuation = 0.0;
				m_callback = callback;

				_set3DPosition(position);
				volume = s_muted[m_type] ? 0.0 : m_volume;

				m_transform = new SoundTransform(volume * (1.0 - m_attenuation), m_pan);
				try
				{
					m_channel = sound.play( 0, loops, m_transform, m_priority);
				}
				catch (Exception e) { _root.Error ex = PlayScript.Support.ConvertException(e);
					RxLog.Error("RxSoundChannel: Playback error on sound file");
				}
	
				if(m_channel != null)
				{
					s_playing.push(this);
					m_channel.addEventListener(flash.events.Event.SOUND_COMPLETE, new Action<flash.events.Event>(OnPlayComplete), false, 0, false);
					RxProfiler.EndSection("ChannelPlay");
					return true;
				}
			}
			
			// When nothing plays, the callback still runs at once, so the caller is told playback
			// has ended.
			if(m_callback != null)
			{
				m_callback.DynamicInvoke();
				m_callback = null;
			}
			RxProfiler.EndSection("ChannelPlay");
			return false;
		}
		
		public virtual void SetVolume( double volume )
		{
			m_volume = volume;
			if(m_channel != null)
			{
				volume = (s_muted[m_type] ? 0.0 : volume);
				m_transform.volume = volume * (1.0 - m_attenuation);
				m_channel.soundTransform = m_transform;
			}
		}
		
		public virtual void SetPan( double pan )
		{
			m_pan = pan;
			if(m_channel != null)
			{
				m_transform.pan = pan;
				m_channel.soundTransform = m_transform;
			}
		}

		public virtual void SetPosition( RxVector4 position )
		{
			if(m_channel != null)
			{
				_set3DPosition(position);
				// The mute state is checked here, so moving a muted sound keeps it at volume 0.
				m_transform.volume = (s_muted[m_type] ? 0.0 : m_volume) * (1.0 - m_attenuation);
				m_transform.pan = m_pan;
				m_channel.soundTransform = m_transform;
			}
		}

		public virtual void Mute()
		{
			if(m_channel != null)
			{
				m_transform.volume = 0;
				m_channel.soundTransform = m_transform;
			}
		}
		 
		public virtual void Unmute()
		{
			if(m_channel != null)
			{
				// Restores the volume remembered by Play or SetVolume, keeping the current
				// attenuation.
				m_transform.volume = m_volume * (1.0 - m_attenuation);
				m_channel.soundTransform = m_transform;
			}
		}

		public virtual void Stop()
		{
			if(m_channel != null)
			{
				m_channel.stop();
				// The completion path is run directly to unregister the channel and fire its
				// callback.
				OnPlayComplete(null);
			}
		}
		
		
		private void OnPlayComplete(flash.events.Event @event)
		{
			if(m_channel != null)
			{
				m_channel.removeEventListener(flash.events.Event.SOUND_COMPLETE, new Action<flash.events.Event>(OnPlayComplete));
				m_channel = null;
				m_transform = null;
				int i = s_playing.indexOf(this);
				if(i != -1)
				{
					s_playing.splice(i, 1);
				}
				else
				{
					RxLog.Error("RxSoundChannel: Attempting to remove non-existant sound channel");
				}
				
				if(m_callback != null)
				{
					// The callback is cleared before it runs, so a callback that starts a new Play
					// on this channel keeps its new callback.
					global::System.Delegate c = m_callback;
					m_callback = null;
					c.DynamicInvoke();
				}
			}
		}
		
		private void _set3DPosition(RxVector4 position)
		{
			if(position != null)
			{
				RxVector4 diff = RxVector4.PoolAlloc();
				RxVector4.Sub(diff, position, s_listenerPosition);

				double diffLength = diff.Magnitude3();
				// Example: with a distance of 100, a sound 50 units from the listener gets
				// attenuation 0.5, so a volume of 0.8 plays at 0.4; anything at 100 or beyond is
				// silent.
				m_attenuation = diffLength / s_attenuationDistance;
				if(m_attenuation > 1.0)
				{
					m_attenuation = 1.0;
				}
				
				/** Assumes the camera up vector is aligned with (0,0,0) - (0, 1, 0) */
				RxVector4 n = RxVector4.PoolAlloc();
				// The pan is the dot product of the unit direction to the sound with this diagonal
				// axis, so it lies between -1 and 1; a sound straight along +x gives about 0.707.
				n.Set(0.7071, 0, -0.7071, 0);
				RxVector4.DivScalar(diff, diff, diffLength);
				m_pan = RxVector4.DotProduct3(diff, n);
				
				RxVector4.PoolFree(n);
				RxVector4.PoolFree(diff);
			}
		}
	}
	
}
