using Plugin_DrabeTor.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SystemUtility;

namespace Plugin_DrabeTor.Common
{
    public class UIHelper
    {

        /// <summary>
        /// Clears the grid first, then adds one wrapping TextBlock per name in input order, aligned
        /// by v; an empty sequence leaves the grid empty.
        /// </summary>
        public static void AddLableToUniformGrid(IEnumerable<string> arrName, UniformGrid ug, VerticalAlignment v)
        {
            ug.Children.Clear();
            foreach (var item in arrName)
            {
                TextBlock tbName = new TextBlock();
                tbName.Text = item;
                tbName.TextWrapping = TextWrapping.Wrap;
                tbName.VerticalAlignment = v;
                ug.Children.Add(tbName);
            }
        }

        /// <summary>
        /// Rebuilds the grid: a pre-checked "全部" toggle always comes first, then one toggle per
        /// category whose qyzt is "1", tagged with its flid.
        /// </summary>
        public static void AddSelectButtonToUniformGridForFenLei(IEnumerable<ModelGameFenLeiItem> arrItem, UniformGrid ug)
        {
            ug.Children.Clear();
         
                ToggleButton tgbtnAll = new ToggleButton();
                tgbtnAll.Content = "全部";
                // Tag "0" sets this button apart from the per-item toggles, whose Tag is the item
                // id; the query page treats 0 as "all" and leaves it out of the request.
                tgbtnAll.Tag = "0";
                tgbtnAll.IsChecked = true;
                tgbtnAll.KeyDown += new KeyEventHandler(tgbtn_KeyDown);
                ug.Children.Add(tgbtnAll);

            foreach (var item in arrItem.Where(m => m.qyzt == "1"))
            {
                ToggleButton tgbtn = new ToggleButton();
                tgbtn.Content = item.flmc;
                tgbtn.Tag = item.flid;
                tgbtn.KeyDown += new KeyEventHandler(tgbtn_KeyDown);
                ug.Children.Add(tgbtn);
            }
        }

        /// <summary>
        /// Same layout as the category version, labelled with bqmc and tagged with bqid; items
        /// whose qyzt is not "1" are skipped.
        /// </summary>
        public static void AddSelectButtonToUniformGridForBiaoQian(IEnumerable<ModelGameBiaoQianItem> arrItem, UniformGrid ug)
        {
            ug.Children.Clear();

            ToggleButton tgbtnAll = new ToggleButton();
            tgbtnAll.Content = "全部";
            tgbtnAll.Tag = "0";
            tgbtnAll.IsChecked = true;
            tgbtnAll.KeyDown += new KeyEventHandler(tgbtn_KeyDown);
            ug.Children.Add(tgbtnAll);

            foreach (var item in arrItem.Where(m => m.qyzt == "1"))
            {
                ToggleButton tgbtn = new ToggleButton();
                tgbtn.Content = item.bqmc;
                tgbtn.Tag = item.bqid;
                tgbtn.KeyDown += new KeyEventHandler(tgbtn_KeyDown);
                ug.Children.Add(tgbtn);
            }
        }

        private static void tgbtn_KeyDown(object sender, KeyEventArgs e)
        {
       
        }
    }
}
