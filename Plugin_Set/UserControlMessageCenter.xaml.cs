/*
 * Shows a list of messages held in the Messages property. The list is filled each time the
 * control's Loaded event fires, not in the constructor.
 */
namespace Plugin_Set
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;
    using SystemCommon.SysModel;
    using SystemCommon;

    /// <summary>
    /// UserControlMessageCenter.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlMessageCenter : UserControl
    {
        public List<ModelMessage> Messages { get; set; }

        public UserControlMessageCenter()
        {
            InitializeComponent();
            // Filling happens on Loaded rather than here, and WPF can raise Loaded again when the
            // control re-enters the visual tree, which rebuilds the list each time.
            this.Loaded += UserControlMessageCenter_Loaded;
        }

        void UserControlMessageCenter_Loaded(object sender, RoutedEventArgs e)
        {
            // Eight fixed entries: the first two are unread and the other six are read, and every
            // PublishTime is the moment of loading.
            List<ModelMessage> messages = new List<ModelMessage>();
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = false, Photo = "", PublishTime = DateTime.Now, Title = "CF Event" });
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = false, Photo = "", PublishTime = DateTime.Now, Title = "CF New Server" });
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = true, Photo = "", PublishTime = DateTime.Now, Title = "CF System Update" });
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = true, Photo = "", PublishTime = DateTime.Now, Title = "CF Item Sale" });
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = true, Photo = "", PublishTime = DateTime.Now, Title = "CF notice" });
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = true, Photo = "", PublishTime = DateTime.Now, Title = "CF Event" });
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = true, Photo = "", PublishTime = DateTime.Now, Title = "CF Event" });
            messages.Add(new ModelMessage() { Detail = "XX", IsRead = true, Photo = "", PublishTime = DateTime.Now, Title = "CF Event" });

            // The list is built fully before assignment, so Messages is only replaced and never
            // changed in place.
            this.Messages = messages;
        }
    }
}
