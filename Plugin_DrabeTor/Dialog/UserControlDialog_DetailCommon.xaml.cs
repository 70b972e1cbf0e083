/*
 * A user control that holds an operation string and, when built with one, binds its XAML to
 * itself.
 */
using System.Windows.Controls;

namespace Plugin_DrabeTor.Dialog
{
    public partial class UserControlDialog_DetailCommon : UserControl
    {
        private string _Operation;
        public string Operation
        {
            get { return _Operation; }
            set { _Operation = value; }
        }

        public UserControlDialog_DetailCommon()
        {
            InitializeComponent();
        }

        public UserControlDialog_DetailCommon(string operation)
        {
            InitializeComponent();

            Operation = operation;
            // Bindings in the XAML can reach Operation only because of this. The parameterless
            // constructor skips it, so that instance keeps whatever DataContext it inherits.
            DataContext = this;
        }
    }
}
