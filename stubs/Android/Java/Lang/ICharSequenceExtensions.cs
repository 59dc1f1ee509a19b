// Stand-in for Java.Lang.ICharSequenceExtensions of Mono.Android: .NET-string helpers on java.lang.CharSequence.
namespace Java.Lang
{
	public static class ICharSequenceExtensions
	{
		public static string SubSequence (this ICharSequence self, int start, int end)
		{
			return self.SubSequenceFormatted (start, end).ToString ();
		}
	}
}
