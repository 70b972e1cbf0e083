/*
 * Shows the detail page for one game resource and the actions that can be started from it. On
 * load, a background task fetches the game detail and turns its null text fields into empty
 * strings. It then fills the title, download status, size, patch, description and requirement
 * text, up to three category and tag labels, and a media strip of videos followed by thumbnail
 * pictures. Choosing a strip item opens a video or picture view in gdMainDetail, which grows from
 * the item's spot to fill the control and shrinks back when hidden; _isRunAnim swallows key
 * presses while these animations run. A five-entry bottom menu moves a popup and switches five
 * panels, and the popup actions open full-screen dialogs for download, patch, description,
 * requirements and the full category and tag lists. The later handlers read _currentDetail, which
 * the load step replaces with the fetched record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Plugin_Set.Service;
using SystemDownLoad;
using Plugin_DrabeTor.Service;
using SystemCommon;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SystemCore;
using Plugin_DrabeTor.Dialog;
using SystemCommon.SysControl;
using Plugin_DrabeTor.Model;
using Plugin_DrabeTor.Common;
using System.Windows.Input;
using Plugin_Set;
using SystemData.Model;
using System.Threading.Tasks;
using SystemCommon.SysModel;
using SystemUtility;


namespace Plugin_DrabeTor
{
    /// <summary>
    /// UserControlDrabeTorDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDrabeTorDetail : UserControl
    {
        /// <summary>
        /// Set only by the string constructor. With the parameterless constructor it stays 0, and
        /// the load step then requests resource 0.
        /// </summary>
        private int _currentResourceID = 0;

        /// <summary>
        /// 当前的游戏实体
        /// </summary>
        private ModelGameDetailItem _currentDetail = new ModelGameDetailItem();

        /// <summary>
        /// Invoked by btnReturn_Click, which runs on the return button and on the B, Escape and
        /// Backspace keys. When no handler is attached, going back does nothing.
        /// </summary>
        public Action DoBack;

        /// <summary>
        /// 是否在跑动画
        /// </summary>
        private bool _isRunAnim = false;

        /// <summary>
        /// 小图片缓存地址
        /// </summary>
        private readonly string _pictureSmallCachePath;

        /// <summary>
        /// Cache folder handed to PictureDetailView for the large pictures. _pictureSmallCachePath
        /// goes on each thumbnail item in the strip instead.
        /// </summary>
        private readonly string _detailPictureCachePath;

        /// <summary>
        /// 动画时间
        /// </summary>
        private double _animTime = 0.20;


        /// <summary>
        /// Leaves _currentResourceID at 0, so the detail fetched in UserControl_Loaded is the one
        /// for ID 0.
        /// </summary>
        public UserControlDrabeTorDetail()
        {
            InitializeComponent();
            // Both constructors set the same two folders: pic1 for strip thumbnails and pic4 for
            // the full-size picture view.
            _pictureSmallCachePath = @"cache\pic1";
            _detailPictureCachePath = @"cache\pic4";
        }

        /// <summary>
        /// Call this constructor before the control loads, because UserControl_Loaded reads
        /// _currentResourceID when it starts.
        /// </summary>
        public UserControlDrabeTorDetail(string ResourceID)
        {
            InitializeComponent();
            _pictureSmallCachePath = @"cache\pic1";
            _detailPictureCachePath = @"cache\pic4";
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for text that
            // is not an integer, so a bad ID fails here in the constructor, not during the load.
            _currentResourceID = Convert.ToInt32(ResourceID);
        }

        /// <summary>
        /// Lays Detail exactly over the strip item so the show animation can start from it.
        /// TranslatePoint gives the item's top-left corner in gdMain coordinates, which becomes a
        /// left/top margin under top-left alignment, and the item's rendered size becomes Detail's
        /// size. For example, an item at (120, 340) sized 200 by 110 gives Margin (120,340,0,0),
        /// Width 200 and Height 110. The returned point is kept by the caller so the hide animation
        /// can go back to the same spot.
        /// </summary>
        private Point SetUcPoint(UserControl Detail, ModelDetailShowItem item)
        {
            Point point = item.ucItem.TranslatePoint(new Point(0, 0), gdMain);
            Detail.Margin = new Thickness(point.X, point.Y, 0, 0);
            Detail.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            Detail.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            Detail.Height = item.ucItem.ActualHeight;
            Detail.Width = item.ucItem.ActualWidth;
            return point;
        }

        /// <summary>
        /// 设置详情隐藏动画
        /// </summary>
        public void SetAnimHide(UserControl Detail, Point pointItem, ModelDetailShowItem item)
        {
            // Shrinks Detail back onto its strip item: the margin moves to pointItem and the width
            // and height go from the control's current size to the item's size, all over _animTime
            // (0.20 s). The storyboard is not started here; it begins only when the top menu has
            // finished showing.
            Storyboard sb = new Storyboard();
            ThicknessAnimation thicknessAnimation = new ThicknessAnimation();
            // Each of the three animations gets the same easing, so margin and size stay in step.
            SetAnimSpeed(thicknessAnimation);
            thicknessAnimation.Name = "DetailFadeOutMargin";
            thicknessAnimation.From = Detail.Margin;
            thicknessAnimation.To = new Thickness(pointItem.X, pointItem.Y, 0, 0);
            thicknessAnimation.Duration = new Duration(TimeSpan.FromSeconds(_animTime));
            // HoldEnd keeps the shrunken values after the storyboard ends, until the Completed
            // handler removes the view.
            thicknessAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(thicknessAnimation, Detail);
            Storyboard.SetTargetProperty(thicknessAnimation, new PropertyPath(UserControl.MarginProperty));
            sb.Children.Add(thicknessAnimation);

            DoubleAnimation widthAnimation = new DoubleAnimation();
            SetAnimSpeed(widthAnimation);
            widthAnimation.Name = "DetailFadeOutWidth";
            // Starts from the control's current size, which is where the show animation's held
            // values left the view.
            widthAnimation.From = this.ActualWidth;
            widthAnimation.To = item.ucItem.ActualWidth;
            widthAnimation.Duration = new Duration(TimeSpan.FromSeconds(_animTime));
            widthAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(widthAnimation, Detail);
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(UserControl.WidthProperty));
            sb.Children.Add(widthAnimation);

            DoubleAnimation heightAnimation = new DoubleAnimation();
            SetAnimSpeed(heightAnimation);
            heightAnimation.Name = "DetailFadeOutHeight";
            heightAnimation.From = this.ActualHeight;
            heightAnimation.To = item.ucItem.ActualHeight;
            heightAnimation.Duration = new Duration(TimeSpan.FromSeconds(_animTime));
            heightAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(heightAnimation, Detail);
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(UserControl.HeightProperty));
            sb.Children.Add(heightAnimation);

            SystemTopMenu topmenu = new SystemTopMenu();
            // When the shrink ends, the view is removed from gdMainDetail, focus goes back to the
            // media strip, and key input is accepted again.
            sb.Completed += ((ss, ee) =>
            {
                gdMainDetail.Children.Clear();
                ucDetailShow.Focus();
                _isRunAnim = false;
            });
            // The shrink is chained after the menu's show, so the menu appears first and the view
            // then collapses.
            topmenu.ShowMenuCompletedAct = (() =>
            {
                sb.Begin();
            });
            // Set before ShowMenu, so keys stay blocked for both the menu's appearance and the
            // shrink.
            _isRunAnim = true;
            topmenu.ShowMenu();
        }

        /// <summary>
        /// Speeds up over the first 50% of the duration and slows down over the last 20%, with
        /// constant speed between. With _animTime 0.20 s, that is 0.10 s accelerating, 0.06 s
        /// steady and 0.04 s decelerating. WPF requires the two ratios together to be at most 1.
        /// </summary>
        private void SetAnimSpeed(AnimationTimeline anim)
        {
            anim.AccelerationRatio = 0.50;
            anim.DecelerationRatio = 0.20;
        }

        /// <summary>
        /// Builds, but does not start, the storyboard that grows Detail from its strip item to fill
        /// the control. The caller can then attach Completed before calling Begin. For example, an
        /// item of 200 by 110 at (120, 340) in a 1280 by 720 control animates its margin to 0,
        /// width from 200 to 1280 and height from 110 to 720.
        /// </summary>
        public Storyboard SetAnimShow(UserControl Detail, Point pointItem, ModelDetailShowItem item, SystemTopMenu topmenu)
        {
            Storyboard sb = new Storyboard();
            ThicknessAnimation thicknessAnimation = new ThicknessAnimation();
            SetAnimSpeed(thicknessAnimation);
            thicknessAnimation.Name = "DetailFadeOutMargin";
            thicknessAnimation.From = Detail.Margin;
            thicknessAnimation.To = new Thickness(0, 0, 0, 0);
            thicknessAnimation.Duration = new Duration(TimeSpan.FromSeconds(_animTime));
            // HoldEnd is needed here: SetUcPoint left the local Width, Height and Margin at the
            // item's values, so without held end values the view would fall back to the small item
            // size.
            thicknessAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(thicknessAnimation, Detail);
            Storyboard.SetTargetProperty(thicknessAnimation, new PropertyPath(UserControl.MarginProperty));
            sb.Children.Add(thicknessAnimation);

            DoubleAnimation widthAnimation = new DoubleAnimation();
            SetAnimSpeed(widthAnimation);
            widthAnimation.Name = "DetailFadeOutWidth";
            // Starts from the Width and Height that SetUcPoint just set, not from ActualWidth,
            // which may not be measured yet for a view just added to the tree.
            widthAnimation.From = Detail.Width;
            widthAnimation.To = this.ActualWidth;
            widthAnimation.Duration = new Duration(TimeSpan.FromSeconds(_animTime));
            widthAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(widthAnimation, Detail);
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(UserControl.WidthProperty));
            sb.Children.Add(widthAnimation);

            DoubleAnimation heightAnimation = new DoubleAnimation();
            SetAnimSpeed(heightAnimation);
            heightAnimation.Name = "DetailFadeOutHeight";
            heightAnimation.From = Detail.Height;
            heightAnimation.To = this.ActualHeight;
            heightAnimation.Duration = new Duration(TimeSpan.FromSeconds(_animTime));
            heightAnimation.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(heightAnimation, Detail);
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(UserControl.HeightProperty));
            sb.Children.Add(heightAnimation);

            // _isRunAnim stays true after the grow ends. It is cleared only when the caller's
            // Completed handler calls HideMenu and the menu finishes hiding.
            topmenu.HideMenuCompletedAct = (() =>
            {
                _isRunAnim = false;
            });
            return sb;
        }

        /// <summary>
        /// Turns on the loading indicator and does the fetching and list building on a thread-pool
        /// task. Every UI change is sent back with Dispatcher.Invoke, which blocks the task until
        /// the UI thread has run it, so the UI updates happen in the order written.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ucLoading.IsActive = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Takes the first record of info.p. An empty list throws here and goes to the
                    // catch block below. In that case the assignment never happens, and
                    // _currentDetail keeps its initial empty instance.
                    _currentDetail = ServiceGameDetail.GetModelGameDetail(_currentResourceID).info.p[0];
                    // Null text fields become empty strings, so the text blocks and dialogs never
                    // receive null.
                    if (_currentDetail.cpflms == null)
                    {
                        _currentDetail.cpflms = "";
                    }
                    if (_currentDetail.cpbqms == null)
                    {
                        _currentDetail.cpbqms = "";
                    }
                    if (_currentDetail.pzyq == null)
                    {
                        _currentDetail.pzyq = "";
                    }
                    if (_currentDetail.cpjs == null)
                    {
                        _currentDetail.cpjs = "";
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        txtTitle.Text = _currentDetail.cpmc;
                        // Downloader.NotExist, applied to cpazml, chooses between the two status
                        // texts.
                        if (SystemDownLoad.Downloader.NotExist(_currentDetail.cpazml))
                        {
                            downloadStatus.Text = "未下载>";
                        }
                        else
                        {
                            downloadStatus.Text = "已下载/未安装>";
                        }
                    }));
                    // Strip order: videos sorted by spid first, then up to three thumbnails in
                    // slot order 1, 2, 3.
                    List<ModelDetailShowDataItem> listData = new List<ModelDetailShowDataItem>();
                    //取到视频数据
                    ModelGameVideo gameVideo = ServiceGameVideo.GetModelGameVideo(_currentDetail.cpid);
                    // Counts the items added so far, so picture numbers continue after the videos.
                    // With two videos and only thumbnail slots 1 and 3 filled, the videos get 1
                    // and 2 and the pictures get 3 and 4. Since videos are added first, their i +
                    // 1 matches showIndex.
                    int showIndex = 0;
                    // When the video call fails, no video items are added, but pictures are still
                    // listed. A transport or parse failure leaves rtn empty and sets only ErrorMsg.
                    if (gameVideo.rtn != ServiceGameVideo.RtnFail && string.IsNullOrEmpty(gameVideo.ErrorMsg))
                    {
                        // OrderBy is stable, so videos that share an spid keep their server order.
                        gameVideo.info.p = gameVideo.info.p.OrderBy(m => m.spid).ToList();
                        for (int i = 0; i < gameVideo.info.p.Count; i++)
                        {
                            var dataItem = new ModelDetailShowDataItem();
                            dataItem.DataItemFileURL = gameVideo.info.p[i].spdz;
                            dataItem.DataItemIndexNum = i + 1;
                            showIndex++;
                            dataItem.DataItemType = DetailShowItemType.video;
                            listData.Add(dataItem);
                        }
                    }
                    //取到图片数据
                    if (!string.IsNullOrEmpty(_currentDetail.cpjtxltml1))
                    {
                        var dataItem1 = new ModelDetailShowDataItem();
                        // Only picture items get a CachePath; video items keep the default.
                        dataItem1.CachePath = _pictureSmallCachePath;
                        // The resolved path stored here is later compared with the thumbnail
                        // fields to find which slot was chosen.
                        dataItem1.DataItemFileURL = MainHelper.GetRealFilePath(_currentDetail.cpjtxltml1);
                        showIndex++;
                        dataItem1.DataItemIndexNum = showIndex;
                        dataItem1.DataItemType = DetailShowItemType.picture;
                        listData.Add(dataItem1);
                    }
                    if (!string.IsNullOrEmpty(_currentDetail.cpjtxltml2))
                    {
                        var dataItem2 = new ModelDetailShowDataItem();
                        dataItem2.CachePath = _pictureSmallCachePath;
                        dataItem2.DataItemFileURL = MainHelper.GetRealFilePath(_currentDetail.cpjtxltml2);
                        showIndex++;
                        dataItem2.DataItemIndexNum = showIndex;
                        dataItem2.DataItemType = DetailShowItemType.picture;
                        listData.Add(dataItem2);
                    }
                    if (!string.IsNullOrEmpty(_currentDetail.cpjtxltml3))
                    {
                        var dataItem3 = new ModelDetailShowDataItem();
                        dataItem3.CachePath = _pictureSmallCachePath;
                        dataItem3.DataItemFileURL = MainHelper.GetRealFilePath(_currentDetail.cpjtxltml3);
                        showIndex++;
                        dataItem3.DataItemIndexNum = showIndex;
                        dataItem3.DataItemType = DetailShowItemType.picture;
                        listData.Add(dataItem3);
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The strip is filled before the descriptive text, so it can display while
                        // the remaining fields are set.
                        ucDetailShow.InitUI(listData, true);
                    }));
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // A relative or absolute URI is accepted, whichever form GetRealFilePath
                        // returns.
                        imagePicbg.Source = new BitmapImage(new Uri(MainHelper.GetRealFilePath(_currentDetail.cpqzxdml), UriKind.RelativeOrAbsolute));
                        txtShow1.Text = string.Format("安装包大小：{0}", _currentDetail.cpcc);
                        txtShow2.Text = string.Format("补丁的大小：{0}", _currentDetail.bdcc);
                        // An empty patch size replaces the size line with the no-patch message.
                        if (string.IsNullOrEmpty(_currentDetail.bdcc))
                        {
                            txtShow2.Text = "游戏暂时没有补丁";
                        }
                        txtShow3.Text = _currentDetail.cpjs;
                        txtShow4.Text = _currentDetail.pzyq;
                    }));
                    List<string> strArrFenLei = new List<string>();

                    if (_currentDetail.cpflms != null)
                    {
                        // Splits on '|', drops empty pieces and keeps the first three. For
                        // example, "a||b|c|d" gives a, b and c.
                        strArrFenLei = _currentDetail.cpflms.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Take(3).ToList();
                    }

                    List<string> strArrBiaoQian =
     new List<string>();
                    if (_currentDetail.cpbqms != null)
                    {
                        strArrBiaoQian = _currentDetail.cpbqms.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Take(3).
                            ToList();
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Both label grids are filled on the UI thread, and the strip then takes
                        // focus so it can be used with keys at once.
                        UIHelper.AddLableToUniformGrid(strArrFenLei, ugFenLei, VerticalAlignment.Center);
                        UIHelper.AddLableToUniformGrid(strArrBiaoQian, ugBiaoQian, VerticalAlignment.Center);
                        ucDetailShow.SetSelfFocus();
                    }));
                    // Assigned from the background task after the strip has been filled and
                    // focused. The handler runs later, each time the strip invokes it with the
                    // chosen item.
                    ucDetailShow.ShowItemAct = ((item) =>
                    {
                        // Video items open a VideoDetailView. The video is initialised only after
                        // the view has grown to full size.
                        if (item.ucItem.ItemData.DataItemType == DetailShowItemType.video)
                        {
                            var videoDetail = new VideoDetailView();
                            var pointItem = SetUcPoint(videoDetail, item);
                            videoDetail.HideItemAct = (() =>
                            {
                                SetAnimHide(videoDetail, pointItem, item);
                            });
                            // Clearing first keeps at most one detail view in gdMainDetail.
                            gdMainDetail.Children.Clear();
                            gdMainDetail.Children.Add(videoDetail);
                            // Each opening gets its own menu instance, and SetAnimShow attaches
                            // the handler that clears _isRunAnim to it.
                            var topmenu = new SystemTopMenu();
                            Storyboard sb = SetAnimShow(videoDetail, pointItem, item, topmenu);
                            sb.Completed += ((ss, ee) =>
                            {
                                videoDetail.InitUI(item.ucItem.ItemData.DataItemFileURL);
                                videoDetail.Focus();
                                topmenu.HideMenu();
                            });
                            // Set before Begin so UserControl_KeyDown swallows keys during the
                            // grow.
                            _isRunAnim = true;
                            sb.Begin();
                        }
                        else
                        {
                            // Any non-video item opens a PictureDetailView loaded with every
                            // non-empty large picture path, from slots cpjtxdml1 to 3.
                            var pictureDetail = new PictureDetailView();
                            List<string> paths = new List<string>();
                            if (!string.IsNullOrEmpty(_currentDetail.cpjtxdml1))
                            {
                                paths.Add(MainHelper.GetRealFilePath(_currentDetail.cpjtxdml1));
                            }
                            if (!string.IsNullOrEmpty(_currentDetail.cpjtxdml2))
                            {
                                paths.Add(MainHelper.GetRealFilePath(_currentDetail.cpjtxdml2));
                            }
                            if (!string.IsNullOrEmpty(_currentDetail.cpjtxdml3))
                            {
                                paths.Add(MainHelper.GetRealFilePath(_currentDetail.cpjtxdml3));
                            }
                            // Loaded before the view is positioned and added, so the list exists
                            // before the grow starts.
                            pictureDetail.InitUI(paths, _detailPictureCachePath);
                            var pointItem = SetUcPoint(pictureDetail, item);
                            pictureDetail.HideItemAct = (() =>
                            {
                                SetAnimHide(pictureDetail, pointItem, item);
                            });
                            gdMainDetail.Children.Clear();
                            gdMainDetail.Children.Add(pictureDetail);
                            var topmenu = new SystemTopMenu();
                            Storyboard sb = SetAnimShow(pictureDetail, pointItem, item, topmenu);
                            // Replaces the action that SetAnimShow set, with the same effect: keys
                            // are accepted again once the menu has hidden.
                            topmenu.HideMenuCompletedAct = (() =>
                            {
                                _isRunAnim = false;
                            });
                            sb.Completed += ((ss, ee) =>
                            {
                                pictureDetail.Focus();
                                // Runs once Width and Height hold their end values, so the picture
                                // is measured at full size. The large picture of the chosen thumbnail
                                // is the one with the same number.
                                int number = new[] { _currentDetail.cpjtxltml1, _currentDetail.cpjtxltml2, _currentDetail.cpjtxltml3 }.ToList()
                                    .FindIndex(x => !string.IsNullOrEmpty(x) && MainHelper.GetRealFilePath(x) == item.ucItem.ItemData.DataItemFileURL);
                                // Indexes the large-picture slots by the thumbnail slot, not by
                                // position in paths. For example, with thumbnail slots 1 and 3
                                // filled, choosing the second picture item matches slot index 2
                                // and shows cpjtxdml3. A result of -1 (no match) is raised to 0,
                                // which selects the first slot.
                                pictureDetail.ReMeasureAndSetCurrentPicture(MainHelper.GetRealFilePath(new[] { _currentDetail.cpjtxdml1, _currentDetail.cpjtxdml2, _currentDetail.cpjtxdml3 }[Math.Max(0, number)]));
                                topmenu.HideMenu();
                            });
                            _isRunAnim = true;
                            sb.Begin();
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Catches failures in the fetch and in building the page. The ShowItemAct
                    // handler runs later and is outside this try.
                    LogHelper.Error(ex);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        DialogHelper.Alert("Error！", "游戏详情数据获取失败，请联系服务器管理员！", null);
                    }));
                }
                finally
                {
                    // Runs on success and on failure, so the loading indicator does not stay on
                    // after an error.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ucLoading.IsActive = false;
                    }));
                }
            });
        }

        /// <summary>
        /// Opens the popup under the clicked button and marks it through CommandParameter, the same
        /// marker that ChangeBottomMenu sets.
        /// </summary>
        private void BtnBottomMenu_Click(object sender, RoutedEventArgs e)
        {
            PopForbtnDown.PlacementTarget = sender as Button;
            PopForbtnDown.IsOpen = true;
            (sender as Button).CommandParameter = "selected";
        }

        /// <summary>
        /// A cleared selection gives -1, which hides every panel and closes the popup.
        /// </summary>
        private void listBoxBottomItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = listBoxBottomItem.SelectedIndex;
            ChangeBottomMenu(index);
        }

        /// <summary>
        /// Clears all five button markers and panels first and then selects one. This way at most
        /// one button is marked and one panel shown: 0 is btnXiaZai and gd1, 1 is btnBuDing and
        /// gd2, 2 is btnNeiRongJieShao and gd3, 3 is btnPeiZhiYaoQiu and gd4, and 4 is
        /// btnFenLeiBiaoQian and gd5. An index below 0 or above 4 leaves everything cleared and the
        /// popup closed.
        /// </summary>
        private void ChangeBottomMenu(int index)
        {
            this.btnXiaZai.CommandParameter = this.btnBuDing.CommandParameter = this.btnNeiRongJieShao.CommandParameter = this.btnPeiZhiYaoQiu.CommandParameter = this.btnFenLeiBiaoQian.CommandParameter = "";
            PopForbtnDown.IsOpen = false;
            // Hidden, unlike Collapsed, keeps each panel's layout space, so switching panels does
            // not shift the surrounding layout.
            gd1.Visibility = gd2.Visibility = gd3.Visibility = gd4.Visibility = gd5.Visibility = System.Windows.Visibility.Hidden;
            if (index >= 0)
            {
                switch (index)
                {
                    case 0:
                        {
                            btnXiaZai.CommandParameter = "selected";
                            gd1.Visibility = System.Windows.Visibility.Visible;
                            // Retargeting the popup after closing it makes it reappear under the
                            // newly selected button.
                            PopForbtnDown.PlacementTarget = btnXiaZai;
                            PopForbtnDown.IsOpen = true;
                        }
                        break;
                    case 1:
                        {
                            btnBuDing.CommandParameter = "selected";
                            gd2.Visibility = System.Windows.Visibility.Visible;
                            PopForbtnDown.PlacementTarget = btnBuDing;
                            PopForbtnDown.IsOpen = true;
                        }
                        break;
                    case 2:
                        {
                            btnNeiRongJieShao.CommandParameter = "selected";
                            gd3.Visibility = System.Windows.Visibility.Visible;
                            PopForbtnDown.PlacementTarget = btnNeiRongJieShao;
                            PopForbtnDown.IsOpen = true;
                        }
                        break;
                    case 3:
                        {
                            btnPeiZhiYaoQiu.CommandParameter = "selected";
                            gd4.Visibility = System.Windows.Visibility.Visible;
                            PopForbtnDown.PlacementTarget = btnPeiZhiYaoQiu;
                            PopForbtnDown.IsOpen = true;
                        }
                        break;
                    case 4:
                        {
                            btnFenLeiBiaoQian.CommandParameter = "selected";
                            gd5.Visibility = System.Windows.Visibility.Visible;
                            PopForbtnDown.PlacementTarget = btnFenLeiBiaoQian;
                            PopForbtnDown.IsOpen = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Clears every button marker and closes the popup without changing which panel is visible.
        /// </summary>
        private void listBoxBottomItem_LostFocus(object sender, RoutedEventArgs e)
        {
            this.btnXiaZai.CommandParameter = this.btnBuDing.CommandParameter = this.btnNeiRongJieShao.CommandParameter = this.btnPeiZhiYaoQiu.CommandParameter = this.btnFenLeiBiaoQian.CommandParameter = "";
            PopForbtnDown.IsOpen = false;
        }

        private void PopForbtnDown_Closed(object sender, EventArgs e)
        {
            // Reuses the focus-loss reset; that handler ignores both arguments, so passing nulls
            // is harmless.
            listBoxBottomItem_LostFocus(null, null);
        }

        private void ListBoxItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // The item's Tag gives the menu index. Convert.ToInt32 maps a null Tag to 0, so an
            // untagged item selects the first entry.
            int index = Convert.ToInt32((sender as ListBoxItem).Tag);
            ChangeBottomMenu(index);
        }

        /// <summary>
        /// While an open or close animation runs, every key is marked handled and dropped.
        /// Otherwise only B, Escape and Backspace are handled here, and other keys go on to the
        /// children.
        /// </summary>
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_isRunAnim)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                btnReturn_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hands the A action to the media strip, which opens its current item.
        /// </summary>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            ucDetailShow.ShowItemDetail();
        }

        /// <summary>
        /// The click sound plays even when DoBack has no handler.
        /// </summary>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SystemCommon.SysAudio.sys_dianji, false);
            if (DoBack != null)
            {
                DoBack();
            }
        }

        /// <summary>
        /// Passes the focus state on to the strip so it can update its own selection look.
        /// </summary>
        private void ucDetailShow_GotFocus(object sender, RoutedEventArgs e)
        {
            ucDetailShow.SetFocus(true);
        }

        private void ucDetailShow_LostFocus(object sender, RoutedEventArgs e)
        {
            ucDetailShow.SetFocus(false);
        }

        /// <summary>
        /// On A or Enter, the Tag of the button the popup currently sits under picks the action: 下载
        /// runs btnPopUp1_Click, 补丁 btnPopUp2_Click, 内容 btnPopUp3_Click, 配置 btnPopUp4_Click and 分类
        /// btnPopUp5_Click. A popup with no button target, or a button without a Tag, throws and
        /// ends in the error alert. An unknown tag does nothing and leaves the key unhandled.
        /// </summary>
        private void listBoxBottomItem_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.A || e.Key == Key.Enter)
            {
                try
                {
                    string str = (PopForbtnDown.PlacementTarget as Button).Tag.ToString();
                    switch (str)
                    {
                        case "下载":
                            {
                                btnPopUp1_Click(btnPopUp1, null);
                                e.Handled = true;
                            }
                            break;
                        case "补丁":
                            {
                                btnPopUp2_Click(btnPopUp2, null);
                                e.Handled = true;
                            }
                            break;
                        case "内容":
                            {
                                btnPopUp3_Click(btnPopUp3, null);
                                e.Handled = true;
                            }
                            break;
                        case "配置":
                            {
                                btnPopUp4_Click(btnPopUp4, null);
                                e.Handled = true;
                            }
                            break;
                        case "分类":
                            {
                                btnPopUp5_Click(btnPopUp5, null);
                                e.Handled = true;
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    DialogHelper.Alert("Error！", "显示游戏功能出错。", null);
                }
            }
        }

        /// <summary>
        /// Starts a game download after a free-space check. Depending on the address's extension,
        /// it either searches for a torrent first or goes straight to DownloadGame.
        /// </summary>
        private void btnPopUp1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AudioHelper.Play(SysAudio.sys_dianji, false);
                // Looks up the drive named in the basic settings. If no drive matches, disk is
                // null, the comparison below throws, and the catch shows the download error.
                var disk = HardDiskHelper.GetDiskInfo().Where(x => x.Name == BasicSettingHelper.BasicSettings.Drive).FirstOrDefault();
                if (disk.FreeSpace / 1024 < 2.5 * Convert.ToDouble(_currentDetail.cpcc))
                {
                    WindowDialog noEnoughSpaceDialog = new WindowDialog();
                    var noEnoughSpaceUC = new Plugin_DrabeTor.Dialog.UserControlDialog_SpaceNotEnough();
                    noEnoughSpaceUC.btnA.Click += ((ss, ee) =>
                    {
                        noEnoughSpaceDialog.DoA(null);
                    });
                    noEnoughSpaceDialog.SetContent(noEnoughSpaceUC);
                    noEnoughSpaceDialog.ShowFullScreenDialog();
                }
                else
                {
                    // Takes the text after the last dot. For example, "files/game.bt" gives "bt".
                    // With no dot, LastIndexOf returns -1, so the whole string is compared. The
                    // match is case-sensitive, and extensions other than bt and zip do nothing.
                    var ext = _currentDetail.cpzzdz.Substring(_currentDetail.cpzzdz.LastIndexOf(".") + 1);
                    if (ext == "bt")
                    {
                        //搜索种子资源
                        WindowDialog searchDialog = new WindowDialog();
                        // The search control gets this action so it can close the dialog through
                        // DoA, the same path as its A button.
                        Action DoSearchCancel = (() =>
                        {
                            searchDialog.DoA(null);
                        });
                        Plugin_DrabeTor.Dialog.UserControlDialog_SearchGameResource resourceUc = new Plugin_DrabeTor.Dialog.UserControlDialog_SearchGameResource(MainHelper.GetRealFilePath(_currentDetail.cpzzdz), DoSearchCancel);
                        resourceUc.btnA.Click += ((ss, ee) =>
                        {
                            searchDialog.DoA(null);
                        });
                        resourceUc.btnB.Click += ((ss, ee) =>
                        {
                            searchDialog.DoB(null);
                        });
                        searchDialog.SetContent(resourceUc);
                        // Only a non-empty Torrent from the search control is passed on. Otherwise
                        // the download error is shown.
                        searchDialog.PressA += ((oo, ee) =>
                        {
                            if (!string.IsNullOrEmpty(resourceUc.Torrent))
                            {
                                DownloadGame(resourceUc.Torrent);
                            }
                            else
                            {
                                SystemCommon.DialogHelper.Alert("Error！", "下载游戏出错。", null);
                            }
                        });
                        searchDialog.ShowFullScreenDialog();
                    }
                    else if (ext == "zip")
                    {
                        // With no torrent argument, DownloadGame uses cpzzdz as the download
                        // address.
                        DownloadGame();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("Error！", "下载游戏出错。", null);
            }
        }

        /// <summary>
        /// Shows a confirmation dialog whose buttons decide how the download is queued. A logged-in
        /// user gets the registered dialog: A or BT queues a plain Torrent, and X asks the server
        /// for an accelerated download. A user who is not logged in gets the other dialog: A opens
        /// registration, and X queues a plain Torrent. A non-empty torrent argument replaces cpzzdz
        /// as the BtUrl in every path.
        /// </summary>
        private void DownloadGame(string torrent = "")
        {
            // Builds the task from _currentDetail and hands it to Downloader.Download. A true
            // result shows the success message and records a DOWN activity; false shows the
            // duplicate-task message. Either way, the status line switches to the downloaded text.
            EventHandler<EventArgs> DoRegUserForDownload = ((oo, ee) =>
            {
                Torrent task = new Torrent();
                task.MD5 = _currentDetail.bdmd5;
                task.Name = _currentDetail.cpazml;
                task.ExitProcesses = _currentDetail.jsjc;
                task.Star = _currentDetail.zhpj;
                task.ChineseName = _currentDetail.cpmc;
                if (!string.IsNullOrEmpty(torrent))
                {
                    task.BtUrl = torrent;
                }
                else
                {
                    task.BtUrl = MainHelper.GetRealFilePath(_currentDetail.cpzzdz);
                }
                task.PosterUrl = MainHelper.GetRealFilePath(_currentDetail.cphbxdml);
                task.Id = _currentDetail.cpid.ToString();
                task.StartUpPath = _currentDetail.cpqdlj;
                task.Size = _currentDetail.cpcc;
                if (string.IsNullOrEmpty(_currentDetail.bdscsjc))
                {
                    task.Patch = null;
                }
                else
                {
                    task.Patch = new Patch() { Name = "1.0.0.0", GameName = _currentDetail.cpazml, Md5 = _currentDetail.bdmd5, Size = _currentDetail.bdcc, Url = MainHelper.GetRealFilePath(_currentDetail.bdscsjc) };
                }

                bool hasDownload = Downloader.Download(task);
                WindowDialog taskStatusDialog = new WindowDialog();
                if (hasDownload)
                {
                    UserControlDialog_AddDownloadTask downloadDialog = new UserControlDialog_AddDownloadTask("游戏状态： 增加下载任务成功。");
                    downloadDialog.btnA.Click += ((es, rs) =>
                    {
                        taskStatusDialog.DoA(null);
                    });
                    taskStatusDialog.SetContent(downloadDialog);
                    #region 统计
                    //记录游戏的上传相关信息
                    ActiveRecordsHelper.RecordGameActiveInfo(_currentDetail.cpid, ActiveRecordsHelper.GameActiveType.DOWN, MainHelper.MainServerURL, _currentDetail.cpazml);
                    #endregion
                }
                else
                {
                    UserControlDialog_AddDownloadTask downloadDialog = new UserControlDialog_AddDownloadTask("游戏状态： 已经有下载此游戏的任务，请不要重复添加。");
                    downloadDialog.btnA.Click += ((es, rs) =>
                    {
                        taskStatusDialog.DoA(null);
                    });
                    taskStatusDialog.SetContent(downloadDialog);
                }
                taskStatusDialog.ShowFullScreenDialog();
                downloadStatus.Text = "已下载/未安装>";
            });
            //这里判断们是否登陆，
            if (Global.CurrentUser != null)
            {
                WindowDialog regUserDialog = new WindowDialog();
                // The dialog is given kffw, cpid and cpcc. Its AcceleratorList is read later by
                // the X handler.
                UserControlDialog_RegisterUser regUser = new UserControlDialog_RegisterUser(_currentDetail.kffw, _currentDetail.cpid, _currentDetail.cpcc);
                regUser.btnA.Click += ((oo, ee) =>
                {
                    regUserDialog.DoA(null);
                });
                regUser.btnB.Click += ((oo, ee) =>
                {
                    regUserDialog.DoB(null);
                });
                // BT acts like A and the return button acts like B, so each pair takes the same
                // dialog path.
                regUser.btnBT.Click += ((oo, ee) =>
                {
                    regUserDialog.DoA(null);
                });
                regUser.btnReturn.Click += ((oo, ee) =>
                {
                    regUserDialog.DoB(null);
                });
                regUser.btnX.Click += ((oo, ee) =>
                {
                    regUserDialog.DoX(null);
                });
                regUserDialog.SetContent(regUser);
                // PressA queues the plain download with no server call.
                regUserDialog.PressA += DoRegUserForDownload;
                // Builds a GameAccelerator from the same fields as the plain Torrent, plus the
                // accelerator entries from the dialog. It then calls the server off the UI thread
                // and queues the download only if the server reports success.
                regUserDialog.PressX += ((oo, ee) =>
                {
                    GameAccelerator ga = new GameAccelerator();
                    ga.Name = _currentDetail.cpazml;
                    ga.ExitProcesses = _currentDetail.jsjc;
                    ga.Star = _currentDetail.zhpj;
                    ga.ChineseName = _currentDetail.cpmc;
                    if (!string.IsNullOrEmpty(torrent))
                    {
                        ga.BtUrl = torrent;
                    }
                    else
                    {
                        ga.BtUrl = MainHelper.GetRealFilePath(_currentDetail.cpzzdz);
                    }
                    ga.PosterUrl = MainHelper.GetRealFilePath(_currentDetail.cphbxdml);
                    ga.GameId = _currentDetail.cpid;
                    ga.StartUpPath = _currentDetail.cpqdlj;
                    ga.Size = _currentDetail.cpcc;
                    ga.Accelerator = new List<SystemData.Model.GameInfoDetail>();
                    // When the dialog has no entries, Accelerator stays as an empty list rather
                    // than null.
                    if (regUser.AcceleratorList.Count > 0)
                    {
                        foreach (var item in regUser.AcceleratorList)
                        {
                            // Field mapping: cpid becomes GameId, zzdz DownloadUrl, fxdz R1 and
                            // zzsy Sequence.
                            SystemData.Model.GameInfoDetail giItemTo = new SystemData.Model.GameInfoDetail();
                            giItemTo.GameId = item.cpid;
                            giItemTo.DownloadUrl = item.zzdz;
                            giItemTo.R1 = item.fxdz;
                            giItemTo.Sequence = item.zzsy;
                            ga.Accelerator.Add(giItemTo);
                        }
                    }

                    if (string.IsNullOrEmpty(_currentDetail.bdscsjc))
                    {
                        ga.Patch = null;
                    }
                    else
                    {
                        ga.Patch = new Patch() { Name = "1.0.0.0", GameName = _currentDetail.cpazml, Md5 = _currentDetail.bdmd5, Size = _currentDetail.bdcc, Url = MainHelper.GetRealFilePath(_currentDetail.bdscsjc) };
                    }

                    // The server call runs on a worker thread, so the loading indicator on regUser
                    // is toggled through its own Dispatcher.
                    Task.Factory.StartNew(() =>
                    {
                        regUser.Dispatcher.Invoke(new Action(() =>
                        {
                            regUser.ucLoading.IsActive = true;
                        }));
                        LoginReponseModel result = ServiceUserLogin.AccelerateDownloadGame(Global.CurrentUser, _currentDetail.cpid);
                        regUser.Dispatcher.Invoke(new Action(() =>
                        {
                            regUser.ucLoading.IsActive = false;
                        }));
                        if (result.rtn == ServiceUserLogin.CallBackRtnSuccess)
                        {
                            // On success, the user's coin balance is replaced with the credits of
                            // the first returned item before the task is queued.
                            Global.CurrentUser.ValvanixCoin = result.info.p.FirstOrDefault().credits;
                            bool hasDownload = Downloader.Download(ga);
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                WindowDialog taskStatusDialog = new WindowDialog();
                                if (hasDownload)
                                {
                                    UserControlDialog_AddDownloadTask downloadDialog = new UserControlDialog_AddDownloadTask("游戏状态： 增加下载任务成功。");
                                    downloadDialog.btnA.Click += ((es, rs) =>
                                    {
                                        taskStatusDialog.DoA(null);
                                    });
                                    taskStatusDialog.SetContent(downloadDialog);
                                    #region 统计
                                    //记录游戏的上传相关信息
                                    ActiveRecordsHelper.RecordGameActiveInfo(_currentDetail.cpid, ActiveRecordsHelper.GameActiveType.DOWN, MainHelper.MainServerURL, _currentDetail.cpazml);
                                    #endregion
                                }
                                else
                                {
                                    UserControlDialog_AddDownloadTask downloadDialog = new UserControlDialog_AddDownloadTask("游戏状态：已经有下载此游戏的任务，请不要重复添加。");
                                    downloadDialog.btnA.Click += ((es, rs) =>
                                    {
                                        taskStatusDialog.DoA(null);
                                    });
                                    taskStatusDialog.SetContent(downloadDialog);
                                }
                                taskStatusDialog.ShowFullScreenDialog();
                                downloadStatus.Text = "已下载/未安装>";
                                // The register dialog is closed only on the success path. After a
                                // failure reply, it stays open so the user can choose again.
                                regUserDialog.Close();
                            }));
                        }
                        else if (result.rtn == ServiceUserLogin.CallBackRtnValvanixCoinNotEnough)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                SystemCommon.DialogHelper.Alert("拉拉币不足，请联系客服充值！", null);
                            }));
                        }
                        else if (result.rtn == ServiceUserLogin.CallBackRtnExceedMaxAccelerateCount)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                SystemCommon.DialogHelper.Alert("该游戏的免费下载次数已用尽，请开通会员进行下载！", null);
                            }));
                        }
                    });
                });
                regUserDialog.ShowFullScreenDialog();
            }
            else
            {
                // Path for users who are not logged in.
                WindowDialog unregUserDialog = new WindowDialog();
                UserControlDialog_UnRegisterUser unregUser = new UserControlDialog_UnRegisterUser();
                unregUser.btnA.Click += ((oo, ee) =>
                {
                    unregUserDialog.DoA(null);
                });
                unregUser.btnB.Click += ((oo, ee) =>
                {
                    unregUserDialog.DoB(null);
                });
                unregUser.btnX.Click += ((oo, ee) =>
                {
                    unregUserDialog.DoX(null);
                });
                unregUserDialog.SetContent(unregUser);
                // Opens the registration and sign-in control in a modal while no user is logged
                // in. Completing it closes the modal by simulating B. No download is started here,
                // so the user has to choose download again.
                EventHandler<EventArgs> DoLoginForDownload = ((oo, ee) =>
                {
                    if (Global.CurrentUser == null)
                    {
                        UserControlUsrRegiste objUsrRegiste = new UserControlUsrRegiste();
                        SystemCommon.SysControl.ModalDialog md = new SystemCommon.SysControl.ModalDialog(false, true, false);
                        objUsrRegiste.SignCompleted += ((ee1, oo1) =>
                        {
                            md.KeyClick(Key.B);
                        });
                        objUsrRegiste.OperationCompleted += ((ee1, oo1) =>
                        {
                            md.KeyClick(Key.B);
                        });
                        md.Content = objUsrRegiste;
                        md.ShowFullScreenDialog();
                    }
                });
                unregUserDialog.PressA += DoLoginForDownload;
                // Queues the same plain Torrent as the logged-in A path, and then closes this
                // dialog whatever the result.
                unregUserDialog.PressX += ((oo, ee) =>
                {
                    Torrent task = new Torrent();
                    task.MD5 = _currentDetail.bdmd5;
                    task.Name = _currentDetail.cpazml;
                    task.ExitProcesses = _currentDetail.jsjc;
                    task.Star = _currentDetail.zhpj;
                    task.ChineseName = _currentDetail.cpmc;
                    if (!string.IsNullOrEmpty(torrent))
                    {
                        task.BtUrl = torrent;
                    }
                    else
                    {
                        task.BtUrl = MainHelper.GetRealFilePath(_currentDetail.cpzzdz);
                    }
                    task.PosterUrl = MainHelper.GetRealFilePath(_currentDetail.cphbxdml);
                    task.Id = _currentDetail.cpid.ToString();
                    task.StartUpPath = _currentDetail.cpqdlj;
                    task.Size = _currentDetail.cpcc;
                    if (string.IsNullOrEmpty(_currentDetail.bdscsjc))
                    {
                        task.Patch = null;
                    }
                    else
                    {
                        task.Patch = new Patch() { Name = "1.0.0.0", GameName = _currentDetail.cpazml, Md5 = _currentDetail.bdmd5, Size = _currentDetail.bdcc, Url = MainHelper.GetRealFilePath(_currentDetail.bdscsjc) };
                    }
                    bool hasDownload = Downloader.Download(task);
                    WindowDialog taskStatusDialog = new WindowDialog();
                    if (hasDownload)
                    {
                        UserControlDialog_AddDownloadTask downloadDialog = new UserControlDialog_AddDownloadTask("游戏状态： 增加下载任务成功。");
                        downloadDialog.btnA.Click += ((es, rs) =>
                        {
                            taskStatusDialog.DoA(null);
                        });
                        taskStatusDialog.SetContent(downloadDialog);
                        #region 统计
                        //记录游戏的上传相关信息
                        ActiveRecordsHelper.RecordGameActiveInfo(_currentDetail.cpid, ActiveRecordsHelper.GameActiveType.DOWN, MainHelper.MainServerURL, _currentDetail.cpazml);
                        #endregion
                    }
                    else
                    {
                        UserControlDialog_AddDownloadTask downloadDialog = new UserControlDialog_AddDownloadTask("游戏状态： 已经有下载此游戏的任务，请不要重复添加。");
                        downloadDialog.btnA.Click += ((es, rs) =>
                        {
                            taskStatusDialog.DoA(null);
                        });
                        taskStatusDialog.SetContent(downloadDialog);
                    }
                    taskStatusDialog.ShowFullScreenDialog();
                    downloadStatus.Text = "已下载/未安装>";
                    unregUserDialog.Close();
                });

                unregUserDialog.ShowFullScreenDialog();
            }
        }

        /// <summary>
        /// Does nothing, not even the click sound, when the game has no patch address in bdscsjc.
        /// </summary>
        private void btnPopUp2_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_currentDetail.bdscsjc))
            {
                try
                {
                    AudioHelper.Play(SysAudio.sys_dianji, false);
                    if (!string.IsNullOrEmpty(_currentDetail.bdscsjc))
                    {
                        WindowDialog dialog = new WindowDialog();
                        Plugin_DrabeTor.Dialog.UserControlDialog_DetailBuDing UCBuDing = new Plugin_DrabeTor.Dialog.UserControlDialog_DetailBuDing();
                        UCBuDing.btnA.Click += ((ss, ee) =>
                        {
                            dialog.DoA(null);
                        });
                        UCBuDing.btnB.Click += ((ss, ee) =>
                        {
                            dialog.DoB(null);
                        });
                        dialog.SetContent(UCBuDing);
                        // On A, a patch task is built with the same fields that DownloadGame
                        // attaches to a game task and is passed to DownloadPatch on its own.
                        dialog.PressA += ((oo, ee) =>
                        {
                            if (!string.IsNullOrEmpty(_currentDetail.bdscsjc))
                            {
                                Patch task = new Patch();
                                task.Name = "1.0.0.0";
                                task.GameName = _currentDetail.cpazml;
                                task.Md5 = _currentDetail.bdmd5;
                                task.Size = _currentDetail.bdcc;
                                task.Url = MainHelper.GetRealFilePath(_currentDetail.bdscsjc);
                                Downloader.DownloadPatch(task, true);
                            }
                        });
                        dialog.ShowFullScreenDialog();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    DialogHelper.Alert("Error！", "下载补丁出错。", null);
                }
            }
        }

        /// <summary>
        /// Shows the full description text. cpjs is an empty string rather than null after a
        /// successful load, and only B is wired to close the dialog.
        /// </summary>
        private void btnPopUp3_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.sys_dianji, false);
            WindowDialog dialog = new WindowDialog();
            Plugin_DrabeTor.Dialog.UserControlDialog_DetailNeiRong UCNeiRong = new Plugin_DrabeTor.Dialog.UserControlDialog_DetailNeiRong(_currentDetail.cpjs);
            UCNeiRong.btnB.Click += ((ss, ee) =>
            {
                dialog.DoB(null);
            });
            dialog.SetContent(UCNeiRong);
            dialog.ShowFullScreenDialog();
        }

        /// <summary>
        /// Shows the configuration requirements from pzyq, closed only through B.
        /// </summary>
        private void btnPopUp4_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.sys_dianji, false);
            WindowDialog dialog = new WindowDialog();
            Plugin_DrabeTor.Dialog.UserControlDialog_DetailPeiZhi UCPeiZhi = new Plugin_DrabeTor.Dialog.UserControlDialog_DetailPeiZhi(_currentDetail.pzyq);
            UCPeiZhi.btnB.Click += ((ss, ee) =>
            {
                dialog.DoB(null);
            });
            dialog.SetContent(UCPeiZhi);
            dialog.ShowFullScreenDialog();
        }

        private void btnPopUp5_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.sys_dianji, false);
            WindowDialog dialog = new WindowDialog();
            // cpflms and cpbqms stay null when the detail failed to load. The full dialog lists up
            // to 12 entries each, where the panel shows only 3.
            List<string> flms = (_currentDetail.cpflms ?? "").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Take(12).ToList();
            List<string> bqms = (_currentDetail.cpbqms ?? "").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Take(12).ToList();
            // Unlike the three labels on the page, this dialog receives up to twelve category
            // entries and twelve tag entries.
            Plugin_DrabeTor.Dialog.UserControlDialog_DetailFenLeiBiaoQian UCFenLeiBiaoQian = new Plugin_DrabeTor.Dialog.UserControlDialog_DetailFenLeiBiaoQian(flms, bqms);
            UCFenLeiBiaoQian.btnB.Click += ((ss, ee) =>
            {
                dialog.DoB(null);
            });
            dialog.SetContent(UCFenLeiBiaoQian);
            dialog.ShowFullScreenDialog();
        }
    }
}
