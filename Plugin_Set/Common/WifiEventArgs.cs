using System;
using System.Runtime.CompilerServices;

namespace Plugin_Set.Common
{
	/// <summary>
	/// Event data with a settable result, reason and end flag; the empty constructor leaves them
	/// null, null and false.
	/// </summary>
	public class WifiEventArgs : EventArgs
	{
		/// <summary>
		/// Nullable, so an unset result stays distinct from false.
		/// </summary>
		public bool? Result { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public string Reason { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public bool End { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WifiEventArgs()
		{
		}
	}
}
