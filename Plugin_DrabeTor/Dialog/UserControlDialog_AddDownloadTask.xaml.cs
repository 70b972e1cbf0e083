/*
 * Dialog content that shows a given text: the constructor loads the XAML layout, then puts result
 * into addDownloadTask.
 */
using System.Windows;
using System.Windows.Controls;
using SystemUtility;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_AddDownloadTask.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_AddDownloadTask : UserControl
    {
        public UserControlDialog_AddDownloadTask(string result)
        {
            InitializeComponent();
            this.addDownloadTask.Text = result;
        }      
    }
}
