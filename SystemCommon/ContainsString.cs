// Stand-in: the numbers of the hidden strings (see ResourceTool).
namespace SystemCommon
{
    public enum ContainsString
    {
        String_2278 = 2278,
        String_2334 = 2334,
        String_2348 = 2348,
        String_2564 = 2564
    }
}
