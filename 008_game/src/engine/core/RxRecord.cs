/*
 * Records per-frame mouse and key input to XML and replays it later. In record mode,
 * UpdateForRecord appends a frame holding the delta time, pointer position, left-button flags and
 * the down state of key codes 49 to 54. Every 60 frames it writes the whole document to a shared
 * object. In playback mode, frames loaded from XML or from base64 compressed text are applied one
 * per UpdateForPlayback call: the stored values go to the mouse and keyboard, and the recorded
 * delta time is returned. All state is static and shared by every caller, and the matching
 * Initialize call must run before its Update.
 */
namespace engine.core
{
	public class RxRecord : global::_root.Object
	{
		private static string s_fileName;
		private static global::_root.XML s_record;
		/// <summary>
		/// Counts frames since the last save and drives the 60-frame save interval.
		/// </summary>
		private static int s_frame;
		/// <summary>
		/// Frame elements in playback order; s_playbackIndex is the next one to apply.
		/// </summary>
		private static global::_root.Array s_playback;
		private static int s_playbackIndex;

		public    RxRecord()
		{
		}

		/// <summary>
		/// Starts a fresh recording with an empty root, discarding any frames held in memory.
		/// UpdateForRecord does nothing until this has run.
		/// </summary>
		public static  void InitializeForRecord(string fileName)
		{
			s_fileName = fileName;
			s_record = new global::_root.XML("<record>\n</record>");
			s_frame = 0;
		}

		public static  void InitializeForPlayback(global::_root.XML xml)
		{
			s_playback = new global::_root.Array();
			// A null document leaves an empty playback list, so UpdateForPlayback returns 0 from
			// the first call.
			if (xml != null)
			{
				if (global::engine.core.RxRecord.PlaybackFrameSite.Site0 == null)
				{
					global::engine.core.RxRecord.PlaybackFrameSite.Site0 = new PlayScript.DynamicRuntime.PSGetMember("frame");
				}
				global::_root.XML element;
				{
					// Collects every frame child of the root in document order.
					System.Collections.IEnumerator frameEnumerator = PlayScript.Dynamic.GetValueEnumerator(global::engine.core.RxRecord.PlaybackFrameSite.Site0.GetMemberToUntyped(xml));
					while (frameEnumerator.MoveNext())
					{
						element = (global::_root.XML)PlayScript.DynamicRuntime.PSConverter.UntypedToObject(frameEnumerator.Current);
						s_playback.push(element);
					}
				}
			}
			s_playbackIndex = 0;
		}

		public static  void InitializeForPlayback2(string playbackData)
		{
			// Expects base64 text of deflate-compressed UTF-8 XML. Unlike InitializeForPlayback,
			// there is no null check on the input.
			global::flash.utils.ByteArray binary = engine.core.RxBase64.Decode(playbackData);
			binary.inflate();
			string xmlString = binary.readUTFBytes(binary.length);
			global::_root.XML xml = global::_root.XML_fn.XML(xmlString);
			s_playback = new global::_root.Array();
			if (global::engine.core.RxRecord.Playback2FrameSite.Site0 == null)
			{
				global::engine.core.RxRecord.Playback2FrameSite.Site0 = new PlayScript.DynamicRuntime.PSGetMember("frame");
			}
			global::_root.XML element;
			{
				System.Collections.IEnumerator frameEnumerator = PlayScript.Dynamic.GetValueEnumerator(global::engine.core.RxRecord.Playback2FrameSite.Site0.GetMemberToUntyped(xml));
				while (frameEnumerator.MoveNext())
				{
					element = (global::_root.XML)PlayScript.DynamicRuntime.PSConverter.UntypedToObject(frameEnumerator.Current);
					s_playback.push(element);
				}
			}
			s_playbackIndex = 0;
		}

