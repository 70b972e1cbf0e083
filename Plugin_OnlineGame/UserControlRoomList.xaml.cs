/*
 * Shows one game's rooms as a poster carousel and lets the player enter the centred room or leave
 * back to the caller. On load, each room of the game passed in becomes a carousel item whose ID is
 * the room ID. When the centre changes, and every three seconds via a DispatcherTimer, the centred
 * room is looked up in the platform cache to refresh its player count and _roomInfo, which
 * entering then relies on. Entering runs on a worker task and sends UI work back through the
 * Dispatcher. Leaving, a missing login, a disconnect or a user change stop the timer and report to
 * the callback, when one was given, with a message key and a reconnect flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SystemCommon;
using SystemCommon.SysControl;
using SystemData;
using SystemData.Model;
using Plugin_OnlineGame.Common;
using OnlinePlatform;
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Windows.Threading;
using GameInfo = OnlinePlatform.Models.GameInfo;

namespace Plugin_OnlineGame
{
    /// <summary>
    /// UserControlRoomList.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlRoomList : UserControl
    {
        private bool? _isInstalled=null;

        private GameInfo _gameInfo;
        /// <summary>
        /// Set only by CenterItemAction from the platform cache; null when the centred room is not
        /// found there.
        /// </summary>
        private RoomInfo _roomInfo;

        private List<ModelCarouselDataItem> _listCarouselData = new List<ModelCarouselDataItem>();

        /// <summary>
        /// Receives a message key (empty for a plain exit) and whether the caller should reconnect.
        /// </summary>
        private Action<string, bool> _callBack;
        /// <summary>
        /// Parsed back from the centred item's DataItemID, which was built from RoomId.ToString(),
        /// so the conversion round-trips.
        /// </summary>
        private int _roomId;

        private DispatcherTimer _timer;

        public UserControlRoomList(GameInfo gameInfo, bool? isInstalled, Action<string, bool> callBack = null)
        {
            InitializeComponent();
            _isInstalled = isInstalled;
            _gameInfo = gameInfo;
            gameNameText.Text = gameInfo.GameName;
            _callBack = callBack;

            // Refreshes the centred room's count every three seconds; stopped on entering a room
            // or leaving, restarted when the player exits a room.
            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 3);
            _timer.Tick += _timer_Tick;
            _timer.Start();

            MainHelper.RoomListDisconnect = Disconnect;
            // Registered under this control's ToString() key, so a later registration under the
            // same key replaces this handler.
            Global.UserInfoChanged[this.ToString()] = CurrentUserChanged;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            CenterItemAction();
        }

        private void Disconnect(string msg, bool needReconnect)
        {
            // The callback runs on the UI thread; Invoke makes the calling thread wait until it
            // has finished.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_callBack != null)
                {
                    _timer.Stop();
                    _callBack.Invoke(msg, needReconnect);
                }
            }));
        }

        private void CurrentUserChanged()
        {
            // Switches the platform off before reporting a lost connection with reconnect
            // requested.
            MainHelper.SwitchOnOnlinePlatform(false);
            Disconnect("connect_lost", true);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With no logged-in user no carousel is built and the caller gets "noLoginAcc".
            if (Global.CurrentUser == null)
            {
                if (_callBack != null)
                {
                    _timer.Stop();
                    _callBack.Invoke("noLoginAcc", false);
                }
                return;
            }

            // Cleared first so a repeated Loaded event does not add every room a second time.
            _listCarouselData.Clear();

            for (int i = 0; i < _gameInfo.RoomInfoList.Count; i++)
            {
                var model = new ModelCarouselDataItem();
                model.DataItemID = _gameInfo.RoomInfoList[i].RoomId.ToString();
                // One-based: the third room in the list gets 3.
                model.DataItemIndexNum = i + 1;
                model.DataItemPicFileDefaultResourceKey = "room_poster.png";
                model.DataItemTitle = _gameInfo.RoomInfoList[i].RoomName;
                model.OriginData = _gameInfo.RoomInfoList[i];

                _listCarouselData.Add(model);
            }

            ucPosterCarousel.CenterItemAct = CenterItemAction;
            // Opening an item's detail acts like pressing A, which enters the centred room rather
            // than the item passed in.
            ucPosterCarousel.ShowItemDetailAct = (item) => { btnA_Click(null, null); };
            ucPosterCarousel.InitUI(_listCarouselData, true, PosterType.ProductPic, false, false);
            ucPosterCarousel.Focus();

            // Shows the first count at once instead of waiting for the first timer tick.
            CenterItemAction();
        }

        private void CenterItemAction()
        {
            string pmsg = "";
            var centerItem = ucPosterCarousel.GetCenterCarouselItem();
            if (centerItem != null)
            {
                _roomId = Convert.ToInt32(centerItem.UCItem.Model.DataItemID);
                if(MainHelper.OnlinePlatform.CacheCenter.GameInfoList != null)
                {
                    // Counts come from the platform cache, not from the gameInfo given to the
                    // constructor. Example: 3 players of 8 shows "3/8".
                    // A game no longer in the cache leaves no room, so the count stays empty.
                    var game = MainHelper.OnlinePlatform.CacheCenter.GameInfoList.Where(x => x.GameId == _gameInfo.GameId).FirstOrDefault();
                    _roomInfo = game?.RoomInfoList.Where(x => x.RoomId == _roomId).FirstOrDefault();
                    if(_roomInfo != null)
                    {
                        pmsg = _roomInfo.CurUserCount + "/" + _roomInfo.MaxPlayer;
                    }
                }
            }

            // Called even when nothing was found, so an empty string replaces any earlier count.
            ucPosterCarousel.UpdateCenterInfo(pmsg);
        }

        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.BtnClick);
            // Runs on a worker task so the server check does not block the UI; every control
            // change inside goes through Dispatcher.Invoke.
            Action act = () =>
             {
                 bool isValidGameUser = false;

                 // Only rooms whose name contains "_js" check the account with the server; the
                 // spinner covers that call. A room not found in the cache is reported below.
                 if (_roomInfo != null && _roomInfo.RoomName.Contains("_js"))
                 {
                     this.Dispatcher.Invoke(new Action(() => 
                     {
                         ucLoading.IsActive = true;
                     }));

                     // A blocking server call made on the worker thread with the current user's
                     // name.
                     isValidGameUser = MainHelper.OnlinePlatform.ValidateGameUser(Global.CurrentUser.Name);
                 }
                 else
                 {
                     isValidGameUser = true;
                 }

                 this.Dispatcher.Invoke(new Action(() =>
                 {
                     // The spinner is turned off on every path, including when it was never turned
                     // on.
                     ucLoading.IsActive = false;

                     if (isValidGameUser)
                     {
                         // When the native loader check returns 1, entering is refused with an
                         // alert and nothing else happens.
                         if (NativeCodeHelper.Loader_DllIsRunning() == 1)
                         {
                             DialogHelper.Alert("checkIllegalProcessDetected", null);
                             return;
                         }

                         // Fullness is judged against MaxNormalPlayer, not the MaxPlayer shown in
                         // the label: with MaxNormalPlayer 6, a room holding 6 players is reported
                         // full. A null _roomInfo is also reported as full.
                         if (_roomInfo != null && _roomInfo.CurUserCount < _roomInfo.MaxNormalPlayer)
                         {
                             _timer.Stop();
                             var uc = new UserControlGamingRoom(_gameInfo.GameId, _roomId);
                             // Exiting the room sends a farewell chat, starts leaving without
                             // waiting for it to finish, restarts the timer and puts this control
                             // back as the content.
                             uc.exitBtn.Click += (oo, ee) =>
                             {
                                 AudioHelper.Play(SysAudio.BtnClick);
                                 MainHelper.OnlinePlatform.SendChatMsgAsync(Lang.cs.byeHiBye, false);
                                 MainHelper.OnlinePlatform.ExitRoomAsync();

                                 _timer.Start();

                                 // Marked handled so the click goes no further after the content
                                 // has been swapped.
                                 ee.Handled = true;
                                 MainHelper.ChangeContent(this);
                             };

                             MainHelper.ChangeContent(uc);
                         }
                         else
                         {
                             DialogHelper.Alert("roomIsFull", null);
                         }
                     }
                     else
                     {
                         DialogHelper.Alert("noExistAccount", null);
                     }
                 }));

             };
            Task.Factory.StartNew(act);
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.BtnClick);

            if (_callBack != null)
            {
                _timer.Stop();
                // An empty key with no reconnect tells the caller the player simply went back.
                _callBack.Invoke("", false);
            }
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // B, Escape and Backspace all leave the same way as the B button.
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                btnB_Click(null, null);
            }
        }
    }
}
