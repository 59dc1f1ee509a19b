// Stands in for the PlayScript runtime (flash API): flash.filesystem File, FileStream and
// FileMode. A File made from a relative path names a file of the application (its assets, read
// from the application directory) and keeps that relative path as its nativePath, as on the
// device; the cache and storage directories are real folders under the application's storage
// directory. Asynchronous operations report complete/ioError on the frame loop.
using System;
using System.IO;
using System.Threading.Tasks;
using flash.events;
using flash.utils;

namespace flash.filesystem
{
	public static class FileMode
	{
		public const string READ = "read";
		public const string WRITE = "write";
	}

	public class File : EventDispatcher
	{
		private static string s_applicationDirectory;
		private string m_path;

		public File(string path = null)
		{
			m_path = path;
		}

		/// <summary>
		/// The folder the application's own files (assets) are read from: $PLAYSCRIPT_APP_DIR, or
		/// the folder of the program; the host may set it.
		/// </summary>
		public static string ApplicationDirectoryPath
		{
			get
			{
				if (s_applicationDirectory == null)
				{
					string dir = Environment.GetEnvironmentVariable("PLAYSCRIPT_APP_DIR");
					s_applicationDirectory = string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir;
				}
				return s_applicationDirectory;
			}
			set { s_applicationDirectory = value; }
		}

		public static File cacheDirectory
		{
			get
			{
				string dir = Path.Combine(FlashRuntime.StorageDirectory, "Cache");
				Directory.CreateDirectory(dir);
				return new File(dir);
			}
		}

		/// <summary>The path as given (relative for the application's own files).</summary>
		public string nativePath
		{
			get { return m_path ?? ""; }
			set { m_path = value; }
		}

		public string url
		{
			get
			{
				if (m_path == null) return null;
				return Path.IsPathRooted(m_path) ? new Uri(m_path).AbsoluteUri : m_path;
			}
			set
			{
				if (value == null) { m_path = null; return; }
				if (value.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ||
					value.StartsWith("app:/", StringComparison.Ordinal) || value.StartsWith("app-storage:/", StringComparison.Ordinal))
				{
					m_path = flash.net.Resources.LocalPath(value);
				}
				else
				{
					m_path = value;
				}
			}
		}

		/// <summary>Where the file really is on this machine.</summary>
		internal string FullPath
		{
			get
			{
				if (string.IsNullOrEmpty(m_path)) return Path.GetFullPath(ApplicationDirectoryPath);
				return Path.IsPathRooted(m_path) ? m_path : Path.Combine(ApplicationDirectoryPath, m_path);
			}
		}

		public bool exists
		{
			get { return System.IO.File.Exists(FullPath) || Directory.Exists(FullPath); }
		}

		public double size
		{
			get
			{
				var info = new FileInfo(FullPath);
				if (!info.Exists) throw new flash.errors.IOError("Error #3003: File or directory does not exist.", 3003);
				return info.Length;
			}
		}

		public File resolvePath(string path)
		{
			if (Path.IsPathRooted(path)) return new File(path);
			string basePath = nativePath;
			return new File(basePath.Length == 0 ? path : basePath.TrimEnd('/', '\\') + "/" + path);
		}

		public void createDirectory()
		{
			Directory.CreateDirectory(FullPath);
		}

		/// <summary>The files and folders directly inside this folder (none when it does not exist).</summary>
		public _root.Array getDirectoryListing()
		{
			var result = new _root.Array();
			string full = FullPath;
			if (!Directory.Exists(full)) return result;
			string basePath = nativePath.TrimEnd('/', '\\');
			foreach (string entry in Directory.EnumerateFileSystemEntries(full))
			{
				string entryName = Path.GetFileName(entry);
				result.push(new File(basePath.Length == 0 ? entryName : basePath + "/" + entryName));
			}
			return result;
		}

		public void deleteFile()
		{
			if (!System.IO.File.Exists(FullPath)) throw new flash.errors.IOError("Error #3003: File or directory does not exist.", 3003);
			System.IO.File.Delete(FullPath);
		}

