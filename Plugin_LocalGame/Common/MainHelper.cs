using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemCore;
using WiiCommon;

namespace Plugin_LocalGame.Common
{
    public class MainHelper
    {
        static UserControlMain _userControlMain;

        /// <summary>
        /// Created on first access; every page request then returns this same shared instance.
        /// </summary>
        public static UserControlMain UserControlMain
        {
            get
            {
                if (_userControlMain == null)
                {
                    _userControlMain = new UserControlMain();
                    _userControlMain.KeyDown += UserControlMain_KeyDown;
                    _userControlMain.lbLocalGames.MouseDoubleClick += delegate { ShowOperation(); };
                }
                return _userControlMain;
            }
        }

        /// <summary>
        /// The host's way back, handed on by PluginComeIn.
        /// </summary>
        public static Action CallBack { get; set; }

        /// <summary>
        /// uc becomes the only child of the main page's dpMain.
        /// </summary>
        public static void ChangeContent(System.Windows.UIElement uc)
        {
            UserControlMain.dpMain.Children.Clear();
            UserControlMain.dpMain.Children.Add(uc);
        }

        /// <summary>
        /// Without the Wii emulator UserControlNoWiiEnvironment, without local games
        /// UserControlNoLocalGame, else the list of local games.
        /// </summary>
        public static void ShowLocalGames()
        {
            if (!WiiApi.HasInstallWii())
            {
                var noWii = new UserControlNoWiiEnvironment();
                noWii.btnB.Click += delegate { GoBack(); };
                ChangeContent(noWii);
                return;
            }
            if (LocalGameHelper.LocalGames.Count == 0)
            {
                var noLocalGame = new UserControlNoLocalGame();
                noLocalGame.btnA.Click += delegate { ShowImport(); };
                noLocalGame.btnB.Click += delegate { GoBack(); };
                ChangeContent(noLocalGame);
                return;
            }
            var list = UserControlMain.lbLocalGames;
            list.ItemsSource = LocalGameHelper.LocalGames.Select(x => new ModelCarouselDataItem
            {
                DataItemID = x.Id,
                DataItemTitle = x.ChineseName,
                DataItemScoreNum = GetScore(x),
                OriginData = x
            }).ToList();
            ChangeContent(list);
            list.SelectedIndex = 0;
            list.Focus();
        }

        /// <summary>
        /// The file browser; it comes back to the list when it is left or a game is imported.
        /// </summary>
        public static void ShowImport()
        {
            ChangeContent(new UserControlImportLocalGame(ShowLocalGames));
        }

        /// <summary>
        /// A starts the game in the Wii emulator, Y rates it, X deletes (or re-imports) it.
        /// </summary>
        public static void ShowOperation()
        {
            var item = UserControlMain.lbLocalGames.SelectedItem as ModelCarouselDataItem;
            if (item == null) return;
            var game = (LocalGame)item.OriginData;
            var isWiiGame = WiiApi.IsWiiGame(game.StartUpPath);
            var md = new ModalDialog(true, false, true);
            var chose = new UserControlLocalGameChoseOperation(item, isWiiGame);
            chose.btnA.Click += delegate { md.KeyClick(Key.A); };
            chose.btnY.Click += delegate { md.KeyClick(Key.Y); };
            chose.btnX.Click += delegate { md.KeyClick(Key.X); };
            chose.btnB.Click += delegate { md.KeyClick(Key.B); };
            md.Content = chose;
            // The next step runs once this dialog is closed.
            Action next = null;
            md.PressA += delegate { if (isWiiGame) next = () => WiiApi.StartGame(game.StartUpPath); };
            md.PressY += delegate { next = () => ShowRating(game); md.Close(); };
            md.PressX += delegate { next = () => ShowDelete(game); md.Close(); };
            md.ShowFullScreenDialog();
            if (next != null) next();
        }

