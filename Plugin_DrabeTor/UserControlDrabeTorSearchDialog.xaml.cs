/*
 * Reads the search text and filters the cached full game list by a case-insensitive substring
 * match on cpjc. Each match becomes a numbered carousel item in a new results view, which is then
 * shown. Back returns to the shared list view held by MainHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SystemCommon;
using SystemCommon.SysControl;
using Plugin_DrabeTor.Common;

namespace Plugin_DrabeTor
{
    /// <summary>
    /// UserControlDrabeTorSearchDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDrabeTorSearchDialog : UserControl
    {
        public UserControlDrabeTorSearchDialog()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UserControlDrabeTorSearchDialog_Loaded);
        }

        #region UserControlSearch_Loaded
        void UserControlDrabeTorSearchDialog_Loaded(object sender, RoutedEventArgs e)
        {
            txtSearchText.Focus();
        }
        #endregion

        #region Button_Click
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.OK);

            // Empty or whitespace-only input plays the sound but opens nothing.
            if (!string.IsNullOrWhiteSpace(txtSearchText.Text))
            {
                // The same trimmed, lower-cased text is used for matching and shown in the results
                // title.
                string searchText = txtSearchText.Text.Trim().ToLower();

                UserControlDrabeTorSearch uctqs = new UserControlDrabeTorSearch();
                uctqs.SearchText = searchText;

                // Both sides are lower-cased, so "ab" matches a cpjc of "xABy".
                List<Plugin_DrabeTor.Model.ModelGameAllItem> list = new List<Plugin_DrabeTor.Model.ModelGameAllItem>(CacheCenter.AllGameList.info.p.Where(g => g.cpjc.ToLower().Contains(searchText)));

                uctqs.listNotCarouselData.Clear();

                for (int iIndex = 0; iIndex < list.Count; iIndex++)
                {
                    ModelCarouselDataItem model = new ModelCarouselDataItem();
                    // Numbering starts at 1, and DoLoadNextPageData continues from it when paging.
                    model.DataItemIndexNum = iIndex + 1;
                    model.DataItemTitle = list[iIndex].cpmc;
                    model.DataItemID = list[iIndex].cpid;
                    model.DataItemFileSize = list[iIndex].cpcc;
                    // The poster path is turned into a full URL from the file server or the backup
                    // link.
                    model.DataItemPicFileURL = MainHelper.GetRealFilePath(list[iIndex].hbdz);
                    model.DataItemScoreNum = Convert.ToDouble(list[iIndex].zhpj);
                    // Keeps the source item next to the mapped display fields.
                    model.OriginData=list[iIndex];
           
                    uctqs.listNotCarouselData.Add(model);
                }

                PluginManager.ChangeContent(uctqs);
            }
        }
        #endregion

        #region btnB_Click
        /// <summary>
        /// Returns to MainHelper's shared list instance, which is the one embedded in the main view
        /// if that view was created first.
        /// </summary>
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.OK);

            //返回上级目录
            PluginManager.ChangeContent(MainHelper.UserControlDrabeTorList);
        }
        #endregion

        #region UserControl_KeyDown
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            #region 返回
            // B is not taken as back here, unlike in the results view, so typing it is not
            // intercepted.
            if (e.Key == Key.Escape || e.Key == Key.Back)
            {
                btnB_Click(null, null);
                e.Handled = true;
            }
            #endregion
        }
        #endregion

    }
}
