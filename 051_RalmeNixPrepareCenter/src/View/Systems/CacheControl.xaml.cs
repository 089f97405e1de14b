/*
 * Keeps a head row and the item rows of a cache list in step, separately for the three-month,
 * one-month and last-month check columns. Each check box carries the CacheControlViewMode in its
 * Tag and its own CacheStruct row as DataContext. Checking the head row sets every item row to
 * match. Unchecking any box clears the head, and checking the last unchecked item re-checks the
 * head. The three handlers run the same steps, each on its own flag.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Cache.GetCacheDetails;
using RalmeNix.PrepareCenter.ViewModel.Systems;
using RalmeNix.UIResources.Enums;
using RalmeNix.PrepareCenter.ViewModel;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// CacheControl.xaml 的交互逻辑
    /// </summary>
    public partial class CacheControl : UserControl
    {
        public CacheControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Handles the three-month column. chk is the box's new state, so the same steps serve both
        /// checking and unchecking.
        /// </summary>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var count = 0;
            var ckb = sender as CheckBox;

            if (ckb != null)
            {
                var chk = ckb.IsChecked == true;

                var cacheData = ckb.Tag as CacheControlViewMode;
                var cacheModel = ckb.DataContext as CacheStruct;

                // Clicking the head row pushes its state to every item row; the head's own flag is
                // left to the binding.
                if (cacheModel != null && cacheModel.IsHead && cacheData != null)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (!item.IsHead)
                        {
                            item.ThreeMonthUserChecked = chk;
                        }
                    }
                }


                // When a box is cleared, the head is cleared too, because not every item is
                // selected any more.
                if (!chk)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (item.IsHead)
                        {
                            item.ThreeMonthUserChecked = chk;
                        }
                    }
                }
                else
                {
                    // When a box is checked, the checked item rows are counted; count stays 0 on
                    // the unchecked path.
                    foreach (var item in cacheData.Caches)
                    {
                        if (!item.IsHead && item.ThreeMonthUserChecked)
                        {
                            count++;
                        }
                    }
                }

                // Caches.Count - 1 assumes exactly one head row. For example, with one head and 3
                // items, checking the third item gives count 3 == 4 - 1, so the head is checked.
                // With only 2 of them checked, count 2 leaves the head as it is.
                if (count == cacheData.Caches.Count - 1)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (item.IsHead)
                        {
                            item.ThreeMonthUserChecked = chk;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles the one-month column with the same head-and-item steps as the three-month
        /// handler, applied to OneMonthUserChecked.
        /// </summary>
        private void Onecle_OnChecked(object sender, RoutedEventArgs e)
        {
            var count = 0;
            var ckb = sender as CheckBox;

            if (ckb != null)
            {
                var chk = ckb.IsChecked == true;

                var cacheData = ckb.Tag as CacheControlViewMode;
                var cacheModel = ckb.DataContext as CacheStruct;

                if (cacheModel != null && cacheModel.IsHead && cacheData != null)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (!item.IsHead)
                        {
                            item.OneMonthUserChecked = chk;
                        }
                    }
                }


                if (!chk)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (item.IsHead)
                        {
                            item.OneMonthUserChecked = chk;
                        }
                    }
                }
                else
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (!item.IsHead && item.OneMonthUserChecked)
                        {
                            count++;
                        }
                    }
                }

                // After a check this equals Caches.Count - 1 only when all items are checked, and
                // then the head is set as well.
                if (count == cacheData.Caches.Count - 1)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (item.IsHead)
                        {
                            item.OneMonthUserChecked = chk;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles the last-month column with the same steps, applied to LastMonthUserChecked.
        /// </summary>
        private void LastCle_OnChecked(object sender, RoutedEventArgs e)
        {
            var count = 0;
            var ckb = sender as CheckBox;

            if (ckb != null)
            {
                var chk = ckb.IsChecked == true;

                var cacheData = ckb.Tag as CacheControlViewMode;
                var cacheModel = ckb.DataContext as CacheStruct;

                if (cacheModel != null && cacheModel.IsHead && cacheData != null)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (!item.IsHead)
                        {
                            item.LastMonthUserChecked = chk;
                        }
                    }
                }


                if (!chk)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (item.IsHead)
                        {
                            item.LastMonthUserChecked = chk;
                        }
                    }
                }
                else
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (!item.IsHead && item.LastMonthUserChecked)
                        {
                            count++;
                        }
                    }
                }

                // As in the other columns, this runs only when every item row is checked, and then
                // it sets the head row.
                if (count == cacheData.Caches.Count - 1)
                {
                    foreach (var item in cacheData.Caches)
                    {
                        if (item.IsHead)
                        {
                            item.LastMonthUserChecked = chk;
                        }
                    }
                }
            }
        }
    }
}
