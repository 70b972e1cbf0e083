// Stand-in for the protector's hidden-string table: it decodes nothing and gives back the number it is
// asked for, as text, so equal numbers still give equal strings.
namespace e5d1OZESgxkHKTAiuF
{
    internal static class eqqrt5LE3cVaS2s6Kr
    {
        internal static string e8Z2cyNK3(int id)
        {
            return id.ToString();
        }
    }
}
