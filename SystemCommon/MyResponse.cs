namespace SystemCommon
{
    /// <summary>
    /// The reply of DefaultRequestClient.DoExecute: Body is the text the server sent, ErrorMsg is
    /// "" on success and tells what failed otherwise.
    /// </summary>
    public class MyResponse
    {
        public string Body { get; set; } = "";

        public string ErrorMsg { get; set; } = "";
    }
}
