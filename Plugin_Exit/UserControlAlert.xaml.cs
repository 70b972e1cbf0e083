/*
 * Builds the confirmation question for one operation and binds the control to itself so its XAML
 * can show Operation.
 */
using SystemCommon;
using System.Windows;
using System.Windows.Controls;

namespace Plugin_Exit
{
    public partial class UserControlAlert : UserControl
    {
        public string Operation { get; set; }
        #region 初始化及控件事件
        public UserControlAlert(string operation)
        {
            InitializeComponent();

            // If a game or patch unzip is running, the question gets a warning that stopping it
            // may damage local files.
            if (SystemDownLoad.BTTaskManager.HasGameUnziping || SystemDownLoad.BTTaskManager.HasPatchUnziping)
            {
                Operation = "当前本地有游戏正在解压，强制终止游戏\n可能导致本地文件被破坏\n确认继续" + operation + "？";
            }
            else
            {
                Operation = "确认继续" + operation + "？";
            }
            // Bound once Operation is set: it raises no change notice.
            this.DataContext = this;
        }
        #endregion
    }
}
