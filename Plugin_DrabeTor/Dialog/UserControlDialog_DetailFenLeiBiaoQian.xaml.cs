/*
 * Dialog content that shows two name lists in two UniformGrids; the two-list constructor fills
 * ugFenLei and ugBiaoQian through UIHelper, one centred wrapping text block per name.
 */
using Plugin_DrabeTor.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using SystemUtility;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_DetailFenLeiBiaoQian.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_DetailFenLeiBiaoQian : UserControl
    {
       
        public UserControlDialog_DetailFenLeiBiaoQian()
        {
            InitializeComponent();
        }

        public UserControlDialog_DetailFenLeiBiaoQian(IEnumerable<string> arrFenLei, IEnumerable<string> arrBiaoQian)
        {
            InitializeComponent();

            // Runs after InitializeComponent, which creates the grids; an empty list leaves its
            // grid empty.
            UIHelper.AddLableToUniformGrid(arrFenLei, this.ugFenLei,VerticalAlignment.Center);
            UIHelper.AddLableToUniformGrid(arrBiaoQian, this.ugBiaoQian, VerticalAlignment.Center);
        }
    }
}
