// Stands in for the PlayScript runtime (flash API): flash.net.SharedObject, kept on disk. A
// local shared object's data is written in AMF3 to a file under the application's storage
// directory (SharedObjects/<path>/<name>.sol) by flush() and read back by getLocal(); the
// string preferences of readPreference/writePreference live in one file beside them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using flash.events;
using flash.utils;

namespace flash.net
{
	public class SharedObject : EventDispatcher
	{
		private static readonly System.Collections.Generic.Dictionary<string, SharedObject> s_objects = new System.Collections.Generic.Dictionary<string, SharedObject>();
		private static System.Collections.Generic.Dictionary<string, string> s_preferences;

		private readonly string m_file;
		private PlayScript.Expando.ExpandoObject m_data;

		private SharedObject(string file)
		{
			m_file = file;
			m_data = Load(file);
		}

		/// <summary>The stored values, as dynamic properties.</summary>
		public dynamic data
		{
			get { return m_data; }
		}

		public static SharedObject getLocal(string name, string localPath = null, bool secure = false)
		{
			if (string.IsNullOrEmpty(name) || name.IndexOfAny(new[] { '~', '%', '&', '\\', ';', ':', '"', '\'', ',', '<', '>', '?', '#', ' ' }) >= 0)
			{
				throw new _root.Error("Error #2134: Cannot create SharedObject.", 2134);
			}
			string folder = (localPath ?? "").Trim('/').Replace('/', Path.DirectorySeparatorChar);
			string file = Path.Combine(FlashRuntime.StorageDirectory, "SharedObjects", folder, name + ".sol");
			lock (s_objects)
			{
				SharedObject so;
				if (!s_objects.TryGetValue(file, out so))
				{
					so = new SharedObject(file);
					s_objects[file] = so;
				}
				return so;
			}
		}

		private static PlayScript.Expando.ExpandoObject Load(string file)
		{
			try
			{
				if (System.IO.File.Exists(file))
				{
					var bytes = new ByteArray();
					bytes.setRawArray(System.IO.File.ReadAllBytes(file));
					var o = bytes.readObject() as PlayScript.Expando.ExpandoObject;
					if (o != null) return o;
				}
			}
			catch (Exception)
			{
				// An unreadable file gives an empty object, as a corrupt .sol does in the player.
			}
			return new PlayScript.Expando.ExpandoObject();
		}

		/// <summary>Writes the data to disk now; "flushed" on success.</summary>
		public string flush(int minDiskSpace = 0)
		{
			var bytes = new ByteArray();
			bytes.writeObject(m_data);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(m_file));
				string temp = m_file + ".tmp";
				System.IO.File.WriteAllBytes(temp, bytes.getRawArray());
				System.IO.File.Move(temp, m_file, true);
			}
			catch (Exception e)
			{
				throw new _root.Error("Error #2130: Unable to flush SharedObject. " + e.Message, 2130);
			}
			return "flushed";
		}

		/// <summary>Empties the data and deletes its file.</summary>
		public void clear()
		{
			m_data = new PlayScript.Expando.ExpandoObject();
			try
			{
				if (System.IO.File.Exists(m_file)) System.IO.File.Delete(m_file);
			}
			catch (Exception)
			{
			}
		}

		// --- preferences (string values by key, kept across runs) ----------------------------------

		private static string PreferencesFile
		{
			get { return Path.Combine(FlashRuntime.StorageDirectory, "preferences.json"); }
		}

		private static System.Collections.Generic.Dictionary<string, string> Preferences
		{
			get
			{
				if (s_preferences == null)
				{
					try
					{
						s_preferences = System.IO.File.Exists(PreferencesFile)
							? JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(System.IO.File.ReadAllText(PreferencesFile))
							: null;
					}
					catch (Exception)
					{
						s_preferences = null;
					}
					if (s_preferences == null) s_preferences = new System.Collections.Generic.Dictionary<string, string>();
				}
				return s_preferences;
			}
		}

		/// <summary>The preference stored under key, or null.</summary>
		public static string readPreference(string key)
		{
			lock (s_objects)
			{
				string value;
				return key != null && Preferences.TryGetValue(key, out value) ? value : null;
			}
		}

		/// <summary>Stores a preference (null removes it) and saves the preferences.</summary>
		public static void writePreference(string key, string value)
		{
			lock (s_objects)
			{
				if (value == null) Preferences.Remove(key);
				else Preferences[key] = value;
				Directory.CreateDirectory(FlashRuntime.StorageDirectory);
				System.IO.File.WriteAllText(PreferencesFile, JsonSerializer.Serialize(Preferences));
			}
		}
	}
}