		public static  void UpdateForRecord(double deltaTime)
		{
			if (s_record != null)
			{
				// Builds the frame as attribute text, with flags and key states written as 1 or 0.
				// For example, a delta of 0.016 at (100, 200) with the left button held but not
				// newly clicked gives dt="0.016" x="100" y="200" lc="0" ld="1" and every k
				// attribute 0.
				string element = "<frame dt=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(deltaTime) + "\" ";
				element = element + "x=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxMouse.x) + "\" ";
				element = element + "y=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxMouse.y) + "\" ";
				element = element + "lc=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxMouse.leftClicked ? 1 : 0) + "\" ";
				element = element + "ld=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxMouse.leftDown ? 1 : 0) + "\" ";
				element = element + "k1=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxKeyboard.IsDown(49) ? 1 : 0) + "\" ";
				element = element + "k2=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxKeyboard.IsDown(50) ? 1 : 0) + "\" ";
				element = element + "k3=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxKeyboard.IsDown(51) ? 1 : 0) + "\" ";
				element = element + "k4=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxKeyboard.IsDown(52) ? 1 : 0) + "\" ";
				element = element + "k5=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxKeyboard.IsDown(53) ? 1 : 0) + "\" ";
				element = element + "k6=\"" + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(global::engine.core.RxKeyboard.IsDown(54) ? 1 : 0) + "\" ";
				element = element + "/>";
				global::_root.XML xml = new global::_root.XML(element);
				s_record.appendChild(xml);
				// Because the check precedes the increment, the first save happens on the 61st
				// recorded frame and later saves follow every 60 frames. Frames after the last
				// save stay only in memory.
				if (s_frame >= 60)
				{
					engine.core.RxRecord.Save();
					s_frame -= 60;
				}
				s_frame++;
			}
		}

		/// <summary>
		/// Applies the next stored frame and returns its delta time. Once the list is exhausted, or
		/// if playback was never initialized, it returns 0 and leaves input and s_deltaTime
		/// unchanged.
		/// </summary>
		public static  double UpdateForPlayback()
		{
			if (s_playback != null && s_playbackIndex < s_playback.length)
			{
				global::_root.XML element = (global::_root.XML)PlayScript.DynamicRuntime.PSConverter.UntypedToObject(s_playback[s_playbackIndex]);
				int lc = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("lc"))]);
				int ld = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("ld"))]);
				// Nonzero lc and ld values become true for the clicked and held states.
				global::engine.core.RxMouse.SetPlaybackValues(PlayScript.DynamicRuntime.PSConverter.ToNumber(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("x"))]), PlayScript.DynamicRuntime.PSConverter.ToNumber(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("y"))]), lc != 0, ld != 0);
				int k1 = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("k1"))]);
				int k2 = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("k2"))]);
				int k3 = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("k3"))]);
				int k4 = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("k4"))]);
				int k5 = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("k5"))]);
				int k6 = PlayScript.DynamicRuntime.PSConverter.ToInt(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("k6"))]);
				// Key codes 49 to 54 mirror those written by UpdateForRecord, k1 through k6 in
				// order.
				global::engine.core.RxKeyboard.SetDownState(49, k1 != 0);
				global::engine.core.RxKeyboard.SetDownState(50, k2 != 0);
				global::engine.core.RxKeyboard.SetDownState(51, k3 != 0);
				global::engine.core.RxKeyboard.SetDownState(52, k4 != 0);
				global::engine.core.RxKeyboard.SetDownState(53, k5 != 0);
				global::engine.core.RxKeyboard.SetDownState(54, k6 != 0);
				s_playbackIndex++;
				// Cached so GetDeltaTime can report the last played-back delta.
				engine.core.RxRecord.s_deltaTime = PlayScript.DynamicRuntime.PSConverter.ToNumber(element[global::_root.E4X.Elements(global::_root.E4X.Attribute("dt"))]);
				return engine.core.RxRecord.s_deltaTime;
			}
			return 0;
		}

		/// <summary>
		/// Returns NaN until a frame has been played back; recording never sets this value.
		/// </summary>
		public static  double GetDeltaTime()
		{
			return s_deltaTime;
		}

		/// <summary>
		/// Writes the whole document, not only new frames, into the shared object's layout member.
		/// Nothing is written if AcquireData returns a falsy value.
		/// </summary>
		private static  void Save()
		{
			object data = global::engine.core.RxSharedObject.AcquireData(s_fileName);
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(data))
			{
				if (engine.core.RxRecord.SaveLayoutSite.Site0 == null)
				{
					engine.core.RxRecord.SaveLayoutSite.Site0 = new PlayScript.DynamicRuntime.PSSetMember("layout");
				}
				engine.core.RxRecord.SaveLayoutSite.Site0.SetMemberToString(data, s_record.toXMLString());
				global::engine.core.RxSharedObject.ReleaseData(s_fileName, null);
			}
		}

		private static double s_deltaTime = double.NaN;

		/// <summary>
		/// Each initializer and Save has its own member-access site, created on first use.
		/// </summary>
		private static class Playback2FrameSite
		{
			public static PlayScript.DynamicRuntime.PSGetMember Site0;
		}
		private static class PlaybackFrameSite
		{
			public static PlayScript.DynamicRuntime.PSGetMember Site0;
		}
		private static class SaveLayoutSite
		{
			public static PlayScript.DynamicRuntime.PSSetMember Site0;
		}
	}
}
