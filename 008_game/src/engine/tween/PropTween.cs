/*
 * Doubly linked list node for one tweened property, holding its target, property name, start value
 * and change. Passing nextNode links the new node in front of it in both directions. The new
 * node's prevNode stays null.
 */
using System;
using PlayScript;

using Dynamic = PlayScript.Dynamic;

using flash._classes;



namespace engine.tween
{
	public class PropTween : _root.Object
	{
		public object target;
		public string  property;
		public double  start = double.NaN;
		public double  change = double.NaN;
		public string  name;
		public bool    isPlugin;
		public PropTween nextNode;
		public PropTween prevNode;
		
		public PropTween(
			object   target,
			string   property,
			double   start,
			double   change,
			string   name,
			bool     isPlugin,
			PropTween nextNode = null)
		{
			this.target = target;
			this.property = property;
			this.start = start;
			this.change = change;
			this.name = name;
			this.isPlugin = isPlugin;
			
			if(nextNode != null)
			{
				nextNode.prevNode = this;
				this.nextNode = nextNode;
			}
		}
	}
}
