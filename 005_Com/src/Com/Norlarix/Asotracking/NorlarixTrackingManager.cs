using System;
using Android.Runtime;

using Java.Interop;


namespace Com.Norlarix.Asotracking
{

	public partial class NorlarixTrackingManager : Java.Lang.Object
	{
	}
}
