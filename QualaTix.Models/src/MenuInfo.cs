/*
 * Models one ordered menu line: a menu's category, name, price, option groups and chosen options,
 * plus quantity, discount, service flag and line number, whose setters call OnPropertyChanged.
 * Read-only properties derive the line total and the display names from these values. The copy
 * constructor duplicates another MenuInfo by reflection and rebuilds its option collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QualaTix.Models
{
    public class MenuInfo : NotifyPropertyChanged
    {
        /// <summary>
        /// 상점의 메뉴 분류
        /// </summary>
        public MenuCategory MenuCategory { get; set; }

        /// <summary>
        /// 메뉴(음식) 번호
        /// </summary>
        public string MenuSeq { get; set; }
        /// <summary>
        /// 메뉴(음식) 이름
        /// </summary>
        public string MenuName { get; set; }

        /// <summary>
        /// 메뉴(음식) 가격
        /// </summary>
        public int MenuPrice { get; set; }

        /// <summary>
        /// 상점의 메뉴 옵션 그룹
        /// </summary>
        public ObservableCollection<MenuOptionGroup> ShopMenuOptionGroup { get; set; }

        /// <summary>
        /// 선택한 메뉴 옵션
        /// </summary>
        public ObservableCollection<MenuOption> SelectedMenuOption { get; set; }

        /// <summary>
        /// 서비스 여부
        /// </summary>
        private bool _IsService = false;
        public bool IsService
        {
            get { return this._IsService; }
            set
            {
                this._IsService = value;
                this.OnPropertyChanged("IsService");
            }
        }

        /// <summary>
        /// 수량
        /// </summary>
        private int _Count = 1;
        public int MenuCount
        {
            get { return this._Count; }
            set
            {
                this._Count = value;
                this.OnPropertyChanged("MenuCount");
            }
        }

        /// <summary>
        /// 할인금액
        /// </summary>
        private int _Discount = 0;
        public int Discount
        {
            get { return this._Discount; }
            set
            {
                this._Discount = value;
                this.OnPropertyChanged("Discount");
            }
        }

        /// <summary>
        /// 합계 금액
        /// </summary>
        public int AllPrice
        {
            // A service item totals 0. Otherwise each option's price is added to one unit before
            // multiplying by MenuCount, and Discount is subtracted once for the whole line. Price
            // 8000 with options 500 and 1000, count 2 and discount 1000 gives 9500 × 2 − 1000 =
            // 18000. SelectedMenuOption is enumerated without a null check, so it must be set.
            get
            {
                if (IsService == true)
                {
                    return 0;
                }

                int nPrice = MenuPrice;

                #region 옵션 추가
                foreach (var Option in SelectedMenuOption)
                {
                    nPrice += Option.MenuOptionPrice;
                }
                #endregion

                // AllName has no setter of its own, so reading the total is where its change is
                // signalled.
                OnPropertyChanged("AllName");
                return nPrice * MenuCount - Discount;
            }
        }

        /// <summary>
        /// 추가된 메뉴 중 번호
        /// </summary>
        private int _No = 1;
        public int No
        {
            get
            {
                return this._No;
            }
            set
            {
                this._No = value;
                this.OnPropertyChanged("No");
            }
        }

        /// <summary>
        /// 전체 이름 (수량, 이름, 할인)
        /// </summary>
        public string AllName
        {
            get
            {
                // IsService takes precedence over Discount. A discount appears only when it is
                // positive, and N0 groups digits in the current culture, so 1500 shows as "
                // (할인:1,500원)".
                if (IsService == true)
                {
                    return "(서비스)" + MenuName;
                }
                else if (0 < Discount)
                {
                    return MenuName + string.Format(" (할인:{0:N0}원)", Discount);
                }
                return MenuName;
            }
        }

        /// <summary>
        /// 상세 주문표용[메뉴이름+옵션]
        /// </summary>
        public string MenuNameAndOption
        {
            // With options A and B the builder holds "Name(A, B, ". Dropping the last two
            // characters and adding ")" gives "Name(A, B)".
            get
            {
                if (null == SelectedMenuOption)
                {
                    return MenuName;
                }
                else if (0 == SelectedMenuOption.Count)
                {
                    return MenuName;
                }
                StringBuilder resultString = new StringBuilder(string.Format("{0}(", MenuName));
                foreach (MenuOption item in SelectedMenuOption)
                {
                    resultString.Append(item.MenuOptionName + ", ");
                }
                return resultString.Remove(resultString.Length - 2, 2).Append(")").ToString();
            }
        }

        public MenuInfo()
        {
            this.ShopMenuOptionGroup = new ObservableCollection<MenuOptionGroup>();

            this.SelectedMenuOption = new ObservableCollection<MenuOption>();
        }

        /// <summary>
        /// Copies only public properties that have a public setter, so computed ones such as
        /// AllPrice are skipped. This constructor does not run the default one, and the setters it
        /// calls still invoke OnPropertyChanged.
        /// </summary>
        public MenuInfo(MenuInfo menuInfo)
        {
            foreach (var propertyInfo in typeof(MenuInfo).GetProperties())
            {
                if (null != propertyInfo.GetSetMethod())
                {
                    Type coreType = propertyInfo.PropertyType;
                    // Collection properties are recognized by their generic type name. Collections
                    // of any other element type are left unset.
                    if (coreType.Name == "ObservableCollection`1")
                    {
                        Type genericType = coreType.GetGenericArguments()[0];
                        if (null != genericType)
                        {
                            if (genericType == typeof(MenuOptionGroup))
                            {
                                var originGroup = (ObservableCollection<MenuOptionGroup>)propertyInfo.GetValue(menuInfo, null);
                                var cloneGroup = new ObservableCollection<MenuOptionGroup>();
                                // The source's ShopMenuOptionGroup must not be null, since it is
                                // enumerated without a check. Each group goes through the
                                // MenuOptionGroup copy constructor.
                                foreach (var item in originGroup)
                                {
                                    cloneGroup.Add(new MenuOptionGroup(item));
                                }
                                propertyInfo.SetValue(this, (cloneGroup), null);
                            }
                            else if (genericType == typeof(MenuOption))
                            {
                                var source = (ObservableCollection<MenuOption>)propertyInfo.GetValue(menuInfo, null);
                                if (null != source)
                                {
                                    // Builds a new collection over the source's items, so adding
                                    // or removing options on the copy leaves the source's list
                                    // alone. A null source leaves the copy's SelectedMenuOption
                                    // null.
                                    propertyInfo.SetValue(this, new ObservableCollection<MenuOption>(source), null);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other values are assigned as they are, so MenuCategory refers to the
                        // same object in both.
                        propertyInfo.SetValue(this, propertyInfo.GetValue(menuInfo, null), null);
                    }
                }
            }
        }

        public override string ToString()
        {
            return AllName;
        }
    }
}
