// Stand-in for the string table the obfuscator hid strings in (ResourceTool.GetResourceString(ContainsString.String_*)).
// It decodes nothing: it returns the number it is given, as text, so equal numbers still give equal strings.
namespace SystemCommon
{
    public static class ResourceTool
    {
        public static string GetResourceString(ContainsString id)
        {
            return ((int)id).ToString();
        }
    }
}
