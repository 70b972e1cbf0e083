/*
 * Shows an application store page: a list of application categories and a paged poster list of the
 * applications in the chosen category. When the control loads, it fetches the categories on a
 * background task, adds three built-in entries (local icons, recommended, all) and binds them to
 * applicationCategoryListBox. Once the first item container exists, LayoutUpdated checks that
 * item's radio button, and RBtn_Checked then sets _categoryId and calls LoadApplicationData.
 * LoadApplicationData fetches the applications off the UI thread, runs LoadCurrentList on the
 * dispatcher to fill the poster control, and installs the per-item dialog for launch, update,
 * delete and navigation. Later pages come through DoLoadNextPageData, and BackToCurrentList
 * redraws the kept list after the detail page returns; installed state is always read from the
 * shared AppUtils.AppList.
 */
using AndroidCommon.DuOS;
using Plugin_ApplicationPlatform.Common;
using Plugin_ApplicationPlatform.Model;
using Plugin_ApplicationPlatform.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemData.Model;
using System.Threading.Tasks;

namespace Plugin_ApplicationPlatform
{
    /// <summary>
    /// UserControlApplicationList.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlApplicationList : UserControl
    {
        #region ApplicationCategory属性

        /// <summary>
        /// ApplicationCategory属性
        /// </summary>
        public ObservableCollection<ModelApplicationCategoryItem> ApplicationCategory { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// UserControlApplicationList构造函数
        /// </summary>
        public UserControlApplicationList()
        {
            // Stays true until applicationCategoryListBox_LayoutUpdated auto-selects the first
            // category, so that selection happens once and not on every layout pass.
            this._isFirstInitData = true;
            _category = new ModelApplicationCategory();
            _application = new ModelApplicationAll();
            _listCarouselData = new List<ModelCarouselDataItem>();
            // These three built-in entries are created once and kept for the control's lifetime.
            // The Contains checks in LoadApplicationCategory and LoadApplicationData rely on these
            // same instances. Their yyflid values (-2, -1, 100) become _categoryId when the entry
            // is checked.
            _recommendApplicationItem = new ModelApplicationCategoryItem() { yyflmc = "推荐应用", qyzt = "0", yyflid = "-2" };
            _allApplicationItem = new ModelApplicationCategoryItem() { yyflmc = "全部应用", qyzt = "0", yyflid = "-1" };
            _localApplicationItem = new ModelApplicationCategoryItem() { yyflmc = "图标展示", qyzt = "0", yyflid = "100" };
            InitializeComponent();
            // The loading indicator stays on until LoadCurrentList, or the finally block in
            // LoadApplicationData, turns it off.
            this.ucLoading.IsActive = true;
        }

        /// <summary>
        /// UserControl_Loaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires each time the control enters the visual tree, so the category list is
            // rebuilt on each entry.
            this.LoadApplicationCategory();
            this.ucPosterNotCarousel.SetSelfFocus();
        }

        #endregion

        #region 初始化应用商店列表

        /// <summary>
        /// 初始化应用商店列表
        /// </summary>
        private void LoadApplicationCategory()
        {
            // Set on the UI thread before the task starts, so the poster control already has its
            // cache path when the first list arrives.
            ucPosterNotCarousel.ImageCachePath = KeysHelper.APPCACHE;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The connectivity check runs inside the task, so it does not hold up the UI
                    // thread.
                    bool isConnectNetwork = DefaultRequestClient.CheckConnectedWeb();
                    if (isConnectNetwork)
                    {
                        this._category = ServiceApplicationCategory.GetModelApplicationCategory();
                        // The fetched list is reversed only while it lacks the built-in
                        // recommended entry. For example, a fetched [A, B, C] becomes [C, B, A]
                        // before the built-in entries are inserted.
                        if (!this._category.info.p.Contains(this._recommendApplicationItem))
                        {
                            this._category.info.p = new ObservableCollection<ModelApplicationCategoryItem>(this._category.info.p.Reverse());
                        }
                    }
                    else if (AppUtils.AppList != null && AppUtils.AppList.Count > 0)
                    {
                        // Offline with installed apps, the category list starts empty, so only the
                        // local icons entry is added below.
                        this._category = new ModelApplicationCategory();
                        this._category.info = new ModelApplicationCategoryData();
                        this._category.info.p = new ObservableCollection<ModelApplicationCategoryItem>();
                    }
                    else
                    {
                        // Offline with no installed apps: only the network error shows.
                        this.Dispatcher.Invoke(new Action(delegate { MainHelper.ShowNetWorkError(true); }));
                        return;
                    }
                    // The list is completed and bound on the dispatcher because ItemsSource
                    // belongs to a UI element.
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        if (isConnectNetwork)
                        {
                            // Each Contains check keeps a built-in entry from being inserted twice
                            // into the same list.
                            if (!this._category.info.p.Contains(this._recommendApplicationItem))
                            {
                                this._category.info.p.Insert(0, this._recommendApplicationItem);
                            }
                            if (!this._category.info.p.Contains(this._allApplicationItem))
                            {
                                this._category.info.p.Insert(1, this._allApplicationItem);
                            }
                        }
                        // The local entry goes in last at index 0, so it ends up first. Continuing
                        // the example, online gives [local, recommended, all, C, B, A] and offline
                        // gives [local].
                        if (!this._category.info.p.Contains(this._localApplicationItem))
                        {
                            this._category.info.p.Insert(0, this._localApplicationItem);
                        }
                        // The list is bound only when ErrorMsg is empty. Otherwise nothing is
                        // bound, and no category can be selected.
                        if (this._category.ErrorMsg == "")
                        {
                            this.applicationCategoryListBox.ItemsSource = this._category.info.p;
                        }
                    }));
                }
                catch (Exception e)
                {
                    // Any failure in the fetch, including one thrown inside Dispatcher.Invoke,
                    // ends up here and is logged and shown as an alert.
                    LogHelper.Error(e, "");
                    DialogHelper.Alert(e.Message, "确定");
                }
            });
        }

        /// <summary>
        /// 根据选择的不同应用分类读取数据
        /// </summary>
        /// <param name="model">ModelApplicationCategoryItem</param>
        private void LoadApplicationData(ModelApplicationCategoryItem model)
        {
            // A null category is ignored, and the loading indicator turned on by RBtn_Checked is
            // left as it is.
            if (model != null)
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        bool isConnectNetwork = DefaultRequestClient.CheckConnectedWeb();
                        // Clears the poster titles and sets the network-error banner before the
                        // data request. The return below leaves only this UI delegate, and the
                        // task then carries on to the request.
                        this.Dispatcher.Invoke(new Action(delegate 
                        {
                            ucPosterNotCarousel.DefaultCenterTitle = "";
                            ucPosterNotCarousel.DefaultLeftTitle = "";
                            ucPosterNotCarousel.DefaultRightTitle = "";
                            if (!isConnectNetwork)
                            {
                                if (AppUtils.AppList == null || AppUtils.AppList.Count==0)
                                {
                                    MainHelper.ShowNetWorkError(true);
                                    return;
                                }
                            }
                            MainHelper.ShowNetWorkError(false);
                        }));
                        // Only categories in the current _category list are loaded. For any other
                        // model the task goes straight to the finally block.
                        if (this._category.info.p.Contains(model))
                        {
                            //应用请求对象并获取数据 1.全部应用 2.推荐应用 3.本地应用 4.其他分类 
                            if (model.yyflmc == "全部应用")
                            {
                                // This is the same service call that DoLoadNextPageData makes.
                                // Here the first page asks for 20 items with -1 as the second
                                // argument, while later pages ask for 10 and pass the last shown
                                // item's id.
                                this._application = ServiceApplicationAll.GetModelApplicationAll(20, -1, 0);
                            }
                            else if(model.yyflmc == "推荐应用")
                            {
                                this._application = ServiceApplicationAll.GetModelApplicationRecommend();
                            }
                            else if (model.yyflmc == "图标展示")
                            {
                                // The local entry needs no request: its page is built from
                                // AppUtils.AppList, with total and len both equal to the app
                                // count, so everything arrives in one response.
                                this._application = new ModelApplicationAll();
                                this._application.info = new ModelApplicationlData();
                                this._application.info.total = AppUtils.AppList.Count;
                                this._application.info.len = AppUtils.AppList.Count;
                                this._application.info.p = new ObservableCollection<ModelApplicationItem>();
                                foreach (AppInfo app in AppUtils.AppList)
                                {
                                    this._application.info.p.Add(new ModelApplicationItem() { cphbxdml=app.PosterUrl, yybbh=app.Version, yymkdx=app.Size, yymkid=app.AppId, yymkmc=app.Name});
                                }
                            }
                            else
                            {
                                // yyflid must be numeric; otherwise Convert.ToInt32 throws and the
                                // catch below only logs the error.
                                int ty = Convert.ToInt32(model.yyflid);
                                this._application = ServiceApplicationAll.GetModelApplicationAll(20, -1, ty);
                            }
                            // Invoke is synchronous, so the poster list is rebuilt on the UI
                            // thread before the item action is replaced below.
                            this.Dispatcher.Invoke(new Action(LoadCurrentList));
                            //列表点击事件
                            this.ucPosterNotCarousel.ShowItemDetailAct = delegate(UCPosterItem item)
                            {
                                AudioHelper.Play(SysAudio.Click, false);
                                // The installed app is looked up by AppId here. It is null when
                                // the app is not in AppUtils.AppList, and each button below checks
                                // that case in its own way.
                                if (item.Model != null)
                                {
                                    //取之前保存的app
                                    AppInfo app = AppUtils.AppList.Where(x => x.AppId == item.Model.DataItemID).FirstOrDefault();
                                    //查看详情
                                    ModalDialog dialog = new ModalDialog(true, false, false);
                                    // The detail control receives the poster's id, title, size and
                                    // image URL, plus the installed AppInfo, which may be null.
                                    UserControlApplicationOperation uc = new UserControlApplicationOperation(item.Model.DataItemID, item.Model.DataItemTitle, item.Model.DataItemFileSize, item.Model.DataItemPicFileURL, app);
                                    uc.startUpBtn.Click += delegate(object oo, RoutedEventArgs ee)
                                    {
                                        // The app starts only when the poster is flagged
                                        // installed, the app exists locally and it is not marked
                                        // for deletion. In every other case the user is told to
                                        // download it first.
                                        if (item.Model.Flag && app != null && app.ToBeDelete == false)
                                        {
                                            MainHelper.GoToAppPage(app);
                                            AudioHelper.Play(SystemCommon.SysAudio.Click);
                                            dialog.Close();
                                        }
                                        else
                                        {
                                            //下载中的应用，需要先到应用详情中下载安装才可以
                                            DialogHelper.Alert("该应用安装包未下载成功或者还在下载中，请先在“应用详情”页面执行下载操作。", null);
                                        }
                                    };
                                    // The update button swaps the page for the detail view and
                                    // closes the dialog. When the user returns, DoBack restores
                                    // this control, copies the new installed flag onto the poster
                                    // and redraws the list through BackToCurrentList.
                                    uc.updateBtn.Click += delegate(object oo, RoutedEventArgs ee)
                                    {
                                        AudioHelper.Play(SysAudio.Click, false);
                                        //打开应用详情页
                                        PluginManager.ChangeContent(new UserControlApplicationDetail(item.Model.DataItemID)
                                        {
                                            Model = uc.Model,
                                            DoBack = delegate(bool flag)
                                            {
                                                PluginManager.ChangeContent(MainHelper.UserControlApplicationList);
                                                item.Model.Flag = flag;
                                                item.UpdateFlag(flag, PosterType.Recommend);
                                                this.BackToCurrentList();
                                            }
                                        });
                                        dialog.Close();
                                    };
                                    // Deleting needs a local app. A confirmation dialog maps its B
                                    // and X buttons to key presses, and only X, through PressX,
                                    // performs the deletion.
                                    uc.deleteBtn.Click += delegate(object oo, RoutedEventArgs ee)
                                    {
                                        //删除
                                        if (app != null)
                                        {
                                            ModalDialog deleteDialog = new ModalDialog(true, false, true);
                                            UserControlApplicationDelete deleteControl = new UserControlApplicationDelete();
                                            deleteControl.btnB.Click += delegate(object ooo, RoutedEventArgs eee)
                                            {
                                                deleteDialog.KeyClick(Key.B);
                                            };
                                            deleteControl.btnX.Click += delegate(object ooo, RoutedEventArgs eee)
                                            {
                                                deleteDialog.KeyClick(Key.X);
                                            };
                                            deleteDialog.PressX += delegate(object ooo, EventArgs eee)
                                            {
                                                // The two kinds of app are removed differently. An
                                                // app with an Apk path is uninstalled, removed from
                                                // AppUtils.AppList, has its package file deleted and
                                                // its stored record removed. An app without one
                                                // stays in the list but is marked ToBeDelete and
                                                // saved, so every later Flag computation treats it
                                                // as not installed.
                                                AppDAL appDAL = new AppDAL();
                                                //非natie的应用
                                                if (!string.IsNullOrEmpty(app.Apk))
                                                {
                                                    DuOSApi.UninstallApp(app.ApplicationLabel, app.PackageName);
                                                    AppUtils.AppList.Remove(app);
                                                    if (!AppUtils.DeleteApk(app))
                                                    {
                                                        DialogHelper.Alert("应用安装包删除失败，请进入文件管理器，删除存储设备中的“app”目录下的同名应用", "好的");
                                                    }
                                                    appDAL.Delete(app);
                                                }
                                                else 
                                                {
                                                    app.ToBeDelete = true;
                                                    // The IronFist key also removes its menu entry and
                                                    // refreshes navigation through the helper calls.
                                                    if (app.AppKey == "IronFist_Natie_AppKey")
                                                    {
                                                        ModelMenuHelper.InstallIronFist(false);
                                                        AppUtils.UpdateNavigationMenuCallBack();
                                                    }
                                                    appDAL.InsertOrUpdate(app);
                                                }
                                                AudioHelper.Play(SystemCommon.SysAudio.Click);
                                                // The poster is marked not installed straight away,
                                                // and both the confirmation dialog and the detail
                                                // dialog are closed.
                                                item.Model.Flag = false;
                                                item.UpdateFlag(false, PosterType.Recommend);
                                                deleteDialog.Close();
                                                dialog.Close();
                                            };
                                            deleteDialog.Content = deleteControl;
                                            deleteDialog.ShowFullScreenDialog();
                                        }
                                        else
                                        {
                                            DialogHelper.Alert("不处于安装状态，不能删除！", null);
                                        }
                                    };
                                    uc.backBtn.Click += delegate(object oo, RoutedEventArgs ee)
                                    {
                                        AudioHelper.Play(SystemCommon.SysAudio.Click, false);
                                        dialog.Close();
                                    };
                                    uc.naviBtn.Click += delegate(object oo, RoutedEventArgs ee)
                                    {
                                        // The navigation button asks for confirmation in its own
                                        // dialog. Its A and B buttons are mapped to key presses,
                                        // and only PressA adds the app to the navigation menu and
                                        // closes the detail dialog.
                                        ModalDialog naviBarDialog = new ModalDialog(true, false, true);
                                        UserControlApkTip apkTip = new UserControlApkTip();
                                        apkTip.btnA.Click += delegate(object ooo, RoutedEventArgs eee)
                                        {
                                            naviBarDialog.KeyClick(Key.A);
                                        };
                                        apkTip.btnB.Click += delegate(object ooo, RoutedEventArgs eee)
                                        {
                                            naviBarDialog.KeyClick(Key.B);
                                        };
                                        naviBarDialog.PressA += delegate(object ooo, EventArgs eee)
                                        {
                                            ModelMenuHelper.InstallApkApp(app.Name, true);
                                            AppUtils.UpdateNavigationApk(app);
                                            dialog.Close();
                                        };
                                        naviBarDialog.Content = apkTip;
                                        naviBarDialog.ShowFullScreenDialog();
                                    };
                                    // The dialog is shown only after every handler is attached, so
                                    // no button can be pressed unwired.
                                    dialog.Content = uc;
                                    dialog.ShowFullScreenDialog();
                                }
                            };
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors in the request, or in LoadCurrentList invoked above, are only
                        // logged. The finally block still restores focus and hides the loading
                        // indicator.
                        LogHelper.Error(e, "");
                    }
                    finally
                    {
                        // This runs on every path, including the offline early return inside the
                        // first dispatcher call.
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            this.ucPosterNotCarousel.SetSelfFocus();
                            this.ucLoading.IsActive = false;
                        }));
                    }
                });
            }
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 获取应用列表
        /// </summary>
        public void LoadCurrentList()
        {
            //请求到数据,显示到页面上
            _listCarouselData.Clear();
            // When ErrorMsg is non-empty, only the alert is shown and the poster control keeps its
            // previous content, even though _listCarouselData has already been cleared.
            if (this._application.ErrorMsg == "")
            {
                for (int i = 0; i < this._application.info.p.Count; i++)
                {
                    ModelCarouselDataItem model = new ModelCarouselDataItem();
                    // DataItemIndexNum is 1-based; DoLoadNextPageData continues the numbering from
                    // the last shown item.
                    model.DataItemIndexNum = i + 1;
                    model.DataItemTitle = this._application.info.p[i].yymkmc;
                    model.DataItemID = this._application.info.p[i].yymkid;
                    model.DataItemFileSize = this._application.info.p[i].yymkdx;
                    model.DataItemPicFileURL = MainHelper.GetRealFilePath(this._application.info.p[i].cphbxdml);
                    // zhpj must convert to a double; otherwise the exception propagates out of
                    // this method.
                    model.DataItemScoreNum = Convert.ToDouble(this._application.info.p[i].zhpj);
                    model.OriginData = this._application.info.p[i];

                    // Installed state is matched here by application name, not by id. An app that
                    // is found but marked ToBeDelete counts as not installed.
                    AppInfo app = AppUtils.AppList.Where(x => x.Name == this._application.info.p[i].yymkmc).FirstOrDefault();
                    model.Flag = app != null ? (!app.ToBeDelete) : false;
                    this._listCarouselData.Add(model);
                }
                // Pages hold 10 items, except in the recommended category (-2), where the page
                // size is the total so the whole list fits on one page. For example, with 35
                // recommended apps the page size is 35.
                int pageSize = 10;
                if (this._categoryId == -2)
                {
                    pageSize = _application.info.total;
                }
                // The paging callback is set before InitUI so that paging uses the current _categoryId.
                this.ucPosterNotCarousel.LoadNextPageData = DoLoadNextPageData;
                // The current focus status is passed back in, so rebuilding the list keeps the
                // poster control's focused or unfocused look.
                this.ucPosterNotCarousel.InitUI(this._listCarouselData, this._application.info.total, pageSize, this.ucPosterNotCarousel.CurrentFocusStatus, PosterType.Recommend, true);
                ucPosterNotCarousel.Focus();
            }
            else
            {
                DialogHelper.Alert(this._application.ErrorMsg, "确定");
            }
            this.ucLoading.IsActive = false;          
        }

        /// <summary>
        /// 返回到之前的热门推荐列表页，并保持状态不变
        /// </summary>
        public void BackToCurrentList()
        {
            //更新当前列表状态
            if (_listCarouselData != null && _listCarouselData.Count > 0)
            {
                // Only installed flags are refreshed here, matched by AppId this time, and no
                // request is made. Detail-page installs or deletions therefore show without
                // reloading the category.
                for (int i = 0; i < this._listCarouselData.Count; i++)
                {
                    AppInfo app = AppUtils.AppList.Where(x => x.AppId == this._listCarouselData[i].DataItemID).FirstOrDefault();
                    this._listCarouselData[i].Flag = app != null ? (!app.ToBeDelete) : false;
                }
            }
            // Uses the same page-size rule as LoadCurrentList, reusing the total from the last
            // category response.
            int pageSize = 10;
            if (this._categoryId == -2)
            {
                pageSize = _application.info.total;
            }
            this.ucPosterNotCarousel.LoadNextPageData = DoLoadNextPageData;
            this.ucPosterNotCarousel.InitUI(this._listCarouselData, this._application.info.total, pageSize, this.ucPosterNotCarousel.CurrentFocusStatus, PosterType.Recommend, true);
            ucPosterNotCarousel.Focus();
        }

        /// <summary>
        /// 服务器端分页获取应用列表
        /// </summary>
        /// <param name="preLastModel">当前展示的最后一个应用</param>
        /// <returns>分页的应用</returns>
        public List<ModelCarouselDataItem> DoLoadNextPageData(ModelCarouselDataItem preLastModel)
        {
            // Dispatcher.Invoke runs inline on the UI thread and marshals from other threads, so
            // this callback works from either.
            this.Dispatcher.Invoke(new Action(delegate { this.ucLoading.IsActive = true; }));
            List<ModelCarouselDataItem> currentModels = new List<ModelCarouselDataItem>();
            try
            {
                // Requests the next 10 items in _categoryId after the last shown item. That item's
                // DataItemID must be numeric.
                ModelApplicationAll modelCurrentPage = ServiceApplicationAll.GetModelApplicationAll(10,Convert.ToInt32(preLastModel.DataItemID), _categoryId);
                if (modelCurrentPage.ErrorMsg == "")
                {
                    for (int i = 0; i < modelCurrentPage.info.p.Count; i++)
                    {
                        ModelCarouselDataItem model = new ModelCarouselDataItem();
                        // Numbering continues from the previous page. If the last shown item was
                        // number 20, this page is numbered 21 to 30.
                        model.DataItemIndexNum = preLastModel.DataItemIndexNum + i + 1;
                        model.DataItemTitle = modelCurrentPage.info.p[i].yymkmc;
                        model.DataItemID = modelCurrentPage.info.p[i].yymkid;
                        model.DataItemFileSize = modelCurrentPage.info.p[i].yymkdx;
                        model.DataItemPicFileURL = MainHelper.GetRealFilePath(modelCurrentPage.info.p[i].cphbxdml);
                        model.DataItemScoreNum = Convert.ToDouble(modelCurrentPage.info.p[i].zhpj);

                        AppInfo app = AppUtils.AppList.Where(x => x.Name == modelCurrentPage.info.p[i].yymkmc).FirstOrDefault();
                        model.Flag = app!=null? (!app.ToBeDelete):false;
                        currentModels.Add(model);
                    }
                }
                else
                {
                    // A null return tells the caller that no page was loaded, as opposed to an
                    // empty page, which is an empty list.
                    currentModels = null;
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        DialogHelper.Alert(modelCurrentPage.ErrorMsg, "确定");
                    }));
                }
            }
            catch (Exception e)
            {
                currentModels = null;
                LogHelper.Error(e, "");
                this.Dispatcher.Invoke(new Action(delegate
                {
                    DialogHelper.Alert("请求推荐应用失败", "好的");
                }));
            }
            finally
            {
                // Hides the loading indicator on every path, whether the call succeeded, returned
                // a server error or threw.
                this.Dispatcher.Invoke(new Action(delegate { this.ucLoading.IsActive = false; }));
            }
            return currentModels;
        }

        #endregion

        #region 公开事件

        #region UserControl_事件

        #region ucPosterNotCarousel_GotFocus

        /// <summary>
        /// 获得焦点时候的事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ucPosterNotCarousel_GotFocus(object sender, RoutedEventArgs e)
        {
            // CurrentFocusStatus is a nullable bool. !status is null when status is null, so this
            // branch runs when status is false or null. Items are scaled up only when they are not
            // already in the focused state.
            var status = ucPosterNotCarousel.CurrentFocusStatus;
            if (!status == true || status == null)
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(true);
            }
        }

        #endregion

        #region ucPosterNotCarousel_LostFocus

        /// <summary>
        /// 失去焦点时候的事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ucPosterNotCarousel_LostFocus(object sender, RoutedEventArgs e)
        {
            var status = ucPosterNotCarousel.CurrentFocusStatus;
            // This mirrors the focus handler: items are scaled down when status is true or null,
            // and a false status is left as it is.
            if (status == true || status == null)
            {
                ucPosterNotCarousel.SetUIItemScaleByFocusStatus(false);
            }
        }
        #endregion

        #region RBtn_Click

        /// <summary>
        /// 禁用单选框的点击事件，点击后选中单选框
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void RBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clicking forces IsChecked to true, so a click can never clear the selection. Because
            // Checked fires only when the value changes, clicking the already selected category
            // does not reload it.
            RadioButton rbtn = sender as RadioButton;
            if (rbtn != null)
            {
                rbtn.IsChecked = true;
            }
        }

        /// <summary>
        /// 单选框中选的事件，执行过渡效果，加载list数据
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void RBtn_Checked(object sender, RoutedEventArgs e)
        {
            // Runs each time a category radio button becomes checked, whether by click, by the
            // Enter key handler or by the first-layout auto-select.
            AudioHelper.Play(SysAudio.Click, false);

            RadioButton rbtn = sender as RadioButton;
            if (rbtn != null)
            {
                // The radio button's DataContext is the bound category item. Anything else is
                // ignored.
                ModelApplicationCategoryItem model = rbtn.DataContext as ModelApplicationCategoryItem;
                if (model != null)
                {
                    this.ucLoading.IsActive = true;
                    // LoadApplicationData only starts a task, so _categoryId is assigned right
                    // after it returns and is read later by LoadCurrentList and
                    // DoLoadNextPageData.
                    this.LoadApplicationData(model);
                    // _categoryId holds the selected category (-2 recommended, -1 all, 100 local) and
                    // is used for paging and for the page-size argument.
                    this._categoryId = Convert.ToInt32(model.yyflid);
                    // This check sees the list as it is at this moment, which may still be the
                    // previous category's results.
                    if(_listCarouselData!=null && _listCarouselData.Count>0)
                    {
                        this.ucPosterNotCarousel.Focus();
                    }                    
                }
            }
        }
        #endregion

        #region CategoryListBoxItemKeyDown
        /// <summary>
        /// ListBoxItem的回车键按下事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void CategoryListBoxItemKeyDown(object sender, KeyEventArgs e)
        {
            ListBoxItem listBoxItem = sender as ListBoxItem;
            if (e.Key == Key.Enter && listBoxItem != null)
            {
                // Enter checks the radio button named rdo_A inside the item's template. That
                // triggers RBtn_Checked just as a click would.
                RadioButton rb = listBoxItem.Template.FindName("rdo_A", listBoxItem) as RadioButton;
                rb.IsChecked = true;
            }
        }

        /// <summary>
        /// Section按钮点击事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            // Opens the detail of the poster control's current item through the poster control
            // itself.
            this.ucPosterNotCarousel.ShowItemDetail();
        }
        
        #endregion

        #region applicationCategoryListBox_PreviewKeyDown
        /// <summary>
        /// 上下切换循环选择
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void applicationCategoryListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Left on the first category wraps to the last one, and Right on the last wraps to the
            // first. With 6 categories, Left at index 0 selects index 5. Other positions are left
            // to the list's own key handling.
            if (e.Key == Key.Left)
            {
                if (applicationCategoryListBox.SelectedIndex == 0)
                {
                    applicationCategoryListBox.SelectedIndex = applicationCategoryListBox.Items.Count - 1;
                }
            }
            else if (e.Key == Key.Right)
            {
                if (applicationCategoryListBox.SelectedIndex == applicationCategoryListBox.Items.Count - 1)
                {
                    applicationCategoryListBox.SelectedIndex = 0;
                }
            }
        }
        #endregion

        #region applicationCategoryListBox_LayoutUpdated
        /// <summary>
        /// This is the one-time flag shared by the constructor and
        /// applicationCategoryListBox_LayoutUpdated.
        /// </summary>
        private bool _isFirstInitData;
        #endregion

        #region ucPosterNotCarousel_MouseLeftButtonDown

        private void ucPosterNotCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        } 

        #endregion
        #endregion        

        #endregion
        /// <summary>
        /// 初始化显示第一个
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void applicationCategoryListBox_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires on every layout pass. The flag limits the auto-select to the
            // first pass that finds a generated container for item 0.
            if (applicationCategoryListBox.Items != null && applicationCategoryListBox.Items.Count > 0 && this._isFirstInitData)//初始化默认加载第一个
            {
                // The container can still be null while generation is pending. In that case the
                // flag stays set and a later layout pass tries again.
                ListBoxItem listBoxItem = applicationCategoryListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (listBoxItem != null)
                {
                    RadioButton rb = listBoxItem.Template.FindName("rdo_A", listBoxItem) as RadioButton;
                    if (rb != null)
                    {
                        rb.IsChecked = true;
                    }
                    this._isFirstInitData = false;
                }
            }
        }

        /// <summary>
        /// This field is 0 until a category is checked; after that it follows the selected entry's
        /// yyflid.
        /// </summary>
        int _categoryId;

        /// <summary>
        /// The category list is replaced by each LoadApplicationCategory run. LoadApplicationData
        /// loads only categories contained in its info.p.
        /// </summary>
        ModelApplicationCategory _category;

        /// <summary>
        /// This is the response for the first page of the current category. Its total is reused by
        /// LoadCurrentList and BackToCurrentList.
        /// </summary>
        ModelApplicationAll _application;

        /// <summary>
        /// These are the first-page poster items. LoadCurrentList rebuilds them, and
        /// BackToCurrentList re-flags and redraws them.
        /// </summary>
        List<ModelCarouselDataItem> _listCarouselData;

        /// <summary>
        /// The built-in entries are created once in the constructor; keeping the same instances
        /// lets the Contains checks find them in each rebuilt list.
        /// </summary>
        ModelApplicationCategoryItem _recommendApplicationItem;

        ModelApplicationCategoryItem _allApplicationItem;
        ModelApplicationCategoryItem _localApplicationItem;
    }
}
