/*
 * Backs an editor for a list of medium components, each with an Index and a Percentage, and keeps
 * two bound totals in step with it. Handlers on the collection and on every item call
 * UpdateMetrics when a row is added or removed, or when its Index or Percentage changes. The view
 * raises PropertyChanged so the totals refresh on screen. Confirm runs ValidateComponents, which
 * passes the list to FlowMeterViewModel only when every share has a chosen Index and the shares
 * add up to 100.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using GarteRio.ViewModel;
using GarteRio.Model;
using GarteRio.Common;
using System.Collections.Specialized;
using System.Linq;
using System;
using MessageBox = HandyControl.Controls.MessageBox;

namespace GarteRio.View
{
    /// <summary>
    /// FlowMeterMixedMediumView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowMeterMixedMediumView : UserControl, INotifyPropertyChanged
    {
        private int itemCount;
        private float percentageSum;
        private ObservableCollection<MediumMember> mediumList;

        public int ItemCount
        {
            get => itemCount;
            set
            {
                if (itemCount != value)
                {
                    itemCount = value;
                    OnPropertyChanged(nameof(ItemCount));
                }
            }
        }

        public float PercentageSum
        {
            get => percentageSum;
            set
            {
                if (percentageSum != value)
                {
                    percentageSum = value;
                    OnPropertyChanged(nameof(PercentageSum));
                }
            }
        }

        /// <summary>
        /// Replacing the list moves the item handlers from the old items to the new ones, so a
        /// dropped list no longer triggers recalculation, and the totals are recomputed at once for
        /// the new contents.
        /// </summary>
        public ObservableCollection<MediumMember> MediumList
        {
            get => mediumList; set
            {
                if (mediumList != value)
                {
                    // 取消订阅旧集合中项的PropertyChanged
                    if (mediumList != null)
                    {
                        foreach (var item in mediumList)
                            item.PropertyChanged -= MediumMember_PropertyChanged;
                    }

                    mediumList = value;

                    // 订阅新集合中项的PropertyChanged
                    if (mediumList != null)
                    {
                        foreach (var item in mediumList)
                            item.PropertyChanged += MediumMember_PropertyChanged;
                    }

                    OnPropertyChanged(nameof(MediumList));
                    UpdateMetrics();
                }
            }
        }
        private FlowMeterViewModel VM;
        /// <summary>
        /// DataContext is the view itself, so the XAML binds to MediumList, ItemCount and
        /// PercentageSum here; the CollectionChanged handler goes only on the list passed in, after
        /// the setter has hooked its items.
        /// </summary>
        public FlowMeterMixedMediumView(ObservableCollection<MediumMember> list, FlowMeterViewModel vm)
        {
            InitializeComponent();
            DataContext = this;
            this.MediumList = list;
            MediumList.CollectionChanged += MediumList_CollectionChanged;
            VM = vm;
        }

        /// <summary>
        /// Keeps item subscriptions matching the collection: added rows get the handler and removed
        /// rows lose it, then the totals are recomputed.
        /// </summary>
        private void MediumList_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (MediumMember item in e.NewItems)
                    item.PropertyChanged += MediumMember_PropertyChanged;
            }

            if (e.OldItems != null)
            {
                foreach (MediumMember item in e.OldItems)
                    item.PropertyChanged -= MediumMember_PropertyChanged;
            }

            UpdateMetrics();
        }

        /// <summary>
        /// Other property changes on an item are ignored, since only Percentage and Index feed the
        /// totals.
        /// </summary>
        private void MediumMember_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MediumMember.Percentage) ||
                e.PropertyName == nameof(MediumMember.Index))
            {
                UpdateMetrics();
            }
        }

        /// <summary>
        /// Example: rows (Index 3, 40), (Index 5, 60) and (Index 0, 0) give ItemCount 2 and
        /// PercentageSum 100; the sum also counts rows whose Index is not positive.
        /// </summary>
        private void UpdateMetrics()
        {
            // 更新非空项数量
            ItemCount = MediumList.Count(item => item.Index > 0);

            // 更新总百分含量
            PercentageSum = MediumList.Sum(item => item.Percentage);
        }

        /// <summary>
        /// The first check stops at the first row that has a share but no Index, shows the message
        /// and sends nothing. For the sum check, 33.33 + 33.33 + 33.34 passes, while shares
        /// totalling 99.99 fail and the message shows that sum.
        /// </summary>
        private void ValidateComponents()
        {
            string result;
            //非空项的百分比不能为0
            foreach (var item in mediumList)
            {
                if (item.Percentage > 0 && item.Index <= 0)
                {
                    result = LanguageManager.Instance["MB_CheckGas"];
                    MessageBox.Show(result);
                    return;
                }
            }

            float sum = mediumList.Sum(c => c.Percentage);
            // The shares are sent in hundredths, so a float sum within half a hundredth of 100 passes.
            if (Math.Abs(sum - 100) > 0.005f)
            {
                result = LanguageManager.Instance["MB_CheckPercentage"];
                MessageBox.Show($"{result} {sum}%！");

            }
            else
            {
                result = LanguageManager.Instance["MB_Passed"];
                MessageBox.Show(result);

                // Reached only after both checks pass, and the whole list is queued, empty rows
                // included.
                VM.EnqueueSetMixedMedium(MediumList);
            }

        }

        /// <summary>
        /// Resetting both fields turns the row into an empty one, and the item's PropertyChanged
        /// handler then refreshes the totals.
        /// </summary>
        private void ClearComponent_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn)
            {
                // 从按钮的上下文中获取被克隆的组分项
                if (btn.DataContext is MediumMember item)
                {
                    item.Index = 0;
                    item.Percentage = 0f;
                }
            }
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            ValidateComponents();
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
