/*
 * RxSocket subclass that only fixes its base constructor arguments and declares callback, hash and
 * length fields.
 */
using System.Collections.Generic;
using flash.utils;
using _root;
using engine.core;
using game.core;
using flash.net;
using flash.events;
using playscript.utils;

namespace engine.network {
	public class RxAMFSocket: RxSocket {
		private Dictionary m_callbacks;
		
		private uint m_hash;
		
		private int m_length;
		
		public RxAMFSocket() : base(0, 0, 15000) {
		}
	}
}
