/*
 * Shows a paged poster list of search results filtered by the category and tag id-to-name maps
 * given to the constructor. When the control loads without data, LoadData runs on a background
 * task. It joins the non-zero keys into comma-separated id strings and the names into
 * slash-separated titles, requests the first page with a size of 10, and on the UI thread fills
 * the poster control and hands it DoLoadNextPageData for later pages. DoLoadNextPageData reuses
 * the id strings kept in fields, plus the previous page's last item id, to request the next page.
 * Choosing an item opens a detail view whose back action returns to this same instance, while B,
 * Escape or Back go to the query screen.
 */
namespace Plugin_DrabeTor
{
    using Plugin_DrabeTor.Common;
    using Plugin_DrabeTor.Model;
    using Plugin_DrabeTor.Service;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SystemCommon;
    using SystemCommon.SysControl;
    using SystemDownLoad;
    public partial class UserControlDrabeTorQueryList : UserControl
    {
        /// <summary>
        /// Id-to-name maps for the selected categories and tags. Only the two-argument constructor
        /// sets them, and LoadData reads them to build the filter.
        /// </summary>
        private Dictionary<int, string> _dicFenLei;
        private Dictionary<int, string> _dicBiaoQian;

        string ImageCache_Path = ConstString.ImageCachePath;

        /// <summary>
        /// Holds the items of the first page. Loaded also uses it as the sign that data is already
        /// present.
        /// </summary>
        private List<ModelCarouselDataItem> listNotCarouselData = new List<ModelCarouselDataItem>();
        //导航
        string strFenLeiName = "";
        string strBiaoQianName = "";
        /// <summary>
        /// Comma-separated id filters built by LoadData. DoLoadNextPageData reads them, so later
        /// pages use the same filter as the first.
        /// </summary>
        string strFenLeiIds = "";
        string strBiaoQianIds = "";

        public UserControlDrabeTorQueryList()
        {
            InitializeComponent();
        }

