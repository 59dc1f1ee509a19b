/*
 * A socket subclass that only fixes its base constructor arguments at zero, zero and 15000.
 */
using engine.network;

namespace game.network {
	public class RxAutomatedClient : RxSocket {
		// ------------------------------------------------------------------------------
		public RxAutomatedClient() : base( 0u, 0u, 15000 ) {
		}
	}
}
