using System;
using System.Dynamic;
using PlayScript;
using PlayScript.BuiltIns;
using PlayScript.Dynamic;
using _root=_AS3._AS3_;
using _AS3_RxTextLabel_1225;


using flash=game.flash;
namespace _AS3_RxTextLabel_1225
{
	public partial class SmoothingEntry : _root.Object
	{
		public int pointSize;
		public object smoothingValues = _root.Object_fn.Object();
	}
}
