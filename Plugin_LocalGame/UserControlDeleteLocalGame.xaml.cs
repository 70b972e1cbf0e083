/*
 * Confirmation prompt whose wording is chosen once by a constructor flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugin_LocalGame
{
    /// <summary>
    /// UserControlDeleteLocalGame.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDeleteLocalGame : UserControl
    {
        public UserControlDeleteLocalGame(bool isImport)
        {
            InitializeComponent();

            //是否导入提示
            tipTextBlock.Text = isImport ? "是否需要重新导入?" : "是否删除此游戏？";
        }
    }
}
