/*
 * Shows one product's detail page. It draws a QR code for the product's link and loads the
 * product's videos and pictures on a background task into the productItem list. When an entry in
 * that list is chosen, a picture or video viewer grows out of that entry to fill the control and
 * shrinks back into it on return. _isRunAnim is true while a viewer animates, and key presses are
 * swallowed then. The A button or the link button opens a confirmation dialog, and confirming it
 * opens the product link in the system browser if the link is an absolute http or https address.
 */
using SystemCommon;
using SystemCommon.SysControl;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using Plugin_HardwareShop.Model;
using Plugin_HardwareShop.Common;
using System.Threading.Tasks;

namespace Plugin_HardwareShop
{
    public partial class UserControlHardwareDetail
    {
        /// <summary>
        /// Product id parsed from item.cpid. It is used for both media requests and the activity
        /// record, and stays 0 when the constructor gets a null item.
        /// </summary>
        private int _currentResourceID;
        /// <summary>
        /// Filled by the Loaded task; a rtn of HWS_API_DATA_NULL means there is no info to read.
        /// </summary>
        private ModelProductImage _images;
        private ModelProductVideo _videos;
        /// <summary>
        /// Product link; the QR code, the picture viewer and md_PressA all read it. It may be
        /// replaced later from the constructor's background task, so it can still be empty when
        /// Loaded runs.
        /// </summary>
        private string _url = "";

        /// <summary>
        /// Set before a grow or shrink storyboard starts and cleared when the top menu finishes
        /// hiding or the shrink storyboard completes; UserControl_KeyDown swallows every key while
        /// it is true.
        /// </summary>
        private bool _isRunAnim;

        /// <summary>
        /// Set once in the constructor from item.cpxj; DataContext is this control, so bindings can
        /// read it.
        /// </summary>
        public string Price { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// Frees the GDI bitmap that Bitmap.GetHbitmap creates.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The QR code of url as an image source. The source is a copy, so the bitmap and its GDI
        /// handle are released at once.
        /// </summary>
        private static BitmapSource CreateQRCodeSource(string url)
        {
            using (var qrCode = SystemCommon.QRCodeHelper.CreateQRCode(url))
            {
                var hBitmap = qrCode.GetHbitmap();
                // Int32Rect.Empty copies the whole bitmap, and FromEmptyOptions keeps its native
                // pixel size.
                var source = Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                // The copied source keeps no reference to the handle, so it is freed at once;
                // skipping this step would leak one GDI object per QR code.
                DeleteObject(hBitmap);
                return source;
            }
        }

        /// <summary>
        /// Cache folder name handed to each list entry for the small pictures; the full-size
        /// pictures use the separate folder below in the viewer.
        /// </summary>
        private readonly string _pictureSmallCachePath = "HWSPictureSmallCachePath";
        private readonly string _detailPictureCachePath = "HWSDetailPictureCachePath";

        /// <summary>
        /// With a null item nothing is read: no QR code is drawn, _url stays empty and the id stays
        /// 0, but Loaded is still hooked and still fetches media for id 0.
        /// </summary>
        public UserControlHardwareDetail(ModelProductItem item)
        {
            InitializeComponent();
            DataContext = this;

            if (item != null)
            {
                _url = item.cpljdz;
                if (!string.IsNullOrEmpty(_url))
                {
                    // When the item already has a link, the QR code is built right away on the UI
                    // thread.
                    barcodeImage.Source = CreateQRCodeSource(_url);
                }
                else
                {
                    //在线程中重新获取商品数据，根据id得到url
                    Task.Factory.StartNew(() =>
                    {
                        // Runs on a pool thread. Only the first returned product's link is used;
                        // if the result is null or has no products, the QR code stays blank.
                        var res =Plugin_HardwareShop.Service.ServiceProduct.GetProductDetail(item.cpid);
                        if (res != null && res.info.p.Count > 0)
                        {
                            _url = res.info.p[0].cpljdz;
                            // barcodeImage belongs to the UI thread, so the image is assigned
                            // through the Dispatcher.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                barcodeImage.Source = CreateQRCodeSource(_url);
                            }));
                        }
                    });
                }
                