        public UserControlDrabeTorQueryList(Dictionary<int, string> dicFenLei, Dictionary<int, string> dicBiaoQian)
        {
            InitializeComponent();
            this._dicFenLei = dicFenLei;
            this._dicBiaoQian = dicBiaoQian;
        }
        #region 控件事件
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ucPosterNotCarousel.ImageCachePath = ImageCache_Path;
            // Coming back from the detail view reuses this instance with the list already filled,
            // so it only takes focus instead of fetching again.
            if (listNotCarouselData != null && listNotCarouselData.Count > 0)
            {
                ucPosterNotCarousel.Focus();
            }
            else
            {
                // Runs the fetch on a worker task so the network call does not block the UI
                // thread. LoadData therefore touches controls only through the Dispatcher.
                Task.Factory.StartNew(LoadData);
            }
        }
        /// <summary>
        /// 加载下一页数据
        /// </summary>
        /// <param name="PreLastModel">上一页最后一项数据实体</param>
        /// <returns></returns>
        public List<ModelCarouselDataItem> DoLoadNextPageData(ModelCarouselDataItem PreLastModel)
        {

            // Every UI change here goes through Dispatcher.Invoke, so the method also works when
            // called from a worker thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ucLoading.IsActive = true;
            }));

            List<ModelCarouselDataItem> ListReturn;

            // Uses the previous page's last item id as the paging cursor, where the first page
            // passes -1.
            ModelGame modelCurrentPage = ServiceGameSearch.GetModelGame(strFenLeiIds, strBiaoQianIds, Convert.ToInt32(PreLastModel.DataItemID), 10);

            ListReturn = new List<ModelCarouselDataItem>();
            try
            {
                if (modelCurrentPage.ErrorMsg == "")
                {
                    for (int i = 0; i < modelCurrentPage.info.p.Count; i++)
                    {
                        ModelCarouselDataItem model = new ModelCarouselDataItem();
                        // Numbering carries on from the previous page: if the last item had index
                        // 10, the new items get 11, 12 and so on.
                        model.DataItemIndexNum = PreLastModel.DataItemIndexNum + i + 1;
                        model.DataItemTitle = modelCurrentPage.info.p[i].cpmc;
                        model.DataItemID = modelCurrentPage.info.p[i].cpid;
                        model.DataItemFileSize = modelCurrentPage.info.p[i].cpdx;
                        model.DataItemPicFileURL = MainHelper.GetRealFilePath(modelCurrentPage.info.p[i].cphbxdml);
                        model.DataItemScoreNum = Convert.ToDouble(modelCurrentPage.info.p[i].zhpj);
                        ListReturn.Add(model);
                    }
                }
                else
                {
                    // A null result on a service error or exception tells the caller that no page
                    // was loaded. It differs from an empty list.
                    ListReturn = null;

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        DialogHelper.Alert(modelCurrentPage.ErrorMsg);
                    }));

                }

            }
            catch (Exception ex)
            {
                ListReturn = null;
                LogHelper.Error(ex, "");

                this.Dispatcher.Invoke(new Action(() =>
                {
                    DialogHelper.Alert(ConstString.NetWorkErrorText);
                }));
            }
            finally
            {

                // Runs in finally so the loading indicator is turned off whether the fetch
                // succeeds, reports an error or throws.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ucLoading.IsActive = false;
                }));

            }

            return ListReturn;

        }

        /// <summary>
        /// 键盘按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // B, Escape and Back all act like the B button. Marking the event handled stops it
            // from travelling further.
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                this.btnB_Click(null, null);
                e.Handled = true;
            }
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.button, false);
            // Builds a new query screen instead of reusing an earlier one.
            PluginManager.ChangeContent(new UserControlDrabeTorQuery());
        }
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            ucPosterNotCarousel.ShowItemDetail();
        }


        private void ucPosterNotCarousel_GotFocus(object sender, RoutedEventArgs e)
        {

            if (!ucPosterNotCarousel.CurrentFocusStatus.GetValueOrDefault(false)) //用于解决该控件重复设置UIItem聚焦样式，即走内部焦点时会频繁调用此方法
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(true);
            }
        }

        private void ucPosterNotCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ucPosterNotCarousel.Focus();
        }

        private void ucPosterNotCarousel_LostFocus(object sender, RoutedEventArgs e)
        {
            // A null status counts as focused here, so the scale-down still runs when the status
            // is unknown.
            if (ucPosterNotCarousel.CurrentFocusStatus.GetValueOrDefault(true))
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(false);
            }

        }
        #endregion



        #region 加载数据
        /// <summary>
        /// 首次加载数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadData()
        {
            try
            {
                // Clears the fields first so a repeated call does not append to the strings from
                // an earlier run.
                strFenLeiName = "";
                strBiaoQianName = "";

                strFenLeiIds = "";
                strBiaoQianIds = "";

                // Entries with key 0 are skipped. For example, {0:"X", 3:"A", 5:"B"} gives the
                // name "A/B" and the ids "3,5" after the trims below.
                if (_dicFenLei.Count(m => m.Key != 0) > 0)
                {
                    foreach (KeyValuePair<int, string> item in _dicFenLei)
                    {
                        if (item.Key != 0)
                        {
                            strFenLeiName = strFenLeiName + (item.Value) + "/";
                            strFenLeiIds = strFenLeiIds + (item.Key) + ",";
                        }

                    }
                }
                else
                {
                    strFenLeiName = "";
                }

                if (_dicBiaoQian.Count(m => m.Key != 0) > 0)
                {
                    foreach (KeyValuePair<int, string> item in _dicBiaoQian)
                    {
                        if (item.Key != 0)
                        {
                            strBiaoQianName = strBiaoQianName + (item.Value) + "/";
                            strBiaoQianIds = strBiaoQianIds + (item.Key) + ",";
                        }

                    }
                }
                else
                {
                    strBiaoQianName = "";

                }

                // Removes the separator left after the last entry by the loop.
                strBiaoQianName = strBiaoQianName.Trim(new char[] { '/' });
                strFenLeiName = strFenLeiName.Trim(new char[] { '/' });
                strFenLeiIds = strFenLeiIds.Trim(new char[] { ',' });
                strBiaoQianIds = strBiaoQianIds.Trim(new char[] { ',' });

                this.Dispatcher.Invoke(new Action(() =>
                {
                    txtTitle1.Text = "";
                    txtTitle2.Text = "";
                    txtTitle1.Text = "分类：" + strFenLeiName.Trim(new char[] { '/' });
                    txtTitle2.Text = "标签：" + strBiaoQianName.Trim(new char[] { '/' });
                }));



                // Requests the first page with -1 in place of a previous item id and a page size
                // of 10.
                ModelGame modelFirstPage = ServiceGameSearch.GetModelGame(strFenLeiIds, strBiaoQianIds, -1, 10);

                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Clears and fills the list on the UI thread because the poster control
                    // receives this same list in InitUI.
                    listNotCarouselData.Clear();

                    if (modelFirstPage.ErrorMsg == "")
                    {
                        for (int i = 0; i < modelFirstPage.info.p.Count; i++)
                        {
                            ModelCarouselDataItem model = new ModelCarouselDataItem();
                            model.DataItemIndexNum = i + 1;
                            model.DataItemTitle = modelFirstPage.info.p[i].cpmc;
                            model.DataItemID = modelFirstPage.info.p[i].cpid;
                            model.DataItemFileSize = modelFirstPage.info.p[i].cpdx;
                            model.DataItemPicFileURL = MainHelper.GetRealFilePath(modelFirstPage.info.p[i].cphbxdml);
                            model.DataItemScoreNum = Convert.ToDouble(modelFirstPage.info.p[i].zhpj);
                            model.OriginData = modelFirstPage.info.p[i];
                            listNotCarouselData.Add(model);
                        }

                        // Sets the paging callback before InitUI, so the control can ask for later
                        // pages once it is set up.
                        ucPosterNotCarousel.LoadNextPageData = DoLoadNextPageData;

                        ucPosterNotCarousel.InitUI(listNotCarouselData, modelFirstPage.info.total, 10, true, PosterType.Poster, true);

                        ucPosterNotCarousel.Focus();

                    }
                    else
                    {
                        ucPosterNotCarousel.InitUI(new List<ModelCarouselDataItem>(), 0, 20, true, PosterType.Poster, true);
                        ucPosterNotCarousel.Focus();
                        DialogHelper.Alert(modelFirstPage.ErrorMsg);
                    }
                }));

                // The detail view's DoBack puts this same instance back, keeping its loaded list
                // and the paging state in the fields.
                ucPosterNotCarousel.ShowItemDetailAct = (item) =>
                {
                    AudioHelper.Play(SysAudio.button, false);

                    PluginManager.ChangeContent(new UserControlDrabeTorDetail(item.Model.DataItemID) { DoBack = () => PluginManager.ChangeContent(this) });
                };

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");

                this.Dispatcher.Invoke(new Action(() =>
                {
                    DialogHelper.Alert(ConstString.NetWorkErrorText);
                }));
            }
        }
        #endregion
    }
}
