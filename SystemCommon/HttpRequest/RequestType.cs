namespace SystemCommon.HttpRequest
{
    /// <summary>
    /// How DefaultRequestClient.DoExecute sends its parameters. Default, GET and Stable put them
    /// in the query string (Stable tries up to three times before it gives up); Post and POST send
    /// them form-encoded in the body; Json sends them as one JSON object in the body.
    /// </summary>
    public enum RequestType
    {
        Default,
        GET,
        POST,
        Post = POST,
        Json,
        Stable
    }
}
