/*
 * Shows the hardware shop as a category menu beside either a recommendation panel or a paged grid
 * of products, and opens a product detail view when a product is picked. InitData loads the
 * categories on a background task and puts two local entries at the front: a recommendation entry
 * and an all-products entry. Changing the menu selection then either fetches the recommended
 * products or resets paging and fetches the first product batch for that category. Each batch is
 * fetched in the background, reversed, added to a per-category cache while skipping any cpid
 * already there, and shown on the UI thread through Dispatcher.Invoke. A next page continues from
 * the first shown item, while a previous page is sliced from the cache. Key handlers keep edge
 * flags so that pressing Left or Right at a grid edge turns the page or moves through the menu.
 */
using SystemUtility;

namespace Plugin_HardwareShop
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Plugin_HardwareShop.Common;
    using Plugin_HardwareShop.Model;
    using Plugin_HardwareShop.Service;

    using SystemCommon;
    using SystemCommon.SysControl;

    /// <summary>
    /// 机器列表控件，包含选取机器时所显示的分类商品信息，
    /// 功能按钮以及准备下单界面信息。
    /// </summary>
    public partial class UserControlHardwareList : UserControl
    {
        #region fields

        /// <summary>
        /// Category response from the server, with the recommendation and all-products entries
        /// inserted at positions 0 and 1; it becomes the menu's ItemsSource.
        /// </summary>
        private ModelHardwareShop _categoryData;
        /// <summary>
        /// Latest product response; it is written by background tasks and read later in the same
        /// task and in its Dispatcher callbacks.
        /// </summary>
        private ModelProduct _product;
        /// <summary>
        /// Category whose products are shown; its flid selects the cache collection and its flmc
        /// picks the all-products request path.
        /// </summary>
        private ModelHardwareShopItem _currShopItem;

        /// <summary>
        /// 缓存由“分类ID”区分不同的记录集合
        /// </summary>
        private Dictionary<string, ObservableCollection<ModelProductItem>> _dataCache = new Dictionary<string, ObservableCollection<ModelProductItem>>();

        /// <summary>
        /// 当前页码
        /// </summary>
        private int _pageIndex = 1;

        /// <summary>
        /// 记录数
        /// </summary>
        private int _pageSize = 10;

        /// <summary>
        /// 总记录数
        /// </summary>
        private int _totalCount;

        /// <summary>
        /// 顶部左侧 商品 标识
        /// </summary>
        private bool _topLeft;

        /// <summary>
        /// 顶部右侧 商品 标识
        /// </summary>
        private bool _topRight;

        /// <summary>
        /// 底部左侧 商品 标识
        /// </summary>
        private bool _bottomLeft;

        /// <summary>
        /// 底部右侧 商品 标识
        /// </summary>
        private bool _bottomRight;

        /// <summary>
        /// 添加“推荐”栏目
        /// </summary>
        private ModelHardwareShopItem tuiJianShopItem = new ModelHardwareShopItem()
        {
            flid = "",
            flmc = "",
            IsLast = false,
            Index = 0,
            qyzt = "-1" // 为-1时，答应填满整个页宽
        };

        /// <summary>
        /// 添加“全部”栏目
        /// </summary>
        private ModelHardwareShopItem allShopItem = new ModelHardwareShopItem()
        {
            flid = "",
            flmc = "全部",
            IsLast = false,
            Index = 1,
            qyzt = "-1" // 为-1时，答应填满整个页宽
        };

        #endregion

        #region ctor

        /// <summary>
        /// The grid stays hidden until LoadHardwareData succeeds. The loading indicator turned on
        /// here is cleared later by GetTuiJianProductLink or LoadNextPageProductData.
        /// </summary>
        public UserControlHardwareList()
        {
            this.InitializeComponent();

            hardwareGrid.Visibility = Visibility.Hidden;
            ucLoading.IsActive = true;

            // Focus is also tried when loading ends, but menu containers may not exist yet at that
            // point, so focus is tried again once the control is loaded.
            Loaded += this.UserControlHardwareList_Loaded;
        }


        private void UserControlHardwareList_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // 防止全部的数据没有加载完成导致的自动焦点失效（主要是网络数据加载的问题）
                var firstItem = this.listCategoryData.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (firstItem != null)
                {
                    firstItem.Focus();
                    // Selecting index 0 raises listCategoryData_SelectionChanged, which picks the
                    // recommendation entry inserted at position 0 and so opens the recommendation
                    // panel.
                    this.listCategoryData.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "在页面加载后，自动设置页面焦点发生异常！", null);
            }
        }

        /// <summary>
        /// Nothing is loaded until this is called. The work runs on a pool thread, so
        /// LoadHardwareData must marshal every UI change through the Dispatcher.
        /// </summary>
        public void InitData()
        {
            Task.Factory.StartNew(this.LoadHardwareData);
        }

        #endregion

        #region event handler

        /// <summary>
        /// “分类按钮”客户端模式事件处理器
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void HardwareButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn != null)
                {
                    // Index equals the entry's position in the menu because LoadHardwareData sets
                    // it with IndexOf. Changing the selection starts the category switch in
                    // listCategoryData_SelectionChanged.
                    this.listCategoryData.SelectedIndex = (btn.DataContext as ModelHardwareShopItem).Index;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "执行分类按钮时发生异常！", null);
            }
        }

        private void ProductItemKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // A键、Enter键进入商品详细界面
                if (e.Key == Key.A || e.Key == Key.Return)
                {
                    // The handler is attached to the product list items, so their DataContext is
                    // the product bound to that cell.
                    var item = sender as ListBoxItem;
                    if (item != null)
                    {
                        AudioHelper.Play(SysAudio.Confirm);
                        var model = item.DataContext as ModelProductItem;
                        // A null model is still passed on; LoadProductDetail then opens the detail
                        // view but records no visit.
                        this.LoadProductDetail(model);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "商品导航时发生异常！", null);
            }
        }

        private void ProductItemClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                if (button != null)
                {
                    var model = button.DataContext as ModelProductItem;
                    this.LoadProductDetail(model);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "选择商品项目时发生异常！", null);
            }
        }

        /// <summary>
        /// 向插件宿主界面发起界面改变
        /// </summary>
        /// <param name="item">ModelProductItem类型：商品的基本信息实体</param>
        private void LoadProductDetail(ModelProductItem item)
        {
            try
            {
                // The detail view replaces this control in the plugin host, so this list is no
                // longer shown after the call.
                UserControlHardwareDetail ucDetail = new UserControlHardwareDetail(item);
                PluginManager.ChangeContent(ucDetail);

                if (item != null)
                {
                    // Records a visit for the product. cpid has to convert to an int, otherwise
                    // the exception is caught below and an alert is shown.
                    ActiveRecordsHelper.RecordProductActiveInfo(Convert.ToInt32(item.cpid), ActiveRecordsHelper.ProductActiveType.Visited, MainHelper.MainServerURL);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "加载商品详细信息时发生异常！", null);
            }
        }

        private void pageUp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The index is lowered before the slice so that LoadPrevPageProductData reads the
                // page before the current one. The previous page is served only from the cache,
                // with no server call.
                _pageIndex--;
                LoadPrevPageProductData();
                SetPageChangeBtnVisibility();

                // 加载后自动查找焦点的第一行第一列的按钮
                var firstItem = this.listProductData.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                // The list is replaced synchronously here, but its containers may not be generated
                // yet, in which case focus is not moved.
                if (firstItem != null)
                {
                    firstItem.Focus();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "加载上一页商品数据时发生异常！", null);
            }
        }

        private void pageDown_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike the previous page, the next page is always fetched from the server.
                // Button visibility is updated only when that fetch succeeds.
                _pageIndex++;
                LoadNextPageProductData(true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "加载下一页商品数据时发生异常！", null);
            }
        }

        private void LoadPrevPageProductData()
        {
            try
            {
                // Slices the cache of the current category. For example, with _pageIndex 2 and
                // _pageSize 10 it skips 10 items and takes items 10 to 19. These match the shown
                // pages when each earlier batch added exactly _pageSize new items.
                var result = _dataCache[_currShopItem.flid].Skip((_pageIndex - 1) * _pageSize)
                    .Take(_pageSize)
                    .ToList();
                // An empty slice leaves the shown page as it was.
                if (result.Count > 0)
                {
                    this.listProductData.ItemsSource = new ObservableCollection<ModelProductItem>(result);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "加载上一页商品数据时发生异常！", null);
            }
        }

        /// <summary>
        /// Fetches the next product batch for _currShopItem on a background task. An empty list
        /// means a first batch; otherwise the first shown item is the continuation point.
        /// isNextOperation controls whether the first product cell receives focus afterwards.
        /// </summary>
        private void LoadNextPageProductData(bool isNextOperation = false)
        {
            // Runs on the UI thread, before the task starts; the task turns the indicator off on
            // every path, including an exception.
            this.ucLoading.IsActive = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Only the all-products entry, matched by this name, is paged through subid
                    // and xlid. Other categories page by cpid.
                    if (this._currShopItem.flmc == "全部")
                    {
                        // 如果是“全部”进行特殊处理：每次增加10条，一直到数据下载完成
                        if (this.listProductData.Items.Count == 0)
                        {
                            // 全部记录，第一次数据下载---》程序启动首次下载数据，列表集合为0
                            _product = ServiceProduct.GetModelProduct(this._currShopItem.flid, -1, -1);
                        }
                        else
                        {
                            // The first shown item's subid and xlid act as the continuation point
                            // for the next batch of all products: each batch is reversed before
                            // display, so that is the last item the server returned.
                            ModelProductItem productItem = null;
                            // 出现在“全部记录集合中的最后一行,需要进行特殊处理
                            Dispatcher.Invoke(new Action(() =>
                                {
                                    // UI containers can only be read on the UI thread, so the
                                    // background task blocks in Dispatcher.Invoke until the first
                                    // shown item is captured.
                                    var liLastItem =
                                        this.listProductData.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                                    productItem = liLastItem.DataContext as ModelProductItem;
                                    
                                }));

                            // Both continuation values must convert to ints.
                            int subid = Convert.ToInt32(productItem.subid);
                            int xlid = Convert.ToInt32(productItem.xlid);

                            // Requests the batch that follows the given subid and xlid within the
                            // all-products listing.
                            _product = ServiceProduct.GetModelProduct(this._currShopItem.flid, subid, xlid);
                        }
                    }
                    else
                    {
                        if (this.listProductData.Items.Count == 0)
                        {
                            // RefreshProductData clears ItemsSource before calling here, so a
                            // category switch always takes this first-batch branch.
                            _product = ServiceProduct.GetProductByFlid(this._currShopItem.flid);
                        }
                        else
                        {
                            ModelProductItem productItem = null;
                            Dispatcher.Invoke(new Action(() =>
                            {
                                var liFirstItem =
                                    this.listProductData.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                                // Because each batch is reversed before display, the first shown
                                // item is the last one the server returned.
                                productItem = liFirstItem.DataContext as ModelProductItem;
                                
                            }));

                            // Requests the products of this category that follow the given cpid.
                            _product = ServiceProduct.GetProductByFlid(this._currShopItem.flid, productItem.cpid);
                        }
                    }

                    // On an error its message is shown. When rtn is "-1" the list, cache and page
                    // count stay unchanged, but the loading indicator is still cleared below.
                    if (_product.ErrorMsg != "")
                    {
                        // Alerts must be shown on the UI thread.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            DialogHelper.Alert(MainHelper.DialogTitle, _product.ErrorMsg, null);
                        }));
                    }
                    else if (_product.rtn != "-1")
                    {
                        // 反转数据集合
                        _product.info.p = new ObservableCollection<ModelProductItem>(_product.info.p.Reverse());
                        // The total drives SetPageChangeBtnVisibility; RefreshProductData resets
                        // it to 0 for each new category.
                        this._totalCount = _product.info.total;
                        foreach (var item in _product.info.p)
                        {
                            // Both image paths are resolved once here, so cached items already
                            // hold the resolved paths when a page is later sliced from the cache.
                            item.cphbxdml = MainHelper.GetRealFilePath(item.cphbxdml);
                            item.cpqzxdml = MainHelper.GetRealFilePath(item.cpqzxdml);
                            // The cache must already have an entry for this flid, which
                            // LoadHardwareData creates for every menu entry. The cpid check stops
                            // a category that is visited again from duplicating cached items.
                            var cachedItem = this._dataCache[this._currShopItem.flid].FirstOrDefault(p => p.cpid == item.cpid);
                            if (cachedItem == null)
                            {
                                this._dataCache[this._currShopItem.flid].Add(item);
                            }
                        }

                        // 当前记录总数小于每页大小，表示当前已经是最后一页
                        if (_product.info.p.Count < this._pageSize)
                        {
                            // A short batch marks the newest cached item as the end. For example,
                            // a batch of 4 with _pageSize 10 flags the last of those 4 after they
                            // were added.
                            var lastModelProductItem = this._dataCache[this._currShopItem.flid].LastOrDefault();
                            if (lastModelProductItem != null)
                            {
                                lastModelProductItem.IsLast = true;
                            }
                        }

                        this.Dispatcher.Invoke(new Action(() =>
                            {
                                // The list shows the batch itself, not a slice of the cache.
                                this.listProductData.ItemsSource = _product.info.p;
                                this.listProductData.SelectedIndex = 0;
                                // Focus is moved only for the next-page button. On a category
                                // switch, RefreshProductData has already set focus on the menu.
                                if (isNextOperation)
                                {
                                    var firstItem =
                                        this.listProductData.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                                    if (firstItem != null)
                                    {
                                        firstItem.Focus();
                                    }
                                }

                                // Must run after _totalCount and _pageIndex are set for this
                                // batch.
                                SetPageChangeBtnVisibility();
                            }));
                    }

                    // Runs after both the error and the success branches.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.ucLoading.IsActive = false;
                    }));
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ucLoading.IsActive = false;
                        DialogHelper.Alert("页面加载异常", "加载下一页商品数据时发生异常！", null);
                    }));
                }
            });
        }

        /// <summary>
        /// 上下页翻页按钮可视化控制
        /// </summary>
        private void SetPageChangeBtnVisibility()
        {
            try
            {
                this.pageUp.Visibility = Visibility.Visible;
                this.pageDown.Visibility = Visibility.Visible;

                // On page 1 the previous button is hidden.
                if (_pageIndex == 1)
                {
                    this.pageUp.Visibility = Visibility.Collapsed;
                }
                // Rounds up. For example, 23 items in pages of 10 gives 23 % 10 = 3, so 2 + 1 = 3
                // pages, and the next button is hidden on page 3.
                int totalPage = _totalCount % _pageSize == 0 ? _totalCount / _pageSize : (_totalCount / _pageSize) + 1;
                // A total of 0 gives 0 pages, so the next button is hidden even though _pageIndex
                // is 1.
                if (_pageIndex == totalPage || totalPage == 0)
                {
                    this.pageDown.Visibility = Visibility.Collapsed;
                }
            }

            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "设置翻页按钮时发生异常！", null);
            }
        }
        private void RefreshProductData(ModelHardwareShopItem item)
        {
            try
            {
                // Paging and edge flags are reset before the category changes; the cache of the
                // category is kept.
                _pageIndex = 1;
                _totalCount = 0;
                SetNavFlag();
                _currShopItem = item;
                // Clearing the list makes LoadNextPageProductData see zero items and request a
                // first batch.
                this.listProductData.ItemsSource = null;

                // The batch is shown through Dispatcher.Invoke, which cannot run until this
                // UI-thread method returns, so the list is still empty when focus is set below.
                LoadNextPageProductData(false);

                // 加载后自动查找焦点的第一行第一列的按钮
                var firstItem = this.listProductData.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (firstItem != null)
                {
                    firstItem.Focus();
                }
                else
                {
                    // 未发现可以设置焦点的商品列表，改为将焦点设置在左侧菜单上
                    this.listCategoryData.Focus();
                    // With no product cell to focus, focus goes to the container of the selected
                    // menu entry.
                    var currentCategoryItem = this.listCategoryData.ItemContainerGenerator.ContainerFromIndex(this.listCategoryData.SelectedIndex) as ListBoxItem;
                    if (currentCategoryItem != null)
                    {
                        currentCategoryItem.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "刷新商品数据时发生异常！", null);
            }
        }

        /// <summary>
        /// Runs on key up, after the list has moved its selection. Edge flags therefore mark an
        /// edge cell reached by the previous key. Only a second Left or Right press at that edge
        /// leaves the grid.
        /// </summary>
        private void listProductData_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Left)
                {
                    // A single item is both edges, so either direction leaves at once.
                    if (_topLeft || _bottomLeft || this.listProductData.Items.Count == 1)
                    {
                        // The previous page is tried first; only on page 1 does focus move up the
                        // menu.
                        if (this.pageUp.Visibility == Visibility.Visible)
                        {
                            this.pageUp_Click(null, null);
                        }
                        else
                        {
                            if (this.listCategoryData.SelectedIndex > 0)
                            {
                                this.listCategoryData.SelectedIndex -= 1;
                            }
                            else
                            {
                                // Moving left from the first menu entry wraps to the last one.
                                this.listCategoryData.SelectedIndex = this.listCategoryData.Items.Count - 1;
                            }
                        }

                        // The flags are cleared so that the next press starts a new edge check.
                        _topLeft = false;
                        _bottomLeft = false;

                        return;
                    }
                }

                if (e.Key == Key.Right)
                {
                    if (_topRight || _bottomRight || this.listProductData.Items.Count == 1)
                    {
                        // The next page is tried first; on the last page the selection moves down
                        // the menu instead.
                        if (this.pageDown.Visibility == Visibility.Visible)
                        {
                            this.pageDown_Click(null, null);
                        }
                        else
                        {
                            if (this.listCategoryData.SelectedIndex < (this.listCategoryData.Items.Count - 1))
                            {
                                this.listCategoryData.SelectedIndex += 1;
                            }
                            else
                            {
                                // Moving right from the last menu entry wraps to the first one.
                                this.listCategoryData.SelectedIndex = 0;
                            }
                        }

                        _topRight = false;
                        _bottomRight = false;

                        return;
                    }
                }

                // Flags from the previous key are dropped, and only the cell now selected can set
                // one.
                SetNavFlag();

                if (listProductData.SelectedIndex == 0)
                {
                    _topLeft = true;
                    e.Handled = true;

                    return;
                }

                // Treats the grid as two rows of _pageSize / 2 cells. With 10 per page, index 4
                // ends the top row and index 5 starts the bottom row.
                if (listProductData.SelectedIndex == (_pageSize / 2 - 1))
                {
                    _topRight = true;
                    e.Handled = true;

                    return;
                }

                if (listProductData.SelectedIndex == (_pageSize / 2))
                {
                    _bottomLeft = true;
                    e.Handled = true;

                    return;
                }

                // The last item of a short page is also an edge. For example, with 3 items, index
                // 2 is at most 4, so it counts as top right; with 8 items, index 7 counts as
                // bottom right.
                if (listProductData.SelectedIndex == (listProductData.Items.Count - 1))
                {
                    if (listProductData.SelectedIndex <= (_pageSize / 2 - 1))
                    {
                        _topRight = true;
                        e.Handled = true;
                    }
                    else if (listProductData.SelectedIndex > (_pageSize / 2 - 1))
                    {
                        _bottomRight = true;
                        e.Handled = true;
                    }

                    return;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "商品列表按键处理时发生异常！", null);
            }
        }
      
        private void listCategoryData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The selected container may not be generated yet; in that case the selection
                // change does nothing.
                var item =
                    listCategoryData.ItemContainerGenerator.ContainerFromIndex(listCategoryData.SelectedIndex) as
                    ListBoxItem;
                if (item != null)
                {
                    var model = item.DataContext as ModelHardwareShopItem;
                    if (model != null)
                    {
                        // A blank name marks the recommendation entry, whose flmc is empty; every
                        // other entry shows the product grid.
                        if (string.IsNullOrWhiteSpace(model.flmc))
                        {
                            this.gdProduct.Visibility = Visibility.Collapsed;
                            this.gdTuiJian.Visibility = Visibility.Visible;
                            // The background image is loaded only when the server supplied a
                            // recommendation URL.
                            if (!string.IsNullOrWhiteSpace(MainHelper.ServerURL.info.tuijian))
                            {
                                // 背景图片
                                CacheableImageHelper.GetImage(imgTjBackground, MainHelper.ServerURL.info.tuijian,
                                                              null, false);
                            }
                            // The recommendation buttons get their products in the background.
                            // Until then their Tags hold whatever was set before.
                            GetTuiJianProductLink();
                            item.Focus();
                        }
                        else
                        {
                            this.gdProduct.Visibility = Visibility.Visible;
                            this.gdTuiJian.Visibility = Visibility.Collapsed;
                            // Resets paging and starts the fetch of the first batch for this
                            // category.
                            RefreshProductData(model);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "切换商品分类时发生异常！", null);
            }
        }

        #endregion

        #region method

        /// <summary>
        /// A键完成弹框的模拟按钮
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">路由事件的状态数据</param>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Confirm);

            // A product cell carries its product in DataContext, while the recommendation buttons
            // carry theirs in Tag. A focused menu entry holds a category, so it ends in the alert.
            if (Keyboard.FocusedElement is ListBoxItem)
            {
                var listBoxItem = Keyboard.FocusedElement as ListBoxItem;
                object obj = listBoxItem.DataContext;
                if (obj is ModelProductItem)
                {
                    this.LoadProductDetail(obj as ModelProductItem);
                }
                else
                {
                    DialogHelper.Alert("无法进入目标页面", null);
                }
            }
            else if (Keyboard.FocusedElement is Button)
            {
                var button = Keyboard.FocusedElement as Button;
                // Tag is filled by GetTuiJianProductLink.
                object obj = button.Tag;
                if (obj is ModelProductItem)
                {
                    this.LoadProductDetail(obj as ModelProductItem);
                }
                else
                {
                    DialogHelper.Alert("无法进入目标页面", null);
                }
            }
            else
            {
                DialogHelper.Alert("无法进入目标页面", null);
            }
        }

        /// <summary>
        /// Clears all four edge flags; it runs before each category load and before each new edge
        /// check.
        /// </summary>
        private void SetNavFlag()
        {
            _topLeft = false;
            _topRight = false;
            _bottomLeft = false;
            _bottomRight = false;
        }

        private void GetTuiJianProductLink()
        {
            Task.Factory.StartNew(() =>
                {
                    // Runs on a pool thread, so the button Tags are set only through the
                    // Dispatcher.
                    var modelTJ = ServiceProduct.GetModelProductTuiJian();
                    if (modelTJ.ErrorMsg == "")
                    {
                        // Sorting by cwid fixes which product goes to which button: the first
                        // three go to the left, top and bottom buttons.
                        modelTJ.info.p = new ObservableCollection<ModelProductItem>(modelTJ.info.p.OrderBy(p => p.cwid));
                        // With fewer than three products nothing is assigned and the indicator is
                        // not cleared here.
                        if (modelTJ.info.p.Count >= 3)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                                {
                                    this.btnTjLeftImg.Tag = modelTJ.info.p[0];
                                    this.btnTjTopImg.Tag = modelTJ.info.p[1];
                                    this.btnTjBottomImg.Tag = modelTJ.info.p[2];
                                    // This clears the indicator turned on in the constructor when
                                    // the first menu entry opens the recommendation panel.
                                    this.ucLoading.IsActive = false;
                                }));
                        }
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                            {
                                DialogHelper.Alert(modelTJ.ErrorMsg);
                            }));
                    }
                });
        }
        private void btnTjLeftImg_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn != null)
                {
                    // The product comes from Tag, which GetTuiJianProductLink set; a missing Tag
                    // gives null, and then the detail view opens without a visit record.
                    var tjModel = btn.Tag as ModelProductItem;
                    this.LoadProductDetail(tjModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "选择推荐商品时发生异常！", null);
            }
        }

        /// <summary>
        /// One handler serves the three recommendation buttons and tells them apart by Name. A and
        /// Enter open the product; Left and Right on some buttons leave the panel through the menu.
        /// </summary>
        private void btnTjLeftImg_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // A键、Enter键进入商品详细界面
                if (e.Key == Key.A || e.Key == Key.Return)
                {
                    var btn = sender as Button;
                    if (btn != null)
                    {
                        var tjModel = btn.Tag as ModelProductItem;
                        this.LoadProductDetail(tjModel);
                    }
                }

                if (e.Key == Key.Left)
                {
                    var btn = sender as Button;
                    if (btn.Name == "btnTjTopImg")
                    {
                        // Left from the top button wraps to the last menu entry.
                        listCategoryData.SelectedIndex = listCategoryData.Items.Count - 1;
                        e.Handled = true;

                        return;
                    }
                }

                if (e.Key == Key.Right)
                {
                    var btn = sender as Button;
                    if (btn.Name == "btnTjBottomImg" || btn.Name == "btnTjLeftImg")
                    {
                        // Right from the bottom or left button selects index 1, the all-products
                        // entry inserted by LoadHardwareData.
                        listCategoryData.SelectedIndex = 1;
                        e.Handled = true;

                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DialogHelper.Alert("页面加载异常", "推荐商品导航时发生异常！", null);
            }
        }


        #endregion


        #region _categoryData封装方法
        /// <summary>
        /// 加载硬件数据列表
        /// </summary>
        private void LoadHardwareData()
        {
            try
            {
                // 检测网络，如果有错误，弹出错误提示
                bool connected = DefaultRequestClient.CheckConnectedWeb();
                // The network error state is updated on the UI thread whether or not the
                // connection check succeeded.
                Dispatcher.Invoke(new Action(() =>
                {
                    MainHelper.ShowNetWorkError(!connected);
                }));
                // Offline, no category request is sent.
                if (!connected)
                {
                    // When offline, the grid stays hidden and no category request is sent.
                    return;
                }

                _categoryData = ServiceHardwareShop.GetModelHardwareShop();

                // The list is changed on the UI thread because it becomes the menu's ItemsSource.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // 插入“推荐”和“全部”项目
                    if (!_categoryData.info.p.Contains(allShopItem))
                    {
                        // Both local entries are instance fields, so this check stops a second
                        // load from inserting them again.
                        _categoryData.info.p.Insert(0, tuiJianShopItem);
                        _categoryData.info.p.Insert(1, allShopItem);
                    }

                    if (_categoryData.ErrorMsg == "")
                    {
                        foreach (var item in _categoryData.info.p)
                        {
                            // 为每个菜单指定顺序编号以及是否是最后一项
                            item.Index = _categoryData.info.p.IndexOf(item);
                            // Every menu entry gets an empty cache collection, so product loads
                            // can index _dataCache by flid without a missing key. The two inserted
                            // entries share one flid, so they share one collection.
                            _dataCache[item.flid] = new ObservableCollection<ModelProductItem>();
                            // The entry at position info.len + 1 is marked last. Positions include
                            // the two inserted entries.
                            if (item == _categoryData.info.p[_categoryData.info.len + 1])
                            {
                                // Positions count the two inserted entries. For example, with
                                // info.len 5 the entry at position 6 is marked last.
                                item.IsLast = true;
                            }
                        }

                        // Index and IsLast are set before binding, so the menu shows them from the
                        // start.
                        this.listCategoryData.ItemsSource = _categoryData.info.p;

                        // 当前分类设置为首项
                        _currShopItem = _categoryData.info.p[0];

                        // The grid is shown only after categories are bound; the loading indicator
                        // stays on until the first content load clears it.
                        hardwareGrid.Visibility = Visibility.Visible;

                        // Containers may not be generated right after binding; if none exists, the
                        // Loaded handler sets focus instead.
                        var firstMenuItem = this.listCategoryData.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                        if (firstMenuItem != null)
                        {
                            firstMenuItem.Focus();
                        }
                    }
                    else
                    {
                        // On a server error the grid stays hidden and the indicator is cleared so
                        // that the alert is not covered.
                        ucLoading.IsActive = false;
                        DialogHelper.Alert(MainHelper.DialogTitle, _categoryData.ErrorMsg, null);
                    }
                }));
            }
            catch (Exception ex)
            {
                // Exceptions are logged on the pool thread; the alert is shown through the
                // Dispatcher.
                LogHelper.Error(ex);
                Dispatcher.Invoke(new Action(() =>
                {
                    DialogHelper.Alert("页面加载异常", "加载硬件数据时发生异常！", null);
                }));
            }
        }
        #endregion
    }
}
