/*
 * Loads an asset whose bytes pack several files together and turns each packed file into its own
 * child asset, chosen by file extension. Load reuses a registered bundle for the url or creates
 * one, then queues it. Parse first transforms the buffer in place with RxSPF.Work3 and then reads
 * the layout: a 16-bit file count, and per file a name-length byte, the UTF name, a 24-bit size
 * and the raw bytes.
 */
using System;

using flash.events;
using flash.utils;
using PlayScript;


using engine.asset;
using engine.core;
using engine.loader;

namespace game.asset
{	
	public class RxAssetBundle : RxAsset
	{
		public RxAssetBundle()
		{
		}

		//return true if files can be loaded from seperate bundle files
		public static bool IsActive()
		{
			return RxFileManifest.IsEnabled() || RxLaunchParameters.GetBoolean("useBundles");
		}

		public static RxAssetBundle Load(string url, int priority=3)
		{
			var asset = Lookup(url);
			RxAssetBundle bundle = (null != asset) ? asset : new RxAssetBundle();
			if(RxLaunchEnvironment.IsLocal())
			{
				// In a local environment, I/O errors for the bundle are suppressed.
				bundle.SuppressIOError(true);
			}
			
			bundle.Queue(url, priority);
			return bundle;
		}
		
		public static RxAssetBundle Lookup(string url)
		{
			return LookupWithType(url, typeof(RxAssetBundle)) as RxAssetBundle;
		}

		override protected bool Parse(ByteArray data, int size)
		{
			RxSPF.Work3(data);
			// A buffer that is empty after the transform is flagged corrupt. Parse still returns
			// true.
			if(0 == data.length)
			{
				FlagAsCorrupt();
				return true;
			}

			RxAsset s;
			int fnlen;
			string fname;
			int hbyte;
			int sizesp;
			int fsize;
			ByteArray fdata;
			int numBundledFiles = data.readShort();
			for(int i=0; i<numBundledFiles; ++i)
			{
				//file name
				fnlen = data.readByte();
				fname = data.readUTFBytes((uint)fnlen);
				
				//size
				hbyte = data.readByte();
				// readShort is signed, so masking recovers the low 16 bits. For example, a high
				// byte of 1 and a short read as -32768 gives 65536 + 32768 = 98304.
				sizesp = data.readShort() & (0xFFFF);
				fsize = (hbyte<<16)+sizesp;
				
				//file bytes
				fdata = new ByteArray();
				data.readBytes(fdata, 0, (uint)fsize);
				
				// The extension runs from the last dot and includes it. "a-vfx.xml" gives ".xml",
				// and the "-vfx.xml" check then picks a VFX asset.
				int posesep = String.lastIndexOf(fname, ".");
				if(posesep != -1)
				{
					var ext = String.substr(fname, posesep);
					switch(ext)
					{
						case ".xml":
							if(String.indexOf(fname, "-vfx.xml", 0) != -1)
							{
								s = new RxAssetVFX();
								((RxAsset)s).SetAssetManager(m_assetManager);
								((RxAsset)s).InitFromByteArray(fname, fdata, fsize);
							}
							else
							{
								s = new RxAssetXML();
								((RxAsset)s).SetAssetManager(m_assetManager);
								((RxAsset)s).InitFromByteArray(fname, fdata, fsize);
							}

							break;
						case ".csv":
							s = new RxAssetCSV_Text();
							((RxAsset)s).SetAssetManager(m_assetManager);
							((RxAsset)s).InitFromByteArray(fname, fdata, fsize);
							break;
						case ".json":
							s = new RxAssetJSON();
							((RxAsset)s).SetAssetManager(m_assetManager);
							((RxAsset)s).InitFromByteArray(fname, fdata, fsize);
							break;
						case ".vsh":
						case ".psh":
							// Shader assets are created without an asset manager being set.
							s = new RxAssetShader();
							((RxAsset)s).InitFromByteArray(fname, fdata, fsize);
							break;
						default:
							// A file with an unsupported or missing extension is only logged. Its
							// bytes were already read, so the next record still starts in the
							// right place.
							RxLog.Error("Bundled file " + fname + " contains an unsupported extension", null);
							break;
					}
				}
				else
				{
					RxLog.Error("RxAssetBundle: Bundled file " + fname + " is missing file extension", null);
				}
			}
			
			data.clear();
			return true;
		}
	}
}
