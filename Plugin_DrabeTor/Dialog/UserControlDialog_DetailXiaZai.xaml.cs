/*
 * Loads a game's accelerator data in the background and sets up the download dialog from it. The
 * constructor stores the customer type and game id, makes the control its own DataContext and
 * hooks Loaded. On load, a nonzero id triggers ServiceGameAccelerator on a pool thread, and the
 * result is then handed to the UI thread, which alone may touch the title, btnX and
 * AcceleratorList. For type 1, btnX is collapsed; type 2 shows it only when data came back with an
 * empty ErrorMsg.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Plugin_DrabeTor.Model;
using Plugin_DrabeTor.Service;
using SystemUtility;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_DetailXiaZai.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_DetailXiaZai : UserControl
    {
        int _gameId = 0;
        int _customerType;  //1为免费, 2为加速下载
        ModelGameAccelerator _gameAccelerator;

        public ObservableCollection<ModelGameAcceleratorItem> AcceleratorList;

        public UserControlDialog_DetailXiaZai()
        {
            InitializeComponent();
        }

        public UserControlDialog_DetailXiaZai(int kffw, int id = 0)
        {
            InitializeComponent();
            this.DataContext = this;

            _customerType = kffw;
            _gameId = id;

            //赋标题
            this.titleTxtBlock.Text = "免费加速下载";

            this.Loaded += new RoutedEventHandler(UserControlDialog_DetailXiaZai_Loaded);
        }
        
        private void UserControlDialog_DetailXiaZai_Loaded(object sender, RoutedEventArgs e)
        {
            // An id of 0 skips the fetch, so btnX keeps its XAML visibility.
            if (_gameId != 0)
            {
                Task.Factory.StartNew(() =>
                {                                  
                    _gameAccelerator = Service.ServiceGameAccelerator.GetModelGameAccelerator(_gameId);
                    //数据回到UI线程
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (_customerType == 1)  //免费, 不需用加速数据
                        {
                            this.titleTxtBlock.Text = "免费加速下载";
                            this.btnX.Visibility = Visibility.Collapsed;
                        }
                        // A null result or a non-empty ErrorMsg leaves the title and btnX
                        // untouched for type 2.
                        if (_gameAccelerator != null && string.IsNullOrEmpty(_gameAccelerator.ErrorMsg))
                        {
                            if (_customerType == 2)  //加速下载
                            {
                                this.btnX.Visibility = Visibility.Visible;
                                this.AcceleratorList = _gameAccelerator.info.p;
                                this.titleTxtBlock.Text = "加速下载";
                            }
                        }

                    }));                  
                });
            }
        }
    }
}