                ProductName =item.cpmc;
                Price = item.cpxj;
                // cpid must convert to an int, or Convert.ToInt32 throws out of the constructor.
                _currentResourceID = Convert.ToInt32(item.cpid);
            }

            // Loaded can fire again if the control is re-added to the visual tree, and each time
            // starts a new media fetch.
            Loaded += UserControlHardwareDetail_Loaded;
        }

        //动画最终位置
        private Point setUcPoint(UserControl Detail, ModelDetailShowItem item)
        {
            //根据所选item位置获取大气详情的起始位置
            Point pointItem = item.ucItem.TranslatePoint(new Point(0, 0), gdMain);
            // Lays the viewer exactly over the chosen entry. Left and top alignment make the
            // margin act as an absolute offset inside gdMain, and the size copies the entry's
            // actual size. For example, an entry at (300,120) of size 200x150 gives Margin
            // 300,120,0,0, Width 200 and Height 150; the returned point is later the shrink
            // target.
            Detail.Margin = new Thickness(pointItem.X, pointItem.Y, 0, 0);
            Detail.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            Detail.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            Detail.Height = item.ucItem.ActualHeight;
            Detail.Width = item.ucItem.ActualWidth;
            return pointItem;
        }

        /// <summary>
        /// Length in seconds of each of the three parallel animations.
        /// </summary>
        private double animtime =0.2;

        /// <summary>
        /// Builds a storyboard of margin, width and height animations on Detail. To show, it runs
        /// from the rectangle set by setUcPoint to margin 0 and this control's full actual size,
        /// and the caller attaches Completed and begins it. To hide, it reverses to pointItem and
        /// the entry's size and starts itself once a fresh top menu has finished showing.
        /// </summary>
        public Storyboard SetAnimShowOrHide(UserControl Detail, Point pointItem, ModelDetailShowItem item, bool showOrHide, SystemCore.SystemTopMenu topmenu)
        {
            Storyboard sb = new Storyboard();

            ThicknessAnimation animMargin = new ThicknessAnimation();
            setAnimSpeed(animMargin);
            animMargin.Name = "animMargin";
            // Reading Margin returns the held animated value, so on hide this starts from the 0
            // margin the show animation left.
            animMargin.From = Detail.Margin;
            if (showOrHide)
                animMargin.To = new Thickness(0, 0, 0, 0);
            else
                animMargin.To = new Thickness(pointItem.X, pointItem.Y, 0, 0);          
            animMargin.Duration = new Duration(TimeSpan.FromSeconds(animtime));
            // HoldEnd keeps the final values after completion; without it the viewer would snap
            // back to the local margin and size set by setUcPoint.
            animMargin.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(animMargin, Detail);
            Storyboard.SetTargetProperty(animMargin, new PropertyPath(FrameworkElement.MarginProperty));
            sb.Children.Add(animMargin);

            DoubleAnimation animWidth = new DoubleAnimation();
            setAnimSpeed(animWidth);
            animWidth.Name = "animWidth";
            if (showOrHide)
            {
                animWidth.From = Detail.Width;
                animWidth.To = this.ActualWidth;
            }
            else
            {
                // The hide case assumes the viewer is still at full size from the show animation.
                animWidth.From = this.ActualWidth;
                animWidth.To = item.ucItem.ActualWidth;
            }            
            animWidth.Duration = new Duration(TimeSpan.FromSeconds(animtime));//默认上层控件的宽度  
            animWidth.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(animWidth, Detail);//设定动作用于哪个控件  
            Storyboard.SetTargetProperty(animWidth, new PropertyPath(FrameworkElement.WidthProperty));//设定要改变的属性  
            sb.Children.Add(animWidth);

            DoubleAnimation animHeight = new DoubleAnimation();
            setAnimSpeed(animHeight);
            animHeight.Name = "animHeight";
            if (showOrHide)
            {
                animHeight.From = Detail.Height;
                animHeight.To = this.ActualHeight;
            }
            else
            {
                animHeight.From = this.ActualHeight;
                animHeight.To = item.ucItem.ActualHeight;
            }
            animHeight.Duration = new Duration(TimeSpan.FromSeconds(animtime));//默认上层控件的高度  
            animHeight.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(animHeight, Detail);//设定动作用于哪个控件  
            Storyboard.SetTargetProperty(animHeight, new PropertyPath(FrameworkElement.HeightProperty));//设定要改变的属性  
            sb.Children.Add(animHeight);

            // On show, the flag is cleared only when the caller's Completed handler hides this top
            // menu and the hide finishes. The key lock therefore covers both the grow animation
            // and the menu's exit.
            if (showOrHide)
            {
                if (topmenu != null)
                {
                    topmenu.HideMenuCompletedAct = () =>
                    {
                        _isRunAnim = false;
                    };
                }
            }
            else
            {
                SystemCore.SystemTopMenu st = new SystemCore.SystemTopMenu();

                // Once the viewer has shrunk back onto its entry, it is removed and keyboard focus
                // returns to the list.
                sb.Completed += new EventHandler((ss, ee) => {
                    gdMainDetail.Children.Clear();
                    productItem.Focus();
                    _isRunAnim = false;
                });
                st.ShowMenuCompletedAct = () => {
                    sb.Begin();        
                };
                // Set before ShowMenu, so keys stay blocked through the menu's appearance and the
                // whole shrink.
                _isRunAnim = true;
                st.ShowMenu();
            }

            return sb;
        }

        private void UserControlHardwareDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // The spinner stays on until the finally block below turns it off, whether loading
            // succeeds or fails.
            ucLoading.IsActive = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    //图片
                    _images = Plugin_HardwareShop.Service.ServiceProductImage.GetProductImage(_currentResourceID);
                    //视频 
                    _videos = Plugin_HardwareShop.Service.ServiceProductVideo.GetProductVideo(_currentResourceID);

                    //没有视频时videos.rtn 返回stauts=1，info=null
                    List<ModelDetailShowDataItem> listData = new List<ModelDetailShowDataItem>();
                    //视频对象
                    var count = 0;
                    // Videos come first in the list; count holds their number, and images are
                    // offset by it.
                    if (_videos.rtn != Plugin_HardwareShop.Common.MainHelper.HWS_API_DATA_NULL)
                    {
                        count  = _videos.info.len; //视频个数
                        for (int i = 0; i < _videos.info.len; i++)
                        {
                            ModelDetailShowDataItem detaildata = new ModelDetailShowDataItem();
                            detaildata.DataItemFileURL = _videos.info.p[i].spdz;
                            detaildata.DataItemIndexNum = Convert.ToInt32(_videos.info.p[i].spsy);
                            detaildata.DataItemType = DetailShowItemType.Video;
                            listData.Add(detaildata);
                        }
                    }                    

                    // listAll holds full-size paths and listSmall holds small ones in the same
                    // order, so position i in both means the same picture.
                    List<string> listAll = new List<string>();
                    List<string> listSmall = new List<string>();
                    //图片对象                    
                    if (_images.rtn != Plugin_HardwareShop.Common.MainHelper.HWS_API_DATA_NULL)
                    {
                        for (int i = 0; i < _images.info.len; i++)
                        {
                            ModelDetailShowDataItem detaildata = new ModelDetailShowDataItem();
                            detaildata.CachePath = _pictureSmallCachePath;
                            detaildata.DataItemFileURL = Plugin_HardwareShop.Common.MainHelper.GetRealFilePath(_images.info.p[i].xltdz);
                            detaildata.DataItemType = DetailShowItemType.Image;
                            // Example: with 2 videos, an image whose tpsy is 1 gets index 3; with
                            // no videos count stays 0.
                            detaildata.DataItemIndexNum = count + Convert.ToInt32(_images.info.p[i].tpsy);
                            listData.Add(detaildata);

                            listAll.Add(Plugin_HardwareShop.Common.MainHelper.GetRealFilePath(_images.info.p[i].tpdz));
                            listSmall.Add(detaildata.DataItemFileURL);
                        }
                    }
                    
                    // Invoke blocks this worker until the list is built on the UI thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        productItem.InitUI(listData, true);
                        productItem.SetSelfFocus();
                    }));
                    

                    //实施效果的回调
                    productItem.ShowItemAct = new Action<ModelDetailShowItem>(item =>
                    {
                        //看视频       
                        if (item.ucItem.ItemData.DataItemType == DetailShowItemType.Video)
                        {
                            VideoDetailView videoDetail = new VideoDetailView();
                            //动画最终位置
                            Point pointItem = setUcPoint(videoDetail, item);

                            //列表返回动作
                            videoDetail.HideItemAct = new Action(() => {
                                SetAnimShowOrHide(videoDetail, pointItem, item, false,null);
                            });

                            // gdMainDetail holds at most one viewer at a time; any earlier one is
                            // dropped.
                            gdMainDetail.Children.Clear();
                            gdMainDetail.Children.Add(videoDetail);

                            var topmenu = new SystemCore.SystemTopMenu();
                            // The video is loaded only after the grow finishes. Hiding the top
                            // menu then clears _isRunAnim through the action set in
                            // SetAnimShowOrHide.
                            Storyboard sb= SetAnimShowOrHide(videoDetail, pointItem, item, true, topmenu);
                            sb.Completed += new EventHandler((ss, ee) => {
                                videoDetail.InitUI(item.ucItem.ItemData.DataItemFileURL);
                                videoDetail.Focus();
                                topmenu.HideMenu();
                            });

                            _isRunAnim = true;
                            sb.Begin();

                        }
                        else
                        {
                            //看图片
                            PictureDetailView picturDetail = new PictureDetailView(_url);
                            // The viewer gets the full-size list and its cache folder before it is
                            // placed over the entry.
                            picturDetail.InitUI(listAll, _detailPictureCachePath);

                            //动画最终位置
                            Point pointItem = setUcPoint(picturDetail, item);

                            //列表返回动作
                            picturDetail.HideItemAct = new Action(() =>
                            {
                                SetAnimShowOrHide(picturDetail, pointItem, item, false,null);
                            });

                            gdMainDetail.Children.Clear();
                            gdMainDetail.Children.Add(picturDetail);

                            var topmenu = new SystemCore.SystemTopMenu();
                            Storyboard sb= SetAnimShowOrHide(picturDetail, pointItem, item, true, topmenu);
                            topmenu.HideMenuCompletedAct = () => {
                                _isRunAnim = false;
                            };

                            sb.Completed += new EventHandler((ss, ee) => {
                                picturDetail.Focus();
                                // The viewer holds the full-size pictures: the chosen small one's
                                // position in listSmall finds its own.
                                picturDetail.ReMeasureAndSetCurrentPicture(listAll[listSmall.IndexOf(item.ucItem.ItemData.DataItemFileURL)]);
                                topmenu.HideMenu();
                            });

                            _isRunAnim = true;
                            sb.Begin();
                        }

                    });
                }
                catch (Exception ex)
                {
                    // Any failure while fetching or building the list, such as info being null
                    // when rtn says data exists, is logged and reported on the UI thread.
                    LogHelper.Error(ex, "");
                    Dispatcher.Invoke(new Action(() =>
                    {
                        DialogHelper.Alert(MainHelper.DialogTitle, "请求接口没有返回数据", null);
                    }));                    
                }
                finally
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        ucLoading.IsActive = false;
                    }));
                }
            });
        }

        /// <summary>
        /// 过渡动画
        /// </summary>
        private void setAnimSpeed(AnimationTimeline anim)
        {
        }

        private void productItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Mirrors the list's keyboard focus into its own highlight state.
            productItem.SetFocus(true);
        }

        private void productItem_LostFocus(object sender, RoutedEventArgs e)
        {
            productItem.SetFocus(false);
        }

        /// <summary>
        /// While an animation runs, every key is consumed so no second viewer or page change can
        /// start mid-animation. Otherwise B, Escape or Backspace return to the list.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_isRunAnim)
                {
                    e.Handled = true;
                    return;
                }

                if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
                {
                    BackPage();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(MainHelper.DialogTitle, "打开商品详情失败", null);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.SYS01, false);
            openBrowserDialog();
        }

        /// <summary>
        /// A and Enter act like clicking the link button, with the same click sound.
        /// </summary>
        private void Button_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.A || e.Key == Key.Enter)
                {
                    AudioHelper.Play(SysAudio.SYS01, false);
                    openBrowserDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(MainHelper.DialogTitle, "商品详情按钮处理错误", null);
            }

        }

        private void openBrowserDialog()
        {
            try
            {
                UserControlShopingDialog detail = new UserControlShopingDialog();
                ModalDialog md = new ModalDialog(true, false, true);
                // The dialog's own A and B buttons are routed through KeyClick, so mouse clicks
                // and key presses reach the same PressA handler.
                detail.btnA.Click += (oo, ee) =>
                {
                    md.KeyClick(Key.A);
                };
                detail.btnB.Click += (oo, ee) =>
                {
                    md.KeyClick(Key.B);
                };
                md.PressA += md_PressA;
                md.Content = detail;
                md.ShowFullScreenDialog();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert(MainHelper.DialogTitle, "商品详情按钮处理错误", null);
            }
        }
        void md_PressA(object sender, EventArgs e)
        {
            Uri pageUri;
            // Nothing happens unless the link is an absolute http or https address.
            if (!string.IsNullOrEmpty(_url) && TryGetWebUri(_url, out pageUri))
            {
                //Shell方式打开浏览器
                Process p = new Process();
                p.StartInfo.FileName = pageUri.AbsoluteUri;
                // Shell execution hands the address to the system's default browser.
                p.StartInfo.UseShellExecute = true;
                //指定浏览器窗口样式
                p.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                p.Start();

                // The product view is recorded only after the browser has been launched.
                SystemUtility.ActiveRecordsHelper.RecordProductActiveInfo(_currentResourceID, SystemUtility.ActiveRecordsHelper.ProductActiveType.OBSERVE,  MainHelper.MainServerURL,"");
            }
        }

        private static bool TryGetWebUri(string url, out Uri uri)
        {
            // A relative string fails TryCreate, and absolute addresses with other schemes such as
            // ftp or file are rejected.
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.SYS01, false);
            // A Canvas or the list itself having focus means the list is active, so A opens the
            // selected entry.
            if (Keyboard.FocusedElement is Canvas || Keyboard.FocusedElement is UCDetailShow)
            {
                productItem.ShowItemDetail();
                return;
            }

            if (Keyboard.FocusedElement is Button)
            {
                Button btn = Keyboard.FocusedElement as Button;
                // Raising ClickEvent runs the focused button's Click handlers as if it had been
                // pressed.
                btn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, btn));
                return;
            }

            DialogHelper.Alert("当前界面没有响应按钮A的操作", null);
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            BackPage();
        }

        private void BackPage()
        {
            AudioHelper.Play(SysAudio.SYS01, false);
            // Swaps the plugin's content back to the product list control held by MainHelper.
            PluginManager.ChangeContent(Plugin_HardwareShop.Common.MainHelper.UserControlMain.ucHardwareList);
        }

        private void productItem_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Focusing on mouse press makes the GotFocus highlight and keyboard handling follow
            // the mouse.
            if (!productItem.IsFocused)
                productItem.Focus();
        }


    }
}
