using System.Windows.Controls;
using SystemCommon.SysControl;

namespace Plugin_LocalGame
{
    /// <summary>
    /// UserControlLocalGameChoseOperation.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlLocalGameChoseOperation : UserControl
    {
        /// <summary>
        /// When isWiiGame is false, the panel is shortened to 288 and the Wii alert is hidden.
        /// </summary>
        public UserControlLocalGameChoseOperation(SystemCommon.SysControl.ModelCarouselDataItem m, bool isWiiGame = true)
        {
            InitializeComponent();
            gameTitle.Text = m.DataItemTitle;
            StartNum(m.DataItemScoreNum);
            if (!isWiiGame)
            {
                Height = 288;
                wiiGameAlert.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 完整的星星数量
        /// </summary>
        void StartNum(double score)
        {
            // Fills stars left to right: whole points give full stars, the remainder gives a
            // partial star, and the rest are cleared. Example: 3.5 gives 1, 1, 1, 0.5, 0. The score must
            // be at most 5.
            int emptyStars = 5;
            int position = 0;
            while (score > 0)
            {
                emptyStars--;
                position++;
                if (score > 1)
                {
                    getUcStart(position).SetValue(1);
                }
                else
                {
                    getUcStart(position).SetValue(score);
                }
                score--;
            }

            while (emptyStars > 0)
            {
                // The emptyStars remaining stars sit at positions 5 - emptyStars + 1 through 5.
                getUcStart(5 - emptyStars + 1).SetValue(0);
                emptyStars--;

            }
        }

        /// <summary>
        /// 获取指定序号的星星控件
        /// </summary>
        public SystemCommon.SysControl.UCStartItem getUcStart(int index)
        {
            // Outside 1 to 5 this returns null.
            switch (index)
            {
                case 1:
                    return ucStart1;
                case 2:
                    return ucStart2;
                case 3:
                    return ucStart3;
                case 4:
                    return ucStart4;
                case 5:
                    return ucStart5;

                default:
                    return null;
            }


        }
    }
}
