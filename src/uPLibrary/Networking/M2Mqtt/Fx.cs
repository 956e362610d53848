/*
 * Starts a new foreground thread for a delegate, or blocks the calling thread for a number of
 * milliseconds.
 */
using System.Threading;

namespace uPLibrary.Networking.M2Mqtt
{
	public class Fx
	{
		public static void StartThread(ThreadStart threadStart)
		{
			Thread thread = new Thread(threadStart);
			thread.Start();
			
		}

		public static void SleepThread(int millisecondsTimeout)
		{
			Thread.Sleep(millisecondsTimeout);
		}
	}
}
