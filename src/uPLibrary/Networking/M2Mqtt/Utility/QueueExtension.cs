/*
 * Returns the first queue item the predicate accepts, scanning in dequeue order, or null if none
 * match.
 */
using System.Collections.Generic;
using System.Collections;

namespace uPLibrary.Networking.M2Mqtt.Utility
{
	static class QueueExtension
	{
		internal delegate bool QueuePredicate(object item);

		internal static object Get(this Queue queue, QueuePredicate predicate)
		{
			foreach (var item in queue)
			{
				if (predicate(item))
					return item;
			}

			return null;
		}
	}
}
