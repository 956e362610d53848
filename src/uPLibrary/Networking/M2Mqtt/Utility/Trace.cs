/*
 * Routes diagnostic messages to one pluggable WriteTrace delegate, filtered by a level mask.
 * Nothing is written until TraceListener is set.
 */
using System.Diagnostics;

namespace uPLibrary.Networking.M2Mqtt.Utility
{
	
	public delegate void WriteTrace(string format, params object[] args);

	public static class Trace
	{
		/// <summary>
		/// Mask of enabled levels. A message passes when its level shares at least one bit with
		/// this mask, so the bitwise AND must be non-zero.
		/// </summary>
		public static TraceLevel TraceLevel;

		public static WriteTrace TraceListener;

		/// <summary>
		/// Because of Conditional("DEBUG"), calls to Debug, arguments included, are dropped
		/// wherever the calling code is built without DEBUG.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Debug(string format, params object[] args)
		{
			if (TraceListener != null)
				TraceListener(format, args);
		}

		/// <summary>
		/// The overloads differ only in how many arguments they forward. This one passes format
		/// alone, so the listener receives an empty argument array.
		/// </summary>
		public static void WriteLine(TraceLevel level, string format)
		{
            if (TraceListener != null)
            { 
                if (((TraceLevel & level) > 0))
                {
                    TraceListener(format);
                }
            }
        }

		public static void WriteLine(TraceLevel level, string format, object arg1)
		{
            if (TraceListener != null)
			{ 
                if (((TraceLevel & level) > 0))
				{
                    TraceListener(format, arg1);
                }
            }
        }

		public static void WriteLine(TraceLevel level, string format, object arg1, object arg2)
		{
            if (TraceListener != null)
            {
                if (((TraceLevel & level) > 0))
                {
                    TraceListener(format, arg1, arg2);
                }
            }
        }

		public static void WriteLine(TraceLevel level, string format, object arg1, object arg2, object arg3)
		{
            if (TraceListener != null)
            {
                if (((TraceLevel & level) > 0))
                {
                    TraceListener(format, arg1, arg2, arg3);
                }
            }
        }
	}
}
