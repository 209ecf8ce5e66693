/*
 * Builds an instance of T through reflection by calling the constructor that takes exactly one P1
 * argument.
 */
using System;
using System.Reflection;

namespace Zalriro
{
	public class Generics
	{
		public Generics()
		{
		}
		
		public static T Construct<T, P1>(P1 arg)
		{
			ConstructorInfo ci = typeof(T).GetConstructor(new Type[]{ typeof(P1) });
			return (T)ci.Invoke(new object[]{arg});
		}
	}
}