        static void ShowRating(LocalGame game)
        {
            var md = new ModalDialog(true, false, true);
            var rating = new UserControlLocalGameRating();
            rating.Rating.Value = (int)Math.Round(GetScore(game));
            rating.btnA.Click += delegate { md.KeyClick(Key.A); };
            rating.btnB.Click += delegate { md.KeyClick(Key.B); };
            md.Content = rating;
            var rated = false;
            md.PressA += delegate { RateLocalGame(game, rating.Rating.Value); rated = true; };
            md.ShowFullScreenDialog();
            if (!rated) return;

            var resultDialog = new ModalDialog(true, false, true);
            var result = new UserControlRatingResult();
            result.btnA.Click += delegate { resultDialog.KeyClick(Key.A); };
            resultDialog.Content = result;
            resultDialog.ShowFullScreenDialog();
            ShowLocalGames();
        }

        static void ShowDelete(LocalGame game)
        {
            var md = new ModalDialog(true, false, false);
            var delete = new UserControlDeleteLocalGame(game.IsImport);
            delete.btnX.Click += delegate { md.KeyClick(Key.X); };
            delete.btnB.Click += delegate { md.KeyClick(Key.B); };
            md.Content = delete;
            var deleted = false;
            md.PressX += delegate { DeleteLocalGame(game); deleted = true; md.Close(); };
            md.ShowFullScreenDialog();
            if (deleted && game.IsImport)
            {
                ShowImport();
            }
            else
            {
                ShowLocalGames();
            }
        }

        static void GoBack()
        {
            if (CallBack != null) CallBack();
        }

        /// <summary>
        /// B leaves (the file browser back to the list), A opens the chosen game or the import, X
        /// on the list imports.
        /// </summary>
        static void UserControlMain_KeyDown(object sender, KeyEventArgs e)
        {
            var content = UserControlMain.dpMain.Children.Count > 0 ? UserControlMain.dpMain.Children[0] : null;
            if (e.Key == Key.B || e.Key == Key.Escape)
            {
                e.Handled = true;
                if (content is UserControlImportLocalGame) ShowLocalGames();
                else GoBack();
            }
            else if (e.Key == Key.A || e.Key == Key.Enter)
            {
                if (content is UserControlNoLocalGame) ShowImport();
                else if (content == UserControlMain.lbLocalGames) ShowOperation();
            }
            else if ((e.Key == Key.X || e.Key == Key.F2) && content == UserControlMain.lbLocalGames)
            {
                ShowImport();
            }
        }

        /// <summary>
        /// The game's score (its Star, at most 5), 0 when it has none.
        /// </summary>
        public static double GetScore(LocalGame game)
        {
            double score;
            return double.TryParse(game.Star, NumberStyles.Float, CultureInfo.InvariantCulture, out score) ? Math.Min(score, 5) : 0;
        }

        /// <summary>
        /// Saves an imported game's record as local.xml in its folder. A folder not yet listed is
        /// added to LocalGameList and LocalGames and the list saved to LGPath; returns whether it was.
        /// </summary>
        public static bool ImportLocalGame(LocalGame game)
        {
            XMLHelper<LocalGame>.SaveToFile(game, game.Path + "\\local.xml");
            if (LocalGameHelper.LocalGameList.Contains(game.Path)) return false;
            LocalGameHelper.LocalGameList.Add(game.Path);
            LocalGameHelper.LocalGames.Add(game);
            XMLHelper<List<string>>.SaveToFile(LocalGameHelper.LocalGameList, LocalGameHelper.LGPath);
            return true;
        }

        /// <summary>
        /// Stores the rating as the game's Star in its record (Game.xml, or local.xml when imported).
        /// </summary>
        public static void RateLocalGame(LocalGame game, int star)
        {
            game.Star = star.ToString(CultureInfo.InvariantCulture);
            var file = game.Path + "\\Game.xml";
            XMLHelper<LocalGame>.SaveToFile(game, File.Exists(file) ? file : game.Path + "\\local.xml");
        }

        /// <summary>
        /// Removes the game from LocalGameList and LocalGames and saves the list; its files stay.
        /// </summary>
        public static void DeleteLocalGame(LocalGame game)
        {
            LocalGameHelper.LocalGameList.Remove(game.Path);
            LocalGameHelper.LocalGames.Remove(game);
            XMLHelper<List<string>>.SaveToFile(LocalGameHelper.LocalGameList, LocalGameHelper.LGPath);
        }
    }
}
