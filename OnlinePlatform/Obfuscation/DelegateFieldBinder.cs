/*
 * For a type given by its TypeDef row number, fills each of its public fields, with no target
 * object, with a delegate of that type. The delegate's method is resolved from the manifest
 * module, using the field's metadata token plus 0x06000000 as the method token.
 */
using System;
namespace OnlinePlatform.Obfuscation
{
    internal class DelegateFieldBinder
    {
        internal static System.Reflection.Module module;

        static DelegateFieldBinder()
        {
            module = typeof(DelegateFieldBinder).Assembly.ManifestModule;
        }

        [System.Reflection.Obfuscation]
        internal static void BindDelegateFields(int typeToken)
        {
            System.Type type = DelegateFieldBinder.module.ResolveType(33554432 + typeToken);
            foreach (var f in type.GetFields())
            {
                System.Reflection.MethodInfo t = (System.Reflection.MethodInfo)DelegateFieldBinder.module.ResolveMethod(f.MetadataToken + 100663296);
                f.SetValue(null, System.MulticastDelegate.CreateDelegate(type, t));
            }
        }
        internal delegate void ObjectCallback(object o);
    }
}
