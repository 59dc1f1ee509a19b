/*
 * Bundles a delegate with an argument array; either may be omitted, leaving that field null.
 */
using _root;
using System;
namespace _AS3_RxServerHostedTabularGameData_969 {
    public class RequestCallback : _root.Object {
        public Delegate callback;
        public _root.Array @params;
        public RequestCallback(Delegate func = null, _root.Array @params = null) {
this.callback = func;
            this.@params = @params;
        }
    }
}
