/*
 * Holds one named list group: header data, its item collection and an open flag.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;

namespace game.ui.data
{
	public class RxBountyListGroupData : _root.Object
	{
		public string groupName;
		public object headerData;
		public RxArrayCollection viewData;
		public bool open;
	}
}
