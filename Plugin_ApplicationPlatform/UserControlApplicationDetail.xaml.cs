/*
 * Shows the details page for one application and lets the user open its videos and pictures with
 * animations. On load it fetches the application record and its video list on a background task.
 * It then fills the text blocks, the background image and a numbered strip of video and picture
 * thumbnails, and sets what opening a thumbnail does. Opening a thumbnail places a video or
 * picture viewer over that thumbnail, grows it to fill this control, and later shrinks it back and
 * removes it. While a grow or shrink runs, _isRunAnim makes the key handler swallow input. A
 * bottom menu of three buttons shares one popup and leads to the download check, a developer
 * dialog and a description dialog, all fed by _currentDetail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Plugin_ApplicationPlatform.Common;
using Plugin_ApplicationPlatform.Model;
using Plugin_ApplicationPlatform.Service;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCore;
using SystemData.Model;

namespace Plugin_ApplicationPlatform
{
    /// <summary>
    /// 应用展示详情界面
    /// </summary>
    public partial class UserControlApplicationDetail
    {
        #region 全局变量

        /// <summary>
        /// Backing field for Model. A caller may fill Model before the control loads; if it then
        /// holds at least one record in info.p, Loaded skips the detail fetch. Loaded can replace
        /// it from the background task.
        /// </summary>
        private ModelApplicationDetail _model;
        public ModelApplicationDetail Model
        {
            get { return _model; }
            set { _model = value; }
        }
        /// <summary>
        /// Called by btnReturn_Click with true only when downloadStatus reads "已下载", which
        /// UpdateStatus sets when a matching installed app exists. If it is null, pressing return
        /// only plays the key sound.
        /// </summary>
        public Action<bool> DoBack;

        /// <summary>
        /// Set only by the one-argument constructor. While it is empty, Loaded fetches nothing and
        /// fills no thumbnails or texts; it only runs the final Model check.
        /// </summary>
        private string _id = "";
        /// <summary>
        /// Given as CachePath to every picture thumbnail item built in Loaded.
        /// </summary>
        private readonly string _pictureSmallCachePath = App.DataDirectoryPath + @"\cache\GameCache";

        /// <summary>
        /// Filled in Loaded from cpjtxdml3, else cpjtxdml2, else cpjtxdml1, and stays "" if all
        /// three are empty. It is handed to the download window.
        /// </summary>
        private string _appStartUpImage = "";

        /// <summary>
        /// Cache folder passed to PictureDetailView for the large pictures, separate from the
        /// thumbnail cache.
        /// </summary>
        private readonly string _detailPictureCachePath = App.CachePath;
        /// <summary>
        /// Holds the most recent modal dialog so that lambdas on its content's buttons can forward
        /// key presses to it. Each bottom-menu action replaces it with a new dialog.
        /// </summary>
        private ModalDialog _popupDialog;

        /// <summary>
        /// True from the start of a grow or shrink until it ends. While it is true,
        /// UserControl_KeyDown marks every key as handled and ignores it.
        /// </summary>
        private bool _isRunAnim = false;
        /// <summary>
        /// Duration in seconds used by the margin, width and height animations of every storyboard,
        /// so the three stay in step.
        /// </summary>
        private readonly double _animTime = 0.2;

        /// <summary>
        /// 当前软件
        /// </summary>
        private ModelApplicationDetailItem _currentDetail;

        #endregion

        #region 构造

        /// <summary>
        /// Leaves Model null and _id empty, so Loaded fetches nothing.
        /// </summary>
        public UserControlApplicationDetail()
        {
            InitializeComponent();
        }

        public UserControlApplicationDetail(string id)
        {
            InitializeComponent();
            // Gives Model a non-null value before loading. Loaded replaces it with fetched data
            // unless its info.p already holds a record.
            Model = new ModelApplicationDetail();
            _id = id;
        }
        #endregion

        #region 子界面弹出动画
        /// <summary>
        /// Puts the viewer exactly over the chosen thumbnail, at the same size, and returns that
        /// thumbnail's top-left point so the hide animation can shrink back to it.
        /// </summary>
        private Point SetUcPoint(UserControl Detail, ModelDetailShowItem item)
        {
            // TranslatePoint gives the thumbnail's top-left in gdMain's coordinates. Using it as
            // the margin only lines up if gdMainDetail, where the viewer is added, shares gdMain's
            // origin.
            var pointItem =
                item.ucItem.TranslatePoint(new Point(0d, 0d), gdMain);
            Detail.Margin = new Thickness(pointItem.X, pointItem.Y, 0d, 0d);
            // Left and Top alignment make the left and top margin act as a fixed offset, and make
            // the explicit Width and Height apply instead of stretching the viewer.
            Detail.HorizontalAlignment = HorizontalAlignment.Left;
            Detail.VerticalAlignment = VerticalAlignment.Top;
            Detail.Height = item.ucItem.ActualHeight;
            Detail.Width = item.ucItem.ActualWidth;
            // This point is captured by the viewer's hide callback, so the shrink goes back to
            // where the grow started, even though the margin has since been animated to zero.
            return pointItem;
        }

        /// <summary>
        /// Shrinks an open viewer back onto its thumbnail and then removes it. The shrink does not
        /// start at once: a new top menu is shown first, and the storyboard begins in that menu's
        /// ShowMenuCompletedAct.
        /// </summary>
        public void SetAnimHide(UserControl Detail, Point pointItem, ModelDetailShowItem item)
        {
            // One storyboard runs margin, width and height together, so they finish at the same
            // moment.
            var sb = new Storyboard();

            #region Margin

            // Goes from the current margin, which the show animation left at zero, back to the
            // thumbnail's point. HoldEnd keeps the final value after the animation ends; without
            // it the property would drop back to its base value before the viewer is removed.
            var AnimMargin = new ThicknessAnimation
            {
                Name = "NeMargin",
                From = Detail.Margin,
                To = new Thickness(pointItem.X, pointItem.Y, 0d, 0d),
                Duration = new Duration(TimeSpan.FromSeconds(_animTime)),
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(AnimMargin, Detail);
            Storyboard.SetTargetProperty(AnimMargin, new PropertyPath(MarginProperty));
            sb.Children.Add(AnimMargin);

            #endregion

            #region Width

            // Starts from this control's ActualWidth, the full size the show animation grew the
            // viewer to. Detail.Width itself still holds the thumbnail width set by SetUcPoint,
            // because animations do not overwrite a property's local value.
            var AnimWidth = new DoubleAnimation
            {
                Name = "NeWidth",
                From = ActualWidth,
                To = item.ucItem.ActualWidth,
                Duration = new Duration(TimeSpan.FromSeconds(_animTime)),
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(AnimWidth, Detail);
            Storyboard.SetTargetProperty(AnimWidth, new PropertyPath(WidthProperty));
            sb.Children.Add(AnimWidth);

            #endregion

            #region Height

            // Height follows the same rule as width: from this control's full height down to the
            // thumbnail's height.
            var AnimHeight = new DoubleAnimation
            {
                Name = "NeHeight",
                From = ActualHeight,
                To = item.ucItem.ActualHeight,
                Duration = new Duration(TimeSpan.FromSeconds(_animTime)),
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(AnimHeight, Detail);
            Storyboard.SetTargetProperty(AnimHeight, new PropertyPath(HeightProperty));
            sb.Children.Add(AnimHeight);

            #endregion

            // A new menu is made for each hide. The storyboard is started only from
            // ShowMenuCompletedAct, so the shrink waits until the menu has finished showing.
            var topmenu = new SystemTopMenu();
            // When the shrink ends, the viewer is removed, focus goes back to the thumbnail strip
            // so keys reach it again, and the flag is cleared.
            sb.Completed += (ss, ee) =>
                {
                    gdMainDetail.Children.Clear();
                    ucDetailShow.Focus();
                    _isRunAnim = false;
                };
            topmenu.ShowMenuCompletedAct = () => sb.Begin();

            //开始执行动画
            _isRunAnim = true;
            topmenu.ShowMenu();
        }

        /// <summary>
        /// Builds the grow-to-fill storyboard but does not start it; the caller adds its own
        /// Completed handler and calls Begin. The flag is cleared only in the menu's
        /// HideMenuCompletedAct set here, so it stays true until the caller's Completed handler
        /// hides the menu.
        /// </summary>
        public Storyboard SetAnimShow(UserControl Detail, Point pointItem, ModelDetailShowItem item,
                                      SystemTopMenu topmenu)
        {
            var sb = new Storyboard();

            #region Margin

            // A zero margin, together with the Left and Top alignment from SetUcPoint, puts the
            // viewer at the host's top-left corner.
            var AnimMargin = new ThicknessAnimation
            {
                Name = "NeMargin",
                From = Detail.Margin,
                To = new Thickness(0d, 0d, 0d, 0d),
                Duration = new Duration(TimeSpan.FromSeconds(_animTime)),
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(AnimMargin, Detail);
            Storyboard.SetTargetProperty(AnimMargin, new PropertyPath(MarginProperty));
            sb.Children.Add(AnimMargin);

            #endregion

            #region Width

            // From is Detail.Width, the thumbnail width set by SetUcPoint, and To is this
            // control's width. For example, a 240-wide thumbnail in a 1920-wide control grows from
            // 240 to 1920 in 0.2 seconds.
            var AnimWidth = new DoubleAnimation
                                {
                                    Name = "NeWidth",
                                    From = Detail.Width,
                                    To = ActualWidth,
                                    Duration = new Duration(TimeSpan.FromSeconds(_animTime)),
                                    FillBehavior = FillBehavior.HoldEnd
                                };
            Storyboard.SetTarget(AnimWidth, Detail);
            Storyboard.SetTargetProperty(AnimWidth, new PropertyPath(WidthProperty));
            sb.Children.Add(AnimWidth);

            #endregion

            #region Height

            // Height grows the same way, from the thumbnail's height to this control's
            // ActualHeight.
            var AnimHeight = new DoubleAnimation
                                 {
                                     Name = "NeHeight",
                                     From = Detail.Height,
                                     To = ActualHeight,
                                     Duration = new Duration(TimeSpan.FromSeconds(_animTime)),
                                     FillBehavior = FillBehavior.HoldEnd
                                 };
            Storyboard.SetTarget(AnimHeight, Detail);
            Storyboard.SetTargetProperty(AnimHeight, new PropertyPath(HeightProperty));
            sb.Children.Add(AnimHeight);

            #endregion

            // Replaces any callback already on this menu. It is the only reset of _isRunAnim on
            // the show path.
            topmenu.HideMenuCompletedAct = () =>
            {
                _isRunAnim = false;
            };
            // Returned unstarted so the caller can add Completed handlers before Begin.
            return sb;
        }
        #endregion

        #region 窗体加载、全局事件
        /// <summary>
        /// 加载界面
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //加载绑定的数据
            if (Model != null && Model.info != null && Model.info.p != null && Model.info.p.Count > 0)
            {
                // A record supplied with Model before load is used as it is, and the fetch at the
                // start of the task is skipped.
                _currentDetail = Model.info.p[0];
            }
            // Network calls run on a background task. Every control is touched through
            // Dispatcher.Invoke, which waits until the UI thread has run the delegate, so the UI
            // updates happen in the order written.
            Task.Factory.StartNew(() =>
                                      {
                                          #region Task异步加载
                                          // With an empty _id the whole fetch and fill block is
                                          // skipped, and the task goes straight to the final Model
                                          // check.
                                          if (!string.IsNullOrEmpty(_id))
                                          {
                                          try
                                          {
                                              Dispatcher.Invoke(new Action(() =>
                                                                               {
                                                                                   //显示加载界面
                                                                                   ucLoading.IsActive = true;
                                                                               }));
                                              // Only fetched when no record came with Model. A
                                              // response whose info or p is null or empty throws
                                              // on the next line, and the catch block handles it.
                                              if (_currentDetail == null)
                                              {
                                                  // 获取详细信息的Model
                                                  Model = ServiceApplicationDetail.GetModelApplicationDetail(_id);
                                                  _currentDetail = Model.info.p[0];
                                              }

                                              // Holds videos first and then pictures, in display
                                              // order.
                                              var listData = new List<ModelDetailShowDataItem>();
                                              // Counts the items added so far, so picture numbers
                                              // carry on after the video numbers.
                                              var index = 0;
                                              //得到视频路径数据
                                              var modelApplicationVideo = ServiceApplicationVideo.GetModelApplicationVideo
                                                  (_id);
                                              // An "404" return code or a null video list adds no
                                              // video items, and numbering starts with the
                                              // pictures.
                                              if (modelApplicationVideo.rtn != "404" && modelApplicationVideo.info.p != null)
                                              {
                                                  // Sorting by spid sets the video order and so their
                                                  // numbers. The sorted copy replaces the list on the
                                                  // model.
                                                  modelApplicationVideo.info.p = modelApplicationVideo.info.p.OrderBy
                                                      (x => x.spid).ToList();
                                                  for (var i = 0; i < modelApplicationVideo.info.p.Count; i++)
                                                  {
                                                      var item = new ModelDetailShowDataItem();
                                                      item.DataItemFileURL = modelApplicationVideo.info.p[i].spdz;

                                                      // Videos are numbered from 1 by position. With two
                                                      // videos they get 1 and 2, and index ends at 2.
                                                      item.DataItemIndexNum = i + 1;
                                                      index++;
                                                      item.DataItemType = DetailShowItemType.Video;
                                                      listData.Add(item);
                                                  }
                                              }

                                              // The three description lines are set only when a
                                              // record is present.
                                              Dispatcher.Invoke(new Action(() =>
                                              {
                                                  //显示详细信息
                                                  if (_currentDetail != null)
                                                  {
                                                      txtShow1.Text = "磁盘空间：" + _currentDetail.yymkdx + "M  " +
                                                                      "版本：" + _currentDetail.yybbh;
                                                      txtShow2.Text = "简述：" + _currentDetail.yykfzjs;
                                                      txtShow3.Text = "简介：" + _currentDetail.yyjs;
                                                  }
                                              }));

                                              //得到下方图片的图片数据
                                              if (!string.IsNullOrEmpty(_currentDetail.cpjtxltml1))
                                              {
                                                  // Each of the three picture fields that is non-empty
                                                  // adds one picture after the videos. For example,
                                                  // with two videos and only cpjtxltml1 and cpjtxltml3
                                                  // set, those pictures get numbers 3 and 4, and the
                                                  // skipped field leaves no gap.
                                                  var item = new ModelDetailShowDataItem();
                                                  item.CachePath = _pictureSmallCachePath;
                                                  item.DataItemFileURL =
                                                      MainHelper.GetRealFilePath(_currentDetail.cpjtxltml1);
                                                  // index is raised before it is used, because after
                                                  // the video loop it equals the last video's number.
                                                  index++;
                                                  item.DataItemIndexNum = index;
                                                  item.DataItemType = DetailShowItemType.Picture;
                                                  listData.Add(item);
                                              }
                                              if (!string.IsNullOrEmpty(_currentDetail.cpjtxltml2))
                                              {
                                                  var item = new ModelDetailShowDataItem();
                                                  item.CachePath = _pictureSmallCachePath;
                                                  item.DataItemFileURL =
                                                      MainHelper.GetRealFilePath(_currentDetail.cpjtxltml2);
                                                  index++;
                                                  item.DataItemIndexNum = index;
                                                  item.DataItemType = DetailShowItemType.Picture;
                                                  listData.Add(item);
                                              }
                                              if (!string.IsNullOrEmpty(_currentDetail.cpjtxltml3))
                                              {
                                                  var item = new ModelDetailShowDataItem();
                                                  item.CachePath = _pictureSmallCachePath;
                                                  item.DataItemFileURL =
                                                      MainHelper.GetRealFilePath(_currentDetail.cpjtxltml3);
                                                  index++;
                                                  item.DataItemIndexNum = index;
                                                  item.DataItemType = DetailShowItemType.Picture;
                                                  listData.Add(item);
                                              }

                                              // The thumbnail strip gets the full list at once,
                                              // after all videos and pictures are collected.
                                              Dispatcher.Invoke(new Action(() => ucDetailShow.InitUI(listData, true)));

                                              //加载整个背景图片,
                                              Dispatcher.Invoke(new Action(() =>
                                              {
                                                  //控制背景图片加载
                                                  imagePicbg.Source =
                                                     new BitmapImage(new Uri
                                                                         (MainHelper.GetRealFilePath(_currentDetail.cpqzxdml),
                                                                          UriKind.RelativeOrAbsolute));


                                                  // Focus goes to the strip after its items and the
                                                  // background are set, so the first key press lands
                                                  // on a thumbnail.
                                                  ucDetailShow.SetSelfFocus();
                                              }));

                                              // The first non-empty of cpjtxdml3, cpjtxdml2,
                                              // cpjtxdml1 wins. If only cpjtxdml1 and cpjtxdml2
                                              // are set, cpjtxdml2 is used.
                                              if (!string.IsNullOrEmpty(_currentDetail.cpjtxdml3))
                                              {
                                                  _appStartUpImage = _currentDetail.cpjtxdml3;
                                              }
                                              else if (!string.IsNullOrEmpty(_currentDetail.cpjtxdml2))
                                              {
                                                  _appStartUpImage = _currentDetail.cpjtxdml2;
                                              }
                                              else if (!string.IsNullOrEmpty(_currentDetail.cpjtxdml1))
                                              {
                                                  _appStartUpImage = _currentDetail.cpjtxdml1;
                                              }

                                              // Decides what opening a thumbnail does. A Video
                                              // item opens the video viewer; every other type
                                              // falls to the picture viewer. The item's ucItem
                                              // provides both the start position and the data.
                                              ucDetailShow.ShowItemAct = (item) =>
                                                                                        {
                                                                                            switch (item.ucItem.ItemData.DataItemType)
                                                                                            {
                                                                                                case DetailShowItemType.Video:
                                                                                                    // A new viewer is created on each open and is later
                                                                                                    // dropped by SetAnimHide when the shrink ends.
                                                                                                    var playVideoWindow =
                                                                                                        new VideoDetailView();
                                                                                                    // Places the viewer over the thumbnail before it is
                                                                                                    // added, so it first appears exactly on top of it.
                                                                                                    var pointItem =
                                                                                                        SetUcPoint(
                                                                                                            playVideoWindow,
                                                                                                            item);
                                                                                                    // The hide callback captures this point and item, so
                                                                                                    // closing returns the viewer to this same thumbnail.
                                                                                                    playVideoWindow.HideItemAct
                                                                                                        =
                                                                                                        () =>
                                                                                                        SetAnimHide(
                                                                                                            playVideoWindow,
                                                                                                            pointItem,
                                                                                                            item);

                                                                                                    // Clearing first means only one viewer is ever in
                                                                                                    // gdMainDetail.
                                                                                                    gdMainDetail.
                                                                                                        Children.
                                                                                                        Clear();
                                                                                                    gdMainDetail.
                                                                                                        Children.
                                                                                                        Add(
                                                                                                            playVideoWindow);
                                                                                                    //判断是视频
                                                                                                    var topMenu =
                                                                                                        new SystemTopMenu();
                                                                                                    // The menu passed here is the one whose
                                                                                                    // HideMenuCompletedAct clears _isRunAnim.
                                                                                                    var sb1 =
                                                                                                        SetAnimShow(
                                                                                                            playVideoWindow,
                                                                                                            pointItem,
                                                                                                            item,
                                                                                                            topMenu);
                                                                                                    // The video is loaded only after the grow ends, so
                                                                                                    // playback starts at full size. HideMenu then leads
                                                                                                    // to the callback that clears the flag.
                                                                                                    sb1.Completed +=
                                                                                                        (ss, ee) =>
                                                                                                            {
                                                                                                                playVideoWindow
                                                                                                                    .InitUI
                                                                                                                    (item
                                                                                                                         .
                                                                                                                         ucItem
                                                                                                                         .
                                                                                                                         ItemData
                                                                                                                         .
                                                                                                                         DataItemFileURL);
                                                                                                                playVideoWindow
                                                                                                                    .Focus();
                                                                                                                topMenu
                                                                                                                    .HideMenu
                                                                                                                    ();
                                                                                                            };

                                                                                                    // Set before Begin so keys are ignored for the whole
                                                                                                    // grow.
                                                                                                    _isRunAnim = true;
                                                                                                    sb1.Begin();

                                                                                                    break;
                                                                                                default:

                                                                                                    #region 下方全局图片的生成

                                                                                                    // The viewer gets the cpjtxdml1 to cpjtxdml3
                                                                                                    // pictures in that order, skipping empty ones. These
                                                                                                    // are different fields from the cpjtxltml ones used
                                                                                                    // for the thumbnails.
                                                                                                    var pictureUrls =
                                                                                                        new List
                                                                                                            <string>();
                                                                                                    if (
                                                                                                        !string.
                                                                                                             IsNullOrEmpty
                                                                                                             (
                                                                                                                 _currentDetail
                                                                                                                     .cpjtxdml1
                                                                                                             )
                                                                                                        )
                                                                                                    {
                                                                                                        pictureUrls.Add(
                                                                                                            MainHelper
                                                                                                                .
                                                                                                                GetRealFilePath
                                                                                                                (_currentDetail
                                                                                                                     .cpjtxdml1));
                                                                                                    }
                                                                                                    if (
                                                                                                        !string.
                                                                                                             IsNullOrEmpty
                                                                                                             (
                                                                                                                 _currentDetail
                                                                                                                     .cpjtxdml2
                                                                                                             )
                                                                                                        )
                                                                                                    {
                                                                                                        pictureUrls.Add(
                                                                                                            MainHelper
                                                                                                                .
                                                                                                                GetRealFilePath
                                                                                                                (_currentDetail
                                                                                                                     .cpjtxdml2));
                                                                                                    }
                                                                                                    if (
                                                                                                        !string.
                                                                                                             IsNullOrEmpty
                                                                                                             (
                                                                                                                 _currentDetail
                                                                                                                     .cpjtxdml3
                                                                                                             )
                                                                                                        )
                                                                                                    {
                                                                                                        pictureUrls.Add(
                                                                                                            MainHelper
                                                                                                                .
                                                                                                                GetRealFilePath
                                                                                                                (_currentDetail
                                                                                                                     .cpjtxdml3));
                                                                                                    }

                                                                                                    // A new picture viewer is built on each open, filled
                                                                                                    // with every picture of the record, not only the
                                                                                                    // chosen one.
                                                                                                    var pictureDetail =
                                                                                                        new PictureDetailView(
                                                                                                            null);
                                                                                                    // The pictures are loaded before the grow starts.
                                                                                                    // The one that matches the chosen thumbnail is
                                                                                                    // selected only after the grow ends.
                                                                                                    pictureDetail.InitUI
                                                                                                        (pictureUrls,
                                                                                                         _detailPictureCachePath);

                                                                                                    #endregion
                                                                                                    var pointItem1 =
                                                                                                        SetUcPoint(
                                                                                                            pictureDetail,
                                                                                                            item);
                                                                                                    pictureDetail.
                                                                                                        HideItemAct =
                                                                                                        () =>
                                                                                                        SetAnimHide(
                                                                                                            pictureDetail,
                                                                                                            pointItem1,
                                                                                                            item);

                                                                                                    gdMainDetail.
                                                                                                        Children.
                                                                                                        Clear();
                                                                                                    gdMainDetail.
                                                                                                        Children.
                                                                                                        Add(
                                                                                                            pictureDetail);
                                                                                                    //判断不是视频
                                                                                                    var topMenu1 =
                                                                                                        new SystemTopMenu();
                                                                                                    var sb =
                                                                                                        SetAnimShow(
                                                                                                            pictureDetail,
                                                                                                            pointItem1,
                                                                                                            item,
                                                                                                            topMenu1);
                                                                                                    // Sets the same flag-clearing callback that
                                                                                                    // SetAnimShow already gave this menu.
                                                                                                    topMenu1.
                                                                                                        HideMenuCompletedAct
                                                                                                        = () => { _isRunAnim = false; };
                                                                                                    // After the grow, the viewer takes focus and jumps
                                                                                                    // to the picture whose URL matches the chosen
                                                                                                    // thumbnail, now that it has its full size.
                                                                                                    sb.Completed +=
                                                                                                        (s, res) =>
                                                                                                            {
                                                                                                                pictureDetail
                                                                                                                    .Focus
                                                                                                                    ();
                                                                                                                pictureDetail
                                                                                                                    .
                                                                                                                    ReMeasureAndSetCurrentPicture
                                                                                                                    (item
                                                                                                                         .
                                                                                                                         ucItem
                                                                                                                         .
                                                                                                                         ItemData
                                                                                                                         .
                                                                                                                         DataItemFileURL);
                                                                                                                topMenu1
                                                                                                                    .
                                                                                                                    HideMenu
                                                                                                                    ();
                                                                                                            };
                                                                                                    _isRunAnim = true;
                                                                                                    sb.Begin();
                                                                                                    break;
                                                                                            }
                                                                                        };
                                          }
                                          catch (Exception ex)
                                          {
                                              // Any failure during the fetch or fill is logged and
                                              // shown as one server alert. The finally block still
                                              // hides the loading indicator.
                                              LogHelper.Error(ex, "");
                                              Dispatcher.Invoke(new Action(
                                                                  () => DialogHelper.Alert("服务器目前无法访问", "详细信息查询错误"))
                                                  );
                                          }
                                          finally
                                          {
                                              // Runs on success and on failure, so the loading
                                              // indicator never stays on.
                                              Dispatcher.Invoke(new Action(() =>
                                                                               {
                                                                                   //隐藏加载界面
                                                                                   ucLoading.IsActive = false;
                                                                               }));
                                          }
                                          }
                                          // Runs even when _id is empty. When the model has no
                                          // error text and has info, it takes the first record
                                          // again, sets the title and refreshes the download
                                          // status. Otherwise it shows the model's error text.
                                          Dispatcher.Invoke(new Action(() =>
                                                                           {
                                                                               if (Model.ErrorMsg == "" &&
                                                                                   Model.info != null)
                                                                               {
                                                                                   _currentDetail = Model.info.p[0];
                                                                                   txtTitle.Text = _currentDetail.yymkmc;

                                                                                   UpdateStatus();
                                                                               }
                                                                               else
                                                                               {
                                                                                   DialogHelper.Alert(Model.ErrorMsg, "失败");
                                                                               }
                                                                           }));
                                          #endregion
                                      }
                );
        }

        /// <summary>
        /// 键盘按下
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // While an animation runs, every key is marked handled, so it neither reaches the
            // return logic nor bubbles further.
            if (_isRunAnim)
            {
                e.Handled = true;
                return;
            }
            // B, Escape and Back all act as return. The click handler ignores its arguments, so
            // passing nulls is enough.
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                btnReturn_Click(null, null);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 确定键
        /// </summary>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            // Hands the confirm action to the thumbnail strip, which works on its own current
            // item.
            ucDetailShow.ShowItemDetail();
        }

        /// <summary>
        /// 返回键
        /// </summary>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // The key sound plays even when no DoBack is set.
            AudioHelper.Play(SysAudio.按键);
            if (DoBack != null)
            {
                // The flag reads the status text that UpdateStatus last wrote, not the app list
                // itself.
                DoBack(downloadStatus.Text == "已下载");
            }
        }

        #endregion

        #region 缩略图事件

        /// <summary>
        /// Passes the focus state on to the strip so it can show or clear its own focus look.
        /// </summary>
        private void ucDetailShow_GotFocus(object sender, RoutedEventArgs e)
        {
            ucDetailShow.SetFocus(true);
        }

        private void ucDetailShow_LostFocus(object sender, RoutedEventArgs e)
        {
            ucDetailShow.SetFocus(false);
        }

        #endregion

        #region 底部按钮事件

        /// <summary>
        /// Clears the "selected" mark from all three bottom buttons and closes the shared popup.
        /// PopForbtnDown_Closed also reuses this.
        /// </summary>
        private void listBoxBottomItem_LostFocus(object sender, RoutedEventArgs e)
        {
            btnXiaZai.CommandParameter = "";
            btnDeveloper.CommandParameter = "";
            btnIntroduce.CommandParameter = "";
            PopForbtnDown.IsOpen = false;
        }

        /// <summary>
        /// When the selection is cleared, SelectedIndex is -1, and ChangeBottomMenu then only
        /// resets the menu.
        /// </summary>
        private void listBoxBottomItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChangeBottomMenu(listBoxBottomItem.SelectedIndex);
        }

        /// <summary>
        /// A or Return runs the action of whichever button the popup is placed under, chosen by the
        /// button's displayed text.
        /// </summary>
        private void listBoxBottomItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A || e.Key == Key.Return)
            {
                try
                {
                    // If PlacementTarget is not a Button, the cast gives null and the Content
                    // access throws. The catch block turns that into a "choose a button first"
                    // alert.
                    var str = ((PopForbtnDown.PlacementTarget as Button).Content).ToString();
                    // Content that matches none of the three texts falls through, and the key is
                    // left unhandled.
                    switch (str)
                    {
                        case "下载":
                            btnPopUp1_Click(btnPopUp1, null);
                            e.Handled = true;
                            break;
                        case "开发商":
                            btnPopUp2_Click(btnPopUp2, null);
                            e.Handled = true;
                            break;
                        case "详情":
                            btnPopUp3_Click(btnPopUp3, null);
                            e.Handled = true;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "");
                    DialogHelper.Alert("请先选择一个按钮", "错误");
                }
            }
        }

        private void ListBoxItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // The item's Tag holds the menu index; a "1" Tag selects the second button.
            // Convert.ToInt32 turns a null Tag into 0.
            ChangeBottomMenu(Convert.ToInt32((sender as ListBoxItem).Tag));
        }

        /// <summary>
        /// Shows one of three bottom panels and moves the shared popup under the matching button.
        /// Index 0 is the download button with gd1, 1 is the developer button with gd2, and 2 is
        /// the description button with gd3.
        /// </summary>
        private void ChangeBottomMenu(int index)
        {
            // All marks, panels and the popup are reset first, so at most one button is selected
            // after the call.
            btnDeveloper.CommandParameter = btnXiaZai.CommandParameter = btnIntroduce.CommandParameter = "";
            PopForbtnDown.IsOpen = false;

            gd3.Visibility = gd1.Visibility = gd2.Visibility = Visibility.Hidden;
            // A negative index, such as -1 for no selection, stops after the reset. Indexes above
            // 2 also match no case and leave everything reset.
            if (index < 0)
            {
                return;
            }
            switch (index)
            {
                case 0:
                    btnXiaZai.CommandParameter = "selected";
                    gd1.Visibility = Visibility.Visible;
                    PopForbtnDown.PlacementTarget = btnXiaZai;
                    PopForbtnDown.IsOpen = true;
                    break;
                case 1:
                    btnDeveloper.CommandParameter = "selected";
                    gd2.Visibility = Visibility.Visible;
                    PopForbtnDown.PlacementTarget = btnDeveloper;
                    PopForbtnDown.IsOpen = true;
                    break;
                case 2:
                    btnIntroduce.CommandParameter = "selected";
                    gd3.Visibility = Visibility.Visible;
                    PopForbtnDown.PlacementTarget = btnIntroduce;
                    PopForbtnDown.IsOpen = true;
                    break;
            }
        }

        /// <summary>
        /// Opens the shared popup under the clicked button and marks it. Unlike ChangeBottomMenu,
        /// it neither clears the other buttons nor switches the panels.
        /// </summary>
        private void BtnBottomMenu_Click(object sender, RoutedEventArgs e)
        {
            PopForbtnDown.PlacementTarget = (sender as Button);
            PopForbtnDown.IsOpen = true;
            (sender as Button).CommandParameter = "selected";
        }

        /// <summary>
        /// Writes the record's version, and whether a matching installed app exists, into the
        /// status texts. It is also handed to the download window as a callback.
        /// </summary>
        private void UpdateStatus()
        {
            versionNO.Text = "版本：" + _currentDetail.yybbh;

            // Matches the installed app by Name against yymkmc and ignores apps marked ToBeDelete.
            // The download check in btnPopUp1_Click matches by AppKey instead.
            var app = AppUtils.AppList.Where(x => x.Name == _currentDetail.yymkmc && !x.ToBeDelete).FirstOrDefault();
            // With no match, currentVersionNO keeps whatever text it had before.
            if (null == app)
            {
                downloadStatus.Text = "点击下载";
                return;
            }
            // This exact text is what btnReturn_Click compares against when it calls DoBack.
            downloadStatus.Text = "已下载";
            currentVersionNO.Text = "当前版本: " + app.Version;
        }

        /// <summary>
        /// 下载游戏
        /// </summary>
        private void btnPopUp1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AudioHelper.Play(SysAudio.按键);
                //检查硬盘剩余空间
                // Keeps the first three characters of the full path as the drive root. For
                // example, "D:\Apps\Store" gives "D:\", which must equal a disk Name from
                // HardDiskHelper for the space check to find it.
                string drive = System.IO.Path.GetFullPath(CommonBaseHelper.AppDirectory).Remove(3);
                // The space check uses the free space of the disk whose Name equals the drive root
                // worked out on the line above.
                var diskInfo = HardDiskHelper.GetDiskInfo().Where(x => x.Name == drive).FirstOrDefault();
                //判断是否已经下载了相同版本
                var app = AppUtils.AppList.Where(x => x.AppKey == _currentDetail.yymkjc).FirstOrDefault();
                // An installed app with the same key, the same version text and no pending delete
                // stops the download. For example, installed "1.2" against yybbh "1.2" stops here,
                // while "1.3" goes on to the space check.
                if (null != app && app.Version == _currentDetail.yybbh && !app.ToBeDelete)
                {
                    DialogHelper.Alert("应用已经是最新版本。", null);
                    return;
                }
                //估计游戏大小为NeBase平台磁盘预估的2.5倍左右是为了计算安装游戏所用的磁盘空间，所以单位都是M
                if (diskInfo.FreeSpace < 2.5 * Convert.ToDouble(_currentDetail.yymkdx))
                {
                    //窗体缓存终究是导致内存变大。所以先暂时如此
                    _popupDialog = new ModalDialog(true, false, true);
                    // Reached when free space is less than 2.5 times yymkdx, with both read as the
                    // same unit. For example, yymkdx "40" needs at least 100 free; with 90 free
                    // this tip is shown instead of a download.
                    var spaceTip = new UserControlSpaceNotEnough();
                    // The tip's A button forwards an A key press to the dialog held in
                    // _popupDialog.
                    spaceTip.btnA.Click += (ss, ee) => _popupDialog.KeyClick(Key.A);
                    _popupDialog.Content = spaceTip;
                    _popupDialog.ShowFullScreenDialog();
                }
                else
                {
                    // The download needs a non-empty yydz on the record; without one an alert is
                    // shown and nothing opens.
                    if (_currentDetail == null || string.IsNullOrEmpty(_currentDetail.yydz))
                    {
                        DialogHelper.Alert("没有获取到下载地址", null);
                        return;
                    }
                    //窗体缓存终究是导致内存变大。所以先暂时如此
                    var win = new WindowApplicationDownload(_currentDetail, UpdateStatus, _appStartUpImage,FocusCurrentView);
                    // The download window gets the record, UpdateStatus to refresh the status
                    // texts, the chosen start-up image, and FocusCurrentView to put focus back on
                    // the strip.
                    win.ShowFullScreenDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert("启动下载失败", "下载信息查询错误");
            }
        }

        /// <summary>
        /// Given to the download window so focus can return to the thumbnail strip.
        /// </summary>
        private void FocusCurrentView()
        {
            ucDetailShow.Focus();
        }
        /// <summary>
        /// 开发商详细介绍
        /// </summary>
        private void btnPopUp2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AudioHelper.Play(SysAudio.按键);
                //窗体缓存终究是导致内存变大。所以先暂时如此
                _popupDialog = new ModalDialog(false, false, true);
                // Shows yykfzjs, the same text as the second description line, under the heading
                // "开发商".
                var introDetail = new UserControlIntroDetail("开发商", _currentDetail.yykfzjs);
                // The dialog's B button forwards an Escape key press to the dialog.
                introDetail.btnB.Click += (ss, ee) => _popupDialog.KeyClick(Key.Escape);
                _popupDialog.Content = introDetail;
                _popupDialog.ShowFullScreenDialog();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        /// <summary>
        /// 详细信息
        /// </summary>
        private void btnPopUp3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AudioHelper.Play(SysAudio.按键);
                //窗体缓存终究是导致内存变大。所以先暂时如此
                _popupDialog = new ModalDialog(false, false, true);
                // Shows yyjs under the heading "详细介绍". Failures are only logged, with no alert.
                var introDetail = new UserControlIntroDetail("详细介绍", _currentDetail.yyjs);
                // B is routed to the dialog as Escape, the same way as in the developer dialog.
                introDetail.btnB.Click += (ss, ee) => _popupDialog.KeyClick(Key.Escape);
                _popupDialog.Content = introDetail;
                _popupDialog.ShowFullScreenDialog();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        #endregion

        #region Popup窗口消失事件，回复底部按钮菜单背景

        private void PopForbtnDown_Closed(object sender, EventArgs e)
        {
            // When the popup closes by any route, every bottom button loses its "selected" mark.
            listBoxBottomItem_LostFocus(null, null);
        }

        #endregion
    }
}
