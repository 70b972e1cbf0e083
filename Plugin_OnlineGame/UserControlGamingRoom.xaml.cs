/*
 * Shows the chat screen for one game room and launches the matching local game. On load it looks
 * up the installed game, registers its callbacks on the shared online platform, and then enters
 * the room. If the platform is already in that room, it runs the login-end handler directly
 * instead. Every chat line goes through UpdateMessage, which changes the UI only through
 * Dispatcher.Invoke. Outgoing text is held in _message, filled from the text box or a
 * quick-message dialog, and sent by SendMsg. A user change or a GamingDisconnect call is turned
 * into a click on the exit button.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using OnlinePlatform.Models;
using OnlinePlatform.Packets;
using OnlinePlatform.Packets.ResponsePackets;
using OnlinePlatform.Utils;
using Plugin_OnlineGame.Common;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemCore;
using SystemData.Model;
using SystemInput;
using SystemUtility;

namespace Plugin_OnlineGame
{
    public partial class UserControlGamingRoom : UserControl
    {
        private int _roomId;
        private int _gameId;
        /// <summary>
        /// Null when no installed game matches; this gates the start button, the start message and
        /// the launch.
        /// </summary>
        private LocalGame _localGame;
        /// <summary>
        /// Pending outgoing chat text; when empty, the chat button opens the quick-message dialog
        /// instead of sending.
        /// </summary>
        private string _message;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlGamingRoom(int gameId, int roomId)
        {
            _message = "";
            InitializeComponent();
            _roomId = roomId;
            _gameId = gameId;
            chatBtn.Focus();

            // The entry is keyed by ToString(), so any control returning the same string
            // overwrites the same slot instead of adding another.
            Global.UserInfoChanged[ToString()] = CurrentUserChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Disconnect(string msg)
        {
            // Leaving is done by raising a click on the exit button on the UI thread, so a
            // disconnect follows the same path as the user pressing exit.
            Dispatcher.Invoke(new Action(() =>
            {
                exitBtn.RaiseEvent(new RoutedEventArgs { RoutedEvent = ButtonBase.ClickEvent });
            }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrentUserChanged()
        {
            // The platform is switched off before the room is left.
            MainHelper.SwitchOnOnlinePlatform(false);
            Disconnect("");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Local ids are compared with gameId divided by ten using integer division, so gameId
            // 1234 looks for a local game with Id "123". Only the first match is used.
            _localGame = LocalGameHelper.LocalGames
                .Where(x => x.Id == (_gameId / 10).ToString()).FirstOrDefault();

            startUpBtn.IsEnabled = _localGame != null;
            // Exposes this room's Disconnect to code outside the control.
            MainHelper.GamingDisconnect = Disconnect;

            try
            {
                // The callbacks are set first, so a quick answer to entering reaches this room.
                MainHelper.OnlinePlatform.ChatNotifyCallBack = ChatNotifyCallBackFunc;
                MainHelper.OnlinePlatform.RobotChangeNotifyCallBack = RobotChangeNotifyCallBackFunc;
                MainHelper.OnlinePlatform.LoginGameServerEndNotifyCallBack = LoginGameServerEndNotifyCallBackFunc;
                MainHelper.OnlinePlatform.EnterRoomEndNotifyCallBack = EnterRoomEndNotifyCallBackFunc;

                // When the platform is already in this room, the ready state is shown at once.
                // Otherwise the spinner stays on until LoginGameServerEndNotifyCallBackFunc turns
                // it off.
                if (MainHelper.OnlinePlatform.CacheCenter.CurRoomInfo != null
                    && MainHelper.OnlinePlatform.CacheCenter.CurRoomInfo.RoomId == _roomId)
                {
                    LoginGameServerEndNotifyCallBackFunc();
                }
                else
                {
                    ucLoading.IsActive = true;
                    MainHelper.OnlinePlatform.EnterRoomAsync(_roomId);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
            chatBtn.Focus();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnterRoomEndNotifyCallBackFunc()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Binds the user list once room entry completes.
                userInfoListBox.ItemsSource = MainHelper.OnlinePlatform.CacheCenter.CurRoomInfoUserList;
            }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChatNotifyCallBackFunc(ChatNotifyPacket chat)
        {
            UpdateMessage(chat.ChatMsgInfoObj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RobotChangeNotifyCallBackFunc(int type, string userName)
        {
            // A type outside 1–4 leaves the prefix empty, so the line reads just "mode" followed
            // by the time.
            var tmpMsg = "";
            if (type == 1)
            {
                tmpMsg = "Robot1";
            }
            else if (type == 2)
            {
                tmpMsg = "Robot3";
            }
            else if (type == 3)
            {
                tmpMsg = "Robot4";
            }
            else if (type == 4)
            {
                tmpMsg = "Robot5";
            }
            var chatMsgInfo = new ChatMsgInfo
            {
                FromName = userName,
                Msg = tmpMsg + "mode" + System.DateTime.Now.ToLongTimeString(),
                ToName = ""
            };
            UpdateMessage(chatMsgInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginGameServerEndNotifyCallBackFunc()
        {
            ChatMsgInfo chatMsgInfo = null;
            var msg = "Robot1";
            if (_localGame != null)
            {
                chatMsgInfo = new ChatMsgInfo
                {
                    FromName = "-SYSTEM-",
                    Msg = "Start Game"
                };
            }
            else
            {
                chatMsgInfo = new ChatMsgInfo
                {
                    FromName = "-SYSTEM-",
                    Msg = "No Local Game"
                };
                // Without a local game, both the shown line and the code sent to the room change.
                msg = "Robot5";
            }
            UpdateMessage(chatMsgInfo);
            MainHelper.OnlinePlatform.SendChatMsgAsync(msg, true);
            Dispatcher.Invoke(new Action(() =>
            {
                // CurGameInfo and CurRoomInfo must both be set by the time this runs.
                roomNameInfoText.Text = "GAME:" + MainHelper.OnlinePlatform.CacheCenter.CurGameInfo.GameName + " -> " +
                                        MainHelper.OnlinePlatform.CacheCenter.CurRoomInfo.RoomName;
                ucLoading.IsActive = false;
            }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMessage(ChatMsgInfo info)
        {
            Action action = () =>
            {
                // Caps the list at 150 entries. At 150, the item at index 1 is removed before the
                // new one is added, so the first entry stays and the count stays at 150.
                if (gameInfosListBox.Items.Count >= 150)
                {
                    gameInfosListBox.Items.RemoveAt(1);
                }
                gameInfosListBox.Items.Add(info);
                gameInfosListBox.ScrollIntoView(info);

                // Clearing ItemsSource first forces the list to rebind even when the same
                // collection instance is assigned again.
                userInfoListBox.ItemsSource = null;
                userInfoListBox.ItemsSource = MainHelper.OnlinePlatform.CacheCenter.CurRoomInfoUserList;
            };
            Dispatcher.Invoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void startUpBtn_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Click, false);
            if (_localGame != null)
            {
                // Launch is refused while the loader reports running, shown by a return value of
                // 1.
                if (NativeCodeHelper.Loader_DllIsRunning() == 1)
                {
                    DialogHelper.Alert("DL11", null);
                    return;
                }
                var onlineGame = Path.Combine(_localGame.Path, _localGame.StartUpPath);
                ChangeNameHelper.ChangeName(Global.CurrentUser.Name, _localGame.Path, onlineGame);
                var onlineGameFilename = OnlineGameHelper.GetOnlineGameFileName(onlineGame);
                ProcessHelper.CloseDuOS();
                // Firewall entries are added for the start-up file and, when a name is resolved,
                // for the game's main file as well.
                FirewallHelper.NetFwAddApps(_localGame.Name, onlineGame);
                if (!string.IsNullOrEmpty(onlineGameFilename))
                {
                    FirewallHelper.NetFwAddApps(onlineGameFilename, OnlineGameHelper.GetOnlineGameMainFile(onlineGame));
                }
                // The start time is saved to the game folder's sub.joygame before launch.
                _localGame.StartUpTime = DateTime.Now;
                XMLHelper<LocalGame>.SaveToFile(_localGame, Path.Combine(_localGame.Path, "sub.joygame"));
                ProcessHelper.CheckPatch(_localGame);
                // The cursor is parked at the top-left corner before the game starts.
                MouseAPI.SetCursorPos(0, 0);
                MainHelper.OnlinePlatform.StartGame(onlineGame, MainHelper.OnlinePlatform.CacheCenter.CurGameInfo.GameParam);
                // Once the game is started, controller polling stops, the game process is brought
                // forward and the room is notified.
                XboxController.StopPolling();
                ProcessHelper.ActiveProcess(onlineGameFilename);
                MainHelper.OnlinePlatform.SendChatMsgAsync("Robot4", true);
            }
            else
            {
                DialogHelper.Alert("DL12", null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void chatBtn_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Click, false);
            // Ignored while the loading spinner is active, that is, before room entry has
            // finished.
            if (ucLoading.IsActive) return;
            if (string.IsNullOrEmpty(_message))
            {
                var dialog = new ModalDialog(true, false, false);
                var msgs = new UserControlQuickMsg();
                dialog.PressA += (oo, ee) =>
                {
                    AudioHelper.Play(SysAudio.Click, false);
                    if (msgs.SelectedMsg != null)
                    {
                        _message = msgs.SelectedMsg.Msg;
                        SendMsg();
                    }
                };
                // The A button is forwarded to the dialog as a Return key press; the B button is
                // forwarded as Escape.
                msgs.btnA.Click += (oo, ee) =>
                {
                    dialog.KeyClick(Key.Return);
                };
                msgs.btnB.Click += (oo, ee) =>
                {
                    AudioHelper.Play(SysAudio.Click, false);
                    dialog.KeyClick(Key.Escape);
                };

                dialog.Content = msgs;
                dialog.ShowFullScreenDialog();
            }
            else
            {
                SendMsg();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendMsg()
        {
            if (!string.IsNullOrEmpty(_message))
            {
                // A failed send shows a system line with code DL40. _message is cleared either
                // way, so failed text is not retried.
                if (!MainHelper.OnlinePlatform.SendChatMsgAsync(_message, false))
                {
                    UpdateMessage(new ChatMsgInfo
                    {
                        FromName = "-SYSTEM-",
                        Msg = "DL40"
                    });
                }
                _message = "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void inputTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The box becomes focusable only when clicked and loses that on blur, so keyboard and
            // controller navigation skip it otherwise.
            inputTextBox.Focusable = true;
            inputTextBox.Focus();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void inputTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            inputTextBox.Focusable = false;
            // Leaving the box stages its text for the next chat button press and empties the box.
            _message = inputTextBox.Text;
            inputTextBox.Text = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys only play a sound, and Escape leaves the room the same way the exit
            // button does.
            if (e.Key == Key.Right || e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Down)
            {
                AudioHelper.Play(SysAudio.Switch, false);
            }
            else if (e.Key == Key.Escape)
            {
                exitBtn.RaiseEvent(new RoutedEventArgs { RoutedEvent = ButtonBase.ClickEvent });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void inputTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(inputTextBox.Text) && e.Key == Key.Return)
            {
                _message = inputTextBox.Text;
                inputTextBox.Text = null;
                // Sending goes through the chat button handler, so the same loading check applies
                // to typed text.
                chatBtn_Click(null, null);
            }
        }
    }
}
