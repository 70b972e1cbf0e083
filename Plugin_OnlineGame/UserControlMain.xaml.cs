/*
 * Main view of the online game plugin. Its constructor only builds the layout defined in XAML
 * through InitializeComponent and adds no behaviour of its own.
 */
using System.CodeDom;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using SystemCommon;
using SystemData;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemCore;
using SystemUtility;
using OnlinePlatform;
using Plugin_OnlineGame.Common;
using Plugin_OnlineGame.Model;
using Plugin_OnlineGame.Service;
using SystemData.Model;
using SystemInput;
using Plugin_Set;

namespace Plugin_OnlineGame
{
    public partial class UserControlMain : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlMain()
        {
            InitializeComponent();
        }
    }
}
