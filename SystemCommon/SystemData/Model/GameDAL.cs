/*
 * Keeps games, their file records and their patches as three lists in one XML file, linked by
 * GameId. Each change loads the whole store, applies an action and saves it back under one static
 * lock, so no two read-modify-write cycles in this process interleave. Every read loads a fresh
 * copy of the file, so a returned object that is edited does not change the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SystemCore;

namespace SystemData.Model
{
    /// <summary>
    /// 加速器游戏的存储: games, their files and patches in one XML file (StorePath).
    /// </summary>
    public class GameDAL
    {
        /// <summary>
        /// The stored tables.
        /// </summary>
        public class Store
        {
            public List<GameInfo> Games = new List<GameInfo>();
            public List<GameInfoDetail> Details = new List<GameInfoDetail>();
            public List<GamePatch> Patches = new List<GamePatch>();
        }

        public static string StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PP2014", "games.xml");

        private static readonly object SyncRoot = new object();

        private static Store Load()
        {
            return XMLHelper<Store>.LoadFromFile(StorePath) ?? new Store();
        }

        /// <summary>
        /// Every write method here goes through Change: load, edit and save all happen inside
        /// SyncRoot.
        /// </summary>
        private static void Change(Action<Store> change)
        {
            lock (SyncRoot)
            {
                var store = Load();
                change(store);
                XMLHelper<Store>.SaveToFile(store, StorePath);
            }
        }

        public List<GameInfo> SelectAllGames()
        {
            lock (SyncRoot)
            {
                return Load().Games;
            }
        }

        public GameInfo SelectGame(int gameId)
        {
            // Returns null when no stored game has this id.
            return SelectAllGames().FirstOrDefault(x => x.GameId == gameId);
        }

        public List<GameInfoDetail> SelectGameDetails(GameInfo game)
        {
            lock (SyncRoot)
            {
                // Files come back in Sequence order; for example, stored sequences 2, 0, 1 are
                // returned as 0, 1, 2.
                return Load().Details.Where(x => x.GameId == game.GameId).OrderBy(x => x.Sequence).ToList();
            }
        }

        public GamePatch SelectGamePatch(GameInfo game)
        {
            lock (SyncRoot)
            {
                return Load().Patches.FirstOrDefault(x => x.GameId == game.GameId);
            }
        }

        /// <summary>
        /// Saves a game with its files and patch (may be null), replacing an earlier record of
        /// the same GameId.
        /// </summary>
        public void Insert(GameInfo game, List<GameInfoDetail> details, GamePatch patch)
        {
            Change(store =>
            {
                // Removing first makes Insert replace an earlier record: a repeated GameId leaves
                // one game with only its new files and patch.
                Remove(store, game.GameId);
                store.Games.Add(game);
                // Each detail is copied with the game's GameId, so the caller's detail objects
                // need not carry it; Percent is not copied and is stored as 0.
                store.Details.AddRange(details.Select(x => new GameInfoDetail { GameId = game.GameId, DownloadUrl = x.DownloadUrl, R1 = x.R1, Sequence = x.Sequence, HTask = x.HTask, IsDownloadCompleted = x.IsDownloadCompleted }));
                if (patch != null)
                {
                    // The patch is stored as given, and later lookups match its own GameId.
                    store.Patches.Add(patch);
                }
            });
        }

        public void UpdateGamePauseStatus(GameInfo game)
        {
            // Only IsPause is copied onto stored games with this GameId; the other fields of the
            // passed game are ignored.
            Change(store => store.Games.Where(x => x.GameId == game.GameId).ToList().ForEach(x => x.IsPause = game.IsPause));
        }

        public void UpdateGameDeleteStatus(GameInfo game)
        {
            Change(store => store.Games.Where(x => x.GameId == game.GameId).ToList().ForEach(x => x.NeedDeleted = game.NeedDeleted));
        }

        public void Delete(int gameId)
        {
            Change(store => Remove(store, gameId));
        }

        private static void Remove(Store store, int gameId)
        {
            // The game, its files and its patch are removed together, so no file or patch record
            // is left for the id.
            store.Games.RemoveAll(x => x.GameId == gameId);
            store.Details.RemoveAll(x => x.GameId == gameId);
            store.Patches.RemoveAll(x => x.GameId == gameId);
        }
    }
}
