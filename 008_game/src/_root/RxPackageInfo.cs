/*
 * Returns a new engine XML node built from null on each GetXMLNode call.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.text;
using flash.filters;

namespace _root{
public class RxPackageInfo : Object{
	public RxPackageInfo(){}

	static public engine.core.RxXMLNode GetXMLNode()
	{
		return new engine.core.RxXMLNode(null);
	}

}
}
