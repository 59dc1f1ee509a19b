/*
 * Holds one test group's name and weight; the weight stays NaN until assigned.
 */
using _root;
using System;
namespace _AS3_RxABTestManager_1011 {
    public class TestGroupRecord : _root.Object {
        public string m_testGroupName;
        public double m_testGroupWeight = double.NaN;
        public TestGroupRecord() {
}
    }
}
