/*
 * Data item for one chart entry: name, value, brush, size, id, and checked and enabled flags.
 * Every property is stored in a plain backing field, and its setter raises PropertyChanged with
 * that property's own name. Setters never compare the old value with the new one, so assigning the
 * same value still notifies bindings. The class derives from DependencyObject, but it declares no
 * dependency properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.UIResources.Models
{
    public class AiChartItemData: DependencyObject,INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string itemName;//图表项目名
        public string ItemName
        {
            get { return this.itemName; }
            // Notification fires on every assignment, even when the name is unchanged.
            set { itemName = value;
            OnPropertyChanged(new PropertyChangedEventArgs("ItemName"));
            }
        }

        /// <summary>
        /// Stays 0 until it is set.
        /// </summary>
        private Double itemValue;
        public Double ItemValue
        {
            get { return this.itemValue; }
            set { itemValue = value;
            OnPropertyChanged(new PropertyChangedEventArgs("ItemValue"));
            }
        }

        AiCharBrushes itemBrush;
        public AiCharBrushes ItemBrush
        {
            set { itemBrush=value;
            OnPropertyChanged(new PropertyChangedEventArgs("ItemBrush"));
        }
            get { return itemBrush; }
        }

        Double itemWidth;
        /// <summary>
        /// Internal, so only code in this assembly can set it. WPF binding resolves only public
        /// properties, so a XAML binding path cannot reach this one, even though it raises
        /// notifications.
        /// </summary>
        internal Double ItemWidth
        {
            set
            {
                itemWidth = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ItemWidth"));
            }
            get { return itemWidth; }
        }


        private Double itemHeight;
        public Double ItemHeight
        {
            get { return this.itemHeight; }
            set {
                this.itemHeight = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ItemHeight"));
            }
        }

        private String itemID;
        public String ItemID
        {
            get {
                return this.itemID;
            }
            set {
                this.itemID = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ItemID"));
            }
        }

        /// <summary>
        /// Both flags default to false, so a new item starts unchecked and disabled until they are
        /// set.
        /// </summary>
        private bool chartItemIsChecked;
        public bool ChartItemIsChecked
        {
            get
            {
                return chartItemIsChecked;
            }

            set
            {
                chartItemIsChecked = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ChartItemIsChecked"));
            }
        }

        private bool chartItemIsEnabled;
        public bool ChartItemIsEnabled
        {
            get
            {
                return chartItemIsEnabled;
            }

            set
            {
                chartItemIsEnabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ChartItemIsEnabled"));
            }
        }


        /// <summary>
        /// 添加属性通知功能
        /// </summary>
        /// <param name="e"></param>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }


    }
}
