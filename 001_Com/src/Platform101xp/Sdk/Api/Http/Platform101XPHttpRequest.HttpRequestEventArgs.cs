/*
 * Event arguments holding the two values passed to a request listener's OnResult, a model as P0
 * and an error as P1, both read-only.
 */
using System;
using Android.Runtime;
using P0 = Com.Platform101xp.Sdk.Api.Model.IPlatform101XPModel;
using P1 = Com.Platform101xp.Sdk.Platform101XPError;

namespace Com.Platform101xp.Sdk.Api.Http {
	public partial class Platform101XPHttpRequest {
		public class HttpRequestEventArgs : EventArgs {
			public HttpRequestEventArgs (P0 p0, P1 p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			P0 p0;
			public P0 P0 {
				get { return p0; }
			}

			P1 p1;
			public P1 P1 {
				get { return p1; }
			}
		}
	}
}
