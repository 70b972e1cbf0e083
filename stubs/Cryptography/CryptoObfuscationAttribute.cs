// Stand-in for the obfuscator's marker attribute: it marks members for the obfuscation tool and does nothing at run time.
using System;

namespace Cryptography
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public sealed class CryptoObfuscationAttribute : Attribute
    {
    }
}
