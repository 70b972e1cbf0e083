/*
 * Shows a stand-by picture, then replaces it with a picture fetched by address. Setting
 * ImageUriSource runs Load, which puts the stand-by back, can show the loading overlay and a
 * pulsing opacity, and then gets the bytes through CacheableImageHelper, either on a task or on
 * the calling thread. Load always posts Show to the dispatcher. Show ignores results for an
 * address that is no longer current, stops the overlay and the pulse, and displays the bytes. The
 * shared _loaded flag keeps a later Source change from covering a picture that has already loaded.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 异步图片: shows Source (the local stand-by picture) until the picture at ImageUriSource is
    /// loaded, from its cached file in SearchPath or from the server (then kept in SearchPath).
    /// </summary>
    public class AsyncImageControl : UserControl
    {
        /// <summary>
        /// Load reads this only when it starts, so a change while a load is running does not affect
        /// that load.
        /// </summary>
        public static readonly DependencyProperty SearchPathProperty = DependencyProperty.Register("SearchPath", typeof(string), typeof(AsyncImageControl));

        /// <summary>
        /// A new stand-by picture appears only while no fetched picture is shown.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(AsyncImageControl),
            new PropertyMetadata(null, (d, e) => ((AsyncImageControl)d).ShowStandBy()));

        /// <summary>
        /// The callback runs only when the value actually changes, so setting the same address
        /// again does not start another load.
        /// </summary>
        public static readonly DependencyProperty ImageUriSourceProperty = DependencyProperty.Register("ImageUriSource", typeof(string), typeof(AsyncImageControl),
            new PropertyMetadata(null, (d, e) => ((AsyncImageControl)d).Load((string)e.NewValue)));

        /// <summary>
        /// Defaults to true, so a load runs on a background task unless this is turned off.
        /// </summary>
        public static readonly DependencyProperty AsyncLoadingEnabledProperty = DependencyProperty.Register("AsyncLoadingEnabled", typeof(bool), typeof(AsyncImageControl), new PropertyMetadata(true));

        public static readonly DependencyProperty IsRequireLoggerProperty = DependencyProperty.Register("IsRequireLogger", typeof(bool), typeof(AsyncImageControl));

        public static readonly DependencyProperty ShowCompletedAnimationProperty = DependencyProperty.Register("ShowCompletedAnimation", typeof(bool), typeof(AsyncImageControl));

        public static readonly DependencyProperty ShowLoadingDialogProperty = DependencyProperty.Register("ShowLoadingDialog", typeof(bool), typeof(AsyncImageControl));

        public static readonly DependencyProperty ShowLoadingAnimationProperty = DependencyProperty.Register("ShowLoadingAnimation", typeof(bool), typeof(AsyncImageControl));

        /// <summary>
        /// Fill stretches the picture to the control's size without keeping its aspect ratio.
        /// </summary>
        private readonly Image _image = new Image { Stretch = Stretch.Fill };
        private readonly LoadingControl _loading = new LoadingControl();
        /// <summary>
        /// Becomes true once a fetched picture is displayed, and is cleared at the start of each
        /// Load.
        /// </summary>
        private bool _loaded;

        public AsyncImageControl()
        {
            // The overlay is added after the image, so it draws on top of the picture.
            var grid = new Grid();
            grid.Children.Add(_image);
            grid.Children.Add(_loading);
            Content = grid;
        }

        /// <summary>图片缓存目录 (relative to the program folder)</summary>
        public string SearchPath
        {
            get { return (string)GetValue(SearchPathProperty); }
            set { SetValue(SearchPathProperty, value); }
        }

        /// <summary>等待时显示的图片</summary>
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>图片地址</summary>
        public string ImageUriSource
        {
            get { return (string)GetValue(ImageUriSourceProperty); }
            set { SetValue(ImageUriSourceProperty, value); }
        }

        /// <summary>在后台线程加载</summary>
        public bool AsyncLoadingEnabled
        {
            get { return (bool)GetValue(AsyncLoadingEnabledProperty); }
            set { SetValue(AsyncLoadingEnabledProperty, value); }
        }

        /// <summary>记录加载失败</summary>
        public bool IsRequireLogger
        {
            get { return (bool)GetValue(IsRequireLoggerProperty); }
            set { SetValue(IsRequireLoggerProperty, value); }
        }

        /// <summary>加载完成时淡入</summary>
        public bool ShowCompletedAnimation
        {
            get { return (bool)GetValue(ShowCompletedAnimationProperty); }
            set { SetValue(ShowCompletedAnimationProperty, value); }
        }

        /// <summary>加载时显示“加载中”</summary>
        public bool ShowLoadingDialog
        {
            get { return (bool)GetValue(ShowLoadingDialogProperty); }
            set { SetValue(ShowLoadingDialogProperty, value); }
        }

        /// <summary>加载时等待图片闪动</summary>
        public bool ShowLoadingAnimation
        {
            get { return (bool)GetValue(ShowLoadingAnimationProperty); }
            set { SetValue(ShowLoadingAnimationProperty, value); }
        }

        private void ShowStandBy()
        {
            if (!_loaded)
            {
                _image.Source = Source;
            }
        }

        private void Load(string url)
        {
            // The flag is cleared before ShowStandBy so that the stand-by replaces the previous
            // address's picture.
            _loaded = false;
            ShowStandBy();
            // With an empty address only the stand-by is shown, with no overlay and no pulse.
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            _loading.IsActive = ShowLoadingDialog;
            if (ShowLoadingAnimation)
            {
                // Opacity moves from 1 to 0.4 over 0.6 s, then back again, and repeats until Show
                // removes the animation.
                _image.BeginAnimation(OpacityProperty, new DoubleAnimation(1, 0.4, TimeSpan.FromSeconds(0.6)) { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever });
            }
            // These values are read here on the UI thread, because a dependency property cannot be
            // read from the worker thread that runs the lambda.
            var cachePath = SearchPath;
            var logTitle = IsRequireLogger ? "AsyncImageControl" : null;
            Action load = () =>
            {
                var bytes = CacheableImageHelper.LoadImageBytes(url, cachePath, true, logTitle);
                // Show runs later on the UI thread, even when loading is synchronous.
                Dispatcher.BeginInvoke(new Action(() => Show(url, bytes)));
            };
            if (AsyncLoadingEnabled)
            {
                Task.Factory.StartNew(load);
            }
            else
            {
                load();
            }
        }

        private void Show(string url, byte[] bytes)
        {
            // A later address replaced this one meanwhile.
            if (url != ImageUriSource)
            {
                // A newer Load is in charge of the overlay and the pulse, so a stale result leaves
                // them as they are.
                return;
            }
            _loading.IsActive = false;
            // Passing null removes the pulse, and opacity returns to its base value.
            _image.BeginAnimation(OpacityProperty, null);
            if (bytes == null)
            {
                // On a failed fetch the stand-by stays and _loaded stays false, so a later Source
                // change still shows.
                return;
            }
            _loaded = true;
            _image.Source = CacheableImageHelper.ToImageSource(bytes);
            if (ShowCompletedAnimation)
            {
                // The picture fades in from transparent to opaque over 0.3 s.
                _image.BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.3)));
            }
        }
    }
}
