/*
 * Keeps running totals for one asset category: an item count, file, CPU and GPU sizes, and a
 * reference count, each an unsigned 32-bit field that starts at zero.
 */
using System;
using PlayScript;

using flash.events;
using flash.utils;
using engine.core;
using engine.math;

namespace _AS3_RxAsset_23
{
	public partial class AssetTypeStats : _root.Object
	{
		public uint m_totalCount;
		public uint m_totalSizeFile;
		public uint m_totalSizeCPU;
		public uint m_totalSizeGPU;
		public uint m_totalReferences;
		
		public AssetTypeStats()
		{
			m_totalCount = 0;
			m_totalSizeFile = 0;
			m_totalSizeCPU = 0;
			m_totalSizeGPU = 0;
			m_totalReferences = 0;
		}
	}
}
