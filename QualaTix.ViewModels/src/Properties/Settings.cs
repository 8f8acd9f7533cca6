// Settings of the view models (user-scoped, saved in the user's config file). Server addresses
// default to this machine: ApiReleaseAddress and the map addresses point at the API stand-in.
// Object-valued settings are stored as XML and default to empty objects, since callers use them
// without a null check.
namespace QualaTix.ViewModels.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so reads and writes are serialized across threads. There
        /// is one shared instance for the whole process, created when the type is first used.
        /// </summary>
        private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        /// <summary>
        /// Every caller gets this same instance. A value assigned on one screen is visible to all
        /// others at once, but reaches the config file only when Save is called.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// User-scoped settings can be written at run time and saved per user. Application-scoped
        /// ones would be read-only.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"http://127.0.0.1:5080")]
        public string ApiReleaseAddress
        {
            // The indexer returns object, and the cast assumes the stored value has the declared
            // type. Every property below relies on the same assumption.
            get { return (string)this["ApiReleaseAddress"]; }
            set { this["ApiReleaseAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"http://127.0.0.1:5080/map")]
        public string MapDevAddress
        {
            // MapDevAddress, MapReleaseAddress and MapUrl share one default value, so they differ
            // only once a user value is saved for one of them.
            get { return (string)this["MapDevAddress"]; }
            set { this["MapDevAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"http://127.0.0.1:5080/map")]
        public string MapReleaseAddress
        {
            get { return (string)this["MapReleaseAddress"]; }
            set { this["MapReleaseAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"http://127.0.0.1:5080/map")]
        public string MapUrl
        {
            get { return (string)this["MapUrl"]; }
            set { this["MapUrl"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"QualaTix.UpdateManager.exe")]
        public string UpdateManagerName
        {
            // The default is a bare file name with no directory part.
            get { return (string)this["UpdateManagerName"]; }
            set { this["UpdateManagerName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"QualaTix.KtCallManager.exe")]
        public string CalrevioCallManagerName
        {
            get { return (string)this["CalrevioCallManagerName"]; }
            set { this["CalrevioCallManagerName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"KtCallManager")]
        public string KtCallManagerServiceName
        {
            get { return (string)this["KtCallManagerServiceName"]; }
            set { this["KtCallManagerServiceName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"8733")]
        public int KtCallManagerServicePort
        {
            // The default text is converted to int when the setting is first read, so it must stay
            // a valid integer literal.
            get { return (int)this["KtCallManagerServicePort"]; }
            set { this["KtCallManagerServicePort"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string LoginId
        {
            get { return (string)this["LoginId"]; }
            set { this["LoginId"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string LoginPassword
        {
            get { return (string)this["LoginPassword"]; }
            set { this["LoginPassword"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string DefaultWord
        {
            get { return (string)this["DefaultWord"]; }
            set { this["DefaultWord"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsSaveLoginData
        {
            // Bool defaults are parsed from "True" or "False", so these texts must stay valid bool
            // literals.
            get { return (bool)this["IsSaveLoginData"]; }
            set { this["IsSaveLoginData"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsAutoLogin
        {
            get { return (bool)this["IsAutoLogin"]; }
            set { this["IsAutoLogin"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUpgrade
        {
            // This defaults to false like the other flags, and nothing in this class changes it.
            get { return (bool)this["IsUpgrade"]; }
            set { this["IsUpgrade"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string LastLogoLoginPath
        {
            get { return (string)this["LastLogoLoginPath"]; }
            set { this["LastLogoLoginPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string LastLoginBgColor
        {
            get { return (string)this["LastLoginBgColor"]; }
            set { this["LastLoginBgColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseMenu
        {
            get { return (bool)this["IsUseMenu"]; }
            set { this["IsUseMenu"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseOneClickReceive
        {
            get { return (bool)this["IsUseOneClickReceive"]; }
            set { this["IsUseOneClickReceive"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string OriginText
        {
            get { return (string)this["OriginText"]; }
            set { this["OriginText"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<PrinterInfo />")]
        public global::QualaTix.Models.PrinterInfo PrinterInfo01
        {
            // The XML default deserializes to a PrinterInfo with its field defaults, not null.
            // SetPrinterInfoLists reads .Model from each slot without a null check and relies on
            // this.
            get { return (global::QualaTix.Models.PrinterInfo)this["PrinterInfo01"]; }
            // PrintSettingVM writes this on the slot 1 test and on Save. Only Settings.Save
            // persists it.
            set { this["PrinterInfo01"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<PrinterInfo />")]
        public global::QualaTix.Models.PrinterInfo PrinterInfo02
        {
            // Same rules as slot 1: the default is an empty object, written by the slot 2 test and
            // by Save.
            get { return (global::QualaTix.Models.PrinterInfo)this["PrinterInfo02"]; }
            set { this["PrinterInfo02"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<PrinterInfo />")]
        public global::QualaTix.Models.PrinterInfo PrinterInfo03
        {
            // Same rules as slot 1, for slot 3.
            get { return (global::QualaTix.Models.PrinterInfo)this["PrinterInfo03"]; }
            set { this["PrinterInfo03"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<PrinterInfo />")]
        public global::QualaTix.Models.PrinterInfo PrinterInfo04
        {
            // Same rules as slot 1, for slot 4.
            get { return (global::QualaTix.Models.PrinterInfo)this["PrinterInfo04"]; }
            set { this["PrinterInfo04"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo EltimaPrinterInfo01
        {
            // Like the other XML objects, this defaults to an empty instance rather than null.
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["EltimaPrinterInfo01"]; }
            set { this["EltimaPrinterInfo01"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo EltimaPrinterInfo02
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["EltimaPrinterInfo02"]; }
            set { this["EltimaPrinterInfo02"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo EltimaPrinterInfo03
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["EltimaPrinterInfo03"]; }
            set { this["EltimaPrinterInfo03"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo EltimaPrinterInfo04
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["EltimaPrinterInfo04"]; }
            set { this["EltimaPrinterInfo04"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo HhdPrinterInfo01
        {
            // These four slots follow the same XML rules as the Eltima slots above, each
            // defaulting to an empty InterworkPrinterInfo.
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["HhdPrinterInfo01"]; }
            set { this["HhdPrinterInfo01"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo HhdPrinterInfo02
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["HhdPrinterInfo02"]; }
            set { this["HhdPrinterInfo02"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo HhdPrinterInfo03
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["HhdPrinterInfo03"]; }
            set { this["HhdPrinterInfo03"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo HhdPrinterInfo04
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["HhdPrinterInfo04"]; }
            set { this["HhdPrinterInfo04"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo VirtualPrinterInfo01
        {
            // These four slots use the same XML default and type as the other interwork printer
            // slots.
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["VirtualPrinterInfo01"]; }
            set { this["VirtualPrinterInfo01"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo VirtualPrinterInfo02
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["VirtualPrinterInfo02"]; }
            set { this["VirtualPrinterInfo02"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo VirtualPrinterInfo03
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["VirtualPrinterInfo03"]; }
            set { this["VirtualPrinterInfo03"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<InterworkPrinterInfo />")]
        public global::QualaTix.Interwork.Models.InterworkPrinterInfo VirtualPrinterInfo04
        {
            get { return (global::QualaTix.Interwork.Models.InterworkPrinterInfo)this["VirtualPrinterInfo04"]; }
            set { this["VirtualPrinterInfo04"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseKTCallManager
        {
            get { return (bool)this["IsUseKTCallManager"]; }
            set { this["IsUseKTCallManager"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string KTUserID
        {
            get { return (string)this["KTUserID"]; }
            set { this["KTUserID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string KTUserPassword
        {
            get { return (string)this["KTUserPassword"]; }
            set { this["KTUserPassword"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseCIDEquipment
        {
            get { return (bool)this["IsUseCIDEquipment"]; }
            set { this["IsUseCIDEquipment"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string CIDEquipmentPort
        {
            get { return (string)this["CIDEquipmentPort"]; }
            set { this["CIDEquipmentPort"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"SelectTarget")]
        public global::QualaTix.Interwork.Models.CidEquipmentType CIDEquipmentTarget
        {
            get { return (global::QualaTix.Interwork.Models.CidEquipmentType)this["CIDEquipmentTarget"]; }
            set { this["CIDEquipmentTarget"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsStatisticsIso
        {
            get { return (bool)this["IsStatisticsIso"]; }
            set { this["IsStatisticsIso"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"SystemVolume")]
        public global::QualaTix.Models.SoundVolumeType SoundVolumeType
        {
            // The default is parsed by the member name SystemVolume, so that enum member must keep
            // its name.
            get { return (global::QualaTix.Models.SoundVolumeType)this["SoundVolumeType"]; }
            set { this["SoundVolumeType"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<ArrayOfSettingData />")]
        public global::System.Collections.Generic.List<global::QualaTix.Models.SettingData> AlarmSoundList
        {
            get { return (global::System.Collections.Generic.List<global::QualaTix.Models.SettingData>)this["AlarmSoundList"]; }
            set { this["AlarmSoundList"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<ArrayOfTtsSetting />")]
        public global::System.Collections.Generic.List<global::QualaTix.Models.TtsSetting> TtsSoundList
        {
            // The default is an empty list, for the same reason as AlarmSoundList. The root name
            // must track the TtsSetting type name.
            get { return (global::System.Collections.Generic.List<global::QualaTix.Models.TtsSetting>)this["TtsSoundList"]; }
            set { this["TtsSoundList"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"100")]
        public int AlarmVolumeValue
        {
            // The default is 100, and nothing in this class limits the range of the value.
            get { return (int)this["AlarmVolumeValue"]; }
            set { this["AlarmVolumeValue"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"100")]
        public int TtsVolumeValue
        {
            get { return (int)this["TtsVolumeValue"]; }
            set { this["TtsVolumeValue"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"0")]
        public int TtsSpeedValue
        {
            // The default is 0, and nothing in this class limits the range of the value.
            get { return (int)this["TtsSpeedValue"]; }
            set { this["TtsSpeedValue"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"NoticeReadInfo.txt")]
        public string NoticeReadInfoFileName
        {
            // The default is a bare file name with no directory part.
            get { return (string)this["NoticeReadInfoFileName"]; }
            set { this["NoticeReadInfoFileName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseInterworkBaemin
        {
            get { return (bool)this["IsUseInterworkBaemin"]; }
            set { this["IsUseInterworkBaemin"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseYogiyoLogin
        {
            get { return (bool)this["IsUseYogiyoLogin"]; }
            set { this["IsUseYogiyoLogin"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseInterworkPrint
        {
            get { return (bool)this["IsUseInterworkPrint"]; }
            set { this["IsUseInterworkPrint"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseSncDeliveryShop
        {
            get { return (bool)this["IsUseSncDeliveryShop"]; }
            set { this["IsUseSncDeliveryShop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string YogiyoId
        {
            get { return (string)this["YogiyoId"]; }
            set { this["YogiyoId"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string YogiyoPassword
        {
            get { return (string)this["YogiyoPassword"]; }
            set { this["YogiyoPassword"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string YogiyoUid
        {
            get { return (string)this["YogiyoUid"]; }
            set { this["YogiyoUid"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string BaeminSignKey
        {
            get { return (string)this["BaeminSignKey"]; }
            set { this["BaeminSignKey"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Simple")]
        public global::QualaTix.Models.OrderListShowType OrderListShowType
        {
            // The default is parsed by the member name Simple.
            get { return (global::QualaTix.Models.OrderListShowType)this["OrderListShowType"]; }
            set { this["OrderListShowType"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<OrderStateFilter />")]
        public global::QualaTix.Models.OrderStateFilter OrderHistoryOrderStateFilter
        {
            get { return (global::QualaTix.Models.OrderStateFilter)this["OrderHistoryOrderStateFilter"]; }
            set { this["OrderHistoryOrderStateFilter"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<PaymentTypeFilter />")]
        public global::QualaTix.Models.PaymentTypeFilter OrderHistoryPaymentTypeFilter
        {
            get { return (global::QualaTix.Models.PaymentTypeFilter)this["OrderHistoryPaymentTypeFilter"]; }
            set { this["OrderHistoryPaymentTypeFilter"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<OrderRouteFilter />")]
        public global::QualaTix.Models.OrderRouteFilter OrderHistoryOrderRouteFilter
        {
            get { return (global::QualaTix.Models.OrderRouteFilter)this["OrderHistoryOrderRouteFilter"]; }
            set { this["OrderHistoryOrderRouteFilter"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<ArrayOfMemoData />")]
        public global::System.Collections.Generic.List<global::QualaTix.Models.MemoData> DeliveryMemoList
        {
            // The default is an empty list. The delivery and takeout memos are kept as separate
            // lists with the same element type.
            get { return (global::System.Collections.Generic.List<global::QualaTix.Models.MemoData>)this["DeliveryMemoList"]; }
            set { this["DeliveryMemoList"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<ArrayOfMemoData />")]
        public global::System.Collections.Generic.List<global::QualaTix.Models.MemoData> TakeoutMemoList
        {
            get { return (global::System.Collections.Generic.List<global::QualaTix.Models.MemoData>)this["TakeoutMemoList"]; }
            set { this["TakeoutMemoList"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<ArrayOfBuildingFilterData />")]
        public global::System.Collections.Generic.List<global::QualaTix.Models.BuildingFilterData> BuildingFilterDataList
        {
            // The default is an empty list. The ArrayOfBuildingFilterData root must match the
            // BuildingFilterData type name.
            get { return (global::System.Collections.Generic.List<global::QualaTix.Models.BuildingFilterData>)this["BuildingFilterDataList"]; }
            set { this["BuildingFilterDataList"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool IsUseTakeOut
        {
            // IsUseTakeOut and IsUseSelfDelivery are the only flags here that default to true.
            get { return (bool)this["IsUseTakeOut"]; }
            set { this["IsUseTakeOut"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool IsUseSelfDelivery
        {
            get { return (bool)this["IsUseSelfDelivery"]; }
            set { this["IsUseSelfDelivery"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool IsUseOrderCookAfterCall
        {
            get { return (bool)this["IsUseOrderCookAfterCall"]; }
            set { this["IsUseOrderCookAfterCall"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Cash")]
        public string DefaultOrderFoodPaymentType
        {
            // This is held as plain text rather than an enum, so nothing here checks it against
            // the payment types.
            get { return (string)this["DefaultOrderFoodPaymentType"]; }
            set { this["DefaultOrderFoodPaymentType"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"01/01/0001 00:00:00")]
        public global::System.DateTime TodayNoShowDate
        {
            get { return (global::System.DateTime)this["TodayNoShowDate"]; }
            set { this["TodayNoShowDate"] = value; }
        }
    }
}
