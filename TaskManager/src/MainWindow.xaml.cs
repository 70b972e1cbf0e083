using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IPlugin;
using SystemCommon;
using SystemCore;
using SystemDownLoad;
using SystemInput;
using SystemUtility;

namespace TaskManager
{
    /// <summary>
    /// Full-screen main window: lists the plug-ins, hosts the chosen one's page, and comes back to the
    /// list through the plug-in's back action or an unhandled Esc.
    /// </summary>
    public partial class MainWindow : Window
    {
        private List<IPluginManager> _plugins;
        private IPluginManager _current;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ProcessHelper.HideTaskBar(true);
            _plugins = PluginLoader.FindPluginManagers(CommonBaseHelper.AppDirectory);
            foreach (var plugin in _plugins)
            {
                plugin.PluginInit();
            }
            lbPlugins.ItemsSource = _plugins.Select(p => p.GetType().Assembly.GetName().Name).ToList();
            BackToList();
        }

        private void lbPlugins_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.A || e.Key == Key.Enter) && lbPlugins.SelectedIndex >= 0)
            {
                e.Handled = true;
                Open(_plugins[lbPlugins.SelectedIndex]);
            }
        }

        private void lbPlugins_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lbPlugins.SelectedIndex >= 0)
            {
                Open(_plugins[lbPlugins.SelectedIndex]);
            }
        }

        /// <summary>
        /// Esc (the pads' B) that the open page left unhandled leaves it; a letter could be text typed in the page.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (_current != null && e.Key == Key.Escape)
            {
                e.Handled = true;
                BackToList();
            }
        }

        /// <summary>
        /// Hosts the plug-in's page (taken from any earlier parent) and tells it how to come back.
        /// </summary>
        private void Open(IPluginManager plugin)
        {
            AudioHelper.Play(SysAudio.Click);
            var page = plugin.GetPluginMainPage(null, true);
            var parent = page.Parent;
            if (parent is Panel panel)
            {
                panel.Children.Remove(page);
            }
            else if (parent is ContentControl content)
            {
                content.Content = null;
            }
            _current = plugin;
            pluginHost.Content = page;
            pluginHost.Visibility = Visibility.Visible;
            lbPlugins.Visibility = Visibility.Collapsed;
            plugin.PluginComeIn(BackToList, EntryPoint.Standalone);
            page.Focus();
        }

        private void BackToList()
        {
            if (_current != null)
            {
                _current.PluginExit();
                _current = null;
            }
            pluginHost.Content = null;
            pluginHost.Visibility = Visibility.Collapsed;
            lbPlugins.Visibility = Visibility.Visible;
            if (lbPlugins.SelectedIndex < 0 && lbPlugins.Items.Count > 0)
            {
                lbPlugins.SelectedIndex = 0;
            }
            lbPlugins.Focus();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            _current?.PluginExit();
            foreach (var plugin in _plugins ?? new List<IPluginManager>())
            {
                plugin.PluginDispose();
            }
            XboxController.StopPolling();
            ProcessHelper.HideTaskBar(false);
            // The download engine stops with the shell; the queue resumes at the next start.
            if (Downloader.IsXLInit == 1)
            {
                Downloader.WXL_UnInit();
            }
        }
    }
}
