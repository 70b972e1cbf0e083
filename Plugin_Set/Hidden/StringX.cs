// Stand-in for the hidden-string table StringX: it decodes nothing; each entry is its own number, as text.
namespace Plugin_Set
{
    internal static class StringX
    {
        internal static readonly string S_9114 = "9114";
        internal static readonly string S_9130 = "9130";
        internal static readonly string R_9176 = "9176";
        internal static readonly string S_10092 = "10092";
    }
}
