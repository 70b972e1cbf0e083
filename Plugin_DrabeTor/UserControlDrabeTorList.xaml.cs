/*
 * Builds a game-browsing screen with two poster rows: a row of recommended games and a paged row
 * of all games. On the first InitData call, a background task checks the network and fetches both
 * lists from the services. It maps them into ModelCarouselDataItem lists, then marshals each UI
 * step through the Dispatcher: filling the rows, applying screen-scaled margins and setting focus.
 * Later calls, and each Loaded event once loading is over, only restore focus to whichever row
 * last had it. Focus changes slide the two rows and their titles between layouts using margins
 * from CalculationSizeValue, and the key handler maps keyboard keys onto the button handlers.
 */
using IPlugin;
using Plugin_Set;
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using Plugin_DrabeTor.Service;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemDownLoad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Plugin_DrabeTor
{
    public partial class UserControlDrabeTorList : System.Windows.Controls.UserControl
    {
        #region 字段区域

        /// <summary>
        /// ID threshold: an item whose numeric ID is at or above this value is treated as a
        /// category, not a single game, both when setting Flag and when choosing which detail
        /// screen to open.
        /// </summary>
        private int _typeFlagNo = 1000000;

        /// <summary>
        /// Row margins scaled to the current screen by CalculationSizeValue: Row1 is the top margin
        /// of the recommended row and Row2 is the bottom margin of the all-games row, each with a
        /// focused and an unfocused value.
        /// </summary>
        private double _currentItemRow1MarginFocus;
        private double _currentItemRow1MarginUnFocus;
        private double _currentItemRow2MarginFocus;
        private double _currentItemRow2MarginUnFocus;

        /// <summary>
        /// Title margins, also scaled by CalculationSizeValue: the top margins of the two row
        /// titles in each focus state, plus a left margin shared by both titles.
        /// </summary>
        private double _currentItemRow1TitleMarginFocus;
        private double _currentItemRow1TitleMarginUnFocus;
        private double _currentItemRow2TitleMarginFocus;
        private double _currentItemRow2TitleMarginUnFocus;
        private double _currentItemTitleLeftMargin;

        /// <summary>
        /// 推荐游戏数据源
        /// </summary>
        private List<ModelCarouselDataItem> _listCarouselData = new List<ModelCarouselDataItem>();

        /// <summary>
        /// 所有游戏数据源
        /// </summary>
        private List<ModelCarouselDataItem> _listNotCarouselData = new List<ModelCarouselDataItem>();

        /// <summary>
        /// 是否第一次初始化数据，如果是，则应该在初始化数据后聚焦于轮播海报列表
        /// </summary>
        private bool _isFirstInitData = true;

        /// <summary>
        /// 插件入口类型
        /// </summary>
        private EntryPoint _entryPoint = EntryPoint.ArcadeScreen;

        /// <summary>
        /// 是否是从InitData方法发起的加载游戏数据
        /// </summary>
        public bool IsFromInitData = true;

        #endregion

        #region 构造函数
        
        /// <summary>
        /// Only builds the XAML tree and sets the default entry mode; no data is loaded until
        /// InitData is called.
        /// </summary>
        public UserControlDrabeTorList()
        {
            InitializeComponent();

            this._entryPoint = EntryPoint.ArcadeScreen;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(EntryPoint entryPoint = EntryPoint.ArcadeScreen)
        {
            // Both rows cache poster images in the same folder, and this is reapplied on every
            // call, including calls that skip loading.
            this.ucPosterCarousel.ImageCachePath = ConstString.ImageCachePath;
            this.ucPosterNotCarousel.ImageCachePath = ConstString.ImageCachePath;
            this._entryPoint = entryPoint;
            // In arcade mode the back button is hidden, which matches UserControl_KeyDown ignoring
            // the back keys unless the entry mode is Standalone.
            if (_entryPoint == EntryPoint.ArcadeScreen)
            {
                this.btnB.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.btnB.Visibility = System.Windows.Visibility.Visible;
            }

            // Data is fetched only while the first load has not completed; an offline exit or a
            // failed recommended fetch leaves the flag set, so the next call tries again.
            if (this._isFirstInitData)
            {
                // The service calls run off the UI thread so the loading indicator can animate,
                // and every touch of a WPF control inside goes through Dispatcher.Invoke because
                // controls may only be used on their own thread.
                Task.Factory.StartNew(delegate
                    {
                        try
                        {
                            bool offline = false;
                            // Dispatcher.Invoke waits for the delegate to finish, so offline is
                            // already set when it is tested below; the lists are cleared here so a
                            // retry does not append to earlier results.
                            this.Dispatcher.Invoke(new Action(delegate
                            {
                                this.ucLoading.IsActive = true;
                                // Titles stay hidden until data is in place; the finally block
                                // shows them again even when loading fails.
                                this.txtTitlePosterCarousel.Visibility = this.txtTitlePosterNotCarousel.Visibility = Visibility.Hidden;

                                //检测网络异常
                                if (!DefaultRequestClient.CheckConnectedWeb())
                                {
                                    MainHelper.ShowNetWorkError(true);
                                    offline = true;
                                    return;
                                }
                                else
                                {
                                    MainHelper.ShowNetWorkError(false);
                                }
                                _listCarouselData.Clear();
                                _listNotCarouselData.Clear();
                            }));
                            // Offline: the error panel is up and nothing is loaded.
                            if (offline)
                            {
                                return;
                            }

                            #region 加载推荐游戏
                            ModelGameTuiJian modelTJ = ServiceGameTuiJian.GetModelGameTuiJian();
                            // An empty ErrorMsg means success; on any error the message is shown
                            // and the task returns before the all-games list is fetched, and the
                            // finally block still stops the loading indicator.
                            if (modelTJ.ErrorMsg == "")
                            {
                                foreach (ModelGameTuiJianItem modelGameTuiJianItem in modelTJ.info.p)
                                {
                                    ModelCarouselDataItem model = new ModelCarouselDataItem();
                                    model.DataItemIndexNum = Convert.ToInt32(modelGameTuiJianItem.cwid);
                                    model.DataItemTitle = modelGameTuiJianItem.cpmc;
                                    model.DataItemID = modelGameTuiJianItem.cpid;
                                    model.DataItemFileSize = modelGameTuiJianItem.cpdx;
                                    model.Description = modelGameTuiJianItem.cpjs;
                                    model.DataItemPicFileURL = MainHelper.GetRealFilePath(modelGameTuiJianItem.cphbxdml);
                                    model.DataItemScoreNum = Convert.ToDouble(modelGameTuiJianItem.zhpj);
                                    model.OriginData = modelGameTuiJianItem;
                                    // For example, an ID of "1000005" sets Flag to true and an ID
                                    // of "42" leaves it false.
                                    model.Flag = Convert.ToInt32(modelGameTuiJianItem.cpid) >= _typeFlagNo;
                                    this._listCarouselData.Add(model);
                                }
                                // The carousel is shown in ascending order of the server's cwid
                                // value rather than in the order received.
                                this._listCarouselData =
                                    this._listCarouselData.OrderBy(item => item.DataItemIndexNum).ToList();
                            }
                            else
                            {
                                this.Dispatcher.Invoke(new Action(delegate
                                {
                                    DialogHelper.Alert(modelTJ.ErrorMsg, DialogHelper.ConstString_Alert);
                                }));
                                return;
                            }
                            #endregion

                            #region  加载所有游戏
                            //全部列表数据初始化
                            CacheCenter.AllGameList = ServiceGameSearch.GetAllModelGame();
                            // An empty or missing all-games result only raises an alert; loading
                            // carries on, so the recommended row is still shown beside an empty
                            // list.
                            if (CacheCenter.AllGameList.info != null  && CacheCenter.AllGameList.info.p != null && CacheCenter.AllGameList.info.p.Count > 0)
                            {
                                // The server list is reversed, stored back into the shared cache,
                                // then numbered from 1; for a reply of A, B, C the row shows C as
                                // 1, B as 2 and A as 3.
                                CacheCenter.AllGameList.info.p =
                                new System.Collections.ObjectModel.ObservableCollection<ModelGameAllItem>(
                                    CacheCenter.AllGameList.info.p.Reverse());
                                for (Int32 i = 0; i < CacheCenter.AllGameList.info.p.Count; i++)
                                {
                                    ModelCarouselDataItem item = new ModelCarouselDataItem();
                                    item.DataItemIndexNum = i + 1;
                                    item.DataItemTitle = CacheCenter.AllGameList.info.p[i].cpmc;
                                    item.DataItemID = CacheCenter.AllGameList.info.p[i].cpid;
                                    item.DataItemFileSize = CacheCenter.AllGameList.info.p[i].cpcc;
                                    item.DataItemPicFileURL =
                                        MainHelper.GetRealFilePath(CacheCenter.AllGameList.info.p[i].hbdz);
                                    item.DataItemScoreNum = Convert.ToDouble(CacheCenter.AllGameList.info.p[i].zhpj);
                                    item.OriginData = CacheCenter.AllGameList.info.p[i];
                                    this._listNotCarouselData.Add(item);
                                }
                            }
                            else
                            {
                                this.Dispatcher.Invoke(new Action(delegate
                                {
                                    DialogHelper.Alert(ConstString.Query_NotExist, DialogHelper.ConstString_Alert);
                                }));
                            }
                            #endregion

                            // On the first pass both rows are built with fixed focus states: the
                            // recommended row focused and the all-games row not. On later passes
                            // each row keeps its current focus state. The 10 matches the page size
                            // that DoLoadNextPageData takes.
                            this.Dispatcher.Invoke(new Action(delegate
                                {
                                    if (this._isFirstInitData)
                                    {
                                        this.ucPosterCarousel.InitUI(_listCarouselData, true, PosterType.SCType_16_9, true, true);
                                        this.ucPosterNotCarousel.LoadNextPageData = this.DoLoadNextPageData;
                                        this.ucPosterNotCarousel.InitUI(_listNotCarouselData, _listNotCarouselData.Count,
                                                                        10, false, PosterType.SCType_16_9, true);
                                        // Cleared as soon as the rows are built, so the focus step
                                        // further down and later InitData calls take the branches
                                        // for already-loaded data.
                                        this._isFirstInitData = false;
                                    }
                                    else
                                    {
                                        this.ucPosterCarousel.InitUI(_listCarouselData, this.ucPosterCarousel.CurrentFocusStatus, PosterType.SCType_16_9, true, true);
                                        this.ucPosterNotCarousel.LoadNextPageData = this.DoLoadNextPageData;
                                        this.ucPosterNotCarousel.InitUI(_listNotCarouselData, _listNotCarouselData.Count,
                                                                        10, this.ucPosterNotCarousel.CurrentFocusStatus, PosterType.SCType_16_9, true);
                                    }

                                    // Titles show item counts, for example "推荐游戏 (8款)" for eight
                                    // recommended games.
                                    this.txtTitlePosterCarousel.Text = string.Format("推荐游戏 ({0}款)", this._listCarouselData.Count);
                                    this.txtTitlePosterNotCarousel.Text = string.Format("游戏列表 ({0}款)", _listNotCarouselData.Count);
                                }));

                            //左右下推荐游戏的偏移量
                            CalculationSizeValue();

                            // Numeric IDs below _typeFlagNo open a game detail page and the rest
                            // open a category page. An ID that does not parse as a number only
                            // plays the sound.
                            this.ucPosterCarousel.ShowItemDetailAct = (o) =>
                                {
                                    AudioHelper.Play(SysAudio.Menu);
                                    Int32 result = 0;
                                    if (Int32.TryParse(o.Model.DataItemID, out result))
                                    {
                                        if (result < this._typeFlagNo)
                                        {
                                            UserControlDrabeTorDetail control = new UserControlDrabeTorDetail(o.Model.DataItemID);
                                            // Going back swaps in the list control held by
                                            // MainHelper, not a new instance, so the loaded lists
                                            // and focus state carry over.
                                            control.DoBack = delegate
                                                {
                                                    PluginManager.ChangeContent(MainHelper.UserControlDrabeTorList);
                                                };
                                            PluginManager.ChangeContent(control);
                                            return;
                                        }
                                        else
                                        {
                                            AudioHelper.Play(SysAudio.Menu);
                                            UserControlCategoryDetail categoryDetail =
                                                new UserControlCategoryDetail(o.Model.DataItemID,
                                                    o.Model.DataItemTitle, o.Model.Description);
                                            PluginManager.ChangeContent(categoryDetail);
                                            return;
                                        }
                                    }
                                };
                            // Every item in the all-games row is treated as a single game, with no
                            // category check.
                            this.ucPosterNotCarousel.ShowItemDetailAct = (o) =>
                                {
                                    AudioHelper.Play(SysAudio.Menu);

                                    UserControlDrabeTorDetail control = new UserControlDrabeTorDetail(o.Model.DataItemID);
                                    control.DoBack = delegate
                                        {
                                            PluginManager.ChangeContent(MainHelper.UserControlDrabeTorList);
                                        };
                                    PluginManager.ChangeContent(control );
                                };

                            this.Dispatcher.Invoke(new Action(delegate
                                {
                                    // Starting layout matches the recommended row being focused:
                                    // the carousel at its focused top margin and the all-games row
                                    // at its unfocused bottom margin.
                                    this.ucPosterCarousel.Margin = new Thickness(0, this._currentItemRow1MarginFocus,
                                                                                 0, 0);
                                    this.ucPosterNotCarousel.Margin = new Thickness(0, 0, 0,
                                                                                    this._currentItemRow2MarginUnFocus);
                                    this.txtTitlePosterCarousel.Margin =
                                        new Thickness(this._currentItemTitleLeftMargin,
                                                      this._currentItemRow1TitleMarginFocus, 0, 0);
                                    this.txtTitlePosterNotCarousel.Margin =
                                        new Thickness(this._currentItemTitleLeftMargin,
                                                      this._currentItemRow2TitleMarginUnFocus, 0, 0);

                                    // The installed count adds local games, downloader Bts entries
                                    // and accelerators, and is written only when all three
                                    // collections exist.
                                    if (LocalGameHelper.LocalGameList != null && Downloader.Bts != null && Downloader.Accelerators != null)
                                    {
                                        this.gameCount.Text = (LocalGameHelper.LocalGameList.Count + Downloader.Bts.Count + Downloader.Accelerators.Count) + "款";
                                    }
                                    List<DiskInfo> list = HardDiskHelper.GetDiskInfo();

                                    // Disk figures come from the drive chosen in basic settings;
                                    // if no disk of that name is found, the text blocks keep their
                                    // previous contents.
                                    DiskInfo driveInfo = list.Where(x => x.Name == BasicSettingHelper.BasicSettings.Drive)
                                        .FirstOrDefault();
                                    if (driveInfo != null)
                                    {
                                        // Each size is divided by 1024 and shown with two
                                        // decimals, so 51200 becomes "50.00GB".
                                        this.freeSpace.Text = (driveInfo.FreeSpace / 1024f).ToString("N2") + "GB";  
                                        this.diskSize.Text = (driveInfo.TotalSize / 1024f).ToString("N2") + "GB";
                                    }

                                    if (this._isFirstInitData)
                                    {
                                        this.ucPosterCarousel.SetSelfFocus();
                                    }
                                    else
                                    {
                                        if (this.ucPosterCarousel.CurrentFocusStatus == true)
                                        {
                                            this.ucPosterCarousel.SetSelfFocus();
                                        }
                                        else
                                        {
                                            this.ucPosterNotCarousel.SetSelfFocus();
                                        }
                                    }

                                    this.txtTitlePosterCarousel.Visibility =
                                        this.txtTitlePosterNotCarousel.Visibility = Visibility.Visible;
                                }));
                        }
                        catch (Exception ex)
                        {
                            // Any exception in the load ends up here and is logged, and a generic
                            // system alert is shown on the UI thread.
                            LogHelper.Error(ex, "");
                            this.Dispatcher.Invoke(new Action(delegate
                            {
                                DialogHelper.Alert(ConstString.System_Exception, DialogHelper.ConstString_Alert);
                            }));
                        }
                        finally
                        {
                            Dispatcher.Invoke(new Action(delegate
                            {
                                this.txtTitlePosterCarousel.Visibility =
                                    this.txtTitlePosterNotCarousel.Visibility = Visibility.Visible;
                                // Clearing this lets later Loaded events take over restoring
                                // focus, since they do nothing while a load started by InitData is
                                // still running.
                                this.IsFromInitData = false;
                                this.ucLoading.IsActive = false;
                            }));
                        }
                    });

            }
            else
            {
                // Data is already loaded, so only focus is restored; a row whose focus state is
                // null or false counts as the all-games row.
                this.IsFromInitData = false;
                if (this.ucPosterCarousel.CurrentFocusStatus == true)
                {
                    this.ucPosterCarousel.Focus();
                }
                else
                {
                    this.ucPosterNotCarousel.Focus();
                }
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 加载下一页游戏数据
        /// </summary>
        /// <param name="PreLastModel">前一页数据的最后一个对象</param>
        public List<ModelCarouselDataItem> DoLoadNextPageData(ModelCarouselDataItem PreLastModel)
        {
            // Callable from any thread, because the loading indicator is always set through the
            // Dispatcher.
            this.Dispatcher.Invoke(new Action(delegate
            {
                ucLoading.IsActive = true;
            }));
            List<ModelCarouselDataItem> nextPageData = null;

            try
            {
                // Pages are sliced from the full in-memory list. FindIndex returns the position of
                // the previous page's last item: index 9 gives Skip(10).Take(10), which is items
                // 10 to 19. An item not in the list gives -1, so the first page is returned.
                nextPageData = this._listNotCarouselData.Skip(this._listNotCarouselData.FindIndex(s => s == PreLastModel) + 1).Take(10).ToList();
                for (int i = 0; i < nextPageData.Count; i++)
                {
                    // Renumbers the shared items in place so numbering continues from the previous
                    // item; if that item's number is 10, the new page is numbered 11 to 20.
                    nextPageData[i].DataItemIndexNum = PreLastModel.DataItemIndexNum + (i + 1);
                }
            }
            catch (Exception ex)
            {
                // A null return tells the caller no page was produced; for example, a null
                // PreLastModel reaches this point through a NullReferenceException whenever the
                // list is not empty.
                nextPageData = null;
                LogHelper.Error(ex, "");
                this.Dispatcher.Invoke(new Action(delegate
                {
                    DialogHelper.Alert(ConstString.System_Exception, DialogHelper.ConstString_Alert);
                }));
            }
            finally
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    ucLoading.IsActive = false;
                }));
            }
            return nextPageData;
        }

        /// <summary>
        /// 计算各UI元素的位置偏移
        /// </summary>
        private void CalculationSizeValue()
        {
            // Each design offset is measured for a 1920x1080 layout and scaled by the ratio of the
            // design screen to that size. At 1280x720, the focused Row1 margin is 229 × 720 / 1080
            // = 152.67 and the title left margin is 20 × 1280 / 1920 = 13.33.
            double screenWidth = ScreenAutoSizeHelper.DesignScreenWidth;
            double screenHeight = ScreenAutoSizeHelper.DesignScreenHeight;
            double sourceWidth = 1920;
            double sourceHeight = 1080;

            double sourceCurrentItemRow1MarginFocus = 229;
            double sourceCurrentItemRow1MarginUnFocus = 162.5;
            double sourceCurrentItemRow2MarginFocus = 300;
            double sourceCurrentItemRow2MarginUnFocus = 116.5;

            double sourceCurrentItemRow1TitleMarginFocus = 20;
            double sourceCurrentItemRow1TitleMarginUnFocus = 4;
            double sourceCurrentItemRow2TitleMarginFocus = 316;
            double sourceCurrentItemRow2TitleMarginUnFocus = 506;
            this._currentItemRow1TitleMarginFocus = sourceCurrentItemRow1TitleMarginFocus * screenHeight / sourceHeight;
            this._currentItemRow1TitleMarginUnFocus = sourceCurrentItemRow1TitleMarginUnFocus * screenHeight /
                                                      sourceHeight;
            this._currentItemRow2TitleMarginFocus = sourceCurrentItemRow2TitleMarginFocus * screenHeight /
                                                    sourceHeight;
            this._currentItemRow2TitleMarginUnFocus = sourceCurrentItemRow2TitleMarginUnFocus * screenHeight /
                                                      sourceHeight;
            this._currentItemTitleLeftMargin = 20 * screenWidth / sourceWidth;

            this._currentItemRow1MarginFocus = sourceCurrentItemRow1MarginFocus * screenHeight / sourceHeight;
            // The two unfocused row margins are scaled by the width ratio, while every other value
            // uses the height ratio; at 1280x720, 162.5 becomes 108.33.
            this._currentItemRow1MarginUnFocus = sourceCurrentItemRow1MarginUnFocus * screenWidth / sourceWidth;
            this._currentItemRow2MarginFocus = sourceCurrentItemRow2MarginFocus * screenHeight / sourceHeight;
            this._currentItemRow2MarginUnFocus = sourceCurrentItemRow2MarginUnFocus * screenWidth / sourceWidth;
        }

        /// <summary>
        /// 推荐区域获得焦点
        /// </summary>
        private void ucPosterCarousel_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // GotFocus bubbles up from inner elements, so the layout change only runs when the
                // row was not already focused, which keeps focus moves inside the row from
                // restarting the animation.
                if (this.ucPosterCarousel.CurrentFocusStatus == false || this.ucPosterCarousel.CurrentFocusStatus == null)
                {
                    // Page buttons are hidden here because paging only applies to the all-games
                    // row, as btnLT_Click and btnRT_Click check.
                    this.btnRT.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnLT.Visibility = System.Windows.Visibility.Collapsed;

                    this.ucPosterCarousel.SetUIItemScaleByFocusStatus(true);
                    this.ucPosterNotCarousel.SetUIItemScaleByFocusStatus(false);
                    this.DoUpAndDownAnim(this.ucPosterCarousel,
                                         new Thickness(0, this._currentItemRow1MarginFocus, 0, 0));
                    this.DoUpAndDownAnim(this.ucPosterNotCarousel,
                                         new Thickness(0, 0, 0, this._currentItemRow2MarginUnFocus));

                    this.DoUpAndDownAnim(this.txtTitlePosterCarousel,
                                         new Thickness(this._currentItemTitleLeftMargin,
                                                       this._currentItemRow1TitleMarginFocus, 0, 0));
                    this.DoUpAndDownAnim(this.txtTitlePosterNotCarousel,
                                         new Thickness(this._currentItemTitleLeftMargin,
                                                       this._currentItemRow2TitleMarginUnFocus, 0, 0));

                    // The focused row's title is drawn white and the other gray, using brush
                    // resources; if a key is missing, TryFindResource yields null and the
                    // foreground is cleared.
                    this.txtTitlePosterCarousel.Foreground =
                        this.TryFindResource(CommonValue.FrameworkElement_Key_SolidColorBrush_White_Str) as
                        SolidColorBrush;
                    this.txtTitlePosterNotCarousel.Foreground =
                        this.TryFindResource(CommonValue.FrameworkElement_Key_SolidColorBrush_Gray_Str) as
                        SolidColorBrush;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(ConstString.System_Exception, DialogHelper.ConstString_Alert);
            }

        }

        /// <summary>
        /// 全部区域获得焦点
        /// </summary>
        private void ucPosterNotCarousel_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same guard as the recommended row: the layout switch runs only when focus
                // arrives from outside this row.
                if (this.ucPosterNotCarousel.CurrentFocusStatus == false ||
                    this.ucPosterNotCarousel.CurrentFocusStatus == null)
                {
                    // Paging buttons appear only while the all-games row has focus.
                    this.btnRT.Visibility = System.Windows.Visibility.Visible;
                    this.btnLT.Visibility = System.Windows.Visibility.Visible;

                    this.ucPosterCarousel.SetUIItemScaleByFocusStatus(false);
                    this.ucPosterNotCarousel.SetUIItemScaleByFocusStatus(true);
                    // Mirrors the recommended-row handler: the carousel moves to its unfocused top
                    // margin and the all-games row takes its focused bottom margin, which lifts it
                    // into view.
                    this.DoUpAndDownAnim(this.ucPosterCarousel,
                                         new Thickness(0, this._currentItemRow1MarginUnFocus, 0, 0));
                    this.DoUpAndDownAnim(this.ucPosterNotCarousel,
                                         new Thickness(0, 0, 0, this._currentItemRow2MarginFocus));
                    this.DoUpAndDownAnim(this.txtTitlePosterCarousel,
                                         new Thickness(this._currentItemTitleLeftMargin,
                                                       this._currentItemRow1TitleMarginUnFocus, 0, 0));
                    this.DoUpAndDownAnim(this.txtTitlePosterNotCarousel,
                                         new Thickness(this._currentItemTitleLeftMargin,
                                                       this._currentItemRow2TitleMarginFocus, 0, 0));

                    this.txtTitlePosterCarousel.Foreground =
                        this.TryFindResource(CommonValue.FrameworkElement_Key_SolidColorBrush_Gray_Str) as
                        SolidColorBrush;
                    this.txtTitlePosterNotCarousel.Foreground =
                        this.TryFindResource(CommonValue.FrameworkElement_Key_SolidColorBrush_White_Str) as
                        SolidColorBrush;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(ConstString.System_Exception, DialogHelper.ConstString_Alert);
            }
        }

        /// <summary>
        /// Clicking the row gives it keyboard focus, which raises ucPosterNotCarousel_GotFocus and
        /// its layout change.
        /// </summary>
        private void ucPosterNotCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ucPosterNotCarousel.Focus();
        }

        /// <summary>
        /// 上下位移动画
        /// </summary>
        private void DoUpAndDownAnim(FrameworkElement element, Thickness toThickness)
        {
            try
            {
                // A fresh storyboard is built per call. From reads the current Margin, which
                // includes any value held by an earlier animation, so a new slide starts from
                // where the last one stopped.
                Storyboard storyboard = new Storyboard();
                ThicknessAnimation thicknessAni = new ThicknessAnimation()
                {
                    AccelerationRatio = 0.2,
                    DecelerationRatio = 0.5,
                    FillBehavior = FillBehavior.HoldEnd,
                    Duration = TimeSpan.FromMilliseconds(300)
                };
                thicknessAni.From = element.Margin;
                thicknessAni.To = toThickness;
                Storyboard.SetTarget(thicknessAni, element);
                Storyboard.SetTargetProperty(thicknessAni, new PropertyPath(FrameworkElement.MarginProperty));
                storyboard.Children.Add(thicknessAni);
                storyboard.Begin();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(ConstString.System_Exception, DialogHelper.ConstString_Alert);
            }
        }

        /// <summary>
        /// Clicking the carousel focuses it, which triggers the carousel's GotFocus layout change.
        /// </summary>
        private void ucPosterCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ucPosterCarousel.Focus();
        }

        /// <summary>
        /// Runs each time the control is placed back into the visual tree, for example when
        /// returning from a detail page through PluginManager.ChangeContent.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //检测网络异常
                if (!DefaultRequestClient.CheckConnectedWeb())
                {
                    // When offline, the error panel is shown and focus is not restored.
                    MainHelper.ShowNetWorkError(true);
                    return;
                }
                else
                {
                    MainHelper.ShowNetWorkError(false);
                }

                // While InitData's background load is still running, that task sets focus itself,
                // so nothing is done here.
                if (!IsFromInitData)
                {
                    if (this._isFirstInitData)
                    {
                        this.ucPosterCarousel.SetSelfFocus();
                    }
                    else
                    {
                        //初始化数据方法非此次加载调用，则应该继续显示当前焦点的列表
                        if (this.ucPosterCarousel.CurrentFocusStatus == true)
                        {
                            this.ucPosterCarousel.SetSelfFocus();
                        }
                        else
                        {
                            this.ucPosterNotCarousel.SetSelfFocus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(ConstString.System_Exception, DialogHelper.ConstString_Alert);
            }

        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Keyboard shortcuts mirror the on-screen gamepad buttons; the first matching key
                // is handled and the event is marked so it does not bubble further.
                if (e.Key == Key.Y || e.Key == Key.F3)
                {
                    this.btnDownLoad_Click(null, null);
                    e.Handled = true;
                    return;
                }
                if (e.Key == Key.W || e.Key == Key.F6)
                {
                    this.btnLB_Click(null, null);
                    e.Handled = true;
                    return;
                }
                if (e.Key == Key.Q || e.Key == Key.F4)
                {
                    this.btnRB_Click(null, null);
                    e.Handled = true;
                    return;
                }
                // The back keys act only in Standalone mode; in any other mode they stay unhandled
                // and fall through to the later checks, none of which match them.
                if (e.Key == Key.Escape || e.Key == Key.B || e.Key == Key.Back)
                {
                    if (_entryPoint == EntryPoint.Standalone)
                    {
                        this.btnB_Click(null, null);
                        e.Handled = true;
                        return;
                    }
                }
                if (e.Key == Key.F1 || e.Key == Key.R)
                {
                    this.btnRT_Click(null, null);
                    e.Handled = true;
                    return;
                }
                if (e.Key == Key.F12 || e.Key == Key.L)
                {
                    this.btnLT_Click(null, null);
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(ConstString.System_Exception, DialogHelper.ConstString_Alert);
            }

        }
        
        #endregion

        #region 按钮事件
        /// <summary>
        /// A详情
        /// </summary>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            // A focus state of false or null on the carousel sends the request to the all-games
            // row.
            if (this.ucPosterCarousel.CurrentFocusStatus == true)
            {
                this.ucPosterCarousel.ShowItemDetail();
            }
            else
            {
                this.ucPosterNotCarousel.ShowItemDetail();
            }
        }

        /// <summary>
        /// Y下载管理
        /// </summary>
        private void btnDownLoad_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Menu);
            // The download manager opens in a full-screen modal dialog, not through
            // PluginManager.ChangeContent, so this list stays the current content underneath.
            var data = new UserControlDownload();
            ModalDialog dg = new ModalDialog(false, false, false);
            dg.Content = data;
            dg.ShowFullScreenDialog();
        }

        /// <summary>
        /// W列表搜索
        /// </summary>
        private void btnLB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Menu);

            // Search and advanced query replace this screen through PluginManager.ChangeContent.
            PluginManager.ChangeContent(new UserControlDrabeTorSearchDialog());
        }

        /// <summary>
        /// Q高级查询
        /// </summary>
        private void btnRB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Menu);

            PluginManager.ChangeContent(new UserControlDrabeTorQuery( ));
        }

        /// <summary>
        /// B返回上一级
        /// </summary>
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Menu);

            // A false result from MainHelper.Invoke triggers an alert that there is no parent
            // screen to return to.
            bool success = MainHelper.Invoke();
            if (!success)
            {
                DialogHelper.Alert(ConstString.NotExist_Parent, null);
            }
        }

        /// <summary>
        /// L上一页
        /// </summary>
        private void btnLT_Click(object sender, RoutedEventArgs e)
        {
            // Paging only applies to the all-games row; while the recommended row is focused, both
            // page buttons and their keys do nothing.
            if (this.ucPosterNotCarousel.CurrentFocusStatus == true)
            {
                this.ucPosterNotCarousel.PageTurning(MouseDirection.ScrollLeft);
            }
        }

        /// <summary>
        /// R下一页
        /// </summary>
        private void btnRT_Click(object sender, RoutedEventArgs e)
        {
            if (this.ucPosterNotCarousel.CurrentFocusStatus == true)
            {
                this.ucPosterNotCarousel.PageTurning(MouseDirection.ScrollRight);
            }
        }

        #endregion
    }
}
