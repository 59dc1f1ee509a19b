/*
 * Two TextWriter targets for redirected output. NullWriter discards string writes, and LogWriter
 * sends them to the Android debug log, with separate tags for WriteLine and Write.
 */
using System.IO;
using System.Text;
using Android.Runtime;
using Android.Util;

namespace com.torvator.elrato
{
	internal class NullWriter : TextWriter
	{	
		public NullWriter()
		{
		}
		
		public override Encoding Encoding
		{
			get {
				return new ASCIIEncoding();
			}
		}
		
		public override void WriteLine(string message)
		{
			
		}
		
		public override void Write(string message)
		{
		}
	}
	
	internal class LogWriter : TextWriter
	{	
		public LogWriter()
		{
		}
		
		public override Encoding Encoding
		{
			get {
				return new ASCIIEncoding();
			}
		}
		
		public override void WriteLine(string message)
		{
			Log.Debug("elrato",message);
		}
		
		public override void Write(string message)
		{
			Log.Debug("elrato-write",message);
		}
	}
}
