/*
 * Shows a fixed list of three quick chat messages in a list box and keeps the one the player picks
 * in the public SelectedMsg field for other code to read. The list is built and bound when the
 * control is loaded, not in the constructor, and its first entry is selected and focused then. The
 * item click and key handlers update SelectedMsg from the item's bound Message.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OnlinePlatform.Models;
using SystemCommon;

namespace Plugin_OnlineGame
{
    /// <summary>
    /// UserControlQuickMsg.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlQuickMsg : UserControl
    {
        /// <summary>
        /// Replaced with the three fixed messages on every Loaded event, so anything added before
        /// loading is lost.
        /// </summary>
        private List<Message> msgs = new List<Message>();
        /// <summary>
        /// Stays null until an item handler runs; the initial selection made on load does not set
        /// it.
        /// </summary>
        public Message SelectedMsg;

        public UserControlQuickMsg()
        {
            InitializeComponent();

            Loaded += UserControlQuickMsg_Loaded;
        }

        void UserControlQuickMsg_Loaded(object sender, RoutedEventArgs e)
        {
            msgs = new List<Message>()
                {
                    new Message()
                    {
                        Msg = "GG!"
                    },
                    new Message()
                    {
                        Msg = "等我备牌！"
                    },
                    new Message()
                    {
                        Msg = "快点出牌且不要放水！"
                    }
                };

            msgsListBox.ItemsSource = msgs;
            msgsListBox.SelectedIndex = 0;

            // The container can be null if the list box has not generated it yet, in which case
            // only the selection is set and focus is left alone.
            var item = msgsListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
            if (item != null)
            {
                item.Focus();
            }
        }

        private void MsgItemClick(object sender, System.EventArgs e)
        {
            var item = sender as ListBoxItem;
            if (item != null)
            {
                item.IsSelected = true;
                // The item's DataContext is the bound Message; the 'as' cast gives null for any
                // other object.
                SelectedMsg = item.DataContext as Message;
            }
        }

        private void MsgItemKeyDown(object sender, System.EventArgs e)
        {
            var item = sender as ListBoxItem;
            SelectedMsg = item.DataContext as Message;
            // Plays the selection sound after SelectedMsg is set.
            AudioHelper.Play(SysAudio.BtnSelect);
        }
    }

    public class Message
    {
        public string Msg { get; set; }
    }
}
