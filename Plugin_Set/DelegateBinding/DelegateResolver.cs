/*
 * Fills each public static field of a delegate type, found by its TypeDef row, with a delegate of
 * that type bound to the method whose token shares the field's row. The static constructor caches
 * the module first.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DelegateBinding
{
	internal class DelegateResolver
	{
		internal delegate void ObjectCallback(object o);

		internal static Module module;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeDelegates(int typemdt)
		{
			System.Type t = module.ResolveType(0x02000000 + typemdt);
			foreach (System.Reflection.FieldInfo f in t.GetFields())
			{
				// Adding 0x06000000 to a field token gives a MemberRef token with the same row,
				// for example 0x04000003 becomes 0x0A000003.
				System.Reflection.MethodInfo method = (System.Reflection.MethodInfo)module.ResolveMethod(f.MetadataToken + 0x06000000);
				f.SetValue(null, System.Delegate.CreateDelegate(t, method));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DelegateResolver()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DelegateResolver()
		{
			module = typeof(DelegateResolver).Assembly.ManifestModule;
		}
	}
}
