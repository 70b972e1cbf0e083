using System.IO;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>The file server: GET /files/&lt;path&gt; serves data/files/&lt;path&gt;.</summary>
        private void RegisterFiles()
        {
            Route(r => r.Path.StartsWith("/files/"), r =>
            {
                var path = Path.GetFullPath(Path.Combine(DataDirectory, "files", r.Path.Substring("/files/".Length)));
                return path.StartsWith(Path.GetFullPath(Path.Combine(DataDirectory, "files"))) && File.Exists(path)
                    ? Response.File(File.ReadAllBytes(path))
                    : Response.NotFound();
            });
        }
    }
}
