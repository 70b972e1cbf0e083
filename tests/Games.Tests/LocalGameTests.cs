/*
 * Tests here import, rate and delete games through MainHelper and check both the in-memory
 * LocalGameHelper.LocalGames and the XML files on disk. On disk, each game folder holds a
 * local.xml record, and LGPath holds the list of folders. NewImport gives every test a new
 * temporary folder, while the shared list keeps growing across tests. The static constructor sets
 * XDG_CONFIG_HOME only when it is still unset, so a folder already chosen, for example by
 * DownloaderTests, stays in use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Plugin_LocalGame.Common;
using SystemCommon.SysModel;
using SystemCore;
using WiiCommon;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The local games plug-in (008) and WiiCommon (004): importing, rating and deleting through
    /// MainHelper as the screens call it, with the game list under a temporary application data
    /// folder. LocalGameHelper is static, so this class shares a collection with DownloaderTests.
    /// </summary>
    [Collection("LocalGameHelper")]
    public class LocalGameTests
    {
        static LocalGameTests()
        {
            // Set only when missing, because LocalGameHelper is static and must keep one
            // application data folder for the whole process.
            if (Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") == null)
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "localgame-" + Guid.NewGuid().ToString("N"))).FullName);
            }
        }

        /// <summary>A game folder holding one disc image, recorded as the import screen records it.</summary>
        static LocalGame NewImport()
        {
            // A new GUID-named folder per call keeps each imported game's path unique.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "localgame-" + Guid.NewGuid().ToString("N"))).FullName;
            var file = Path.Combine(folder, "game.ISO");
            // An empty file is enough; the import reads only its path.
            File.WriteAllText(file, "");
            // PosterPath is joined with a backslash, as the library joins its paths.
            return new LocalGame { Id = Guid.NewGuid().ToString(), Name = "游戏", ChineseName = "游戏", Size = "200M", Path = folder, StartUpPath = file, PosterPath = folder + "\\poster.png", IsImport = true };
        }

        [Fact]
        public void ImportSavesRecordAndList()
        {
            var game = NewImport();

            // Returns true for a folder that is not yet listed.
            Assert.True(MainHelper.ImportLocalGame(game));

            // The import writes the record as local.xml inside the game folder.
            var record = XMLHelper<LocalGame>.LoadFromFile(game.Path + "\\local.xml");
            Assert.Equal(game.Id, record.Id);
            Assert.Equal(game.StartUpPath, record.StartUpPath);
            Assert.True(record.IsImport);
            Assert.Contains(game.Path, XMLHelper<List<string>>.LoadFromFile(LocalGameHelper.LGPath));
            Assert.Contains(game, LocalGameHelper.LocalGames);
        }

        [Fact]
        public void RatingIsStoredInTheRecord()
        {
            var game = NewImport();
            MainHelper.ImportLocalGame(game);

            // A rating of 4 is stored as the string "4" in local.xml and read back as the number 4
            // by GetScore.
            MainHelper.RateLocalGame(game, 4);

            Assert.Equal("4", XMLHelper<LocalGame>.LoadFromFile(game.Path + "\\local.xml").Star);
            Assert.Equal(4, MainHelper.GetScore(game));
        }

        [Fact]
        public void DeleteRemovesItFromTheList()
        {
            var game = NewImport();
            MainHelper.ImportLocalGame(game);

            MainHelper.DeleteLocalGame(game);

            // Deleting drops the game both from the in-memory list and from the folder list on
            // disk.
            Assert.DoesNotContain(game, LocalGameHelper.LocalGames);
            Assert.DoesNotContain(game.Path, XMLHelper<List<string>>.LoadFromFile(LocalGameHelper.LGPath));
        }

        [Fact]
        public void WiiGameFileCheckIgnoresCase()
        {
            // The check ignores letter case: .iso, .ISO and .Wbfs all pass, .nes does not, and an
            // empty path gives false.
            Assert.True(WiiApi.IsWiiGame("C:\\Games\\a.iso"));
            Assert.True(WiiApi.IsWiiGame("C:\\Games\\a.ISO"));
            Assert.True(WiiApi.IsWiiGame("C:\\Games\\a.Wbfs"));
            Assert.False(WiiApi.IsWiiGame("C:\\Games\\a.nes"));
            Assert.False(WiiApi.IsWiiGame(""));
        }

        [Fact]
        public void ImportingTheSameFolderAgainAddsNoSecondEntry()
        {
            var game = NewImport();
            MainHelper.ImportLocalGame(game);
            // A second game with a new Id is pointed at the folder that is already listed.
            var again = NewImport();
            again.Path = game.Path;

            // The second import returns false because the folder is already listed.
            Assert.False(MainHelper.ImportLocalGame(again));

            // The folder still appears exactly once in the list.
            Assert.Single(XMLHelper<List<string>>.LoadFromFile(LocalGameHelper.LGPath), x => x == game.Path);
            Assert.DoesNotContain(again, LocalGameHelper.LocalGames);
            // Although the import was refused, local.xml now holds the second game's Id.
            Assert.Equal(again.Id, XMLHelper<LocalGame>.LoadFromFile(game.Path + "\\local.xml").Id);
        }
    }
}
