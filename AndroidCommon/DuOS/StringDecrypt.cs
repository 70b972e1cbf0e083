// Stand-in for the string table the obfuscator hid this part's strings in (StringDecrypt.Decrypt(int)
// and int.ToLetter()). It decodes nothing: it returns the number it is given, as text, so equal
// numbers still give equal strings.
namespace AndroidCommon.DuOS
{
    public static class StringDecrypt
    {
        public static string Decrypt(int id)
        {
            return id.ToString();
        }

        public static string ToLetter(this int id)
        {
            return Decrypt(id);
        }
    }
}
