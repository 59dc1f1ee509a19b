/*
 * Reports GameKit as ready without any sign-in step; OnReady runs a non-null callback at once.
 */
using System;
using PlayScript;

namespace engine.ps
{
    public class RxGameKit_PS : RxGameKit
    {
        public RxGameKit_PS() {
        }
		
		public override void OnReady(Delegate callback)
        {
            if (callback != null) {
                callback.DynamicInvoke();
            }
        }
	}
}
