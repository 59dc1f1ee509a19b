/*
 * Pairs a test group name with its weight, which stays NaN until assigned.
 */
namespace _AS3_RxABTestManager_952
{
	public class TestGroupRecord : _root.Object
	{
		public string m_testGroupName;
		public double m_testGroupWeight = double.NaN;
		public    TestGroupRecord()
		{
		}
	}
}
