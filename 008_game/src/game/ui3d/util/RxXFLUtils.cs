/*
 * Reads symbol and frame entries out of dynamically typed library and layer objects, and walks a
 * tree of RxUI3DElement nodes either to tally element kinds or to build an indented text dump.
 * Both tree walks recurse through getChildAt. The counting walk passes one shared tally object
 * through every call.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.debug;

namespace game.ui3d.util
{
	public class RxXFLUtils : _root.Object
	{
		public static object GetSymbolInfoFromLibrary( string symbolName, object symbolLibrary )
		{
			dynamic symbols = ((dynamic)symbolLibrary).symbols;
			// A missing or falsy symbols table returns null instead of attempting a lookup.
			if( PSConverter.ToBoolean( (object)symbols))
			{
				return symbols[ symbolName];
			}
			return null;
		}

		public static object GetFrameFromLayer( object layer, int targetFrame )
		{
			dynamic frame = null;
			_root.Array frames = ((dynamic)layer)["frames"] as _root.Array;
			if( frames != null)
			{
				int j = 0;
				for ( j = 0; j < frames.length; j++ )
				{
					frame = frames[ j];
					if( frame.index == targetFrame)
					{
						break;
					}
				}
				// j reaches frames.length only when no frame index matches; for example, frames
				// indexed 0, 1 and 2 with target 5 return null.
				if( j == frames.length)
				{
					return null;
				}
			}
			return frame;
		}

		public static object CountChildren( RxUI3DElement root, object ret = null )
		{
			RxUI3DElement child;
			string chars;

			// The top-level call creates the tally with sum at 1 for the root itself, and
			// recursive calls add to that same object.
			if( !PSConverter.ToBoolean( ret))
			{
				ret = new ExpandoObject
				{
					{ "sum", 1 }
					, { "containers", 0 }
					, { "scale9", 0 }
					, { "sprite", 0 }
					, { "textLabel", 0 }
					, { "textCharCount", 0 }
				};
			}

			// Debug panels and everything below them are left out of the counts.
			if( root is RxDebugPanel)
			{
				return ret;
			}

			dynamic counts = ret;

			for ( int i = 0; i < root.numChildren; i++)
			{
				child = root.getChildAt( i);
				if( child.visible)
				{
					CountChildren( child, ret);
				}
			}
			if( root.numChildren > 0)
			{
				// sum adds every child, visible or not, though only visible children are recursed
				// into.
				counts.sum += root.numChildren;
			}

			if( root is RxBitmap)
			{
				if( (root as RxBitmap).GetScaleRect() != null)
				{
					counts.scale9 += 1;
				}
				else
				{
					counts.sprite += 1;
				}
			}
			else if( root is RxTextLabel)
			{
				counts.textLabel += 1;
				chars = (root as RxTextLabel).text;
				counts.textCharCount += !string.IsNullOrEmpty( chars) ? chars.Length : 0;
			}
			else
			{
				counts.containers += 1;
			}

			return ret;
		}

		public static string TraceDisplayTree( RxUI3DElement root, _root.Array props = null, string prefix = "", bool onlyVisible = true )
		{
			string propName;
			string ret = prefix + root.name;
			if( root.IsRenderable())
			{
				// An asterisk marks renderable nodes, and each nesting level adds two spaces to
				// prefix.
				ret = "*" + ret;
			}
			if( root.mouseEnabled)
			{
				ret += " (mouseEnabled)";
			}
			if( root.mouseChildren)
			{
				ret += " (mouseChildren)";
			}

			if( props != null)
			{
				ret += ":";
				foreach( object value in props)
				{
					propName = PSConverter.ToString( value);
					if( root.hasOwnProperty( propName))
					{
						ret += " " + propName + ": " + ((dynamic)root)[ propName] + "\n";
					}
				}
			}

			ret += "\n";
			int n = (int)root.numChildren;
			for ( int i = 0; i < n; i++)
			{
				RxUI3DElement c = root.getChildAt( i);
				if( !onlyVisible || c.visible)
				{
					ret += TraceDisplayTree( c, props, prefix + "  ", onlyVisible);
				}
			}

			return ret;
		}
	}
}
