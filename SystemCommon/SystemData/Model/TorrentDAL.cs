/*
 * Keeps the download tasks as one serialized list in a file under the user's application data
 * folder. Every change loads the whole list, edits it in memory and writes it all back. All three
 * methods take the same static lock, so writers in this process do not overwrite each other's
 * changes. UpdateOrInsert's nested call into SelectAllTorrents re-enters that lock on the same
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SystemCore;

namespace SystemData.Model
{
    /// <summary>
    /// BT下载任务的存储: the torrents in one XML file (StorePath), keyed by UniqueCode.
    /// </summary>
    public class TorrentDAL
    {
        public static string StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PP2014", "torrents.xml");

        private static readonly object SyncRoot = new object();

        public List<Torrent> SelectAllTorrents()
        {
            lock (SyncRoot)
            {
                // A null load becomes an empty list, so callers never get null.
                return XMLHelper<List<Torrent>>.LoadFromFile(StorePath) ?? new List<Torrent>();
            }
        }

        public void UpdateOrInsert(Torrent torrent)
        {
            lock (SyncRoot)
            {
                var torrents = SelectAllTorrents();
                // A result of -1 means no stored task has this key.
                var index = torrents.FindIndex(x => x.UniqueCode == torrent.UniqueCode);
                if (index < 0)
                {
                    torrents.Add(torrent);
                }
                else
                {
                    torrents[index] = torrent;
                }
                XMLHelper<List<Torrent>>.SaveToFile(torrents, StorePath);
            }
        }

        public void Delete(string uniqueCode, string name)
        {
            lock (SyncRoot)
            {
                var torrents = SelectAllTorrents();
                // Only entries whose key and name both match are removed; an entry with the same
                // key and a different name stays.
                torrents.RemoveAll(x => x.UniqueCode == uniqueCode && x.Name == name);
                XMLHelper<List<Torrent>>.SaveToFile(torrents, StorePath);
            }
        }
    }
}
