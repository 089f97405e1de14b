using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.MyCloudDisk;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// 我的云盘
    /// </summary>
    public partial class MyCloudDisk
    {
        public MyCloudDisk()
        {
            InitializeComponent();

            Loaded += MyCloudDisk_Loaded;
            Unloaded += MyCloudDisk_UnLoaded;
        }

        #region 释放

        /// <summary>
        /// Removes the child views from the two host grids once the page leaves the visual tree.
        /// </summary>
        private void MyCloudDisk_UnLoaded(object sender, RoutedEventArgs e)
        {
            OrderByTree.Children.Clear();
            MyCloudDiskResourceList.Children.Clear();
        }

        #endregion

        #region 加载系统默认组织方式 ,目前按资源类型

        /// <summary>
        /// Both child views are created anew on each load and added to the two host grids. This
        /// page only hosts them and holds no logic of its own.
        /// </summary>
        private void MyCloudDisk_Loaded(object sender, RoutedEventArgs e)
        {
            
            //资源类型或系统目录Tab
            var orderByTreeUc = new ResourceTypeOrCatalogView();
            OrderByTree.Children.Add(orderByTreeUc);

            //资源列表
            var mlUc = new MyCloudDiskResourceListView();
            MyCloudDiskResourceList.Children.Add(mlUc);
        }

        #endregion

      

    }
}
