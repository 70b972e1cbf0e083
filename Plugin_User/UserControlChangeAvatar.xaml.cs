/*
 * Avatar picker control whose loading work runs on a background task. When the control loads, it
 * fetches the categories, then each category's avatar page. It builds one ModelAvatarDataItem list
 * per category whose page came back without error and passes these to avatarControl.InitUI on the
 * UI thread. Confirming a picked item stores its picture URL under key "avatar" in the
 * UserDataContext store and in Global.Context, then reports it through the callback. btnB reports
 * an empty string instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using SystemCommon.SysControl;
using Plugin_User.Model;
using Plugin_User.Service;
using SystemCore;
using Plugin_User.Common;
using System.Threading.Tasks;
using System.Windows.Threading;
using SystemData.Model;
using SystemCommon;

namespace Plugin_User
{
    /// <summary>
    /// UserControlChangeAvatar.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlChangeAvatar : UserControl
    {
        private ModelCategory _category = new ModelCategory();
        private ModelAvatar _avatar = new ModelAvatar();
        /// <summary>
        /// Categories whose avatar request failed add no list, so list positions need not match
        /// positions in _category.info.p.
        /// </summary>
        private List<List<ModelAvatarDataItem>> _lists = new List<List<ModelAvatarDataItem>>();
        /// <summary>
        /// Relative folder handed to InitUI together with the lists.
        /// </summary>
        private static readonly string _cachePath = @"Data\CacheUserAvatar\";
        /// <summary>
        /// Receives the chosen picture URL, or string.Empty from btnB.
        /// </summary>
        private Action<string> _callBack = null;
        public UserControlChangeAvatar(Action<string> action = null)
        {
            InitializeComponent();
            // The fetch starts on every Loaded event; the service caches may answer repeated loads
            // without new requests.
            this.Loaded += new RoutedEventHandler(UserControlChangeAvatar_Loaded);
            _callBack = action;
        }

        void UserControlChangeAvatar_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                // Invoke blocks the task until the UI thread has turned the indicator on.
                this.Dispatcher.Invoke(new Action(() => { ucLoading.IsActive = true; }));
                _category = ServiceCategory.GetModelCategory();
                _lists = new List<List<ModelAvatarDataItem>>();
                // On a category error no lists are built and InitUI is not called.
                if (_category != null && string.IsNullOrEmpty(_category.ErrorMsg))
                {
                    for (var i = 0; i < _category.info.len; i++)
                    {
                        // Uses the default page size of 20, so each category is a separate cache
                        // entry in ServiceAvatar.
                        _avatar = ServiceAvatar.GetModelAvatar(_category.info.p[i].flid);

                        if (_avatar != null && string.IsNullOrEmpty(_avatar.ErrorMsg))
                        {
                            var list = new List<ModelAvatarDataItem>();
                            for (var j = 0; j < _avatar.info.len; j++)
                            {
                                // cpid is parsed to int for both index and sort numbers. The title
                                // appends the position j, so cpmc "A" at j 2 becomes "A2". The
                                // picture path gets the file server prefix from GetRealFilePath.
                                ModelAvatarDataItem item = new ModelAvatarDataItem() { DataItemId = _avatar.info.p[j].cpid, DataItemIndexNum = Convert.ToInt32(_avatar.info.p[j].cpid), DataItemSortNum = Convert.ToInt32(_avatar.info.p[j].cpid), DataItemTitle = _avatar.info.p[j].cpmc + j, DataItemPicFileUrl = MainHelper.GetRealFilePath(_avatar.info.p[j].tpdz), DataItemPicFileDefaultResourceKey = "DefaultAvatar", OriginData = _avatar.info.p[j], CategoryName = _category.info.p[i].flmc };
                                list.Add(item);
                            }
                            _lists.Add(list);
                        }
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        avatarControl.InitUI(_lists, item =>
                        {
                            DialogHelper.ShowCommonDiag("是否设置为头像?", null, true, true, () =>
                            {
                                UserDataContextDAL dbAvatar = new UserDataContextDAL();
                                // The stored value is the full address built by GetRealFilePath,
                                // not the raw tpdz.
                                var dcAvatar = new UserDataContext() { Key = "avatar", Value = item.Model.DataItemPicFileUrl };
                                dbAvatar.UpdateOrInsert(dcAvatar);

                                // Updating Global.Context lets other readers see the new avatar
                                // without reading the store again.
                                Global.Context[dcAvatar.Key] = dcAvatar;

                                if (_callBack != null)
                                {
                                    _callBack(dcAvatar.Value);
                                }

                            }, null);
                        }, _cachePath); 
                        ucLoading.IsActive = false;
                    }));
                }
            });
        }
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            // Passes the ENTER key code to SystemInput.KeyboardAPI.KeyClick.
            SystemInput.KeyboardAPI.KeyClick((byte)SystemInput.KeyCodes.ENTER);
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            // Plays the click sound, then calls the callback with an empty string instead of a
            // URL.
            AudioHelper.Play( SysAudio.Click, false);
            if (_callBack != null)
            {
                _callBack(string.Empty);
            }
        }
    }
}
