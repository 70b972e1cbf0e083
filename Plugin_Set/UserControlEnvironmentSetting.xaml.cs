/*
 * Holds the text shown for the game redistributable location and binds the control's XAML to
 * itself through DataContext. An empty or null url falls back to a localized prompt string.
 */
namespace Plugin_Set
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;

    using SystemCommon;
    using SystemCommon.SysControl;
    using SystemData;
    using SystemUtility;

    /// <summary>
    /// UserControlEnvironmentSetting.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlEnvironmentSetting : UserControl
    {

        public string GameRedist { get; set; }

        public UserControlEnvironmentSetting(string url)
        {
            InitializeComponent();
            DataContext = this;
            // GameRedist is set after DataContext, so the displayed value depends on how the XAML
            // binding picks up this later assignment.
            if(string.IsNullOrEmpty(url))
            {
                this.GameRedist = global::Language.Languages.PleaseInputVcRedist;
            }
            else
            {
                this.GameRedist = url;
            }
          
        }

    }
}
