/*
 * Static helpers built on Math.random: one maps it to an inclusive integer range, and the other
 * fills a vector with a shuffled permutation of its indices.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using PlayScript.BuiltIn;
using PlayScript.RegExp;
using PlayScript.DynamicRuntime;
using _root;
using Object = _root.Object;
using Math = _root.Math;

namespace engine
{
	namespace math
	{
		public unsafe class RxRandomNumber : Object
		{
			public RxRandomNumber()
			{

			}


			/// <summary>
			/// Get a random integer between min and max inclusively
			/// </summary>
			public static int GetRandomIntegerInRange(int min, int max)
			{
				// Example with min = 2 and max = 4: random * 3 lies in [0, 3), and adding 2 and
				// flooring gives 2, 3 or 4.
				return (int)(Math.floor(min + Math.random() * (max - min + 1)));
			}

			public static void FillVectorWithRandomUniqueIntegers(Vector<int> v)
			{
				int n = (int)v.length;

				for (int i = 0; i < n; i++)
				{
					v[i] = i;
				}

				// Fisher-Yates shuffle: j is drawn from 0..i. A length of 0 or 1 leaves the vector
				// unshuffled.
				for (int i = n-1; i > 0; i--)
				{		
					int j = (int)(Math.random()*(i + 1));
					int swap = v[i];
					v[i] = v[j];
					v[j] = swap;
				}
			}
		}
	}
}
