/*
 * Shows the online games as a paged poster carousel, tracks the game under the carousel's centre,
 * logs the user into the community server, and opens a game's room list or queues its download.
 * The first page is fetched on a background task, and later pages are fetched on demand through a
 * callback that the carousel calls. Every UI change from a background task goes through
 * Dispatcher.Invoke. CenterItemAction records the centred game in _gameName, _currentGameId and
 * _gameNotExist. btnA_Click and btnX_Click then read those fields. A non-empty _errorMsg blocks
 * entry to rooms and makes Login reconnect first.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Packets.ResponsePackets;
using Plugin_OnlineGame.Service;
using Plugin_Set;
using SystemCommon;
using SystemCommon.SysControl;
using SystemData;
using SystemData.Model;
using SystemDownLoad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Plugin_OnlineGame.Common;
using GameInfo = OnlinePlatform.Models.GameInfo;

namespace Plugin_OnlineGame
{
    /// <summary>
    /// 游戏DVD列表
    /// </summary>
    public partial class UserControlOnlineGameList : UserControl
    {
        /// <summary>
        /// 轮播控件数据
        /// </summary>
        private List<ModelCarouselDataItem> _listCarouselData;

        /// <summary>
        /// Non-empty means the community connection is treated as broken. Disconnect, AuthEndNotify
        /// and the room-list callback set it, and Login reconnects while it holds text.
        /// </summary>
        private string _errorMsg;
        /// <summary>
        /// Numeric id of the centred poster. btnX_Click uses it for the detail and accelerator
        /// requests. It is multiplied by 10 to match the community cache's GameId.
        /// </summary>
        private int _currentGameId;       
        /// <summary>
        /// Filled by btnX_Click on its background task and read later in the same task.
        /// </summary>
        private Plugin_OnlineGame.Model.ModelOnlineGameDetail _detail;        
        private Plugin_OnlineGame.Model.ModelOnlineGameAccelerator _accelerator;
        /// <summary>
        /// First '@'-separated segment of the downloaded seed file, copied into the download task's
        /// BtUrl.
        /// </summary>
        private string _btUrl;
        /// <summary>
        /// Three-state result of Downloader.NotExistEx for the centred game. It also decides the
        /// status text: true keeps "在线" and shows btnX, false gives "离线", and null gives "异常".
        /// </summary>
        private bool? _gameNotExist;
        /// <summary>
        /// Title of the centred or chosen item. Community games are matched on this name.
        /// </summary>
        private string _gameName;

        public UserControlOnlineGameList()
        {
            // Empty strings mean "no error" and "no game yet", because later checks compare
            // against "" or use IsNullOrEmpty.
            _listCarouselData = new List<ModelCarouselDataItem>();            
            _errorMsg = "";
            _btUrl = "";
            _gameNotExist = null;
            _gameName = "";
            InitializeComponent();
        }

        /// <summary>
        /// WPF raises Loaded each time the control re-enters the visual tree, for example when
        /// MainHelper.ChangeContent switches back to it. MainHelper.IsFirstInit limits loading and
        /// handler registration to the first time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {            
            if (MainHelper.IsFirstInit)
            {
                //加在推荐游戏
                InitData("22");
                // MainHelper invokes Disconnect when the community connection drops.
                MainHelper.GameListDisconnect = Disconnect;
                setCorrespondingRadioButtonChecked(recommendGameListBoxItem);
                MainHelper.IsFirstInit = false;
            }
            else
            {
                // Returning to the control only restores focus and keeps the loaded list.
                this.ucPosterNotCarousel.Focus();
            }
        }

        /// <summary>
        /// Marshals to the UI thread. With needReconnect it stores the message so the next Login
        /// reconnects. Otherwise it logs the user out and alerts them. Either way the main content
        /// switches back to this list.
        /// </summary>
        private void Disconnect(string msg, bool needReconnect)
        {
            //游戏列表事件
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (needReconnect)
                {
                    _errorMsg = msg;
                }
                else
                {
                    Global.CurrentUser = null;
                    DialogHelper.Alert(msg, null);
                }
                MainHelper.ChangeContent(MainHelper.UserControlOnlineGameList);
            }
             ));
        }     
      
        /// <summary>
        /// 加载游戏列表
        /// </summary>
        /// <param name="id"></param>
        public void InitData(string id = "22")
        {
            // Folder name the poster control uses to cache images.
            ucPosterNotCarousel.ImageCachePath = "GameDVDImage";
            //异步推荐数据
            Task.Factory.StartNew(() =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ucLoading.IsActive = true;

                        // Shows or hides the network error banner from a connectivity check,
                        // before the list request is made.
                        if (!DefaultRequestClient.CheckConnectedWeb())
                        {
                            MainHelper.ShowNetWorkError(true);
                        }
                        else
                        {
                            MainHelper.ShowNetWorkError(false);
                        }
                    }));

                    //分页1，第一页数据
                    Plugin_OnlineGame.Model.ModelOnlineGame modelFirstPage = ServiceOnlineGameSearch.GetModelOnlineGame(id, -1, 10);

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Clearing first lets a category switch replace the list instead of
                        // appending to it.
                        _listCarouselData.Clear();

                        // An empty ErrorMsg is the only success signal checked.
                        if (modelFirstPage.ErrorMsg == "")
                        {
                            for (int i = 0; i < modelFirstPage.info.p.Count; i++)
                            {
                                var modelTemp = new ModelCarouselDataItem();
                                // Display numbers are 1-based, and later pages continue from the
                                // last number.
                                modelTemp.DataItemIndexNum = i + 1;
                                modelTemp.DataItemTitle = modelFirstPage.info.p[i].cpmc;
                                modelTemp.DataItemID = modelFirstPage.info.p[i].cpid;
                                modelTemp.DataItemFileSize = modelFirstPage.info.p[i].cpdx;
                                modelTemp.DataItemPicFileURL = MainHelper.GetRealFilePath(modelFirstPage.info.p[i].cphbxdml);

                                modelTemp.DataItemScoreNum = Convert.ToDouble(modelFirstPage.info.p[i].zhpj);
                                modelTemp.OriginData = modelFirstPage.info.p[i];
                                _listCarouselData.Add(modelTemp);
                            }


                            // Wires the carousel callbacks: paging, a change of centre item, and a
                            // request for an item's rooms.
                            this.ucPosterNotCarousel.LoadNextPageData = DoLoadNextPageData;

                            this.ucPosterNotCarousel.CenterItemAct = CenterItemAction;//游戏状态

                            // Records the chosen title, then reuses btnA_Click to open that game's
                            // rooms.
                            this.ucPosterNotCarousel.ShowItemDetailAct = (item) =>
                            {
                                if (item != null)
                                {
                                    _gameName = item.Model.DataItemTitle;
                                }
                                    btnA_Click(null, null);
                                };

                            //更新轮播列表数据
                            this.ucPosterNotCarousel.InitUI(_listCarouselData, modelFirstPage.info.total, 10, true, PosterType.游戏);
                            this.ucPosterNotCarousel.Focus();

                            ucLoading.IsActive = false;

                            // The centred item does not change on first load, so its status is
                            // computed here.
                            CenterItemAction();
                        }
                        else
                        {
                            // On failure the carousel is still initialised, with an empty list, so
                            // focus and paging have something to act on.
                            this.ucPosterNotCarousel.InitUI(new List<ModelCarouselDataItem>(), 0, 20, true, PosterType.游戏);
                            this.ucPosterNotCarousel.Focus();

                            DialogHelper.Alert(modelFirstPage.ErrorMsg, "出错提示");
                        }
                        //游戏列表登录
                        Login();
                    }));
                });
        }

        /// <summary>
        /// Builds the status line for the centred game. The finally block always pushes the text to
        /// the carousel, so an exception or an empty carousel still resets it (to "" when nothing
        /// is centred).
        /// </summary>
        private void CenterItemAction()
        {
            string gameStausDesc = "";

            try
            {
                var centerItem = this.ucPosterNotCarousel.GetCenterCarouselItem();

                if (centerItem != null)
                {
                    // Starts at "在线". This stays only when NotExistEx returns true.
                    gameStausDesc = GameStatus.在线 + "";

                    _gameName = centerItem.UCItem.Model.DataItemTitle;

                    // Throws if DataItemID is not numeric. The catch then logs the error and
                    // leaves the text built so far.
                    this._currentGameId = Convert.ToInt32(centerItem.UCItem.Model.DataItemID);

                    _gameNotExist = Downloader.NotExistEx(_gameName);

                    if (_gameNotExist == true)
                    {
                        btnX.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnX.Visibility = Visibility.Hidden;
                        if (!_gameNotExist.HasValue)
                        {
                            gameStausDesc = GameStatus.异常 + "";
                        }
                        else
                        {
                            gameStausDesc = GameStatus.离线 + "";
                        }
                    }


                    // The cache is empty until the community login completes. Until then the
                    // status text comes only from the local check.
                    if (MainHelper.OnlinePlatform.CacheCenter != null && MainHelper.OnlinePlatform.CacheCenter.GameInfoList != null)
                    {
                        // Community ids are website ids times 10. For example, website id 15
                        // matches GameId 150, and the name must match too.
                        var centerGame = MainHelper.OnlinePlatform.CacheCenter.GameInfoList.Where(x => x.GameName == _gameName && x.GameId == _currentGameId * 10).FirstOrDefault();//网站绝对id转成社区id

                        if (centerGame != null)
                        {
                            int usrCount = 0;
                            // A player count replaces the local status. Two rooms with 3 and 5
                            // users give "8" followed by GameStatus.人在玩.
                            if (centerGame.RoomInfoList.Count > 0)
                            {
                                foreach (var room in centerGame.RoomInfoList)
                                {
                                    usrCount += room.CurUserCount;
                                }
                            }

                            gameStausDesc = usrCount + GameStatus.人在玩;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
            finally
            {
                //更新下控件信息
                this.ucPosterNotCarousel.UpdateCenterInfo(gameStausDesc);
            }
        }

        /// <summary>
        /// Carousel paging callback: it returns the next 10 items after preLastModel. It returns
        /// null after a server error or an exception, and an empty list when the page has no items.
        /// It always requests category "22". Every UI touch goes through Dispatcher.Invoke.
        /// </summary>
        private List<ModelCarouselDataItem> DoLoadNextPageData(
            ModelCarouselDataItem preLastModel)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ucLoading.IsActive = true;
            }));

            Plugin_OnlineGame.Model.ModelOnlineGame modelCurrentPage =
                ServiceOnlineGameSearch.GetModelOnlineGame(
                "22", Convert.ToInt32(preLastModel.DataItemID), 10);//默认分页每页10条记录


            var listData = new List<ModelCarouselDataItem>();

            try
            {
                if (modelCurrentPage.ErrorMsg == "")
                {
                    for (int i = 0; i < modelCurrentPage.info.p.Count; i++)
                    {
                        var modelTemp = new ModelCarouselDataItem();
                        // Numbering continues the previous page. A last index of 10 gives 11 to
                        // 20.
                        modelTemp.DataItemIndexNum = preLastModel.DataItemIndexNum + i + 1;
                        modelTemp.DataItemTitle = modelCurrentPage.info.p[i].cpmc;
                        modelTemp.DataItemID = modelCurrentPage.info.p[i].cpid;
                        modelTemp.DataItemFileSize = modelCurrentPage.info.p[i].cpdx;
                        modelTemp.DataItemPicFileURL = MainHelper.GetRealFilePath(
                            modelCurrentPage.info.p[i].cphbxdml);
                        modelTemp.DataItemScoreNum = Convert.ToDouble(
                            modelCurrentPage.info.p[i].zhpj);


                        listData.Add(modelTemp);
                    }
                }
                else
                {
                    // Null signals a failure to the carousel, in contrast to an empty page.
                    listData = null;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        DialogHelper.Alert(modelCurrentPage.ErrorMsg, "出错提示");
                    }));
                }
            }
            catch (Exception ex)
            {
                listData = null;
                LogHelper.Error(ex, "");
                this.Dispatcher.Invoke(new Action(() =>
                {
                    DialogHelper.Alert("加载数据出错了", "出错提示");
                }));

            }
            finally
            {
                // The loading indicator is cleared on every path, including errors.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ucLoading.IsActive = false;
                }));
            }

            return listData;
        }

        /// <summary>
        /// 游戏账号登录服务器
        /// </summary>
        /// <param name="packet"></param>
        private void AuthEndNotify(AuthEndNotifyPacket packet)
        {
            //更新下界面
            this.Dispatcher.Invoke(new Action(() =>
            {
                // LoginAsync finishes with this notification, so the spinner Login started stops
                // here.
                ucLoading.IsActive = false;

                // Stores the result text, so an empty message clears the error state and
                // re-enables rooms.
                this._errorMsg = packet.ResultMsg;

                if (!string.IsNullOrWhiteSpace(packet.ResultMsg))
                {
                    DialogHelper.Alert("连接社区服务器出错：" + packet.ResultMsg, null);
                }
                else
                {
                    // After a successful login the cache holds community data, so the centred
                    // item's player count can now be shown.
                    CenterItemAction();
                }
            }));
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        private void Login()
        {
            // Without a user, the registration/login control is shown in a full-screen modal. Both
            // completion events send Key.B to the dialog's key handler.
            if (Global.CurrentUser == null)
            {
                var mdUserControlUsrRegiste = new UserControlUsrRegiste();
                ModalDialog md = new ModalDialog(false, true, false);

                mdUserControlUsrRegiste.SignCompleted += (oe, fe) =>
                {
                    md.KeyClick(Key.B);
                };

                mdUserControlUsrRegiste.OperationCompleted += (oe, fe) =>
                {
                    md.KeyClick(Key.B);
                };

                md.Content = mdUserControlUsrRegiste;
                md.ShowFullScreenDialog();
            }

            // Checked again after the dialog call, so it proceeds only if Global.CurrentUser is
            // set by then.
            if (Global.CurrentUser != null)
            {
                // Connects only when the platform is not started or an error is pending, so
                // repeated calls do not log in twice.
                if (!MainHelper.OnlinePlatform.IsStart || !string.IsNullOrEmpty(_errorMsg))
                {
                    ucLoading.IsActive = true;
                    ucLoading.Message = "连接社区服务器，请稍候...";
                    Task.Factory.StartNew(() =>
                    {
                        bool result = false;

                        if (MainHelper.NeedReconnect)
                        {
                            // Up to three attempts. Setting i to 3 ends the loop after the first
                            // success.
                            for(int i = 0; i < 3; i++)
                            {
                                result = MainHelper.SwitchOnOnlinePlatform(true);
                                if(result){
                                    i = 3;
                                }
                            }

                            // Cleared whatever the outcome, so the next failure gets a single
                            // attempt.
                            MainHelper.NeedReconnect = false;
                        }
                        else
                        {
                            result = MainHelper.SwitchOnOnlinePlatform(true);
                        }

                        if (result)
                        {
                            //结束通知
                            MainHelper.OnlinePlatform.AuthEndNotifyCallBack = AuthEndNotify;

                            // The server receives an MD5 hash of the stored password, not the
                            // password itself.
                            string passwordMd5 = MD5Helper.GetStringMd5Code(Global.CurrentUser.Password);

                            //触发服务器 认证结束通知 AuthEndNotify
                            MainHelper.OnlinePlatform.LoginAsync(Global.CurrentUser.Name, passwordMd5);//异步
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                ucLoading.IsActive = false;
                                DialogHelper.Alert("社区服务器连接失败", null);

                                // Clearing the user makes the next Login show the login dialog
                                // again.
                                Global.CurrentUser = null;
                            }));
                        }
                    });
                }
            }
        }
        /// <summary>
        /// 打开房间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            // Opens rooms only when logged in with no pending error. Otherwise it starts Login
            // instead.
            AudioHelper.Play(SysAudio.Select);

            if (Global.CurrentUser != null && string.IsNullOrEmpty(_errorMsg))
            {
                // Matches on name only, unlike CenterItemAction, which also checks the id.
                GameInfo gameModel = MainHelper.OnlinePlatform.CacheCenter.GameInfoList.Where(x => x.GameName == _gameName).FirstOrDefault();

                if (gameModel == null)
                {
                    DialogHelper.Alert("没有进行中的房间", null);
                    return;
                }

                // This callback mirrors Disconnect, but an empty message just returns to this list
                // without changing state.
                var ucRoomList = new UserControlRoomList(gameModel, _gameNotExist, (msg, needReconnect) =>
                    {
                        if (!string.IsNullOrEmpty(msg))
                        {
                            if (needReconnect)
                            {
                                _errorMsg = msg;
                            }
                            else
                            {
                                Global.CurrentUser = null;
                                DialogHelper.Alert(msg, null);
                            }
                        }
                        MainHelper.ChangeContent(MainHelper.UserControlOnlineGameList);

                    });
                MainHelper.ChangeContent(ucRoomList);
            }
            else
            {
                Login();
            }
        }

        /// <summary>
        /// Queues a download for the centred game. It fetches detail and accelerator data and reads
        /// the seed file on a background task. Then it builds a GameAccelerator and hands it to
        /// Downloader.
        /// </summary>
        private void btnX_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Select);
            ucLoading.IsActive = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _detail = ServiceOnlineGameDetail.GetOnlineGameDetail(_currentGameId);

                    _accelerator = ServiceOnlineGameAccelerator.GetModelOnlineGameAccelerator(_currentGameId);

                    if (string.IsNullOrEmpty(_detail.ErrorMsg) && string.IsNullOrEmpty(_accelerator.ErrorMsg))
                    {
                        //种子地址

                        WebClient wClient = new WebClient();

                        // The seed file is plain text. "\r\n\0" is stripped, and the text is split
                        // on '@'.
                        var arr = wClient
                            .DownloadString(new Uri(MainHelper.GetRealFilePath(_detail.info.p.FirstOrDefault().cpzzdz)))
                            .Replace("\r\n\0", "")
                            .Split(new char[] { '@' })
                            ;

                        if (arr.Length > 0)
                        {
                            _btUrl = arr[0];
                        }

                        // Only the first detail entry describes the game.
                        var gameDetailItem = _detail.info.p[0];
                        GameAccelerator acc = new SystemDownLoad.GameAccelerator();

                        acc.Name = gameDetailItem.cpazml;
                        acc.ExitProcesses = gameDetailItem.jsjc;
                        acc.Star = gameDetailItem.zhpj;
                        acc.ChineseName = gameDetailItem.cpmc;
                        acc.BtUrl = _btUrl;
                        acc.PosterUrl = MainHelper.GetRealFilePath(gameDetailItem.cphbxdml);
                        acc.GameId = gameDetailItem.cpid;
                        acc.StartUpPath = gameDetailItem.cpqdlj;
                        acc.Size = gameDetailItem.cpcc;
                        acc.Accelerator = new List<GameInfoDetail>();
                        acc.R1 = "false";

                        // Each accelerator entry becomes one GameInfoDetail, in server order.
                        foreach (var item in _accelerator.info.p)
                        {
                            GameInfoDetail detail = new GameInfoDetail();
                            detail.GameId = item.cpid;
                            detail.DownloadUrl = item.zzdz;
                            detail.R1 = item.fxdz;
                            detail.Sequence = item.zzsy;
                            acc.Accelerator.Add(detail);
                        }
                        // A patch is attached only when the detail supplies its path.
                        if (string.IsNullOrEmpty(gameDetailItem.bdscsjc))
                        {
                            acc.Patch = null;
                        }
                        else
                        {
                            acc.Patch = new SystemData.Model.Patch()
                            {
                                Name = "补丁文件",
                                GameName = gameDetailItem.cpazml,
                                Md5 = gameDetailItem.bdmd5,
                                Size = gameDetailItem.bdcc,
                                Url = MainHelper.GetRealFilePath(gameDetailItem.bdscsjc)
                            };
                        }

                        // A false result is reported as a task that is already queued.
                        bool isTaskAdded = Downloader.Download(acc);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ucLoading.IsActive = false;
                            // The alert's callback reruns CenterItemAction, so btnX and the status
                            // follow the new download state.
                            DialogHelper.Alert(isTaskAdded ? "任务已添加，请及时查看下载进度" : "任务已添加，不能重复", CenterItemAction);

                        }));
                    }
                    else
                    {
                        // Either request reporting an error ends with the same alert as an
                        // exception.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ucLoading.IsActive = false;
                            DialogHelper.Alert(".sgc文件下载异常", null);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // A failed seed download or a detail without entries ends like a failed
                    // request: the loading indicator goes and the user is told.
                    LogHelper.Error(ex, "");
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ucLoading.IsActive = false;
                        DialogHelper.Alert(".sgc文件下载异常", null);
                    }));
                }
            });

        }


        /// <summary>
        /// X/F2 start a download only while btnX is shown, and do not mark the key handled. Y/F3
        /// open the download manager and stop the key here.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case
                    Key.X://按键处理
                case
                    Key.F2:
                    {
                        if (btnX.Visibility == Visibility.Visible)
                        {
                            btnX_Click(null, null);
                        }
                    }
                    break;
                case
                    Key.Y:
                case
                    Key.F3:
                    {
                        btnDownLoad_Click(null, null);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the download manager as a full-screen modal.
        /// </summary>
        private void btnDownLoad_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Select);

            var ucDownload = new UserControlDownload();

            var md = new ModalDialog(false, false, false);
            md.Content = ucDownload;
            md.ShowFullScreenDialog();

        }

        private void RBtn_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Select);
            RadioButton r = sender as RadioButton;
            updateDownloadData(r);
        }
        /// <summary>
        /// Enter on a category item acts like clicking its templated radio button named "rbtn".
        /// </summary>
        private void GameCategoryListBoxItemKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                AudioHelper.Play(SysAudio.Select);
                ListBoxItem lbi = sender as ListBoxItem;
                if (lbi != null)
                {
                    RadioButton r = lbi.Template.FindName("rbtn", lbi) as RadioButton;
                    updateDownloadData(r);
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// 根据切换的RB更新下载数据的显示
        /// </summary>
        /// <param name="rb"></param>
        private void updateDownloadData(RadioButton rb)
        {
            if (rb != null)
            {
                rb.IsChecked = true;
                string rbString = rb.Content.ToString();
                if (rbString == "推荐")
                {
                    InitData("22");
                }
                else if (rbString == "全部")
                {
                    InitData();
                }
            }
        }
        /// <summary>
        /// CurrentFocusStatus is nullable. The items are scaled up unless they are already in the
        /// focused state, and null counts as not yet set.
        /// </summary>
        private void ucPosterNotCarousel_GotFocus(object sender, RoutedEventArgs e)
        {
            if (
                 ucPosterNotCarousel.CurrentFocusStatus == false ||
                 ucPosterNotCarousel.CurrentFocusStatus == null
                )
            {
                this.ucPosterNotCarousel.SetUIItemScaleByFocusStatus(true);
            }
        }

        /// <summary>
        /// Reverse of the focus handler: the items shrink unless they are already unfocused.
        /// </summary>
        private void ucPosterNotCarousel_LostFocus(object sender, RoutedEventArgs e)
        {
            if (
                 ucPosterNotCarousel.CurrentFocusStatus == true ||
                 ucPosterNotCarousel.CurrentFocusStatus == null
                )
            {
                this.ucPosterNotCarousel.SetUIItemScaleByFocusStatus(false);
            }
        }

        /// <summary>
        /// Makes the category list wrap around. With three items, Left on index 0 selects index 2,
        /// and Right on index 2 selects index 0.
        /// </summary>
        private void gameCategoryListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                if (gameCategoryListBox.SelectedIndex == 0)
                {
                    gameCategoryListBox.SelectedIndex = gameCategoryListBox.Items.Count - 1;
                }
            }
            else if (e.Key == Key.Right)
            {
                if (gameCategoryListBox.SelectedIndex == gameCategoryListBox.Items.Count - 1)
                {
                    gameCategoryListBox.SelectedIndex = 0;
                }
            }
        }

        private void ucPosterNotCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ucPosterNotCarousel.Focus();
        }
        /// <summary>
        /// Checks the radio button inside the item's template. It does nothing for a null item or
        /// when the template has no "rbtn".
        /// </summary>
        private void setCorrespondingRadioButtonChecked(ListBoxItem item)
        {
            if (item != null)
            {
                RadioButton r = item.Template.FindName("rbtn", item) as RadioButton;
                if (r != null)
                {
                    r.IsChecked = true;
                }
            }
        }

    }
}
