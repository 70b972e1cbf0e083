/*
 * Shows one game category as a paged poster list. The constructor stores the title, description
 * and category id. On the first Loaded event the code checks connectivity and wires paging and
 * item-selection callbacks into the poster control. It then fetches the category's games on a
 * background task, turns each game into a carousel item and gives the first ten to the control on
 * the UI thread. Later pages come from the same in-memory list, ten at a time, and B, Escape or
 * Backspace return to the shared list view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Service;
using Plugin_DrabeTor.Model;

using SystemCommon;
using SystemCommon.SysControl;

namespace Plugin_DrabeTor
{
    /// <summary>
    /// UserControlCategoryDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlCategoryDetail : UserControl
    {
        /// <summary>
        /// 未轮播数据
        /// </summary>
        private List<ModelCarouselDataItem> _listNotCarouselData = new List<ModelCarouselDataItem>();

        /// <summary>
        /// 分类🆔
        /// </summary>
        private string _categoryId = string.Empty;

        /// <summary>
        /// 是否第一次加载
        /// </summary>
        private bool _isFirstLoad = true;

        /// <summary>
        /// 分类详情UI初始化
        /// </summary>
        /// <param name="id"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlCategoryDetail(string id = "1000000", string title = "", string info = "")
        {
            
            InitializeComponent();
            //加载
            Loaded += UserControlCategoryDetail_Loaded;

            //初始化UI
            this.tbInfoText.Text = title;
            this.tbDescriptionText.Text = info;

            // The id is not used here; it is read only when Loaded fires, to fetch this category's
            // games.
            this._categoryId = id;

            _listNotCarouselData = new List<ModelCarouselDataItem>();
            _isFirstLoad = true;
        }


        #region UI加载及UI操作后的处理逻辑

        /// <summary>
        /// 分类详情界面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControlCategoryDetail_Loaded(object sender, RoutedEventArgs e)
        {
            
            // _isFirstLoad becomes false only after a fetch ends without an exception. Coming back
            // to this same instance, for example through a detail view's DoBack, therefore only
            // refocuses the control and keeps the loaded data.
            if (_isFirstLoad)
            {
                //初始化UI
                ucPosterNotCarousel.ImageCachePath = "UNREADABLE_IMAGE_CACHE_PATH";       //图片缓存的路径
                ucPosterNotCarousel.DefaultCenterTitle = "";
                ucPosterNotCarousel.DefaultLeftTitle = "";
                ucPosterNotCarousel.DefaultRightTitle = "";

                // Emptying the list first means that retrying after a failed pass does not
                // duplicate items that the failed pass had already added.
                _listNotCarouselData.Clear();
                if (!DefaultRequestClient.CheckConnectedWeb())
                {
                    MainHelper.ShowNetWorkError(true);
                    // Returning here leaves the callbacks unwired and _isFirstLoad true, so the
                    // next Loaded runs the whole first-load path again.
                    return;
                }
                else
                {
                    MainHelper.ShowNetWorkError(false);
                }

                try
                {
                    // The poster control calls this to get each page after the first.
                    ucPosterNotCarousel.LoadNextPageData = DoLoadNextPageData;
                    ucPosterNotCarousel.ShowItemDetailAct = (item =>
                    {
                        //播放音频
                        AudioHelper.Play(SysAudio.Sound_Enter);

                        UserControlDrabeTorDetail uiDetail;

                        // An item with no Model only plays the sound and stays on this view.
                        if (item.Model != null)
                        {
                            uiDetail = new UserControlDrabeTorDetail(item.Model.DataItemID);
                            // Going back reuses this instance instead of building a new one, so
                            // its loaded list and paging state survive.
                            uiDetail.DoBack = () =>
                            {
                                PluginManager.ChangeContent(this);
                            };
                            PluginManager.ChangeContent(uiDetail);
                        }
                    });

                    // The list is filled on the worker thread before Dispatcher.Invoke runs.
                    // Invoke waits for the UI work to finish, so _isFirstLoad is cleared only
                    // after InitUI has run.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            ModelGame modelGames = ServiceGameRecommendCategory.GetCategoryGame(_categoryId);   //游戏分类数据

                            // When ErrorMsg is set, no items are added, but InitUI still runs with
                            // an empty list and a count of 0. _isFirstLoad is still cleared, so
                            // that case is not retried.
                            if (string.IsNullOrEmpty(modelGames.ErrorMsg))
                            {
                                // 生成所有数据
                                for (int i = 0; i < modelGames.info.p.Count; i++)
                                {
                                    ModelGameItem item = modelGames.info.p[i];

                                    ModelCarouselDataItem model = new ModelCarouselDataItem();
                                    // Display numbers start at 1, so the third game shows as 3.
                                    model.DataItemIndexNum = i + 1;
                                    model.DataItemTitle = item.cpmc;
                                    model.DataItemID = item.cpid;
                                    model.DataItemFileSize = item.cpdx;
                                    model.DataItemPicFileURL = MainHelper.GetRealFilePath(item.cphbxdml);
                                    model.DataItemScoreNum = Convert.ToDouble(item.zhpj);
                                    model.OriginData = item;

                                    _listNotCarouselData.Add(model);
                                }
                            }

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // 初始化不轮播的UI
                                ucPosterNotCarousel.InitUI(_listNotCarouselData.Take(10).ToList(), _listNotCarouselData.Count, 10);

                                ucPosterNotCarousel.Focus();
                            }));

                            _isFirstLoad = false;
                        }
                        // The task's own errors would go unobserved, so they get the same log and alert
                        // as the errors above, and _isFirstLoad stays true for the next Loaded.
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex, string.Empty);
                            this.Dispatcher.Invoke(new Action(() => DialogHelper.Alert("UNREADABLE_ALERT_TEXT", null)));
                        }
                    });
                }
                catch (Exception ex)
                {
                    // This catch covers only wiring the callbacks and starting the task;
                    // exceptions inside the task are handled in the task itself.
                    LogHelper.Error(ex, string.Empty);
                    DialogHelper.Alert("UNREADABLE_ALERT_TEXT", null);
                }
            }
            else
            {
                ucPosterNotCarousel.Focus();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ModelCarouselDataItem> DoLoadNextPageData(ModelCarouselDataItem PreLastModel)
        {
            // The previous page's last item is matched with ==, and the next ten items after it
            // are taken. If it sits at index 9, Skip(10) returns indexes 10 to 19. If it is not
            // found, FindIndex gives -1, so paging starts again at index 0.
            List<ModelCarouselDataItem> list = _listNotCarouselData.Skip(_listNotCarouselData.FindIndex(s => s == PreLastModel) + 1).Take(10).ToList();

            for (int i = 0; i < list.Count; i++)
            {
                // Items are renumbered in place on the shared objects. When the previous item is
                // number 10, this page becomes 11 to 20.
                list[i].DataItemIndexNum = PreLastModel.DataItemIndexNum + i + 1;
            }

            return list;
        }

        /// <summary>
        /// 获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ucPosterNotCarousel_GotFocus(object sender, RoutedEventArgs e)
        {
            // A null CurrentFocusStatus counts as not yet scaled, so gaining focus scales the
            // items up.
            if (ucPosterNotCarousel.CurrentFocusStatus == false || ucPosterNotCarousel.CurrentFocusStatus == null)
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(true); 
            }
        }

        /// <summary>
        /// 失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ucPosterNotCarousel_LostFocus(object sender, RoutedEventArgs e)
        {
            // Both true and null lead to scaling down, so losing focus always restores the items
            // when the state is unknown.
            if (ucPosterNotCarousel.CurrentFocusStatus == true || ucPosterNotCarousel.CurrentFocusStatus == null)
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(false);
            }
        }

        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ucPosterNotCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Taking focus here raises GotFocus, and that handler applies the focused scaling.
            if (ucPosterNotCarousel.CurrentFocusStatus == false  || ucPosterNotCarousel.CurrentFocusStatus == null)
            {
                ucPosterNotCarousel.Focus();
            }
        }

        /// <summary>
        /// 返回推荐列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            //播放音频
            AudioHelper.Play(SysAudio.Sound_Enter);

            // The target is the list view held by MainHelper, not whichever screen opened this
            // one.
            PluginManager.ChangeContent(MainHelper.UserControlDrabeTorList);
        }

        #endregion  

        #region 按键事件处理  

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                // btnB_Click does not read its sender or arguments, so passing null is enough.
                btnB_Click(null, null);
                // Marking the key handled stops other handlers from acting on the same key press.
                e.Handled = true;
            }
        }
        #endregion

    }
}
