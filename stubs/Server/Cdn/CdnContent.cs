// Stands in for the game's content host (CDN): what it holds. Built at start from the plain files under the
// content folder (007_ANE/Assets/cdn/ by default), each at the path the game asks for. Every file is listed under
// its own path as it is; .csv, .xml, .json and .fnt files are also listed under the binary paths the client's
// loaders ask for once the manifest is on (binary/<name>.bcsv, .bxml, .bjson, .bfnt), packed in those forms; a
// folder named <name>.bdl is listed as one bundle at its path. Files are served by a hash of their path and content
// (two paths of the same content are two files, as the client loads and caches each under its hash at once).
// Manifests, in the client's engine.loader.RxFileManifest format: records of [u8 path byte count][path][20-character
// hash][u32 size, big-endian], RxSPF.Work3-wrapped. A folder manifest lists the files of one folder (full relative
// path -> hash and size of the served bytes); the folder of a path is what game.RxMain.PathFunction gives. The main
// manifest (main.mf) lists the folder manifests by folder name; its hash is the clientManifest deployment.jsp gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Server.Cdn
{
	public sealed class CdnContent
	{
		/// <summary>One file the content host serves.</summary>
		public sealed class Item
		{
			public string Path;
			public string Hash;
			public byte[] Bytes;
		}

		private readonly Dictionary<string, Item> m_byHash = new Dictionary<string, Item>(StringComparer.Ordinal);

		/// <summary>The hash of main.mf (deployment.jsp's clientManifest).</summary>
		public string MainManifestHash { get; private set; }

		/// <summary>How many files the folder manifests list.</summary>
		public int FileCount { get; private set; }

		/// <summary>How many folder manifests main.mf lists.</summary>
		public int FolderCount { get; private set; }

		public Item Find(string hash)
		{
			Item item;
			return hash != null && m_byHash.TryGetValue(hash, out item) ? item : null;
		}

		/// <summary>Reads every file under root and builds what the content host serves.</summary>
		public static CdnContent Build(string root, Action<string> log)
		{
			var content = new CdnContent();
			Action<string> warn = message => log("[cdn] " + message);
			var listed = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
			var bundles = new SortedDictionary<string, List<KeyValuePair<string, byte[]>>>(StringComparer.Ordinal);

			if (Directory.Exists(root))
			{
				foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					string path = Path.GetRelativePath(root, file).Replace('\\', '/');
					if (path.Split('/').Any(part => part.StartsWith(".", StringComparison.Ordinal)))
					{
						continue;
					}
					byte[] bytes = File.ReadAllBytes(file);
					int bundleEnd = path.IndexOf(".bdl/", StringComparison.Ordinal);
					if (bundleEnd >= 0)
					{
						string bundlePath = path.Substring(0, bundleEnd + 4);
						List<KeyValuePair<string, byte[]>> members;
						if (!bundles.TryGetValue(bundlePath, out members))
						{
							members = new List<KeyValuePair<string, byte[]>>();
							bundles[bundlePath] = members;
						}
						members.Add(new KeyValuePair<string, byte[]>(path.Substring(bundleEnd + 5), bytes));
						continue;
					}
					listed[path] = bytes;
					try
					{
						string binaryPath;
						byte[] packed = PackBinary(path, bytes, warn, out binaryPath);
						if (packed != null)
						{
							listed[binaryPath] = packed;
						}
					}
					catch (Exception e)
					{
						log("[cdn] " + path + ": can't be packed (" + e.Message + "); only its plain form is listed");
					}
				}
			}
			else
			{
				log("[cdn] content folder " + root + " doesn't exist; the manifests are empty");
			}

			foreach (KeyValuePair<string, List<KeyValuePair<string, byte[]>>> bundle in bundles)
			{
				listed[bundle.Key] = Packing.Work3Wrap(Bundle.Pack(bundle.Value, bundle.Key, warn));
			}

			// Folder manifests, then the main manifest listing them.
			var folders = new SortedDictionary<string, List<Item>>(StringComparer.Ordinal);
			foreach (KeyValuePair<string, byte[]> entry in listed)
			{
				Item item = content.Add(entry.Key, entry.Value);
				string folder = FolderOf(entry.Key);
				List<Item> items;
				if (!folders.TryGetValue(folder, out items))
				{
					items = new List<Item>();
					folders[folder] = items;
				}
				items.Add(item);
			}
			var folderManifests = new List<Item>();
			foreach (KeyValuePair<string, List<Item>> folder in folders)
			{
				Item manifest = content.Add(folder.Key + " (manifest)", Packing.Work3Wrap(ManifestBytes(folder.Value.Select(i => Tuple.Create(i.Path, i)))));
				folderManifests.Add(manifest);
			}
			Item main = content.Add("main.mf", Packing.Work3Wrap(ManifestBytes(folders.Keys.Zip(folderManifests, Tuple.Create))));
			content.MainManifestHash = main.Hash;
			content.FileCount = listed.Count;
			content.FolderCount = folders.Count;
			return content;
		}

		/// <summary>The binary form the client asks for a plain file under, or null when it has none.</summary>
		private static byte[] PackBinary(string path, byte[] bytes, Action<string> log, out string binaryPath)
		{
			binaryPath = null;
			string extension = Path.GetExtension(path);
			byte[] packed;
			switch (extension)
			{
				case ".csv":
					packed = BinaryCsv.Pack(bytes, path, log);
					break;
				case ".xml":
				case ".fnt":
					// RxBitmapFont is an RxAssetXML: its binary form is the XML node stream.
					packed = BinaryXml.Pack(bytes);
					break;
				case ".json":
					packed = BinaryJson.Pack(bytes, path, log);
					break;
				default:
					return null;
			}
			// As RxAssetCSV_Binary.GetMappedURL: "binary/" + url.replace(".csv", ".bcsv") (first occurrence).
			binaryPath = "binary/" + ReplaceFirst(path, extension, ".b" + extension.Substring(1));
			return Packing.Work3Wrap(packed);
		}

		private static string ReplaceFirst(string text, string find, string replacement)
		{
			int at = text.IndexOf(find, StringComparison.Ordinal);
			return at < 0 ? text : text.Substring(0, at) + replacement + text.Substring(at + find.Length);
		}

		private Item Add(string path, byte[] bytes)
		{
			string hash;
			using (SHA1 sha = SHA1.Create())
			{
				byte[] named = Encoding.UTF8.GetBytes(path + "\n");
				sha.TransformBlock(named, 0, named.Length, null, 0);
				sha.TransformFinalBlock(bytes, 0, bytes.Length);
				hash = Convert.ToHexString(sha.Hash).ToLowerInvariant().Substring(0, 20);
			}
			var item = new Item { Path = path, Hash = hash, Bytes = bytes };
			if (!m_byHash.ContainsKey(hash))
			{
				m_byHash[hash] = item;
			}
			return item;
		}

		private static byte[] ManifestBytes(IEnumerable<Tuple<string, Item>> records)
		{
			var output = new MemoryStream();
			var writer = new BigEndianWriter(output);
			foreach (Tuple<string, Item> record in records)
			{
				byte[] path = Encoding.UTF8.GetBytes(record.Item1);
				if (path.Length > 255) throw new InvalidDataException("path longer than 255 bytes: " + record.Item1);
				writer.U8(path.Length);
				writer.Bytes(path);
				writer.Bytes(Encoding.ASCII.GetBytes(record.Item2.Hash));
				writer.U32((uint)record.Item2.Bytes.Length);
			}
			return output.ToArray();
		}

		/// <summary>game.RxMain.PathFunction: the manifest folder of a path.</summary>
		public static string FolderOf(string path)
		{
			const string charPartsJHPath = "ui/fonts/characters/ms_jhenghei";
			int pathSegmentEnd = path.IndexOf('/');
			if (pathSegmentEnd == -1)
			{
				return "root";
			}
			int specialEnd;
			if (path.StartsWith("maps", StringComparison.Ordinal) || path.StartsWith("items", StringComparison.Ordinal))
			{
				specialEnd = path.IndexOf('/', pathSegmentEnd + 1);
				return Substring(path, 0, specialEnd);
			}
			if (path.StartsWith(charPartsJHPath, StringComparison.Ordinal))
			{
				int folderNameStart = charPartsJHPath.Length + 1;
				int folderNameEnd = folderNameStart <= path.Length ? path.IndexOf('/', folderNameStart) : -1;
				return "ms_jhenghei-" + Substring(path, folderNameStart, folderNameEnd) + "/";
			}
			return path.Substring(0, pathSegmentEnd);
		}

		/// <summary>ActionScript String.substring: negative indices count as 0, indices past the end as the length,
		/// and the two are swapped when the start is past the end.</summary>
		private static string Substring(string text, int start, int end)
		{
			start = Math.Min(Math.Max(start, 0), text.Length);
			end = Math.Min(Math.Max(end, 0), text.Length);
			if (start > end)
			{
				int swap = start;
				start = end;
				end = swap;
			}
			return text.Substring(start, end - start);
		}
	}
}
