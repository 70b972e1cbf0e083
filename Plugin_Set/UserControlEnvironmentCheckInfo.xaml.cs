/*
 * Shows one driver's environment check as a row with a name, a status text, an optional percentage
 * and a loading indicator that can be switched to a success or failure result. Callers fill the
 * row through SetContent, which stores the driver key for later lookup. They can also call
 * ToSuccess or ToFailure directly, once the check finishes.
 */
namespace Plugin_Set
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;

    using Language;

    /// <summary>
    /// UserControlEnvironmentCheckInfo.xaml 的交互逻辑
    /// </summary>
    public partial class DriverEnviromentCheckInfo : UserControl
    {
        public DriverEnviromentCheckInfo()
        {
            InitializeComponent();
        }

        public string DriverKey { get; set; }
        public void SetContent(string driverKey, string driverName, string driverStatus, bool?isSuccess = null, double? percent = null)
        { 
            const bool success=true;
            this.DriverKey = driverKey;
            this.txtDriverName.Text = driverName;
            this.txtDriverStatus.Text = driverStatus;
          
            // The percent is a fraction: rounding to one decimal and then multiplying by 100 gives
            // whole tens, so 0.42 becomes 0.4 and shows "40%".
            this.txtPercent.Text = percent == null ? null : string.Format("{0}%", 100 * Math.Round(percent.Value, 1));
            this.txtPercent.Visibility = percent == null ? Visibility.Collapsed : Visibility.Visible;

            var issuccess = isSuccess == null ? false : isSuccess.Value;
            // A null isSuccess leaves the loading indicator in whatever state it was already in.
            if (isSuccess != null)
            {
                if (issuccess == success)
                {
                    this.ToSuccess();
                }
                else
                {
                    this.ToFailure();
                }
            }
        }

        public void ToSuccess()
        {
            this.ucLoading.SetResult(true);
        }

        public void ToFailure()
        {
            this.ucLoading.SetResult(false);
        }
    }
}
