/*
 * Adds a List resize extension that trims from the front and pads at the end with factory-made
 * items.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core.Network
{
	public static class SerializationHelpers
	{
		public static void Resize<T>(this List<T> list, int size, Func<T> defaultValue)
		{
			if (list.Count > size)
			{
				var overCount = list.Count - size;
				for (int i = 0; i < overCount; i++)
				{
					// Removing index 0 keeps the tail: resizing [a,b,c,d] to 2 gives [c,d].
					list.RemoveAt(0);
				}
			}
			else if (list.Count < size)
			{
				var overCount = size - list.Count;
				for (int i = 0; i < overCount; i++)
				{
					list.Add(defaultValue());
				}
			}
		}
	}
}
