/*
 * Named byte widths of short, int, bool and byte, matching BitConverter's output.
 */
namespace OnlinePlatform.Utils
{
    public class StructSize
    {
        public const int ShortSize = 2;
        public const int IntSize = 4;
        public const int BoolSize = 1;
        public const int ByteSize = 1;
    }
}
