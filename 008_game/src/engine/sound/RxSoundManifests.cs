using _root;

namespace engine.sound
{
	/// <summary>
	/// Sound manifest types, one per group of sounds that is muted and unmuted together; the
	/// values are the RxSoundChannel types the sounds of each manifest play on.
	/// </summary>
	public class RxSoundManifests : _root.Object
	{
		public const int RX_MANIFEST_TYPE_SFX = RxSoundChannel.TYPE_SOUND;
		public const int RX_MANIFEST_TYPE_MUSIC = RxSoundChannel.TYPE_MUSIC;
		public const int RX_MANIFEST_TYPE_TOWN_MUSIC = RxSoundChannel.TYPE_MUSIC_INTRO;
		public const int RX_MANIFEST_TYPE_DUNGEON_MUSIC = RxSoundChannel.TYPE_MUSIC_HARDWARE;

		public RxSoundManifests() : base()
		{
		}
	}
}
