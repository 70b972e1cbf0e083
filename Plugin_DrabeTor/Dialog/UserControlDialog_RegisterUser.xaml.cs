/*
 * Shows the current user's coin balance beside a coin cost derived from a size string, then picks
 * which of two panels to show: accelerator options or the no-accelerator panel. The constructor
 * stores the customer type, game id and rounded size. The Loaded handler fills the texts and
 * chooses the panel. For customer type 2 it fetches accelerator data on a background task and
 * toggles the loading indicator through the Dispatcher. viewUpdate also marshals to the UI thread,
 * so any thread can call it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SystemCommon.SysControl;
using SystemData.Model;
using Plugin_DrabeTor.Service;
using SystemCommon;
using System.Threading.Tasks;
using Plugin_DrabeTor.Model;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_RegisterUser.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_RegisterUser : UserControl
    {
        private int _gameId;
        private int _customerType;
        private int _size;
        private ModelGameAccelerator _gameAccelerator;
        public ObservableCollection<ModelGameAcceleratorItem> AcceleratorList;
        /// <summary>
        /// Leaves DataContext unset and attaches no Loaded handler, so no text is filled and no
        /// panel is chosen.
        /// </summary>
        public UserControlDialog_RegisterUser()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// kffw is the customer type: 1 always shows the no-accelerator panel, and 2 looks up
        /// accelerator data for the game. A game id of 0 skips the panel choice entirely.
        /// </summary>
        public UserControlDialog_RegisterUser(int kffw,int id=0,string size = "0")
        {
            this.InitializeComponent();

            this.DataContext = this;
            this._customerType = kffw;
            this._gameId = id;
            try
            {
                // Adds 0.5, then rounds with the default to-even rule: "2.3" becomes 2.8 and then
                // 3, "3" becomes 3.5 and then 4, and "2" becomes 2.5 and then 2. A string that
                // can't be parsed leaves _size at 0.
                this._size = (int)(Math.Round(Convert.ToDouble(size)+0.5));

            }
            catch
            {
            }


            this.Loaded += UserControlDialog_RegisterUser_Loaded;
        }
        ///<summary>
        ///显示或隐藏加速选项
        ///</summary>
        private void UserControlDialog_RegisterUser_Loaded(object sender, RoutedEventArgs e)
        {
            this.coinCount.Text=Global.CurrentUser.ValvanixCoin.ToString();
            this.decreaseCoin.Text = this._size.ToString();


            // With id 0, neither panel is touched and both keep their XAML visibility.
            if (_gameId != 0)
            {
                if (_customerType == 1)
                {
                    if (_customerType == 1)
                        this.viewUpdate(false);
                }
                else
                {
                    // The service call runs off the UI thread, so every UI change inside it goes
                    // through Dispatcher.Invoke. Customer types other than 1 and 2 do nothing
                    // here.
                    Task.Factory.StartNew(new Action(() =>
                    {
                        if (_customerType == 2)
                        {
                            
                            this.Dispatcher.Invoke(new Action(() => 
                            {
                                this.ucLoading.IsActive = true;
                            }));
                            
                            this._gameAccelerator = ServiceGameAccelerator.GetModelGameAccelerator(_gameId);

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.ucLoading.IsActive = false;
                            }));

                            // Success needs both a returned model and an empty ErrorMsg; anything
                            // else falls back to the no-accelerator panel.
                            if (_gameAccelerator != null && string.IsNullOrEmpty(this._gameAccelerator.ErrorMsg) == true)
                            {
                                this.AcceleratorList = _gameAccelerator.info.p;
                                this.viewUpdate(true);
                            }
                            else
                            {
                                this.viewUpdate(false);
                            }
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// 界面更新
        /// </summary>
        /// <param name="isAccelerator"></param>
        void viewUpdate(bool isAccelerator = false)
        {
            // Invoke lets this run from the background task in the Loaded handler.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Both lines use the same flag, so exactly one of the two panels is visible.
                acceleratorStackPanel.Visibility = isAccelerator == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                noAcceleratorStanckPanel.Visibility = isAccelerator == true ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }));
        }
    }
}
