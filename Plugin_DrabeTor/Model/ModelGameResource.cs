/*
 * A plain data holder pairing a Name string with a Url string, with no behavior of its own.
 */
namespace Plugin_DrabeTor.Model
{
    public class ModelGameResource
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
