/*
 * Shows search results as a paged poster list. Before this control loads, the caller must fill
 * listNotCarouselData and SearchText. The first Loaded sets the title, wires the paging and detail
 * callbacks and shows the first 10 items. Later pages are cut from the same in-memory list by
 * DoLoadNextPageData. Focus events switch the item scale, and B, Escape or Back returns to a new
 * search dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SystemCommon;
using SystemCommon.SysControl;

namespace Plugin_DrabeTor
{
    /// <summary>
    /// UserControlDrabeTorSearch.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDrabeTorSearch : UserControl
    {
        /// <summary>
        /// FindResource throws if the resource key is missing, which would fail the constructor.
        /// </summary>
        private string ImageCache_Path = Application.Current.FindResource("Str_ConstDirData").ToString();
        /// <summary>
        /// Loaded fires again each time this control is put back into the tree, for example by the
        /// detail view's DoBack. This flag keeps the setup to one run while the focus is still
        /// restored each time.
        /// </summary>
        private bool _isFirstLoad = true;

        /// <summary>
        /// 节目列表数据
        /// </summary>
        public List<ModelCarouselDataItem> listNotCarouselData = new List<ModelCarouselDataItem>();

        /// <summary>
        /// Must be set before the control loads, because the title is built from it only on the
        /// first load.
        /// </summary>
        public string SearchText;

        public UserControlDrabeTorSearch()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UserControlDrabeTorSearch_Loaded);

            _isFirstLoad = true;
        }

        #region UserControl_Loaded
        void UserControlDrabeTorSearch_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isFirstLoad)
            {
                tbSearchText.Text = Application.Current.FindResource("String_UTS_SearchTextA").ToString() + SearchText;

                ucPosterNotCarousel.ImageCachePath = ImageCache_Path;
                ucPosterNotCarousel.DefaultCenterTitle = "";
                ucPosterNotCarousel.DefaultLeftTitle = "";
                ucPosterNotCarousel.DefaultRightTitle = "";

                #region 加载下一页数据调用的方法
                ucPosterNotCarousel.LoadNextPageData = DoLoadNextPageData;
                #endregion

                #region 设置图片点击详情或播放时调用的方法
                // The detail view's DoBack shows this same instance again, so the results, paging
                // position and callbacks are kept. The OK sound plays even when an item has no
                // Model and nothing opens.
                ucPosterNotCarousel.ShowItemDetailAct = (item) =>
                {
                AudioHelper.Play(SysAudio.OK);

                    if (item.Model != null)
                    {
                        //显示点播详情
                        UserControlDrabeTorDetail uctqd = new UserControlDrabeTorDetail(item.Model.DataItemID);
                        uctqd.DoBack = () =>
                        {
                            PluginManager.ChangeContent(this);
                        };
                        PluginManager.ChangeContent(uctqd);
                    }
                };
                #endregion

                ///初始化点播展示
                ucPosterNotCarousel.InitUI(listNotCarouselData.Take(10).ToList(), listNotCarouselData.Count, 10);

                _isFirstLoad = false;
            }

            // Runs on every load, including returns from the detail view.
            ucPosterNotCarousel.Focus();
        }
        #endregion

        #region DoLoadNextPageData
        /// <summary>
        /// Finds the previous page's last item by reference and returns the next 10 items, numbered
        /// on from its index number. For example, if PreLastModel sits at position 9 with number
        /// 10, Skip(10) gives positions 10 to 19, renumbered 11 to 20. An item not found gives -1,
        /// so Skip(0) returns the first page again.
        /// </summary>
        public List<ModelCarouselDataItem> DoLoadNextPageData(ModelCarouselDataItem PreLastModel)
        {
            List<ModelCarouselDataItem> listPageData = listNotCarouselData.Skip(listNotCarouselData.FindIndex(s => s == PreLastModel) + 1).Take(10).ToList();
            for (int iIndex = 0; iIndex < listPageData.Count; iIndex++)
            {
                listPageData[iIndex].DataItemIndexNum = PreLastModel.DataItemIndexNum + iIndex + 1;
            }

            return listPageData;
        }
        #endregion

        #region ucPosterNotCarousel_GotFocus
        private void ucPosterNotCarousel_GotFocus(object sender, RoutedEventArgs e)
        {
            // CurrentFocusStatus is a nullable bool, and null means no state has been set yet. It
            // is treated like the opposite state, so the scale is always applied then.
            if (ucPosterNotCarousel.CurrentFocusStatus == false || ucPosterNotCarousel.CurrentFocusStatus == null)
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(true);
            }
        }
        #endregion

        #region ucPosterNotCarousel_LostFocus
        private void ucPosterNotCarousel_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ucPosterNotCarousel.CurrentFocusStatus == true || ucPosterNotCarousel.CurrentFocusStatus == null)
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(false);
            }
        }
        #endregion

        #region ucPosterNotCarousel_MouseLeftButtonDown
        /// <summary>
        /// Clicking focuses the list only when it is not already focused, and focusing in turn
        /// triggers the GotFocus scaling.
        /// </summary>
        private void ucPosterNotCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ucPosterNotCarousel.CurrentFocusStatus == false || ucPosterNotCarousel.CurrentFocusStatus == null)
            {
                ucPosterNotCarousel.Focus();
            }
        }
        #endregion

        #region btnB_Click
        /// <summary>
        /// Opens a new dialog instance rather than a stored one.
        /// </summary>
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.OK);

            PluginManager.ChangeContent(new UserControlDrabeTorSearchDialog());
        }
        #endregion

        #region UserControl_KeyDown
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            #region 点播列表页处理按键消息:返回
            // Handled stops the key from routing further once it has been taken as back.
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                btnB_Click(null, null);
                e.Handled = true;
            }
            #endregion
        }
        #endregion

    }
}
