// Stands in for the content host's bundle packer: packs the files of a folder named <name>.bdl under the content
// folder (e.g. cdn/bundles/glsl-shaders.bdl/) into the bundle the client's game.asset.RxAssetBundle reads at that
// path. Layout (big-endian, before RxSPF.Work3 wrapping): i16 file count, then per file a byte name length, the
// name (its path inside the folder), a 24-bit size (high byte, then u16) and the bytes. The client registers each
// file as an asset under its name and parses it as its loader would with the binary format on: .xml and .json go
// through RxAssetXML and RxAssetJSON, which then read the binary forms, so those are packed as such; .csv is read
// as text (RxAssetCSV_Text); .vsh/.psh shaders are taken as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Server.Cdn
{
	public static class Bundle
	{
		/// <summary>The bundle (not yet Work3-wrapped) of the given files, keyed by their names in the bundle.</summary>
		public static byte[] Pack(IList<KeyValuePair<string, byte[]>> files, string bundleName, Action<string> warn)
		{
			var output = new MemoryStream();
			var writer = new BigEndianWriter(output);
			if (files.Count > short.MaxValue) throw new InvalidDataException(bundleName + ": too many files");
			writer.U16(files.Count);
			foreach (KeyValuePair<string, byte[]> file in files)
			{
				string name = file.Key;
				byte[] bytes = file.Value;
				string extension = Path.GetExtension(name);
				if (extension == ".xml")
				{
					bytes = Packing.Work3Wrap(BinaryXml.Pack(bytes));
				}
				else if (extension == ".json")
				{
					bytes = Packing.Work3Wrap(BinaryJson.Pack(bytes, bundleName + "/" + name, warn));
				}
				else if (extension != ".csv" && extension != ".vsh" && extension != ".psh")
				{
					warn(bundleName + ": " + name + " has an extension the client's bundle reader does not take");
				}
				byte[] nameBytes = Encoding.UTF8.GetBytes(name);
				// The client reads the name length and the size's high byte as signed bytes.
				if (nameBytes.Length > 127) throw new InvalidDataException(bundleName + ": name too long: " + name);
				if (bytes.Length > 0x7FFFFF) throw new InvalidDataException(bundleName + ": file too large: " + name);
				writer.U8(nameBytes.Length);
				writer.Bytes(nameBytes);
				writer.U24(bytes.Length);
				writer.Bytes(bytes);
			}
			return output.ToArray();
		}
	}
}
