// Stand-in for Android.Util.ComplexUnitType of Mono.Android (Xamarin.Android): units of a dimension.
namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5,
	}
}
