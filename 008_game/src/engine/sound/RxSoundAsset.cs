/*
 * Loads a sound asset through the shared asset queue and then opens it as a flash Sound. Load
 * reuses any registered asset for the URL, records the sound type and queues it. When the bytes
 * arrive, Parse builds the Sound and decodes OGG data in memory for effect sounds. Resolve then
 * looks up the file's location and points the Sound at that path. The load listeners report the
 * outcome through ExecuteCallbacks: true on completion, false on a resolve or I/O failure.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.asset;
using engine.profile;
using engine.core;
using engine.loader;

namespace engine.sound
{	
	public class RxSoundAsset : RxAsset
	{
		private flash.media.Sound m_sound;
		private int m_type;
		
		/// <summary>
		/// A second Load for the same URL returns the same instance with its type overwritten and
		/// queues it again.
		/// </summary>
		public static RxSoundAsset Load( string url, int priority, int type )
		{
			RxSoundAsset asset = Lookup( url );
			if(asset == null)
			{
				asset = new RxSoundAsset();
			}
			asset.m_type = type;
			asset.SetCompleteOnCacheWrite( true );
			asset.Queue( url, priority );
			
			return asset;
		}
		
		public static RxSoundAsset Lookup( string url )
		{
			return LookupWithType( url, typeof( RxSoundAsset ) ) as RxSoundAsset;
		}
		
		public virtual flash.media.Sound GetSound()
		{
			return m_sound;
		}
		
		public RxSoundAsset()
		{
		}
		
		override protected bool Parse( flash.utils.ByteArray data, int size )
		{
			m_sound = new flash.media.Sound(null, null);
			
			// Only effect sounds are decoded from the downloaded bytes; every type still goes
			// through Resolve afterwards.
			if(m_type == RxSoundChannel.TYPE_SOUND)
			{
				m_sound.parseOGG( data, (uint)size );
			}
			Resolve();
			data.clear();
			return false;
		}
		
		override protected void Delete()
		{
			if(m_sound != null)
			{
				try
				{
					m_sound.close();
				}
				catch (Exception e) { _root.Error ex = PlayScript.Support.ConvertException(e);
				}
				m_sound = null;
			}
			base.Delete();
		}

		void Resolve()
		{
			RxFileResolver cdnResolver = new RxFileResolver(m_url);
			cdnResolver.Resolve(() => {
				string path = cdnResolver.resolvedPath;
				if (cdnResolver.profile != null)
				{

					// For the cdn profile the path is swapped for the locally cached copy when the
					// file cache has one, and left unchanged otherwise.
					if ( cdnResolver.profile.name == "cdn" && RxFileCache.instance != null)
					{
						string nativeCachePath = RxFileCache.instance.GetNativePath(path);
						if (nativeCachePath != null)
							path = nativeCachePath;
					}

					m_sound.addEventListener(flash.events.Event.COMPLETE, new Action<flash.events.Event>(OnLoadComplete), false, 0, false);
					m_sound.addEventListener(flash.events.IOErrorEvent.IO_ERROR, new Action<flash.events.IOErrorEvent>(OnLoadError), false, 0, false);

					// Music types stream from the path, while effect sounds are opened without
					// streaming.
					bool stream = (m_type != RxSoundChannel.TYPE_SOUND);
					m_sound.setURL(path, stream);
				}
				else
				{
					ExecuteCallbacks(false);
				}
			});
		}

		private void OnLoadComplete(flash.events.Event e)
		{
			m_sound.removeEventListener(flash.events.Event.COMPLETE, new Action<flash.events.Event>(OnLoadComplete));
			m_sound.removeEventListener(flash.events.IOErrorEvent.IO_ERROR, new Action<flash.events.IOErrorEvent>(OnLoadError));
			ExecuteCallbacks(true);
		}

		private void OnLoadError(flash.events.IOErrorEvent e)
		{
			m_sound.removeEventListener(flash.events.Event.COMPLETE, new Action<flash.events.Event>(OnLoadComplete));
			m_sound.removeEventListener(flash.events.IOErrorEvent.IO_ERROR, new Action<flash.events.IOErrorEvent>(OnLoadError));
			m_sound = null;
			ExecuteCallbacks(false);
		}
		
	}
}
