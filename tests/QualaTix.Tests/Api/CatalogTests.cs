using System;
using System.Collections.ObjectModel;
using System.Linq;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Api
{
    public class CatalogTests : ApiTestBase
    {
        public CatalogTests(ApiFixture fixture) : base(fixture) { }

        [Fact]
        public void Menus_categories_and_option_groups_are_created_changed_and_deleted()
        {
            Core.AddMenuCategory("음료");
            var category = Core.GetMenuCategory().Single(c => c.MenuCategoryName == "음료");
            Core.EditMenuCategory(category, "음료수");
            Assert.Equal(new[] { "치킨", "사이드", "음료수" }, Core.GetMenuCategory().Select(c => c.MenuCategoryName));

            Core.AddMenu(new MenuInfo { MenuCategory = category, MenuName = "콜라", MenuPrice = 2000 });
            var menu = Core.GetMenuList(category).Single();
            menu.MenuPrice = 2500;
            Core.EditMenu(menu);
            Assert.Equal(2500, Core.GetMenuList(category).Single().MenuPrice);
            // The menu page's edit window works on a copy: the dish changes only when saved.
            Core.IsEditModeWindow = true;
            Core.EditingMenuInfo = menu;
            var window = new QualaTix.ViewModels.MenuInfoEditWindowVM();
            window.MenuInfo.MenuName = "사이다";
            Assert.Equal("콜라", menu.MenuName);
            window.ButtonCommand.Execute("Edit");
            Core.IsEditModeWindow = false;
            Assert.Equal("사이다", Core.GetMenuList(category).Single().MenuName);

            Core.AddMenuOption(new MenuOptionGroup
            {
                MenuInfo = menu, MenuOptionGroupName = "사이즈", MenuOptionGroupRequireYn = true,
                MenuOption = new ObservableCollection<MenuOption> { new MenuOption { MenuOptionName = "1.5L", MenuOptionPrice = 1000 }, new MenuOption { MenuOptionName = "" } },
            });
            var group = Core.GetMenuOptionGroupList(menu).ShopMenuOptionGroup.Single();
            Assert.True(group.MenuOptionGroupRequireYn);
            Assert.Equal("1.5L", Core.GetMenuOptionGroupOptionList(group).Single().MenuOptionName);   // the blank option is not sent
            Core.IsEditModeWindow = true;
            Core.EditingMenuOptionGroup = group;
            new QualaTix.ViewModels.MenuOptionGroupEditWindowVM().MenuOptionGroup.MenuOptionGroupName = "크기";
            Core.IsEditModeWindow = false;
            Assert.Equal("사이즈", group.MenuOptionGroupName);
            group.MenuOptionGroupName = "용량";
            Core.EditMenuOption(group);
            Assert.Equal("용량", Core.GetMenuList(category).Single().ShopMenuOptionGroup.Single().MenuOptionGroupName);

            Core.DeleteMenuOption(group);
            Assert.Empty(Core.GetMenuOptionGroupList(menu).ShopMenuOptionGroup);
            Core.DeleteMenu(menu);
            Assert.Empty(Core.GetMenuList(category));
            Core.DeleteMenuCategory(category);
            Assert.Equal(2, Core.GetMenuCategory().Count);

            Assert.Equal("DUPLICATE_NAME", Refused(() => Core.AddMenuCategory("치킨")).Code);
        }

        [Fact]
        public void Customers_are_added_searched_paged_changed_and_deleted()
        {
            Assert.Equal(2, Core.GetCustomer(10).TotalCount);
            var customer = new Customer
            {
                CustomerName = "정새손", CustomerTelNo = "01088889999", CustomerJibunAddress = "서울 강남구 역삼동 823", CustomerMemo = "벨 누르지 않기",
                CustomerFirstUseDate = new DateTime(2025, 3, 20), CustomerLastUseDate = new DateTime(2025, 3, 20),
            };
            Core.AddOrEditCustomer(customer);

            var page = Core.GetCustomer(1);
            Assert.Equal(3, page.TotalCount);
            Assert.Equal("정새손", page.CustomerList.Single().CustomerName);   // newest use first, one a page
            var byName = Core.GetCustomer(new CustomersInfo { PerPage = 10, CustomerSearchKeyType = CustomerSearchKeyType.CustomerName }, "새손", 1);
            Assert.Equal("01088889999", byName.CustomerList.Single().CustomerTelNo);
            var byAddress = Core.GetCustomer(new CustomersInfo { PerPage = 10, CustomerSearchKeyType = CustomerSearchKeyType.Address }, "역삼동", 1);
            Assert.Equal(2, byAddress.TotalCount);

            customer.CustomerMemo = "문 앞";
            Core.AddOrEditCustomer(customer);
            Assert.Equal("문 앞", Core.GetCustomerForTelNo("01088889999").CustomerMemo);
            Assert.Equal(3, Core.GetCustomer(10).TotalCount);

            Core.DeleteCustomer(customer);
            Assert.Null(Core.GetCustomerForTelNo("01088889999"));
            Assert.Equal("NOT_FOUND", Refused(() => Core.DeleteCustomer(customer)).Code);
        }
    }
}
