using System.Windows.Controls;

namespace Plugin_DrabeTor
{
    /// <summary>
    /// UserControlMain.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlMain : UserControl
    {
        /// <summary>
        /// The catalogue home, the first page shown in dpMain.
        /// </summary>
        public UserControlDrabeTorList ucDrabeTorList;

        /// <summary>
        /// The host never gets a fresh copy: MainHelper.UserControlMain creates one instance on
        /// first use and shares it; pages are swapped inside dpMain by PluginManager.ChangeContent.
        /// </summary>
        public UserControlMain()
        {
            InitializeComponent();
            ucDrabeTorList = new UserControlDrabeTorList();
            dpMain.Children.Add(ucDrabeTorList);
        }
    }
}