		/// <summary>Deletes the file on a worker; complete or ioError follows on the frame loop.</summary>
		public void deleteFileAsync()
		{
			string full = FullPath;
			Task.Run(() =>
			{
				bool ok;
				try
				{
					ok = System.IO.File.Exists(full);
					if (ok) System.IO.File.Delete(full);
				}
				catch (Exception)
				{
					ok = false;
				}
				flash.desktop.NativeApplication.enqueueAction(() =>
				{
					if (ok) dispatchEvent(new Event(Event.COMPLETE));
					else dispatchEvent(new IOErrorEvent(IOErrorEvent.IO_ERROR, false, false, "Error #3003: File or directory does not exist.", 3003));
				});
			});
		}

	}

	public class FileStream : EventDispatcher
	{
		private File m_file;
		private bool m_writing;
		private ByteArray m_buffer = new ByteArray();
		private bool m_open;
		private bool m_dirty;

		/// <summary>
		/// Opens a file on a worker; complete (or ioError) follows on the frame loop. For reading,
		/// the file's bytes are then readable; for writing, the file is emptied and what is written
		/// goes to it on close.
		/// </summary>
		public void openAsync(File file, string fileMode)
		{
			if (file == null) throw new _root.TypeError("Error #2007: Parameter file must be non-null.", 2007);
			if (m_open) close();
			m_file = file;
			m_writing = fileMode != FileMode.READ;
			m_buffer = new ByteArray();
			m_dirty = false;
			m_open = true;
			string full = file.FullPath;
			bool writing = m_writing;
			Task.Run(() =>
			{
				byte[] bytes = null;
				Exception error = null;
				try
				{
					if (!writing)
					{
						bytes = System.IO.File.ReadAllBytes(full);
					}
					else
					{
						string dir = Path.GetDirectoryName(full);
						if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
						System.IO.File.WriteAllBytes(full, System.Array.Empty<byte>());
					}
				}
				catch (Exception e)
				{
					error = e;
				}
				flash.desktop.NativeApplication.enqueueAction(() =>
				{
					if (!m_open || m_file != file) return;
					if (error != null)
					{
						dispatchEvent(new IOErrorEvent(IOErrorEvent.IO_ERROR, false, false, "Error #3003: File or directory does not exist.", 3003));
						return;
					}
					if (bytes != null)
					{
						m_buffer.setRawArray(bytes);
					}
					else if (m_dirty)
					{
						// Bytes written before the open finished.
						try
						{
							Save();
						}
						catch (Exception)
						{
							dispatchEvent(new IOErrorEvent(IOErrorEvent.IO_ERROR, false, false, "Error #3013: File or directory is in use.", 3013));
							return;
						}
					}
					dispatchEvent(new Event(Event.COMPLETE));
				});
			});
		}

		private void Save()
		{
			string full = m_file.FullPath;
			string dir = Path.GetDirectoryName(full);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			System.IO.File.WriteAllBytes(full, m_buffer.getRawArray());
			m_dirty = false;
		}

		/// <summary>Writes what was written to the file and closes it.</summary>
		public void close()
		{
			if (!m_open) return;
			if (m_dirty && m_writing) Save();
			m_open = false;
		}

		public void readBytes(ByteArray bytes, uint offset = 0, uint length = 0)
		{
			if (!m_open || m_writing)
			{
				throw new flash.errors.IOError("Error #2029: This URLStream object does not have a stream opened.", 2029);
			}
			m_buffer.readBytes(bytes, offset, length);
		}

		public void writeBytes(ByteArray bytes, uint offset = 0, uint length = 0)
		{
			if (!m_open || !m_writing)
			{
				throw new flash.errors.IOError("Error #2029: This URLStream object does not have a stream opened.", 2029);
			}
			m_dirty = true;
			m_buffer.writeBytes(bytes, offset, length);
		}
	}
}
