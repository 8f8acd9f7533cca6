namespace QualaTix.Views.Properties
{
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Globalization;
	using System.Resources;
	using System.Runtime.CompilerServices;

	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("QualaTix.Views.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static Bitmap icon_baemin => (Bitmap)ResourceManager.GetObject("icon_baemin", resourceCulture);

		internal static Bitmap icon_baemin02 => (Bitmap)ResourceManager.GetObject("icon_baemin02", resourceCulture);

		internal static Bitmap icon_bell => (Bitmap)ResourceManager.GetObject("icon_bell", resourceCulture);

		internal static Bitmap icon_box_off => (Bitmap)ResourceManager.GetObject("icon_box_off", resourceCulture);

		internal static Bitmap icon_box_on => (Bitmap)ResourceManager.GetObject("icon_box_on", resourceCulture);

		internal static Bitmap icon_card => (Bitmap)ResourceManager.GetObject("icon_card", resourceCulture);

		internal static Bitmap icon_cash => (Bitmap)ResourceManager.GetObject("icon_cash", resourceCulture);

		internal static Bitmap icon_check => (Bitmap)ResourceManager.GetObject("icon_check", resourceCulture);

		internal static Bitmap icon_check01 => (Bitmap)ResourceManager.GetObject("icon_check01", resourceCulture);

		internal static Bitmap icon_check02 => (Bitmap)ResourceManager.GetObject("icon_check02", resourceCulture);

		internal static Bitmap icon_check03 => (Bitmap)ResourceManager.GetObject("icon_check03", resourceCulture);

		internal static Bitmap icon_check04 => (Bitmap)ResourceManager.GetObject("icon_check04", resourceCulture);

		internal static Bitmap icon_clip => (Bitmap)ResourceManager.GetObject("icon_clip", resourceCulture);

		internal static Bitmap icon_date => (Bitmap)ResourceManager.GetObject("icon_date", resourceCulture);

		internal static Bitmap icon_delivery => (Bitmap)ResourceManager.GetObject("icon_delivery", resourceCulture);

		internal static Bitmap icon_detail => (Bitmap)ResourceManager.GetObject("icon_detail", resourceCulture);

		internal static Bitmap icon_detail_off => (Bitmap)ResourceManager.GetObject("icon_detail_off", resourceCulture);

		internal static Bitmap icon_detail_on => (Bitmap)ResourceManager.GetObject("icon_detail_on", resourceCulture);

		internal static Bitmap icon_down => (Bitmap)ResourceManager.GetObject("icon_down", resourceCulture);

		internal static Bitmap icon_down02 => (Bitmap)ResourceManager.GetObject("icon_down02", resourceCulture);

		internal static Bitmap icon_down03 => (Bitmap)ResourceManager.GetObject("icon_down03", resourceCulture);

		internal static Bitmap icon_down04 => (Bitmap)ResourceManager.GetObject("icon_down04", resourceCulture);

		internal static Bitmap icon_etc01 => (Bitmap)ResourceManager.GetObject("icon_etc01", resourceCulture);

		internal static Bitmap icon_etc02 => (Bitmap)ResourceManager.GetObject("icon_etc02", resourceCulture);

		internal static Bitmap icon_eye_off => (Bitmap)ResourceManager.GetObject("icon_eye_off", resourceCulture);

		internal static Bitmap icon_eye_on => (Bitmap)ResourceManager.GetObject("icon_eye_on", resourceCulture);

		internal static Bitmap icon_interwork_baemin => (Bitmap)ResourceManager.GetObject("icon_interwork_baemin", resourceCulture);

		internal static Bitmap icon_interwork_v1 => (Bitmap)ResourceManager.GetObject("icon_interwork_v1", resourceCulture);

		internal static Bitmap icon_interwork_v2 => (Bitmap)ResourceManager.GetObject("icon_interwork_v2", resourceCulture);

		internal static Bitmap icon_kakao => (Bitmap)ResourceManager.GetObject("icon_kakao", resourceCulture);

		internal static Bitmap icon_keyboard => (Bitmap)ResourceManager.GetObject("icon_keyboard", resourceCulture);

		internal static Bitmap icon_left_duoble01 => (Bitmap)ResourceManager.GetObject("icon_left_duoble01", resourceCulture);

		internal static Bitmap icon_left01 => (Bitmap)ResourceManager.GetObject("icon_left01", resourceCulture);

		internal static Bitmap icon_memo => (Bitmap)ResourceManager.GetObject("icon_memo", resourceCulture);

		internal static Bitmap icon_message_off => (Bitmap)ResourceManager.GetObject("icon_message_off", resourceCulture);

		internal static Bitmap icon_message01 => (Bitmap)ResourceManager.GetObject("icon_message01", resourceCulture);

		internal static Bitmap icon_message02 => (Bitmap)ResourceManager.GetObject("icon_message02", resourceCulture);

		internal static Bitmap icon_message03 => (Bitmap)ResourceManager.GetObject("icon_message03", resourceCulture);

		internal static Bitmap icon_message04 => (Bitmap)ResourceManager.GetObject("icon_message04", resourceCulture);

		internal static Bitmap icon_more => (Bitmap)ResourceManager.GetObject("icon_more", resourceCulture);

		internal static Bitmap icon_nothing => (Bitmap)ResourceManager.GetObject("icon_nothing", resourceCulture);

		internal static Bitmap icon_notice => (Bitmap)ResourceManager.GetObject("icon_notice", resourceCulture);

		internal static Bitmap icon_notice_off => (Bitmap)ResourceManager.GetObject("icon_notice_off", resourceCulture);

		internal static Bitmap icon_notice_pin => (Bitmap)ResourceManager.GetObject("icon_notice_pin", resourceCulture);

		internal static Bitmap icon_off => (Bitmap)ResourceManager.GetObject("icon_off", resourceCulture);

		internal static Bitmap icon_order => (Bitmap)ResourceManager.GetObject("icon_order", resourceCulture);

		internal static Bitmap icon_orderhistory_off => (Bitmap)ResourceManager.GetObject("icon_orderhistory_off", resourceCulture);

		internal static Bitmap icon_orderlist_off => (Bitmap)ResourceManager.GetObject("icon_orderlist_off", resourceCulture);

		internal static Bitmap icon_packing => (Bitmap)ResourceManager.GetObject("icon_packing", resourceCulture);

		internal static Bitmap icon_pen => (Bitmap)ResourceManager.GetObject("icon_pen", resourceCulture);

		internal static Bitmap icon_picture => (Bitmap)ResourceManager.GetObject("icon_picture", resourceCulture);

		internal static Bitmap icon_pin_off => (Bitmap)ResourceManager.GetObject("icon_pin_off", resourceCulture);

		internal static Bitmap icon_pin_on => (Bitmap)ResourceManager.GetObject("icon_pin_on", resourceCulture);

		internal static Bitmap icon_popup_arrow => (Bitmap)ResourceManager.GetObject("icon_popup_arrow", resourceCulture);

		internal static Bitmap icon_popup_left_gray_arrow => (Bitmap)ResourceManager.GetObject("icon_popup_left_gray_arrow", resourceCulture);

		internal static Bitmap icon_popup_up_gray_arrow => (Bitmap)ResourceManager.GetObject("icon_popup_up_gray_arrow", resourceCulture);

		internal static Bitmap icon_prepay => (Bitmap)ResourceManager.GetObject("icon_prepay", resourceCulture);

		internal static Bitmap icon_question => (Bitmap)ResourceManager.GetObject("icon_question", resourceCulture);

		internal static Bitmap icon_quick_address_swap => (Bitmap)ResourceManager.GetObject("icon_quick_address_swap", resourceCulture);

		internal static Bitmap icon_receipt => (Bitmap)ResourceManager.GetObject("icon_receipt", resourceCulture);

		internal static Bitmap icon_receive_error => (Bitmap)ResourceManager.GetObject("icon_receive_error", resourceCulture);

		internal static Bitmap icon_receive_o => (Bitmap)ResourceManager.GetObject("icon_receive_o", resourceCulture);

		internal static Bitmap icon_receive_x => (Bitmap)ResourceManager.GetObject("icon_receive_x", resourceCulture);

		internal static Bitmap icon_reflash => (Bitmap)ResourceManager.GetObject("icon_reflash", resourceCulture);

		internal static Bitmap icon_remote => (Bitmap)ResourceManager.GetObject("icon_remote", resourceCulture);

		internal static Bitmap icon_right_duoble01 => (Bitmap)ResourceManager.GetObject("icon_right_duoble01", resourceCulture);

		internal static Bitmap icon_right01 => (Bitmap)ResourceManager.GetObject("icon_right01", resourceCulture);

		internal static Bitmap icon_search01 => (Bitmap)ResourceManager.GetObject("icon_search01", resourceCulture);

		internal static Bitmap icon_search02 => (Bitmap)ResourceManager.GetObject("icon_search02", resourceCulture);

		internal static Bitmap icon_send => (Bitmap)ResourceManager.GetObject("icon_send", resourceCulture);

		internal static Bitmap icon_setting => (Bitmap)ResourceManager.GetObject("icon_setting", resourceCulture);

		internal static Bitmap icon_setting01 => (Bitmap)ResourceManager.GetObject("icon_setting01", resourceCulture);

		internal static Bitmap icon_setting02 => (Bitmap)ResourceManager.GetObject("icon_setting02", resourceCulture);

		internal static Bitmap icon_shop => (Bitmap)ResourceManager.GetObject("icon_shop", resourceCulture);

		internal static Bitmap icon_simple => (Bitmap)ResourceManager.GetObject("icon_simple", resourceCulture);

		internal static Bitmap icon_simple_off => (Bitmap)ResourceManager.GetObject("icon_simple_off", resourceCulture);

		internal static Bitmap icon_simple_on => (Bitmap)ResourceManager.GetObject("icon_simple_on", resourceCulture);

		internal static Bitmap icon_statistics_off => (Bitmap)ResourceManager.GetObject("icon_statistics_off", resourceCulture);

		internal static Bitmap icon_statistics01 => (Bitmap)ResourceManager.GetObject("icon_statistics01", resourceCulture);

		internal static Bitmap icon_statistics02 => (Bitmap)ResourceManager.GetObject("icon_statistics02", resourceCulture);

		internal static Bitmap icon_talvirel128 => (Bitmap)ResourceManager.GetObject("icon_talvirel128", resourceCulture);

		internal static Bitmap icon_talvirel22 => (Bitmap)ResourceManager.GetObject("icon_talvirel22", resourceCulture);

		internal static Bitmap icon_up => (Bitmap)ResourceManager.GetObject("icon_up", resourceCulture);

		internal static Bitmap icon_up02 => (Bitmap)ResourceManager.GetObject("icon_up02", resourceCulture);

		internal static Bitmap icon_up03 => (Bitmap)ResourceManager.GetObject("icon_up03", resourceCulture);

		internal static Bitmap icon_volume => (Bitmap)ResourceManager.GetObject("icon_volume", resourceCulture);

		internal static Bitmap icon_warning01 => (Bitmap)ResourceManager.GetObject("icon_warning01", resourceCulture);

		internal static Bitmap icon_window_close => (Bitmap)ResourceManager.GetObject("icon_window_close", resourceCulture);

		internal static Bitmap icon_window_close_black => (Bitmap)ResourceManager.GetObject("icon_window_close_black", resourceCulture);

		internal static Bitmap icon_window_close_gray => (Bitmap)ResourceManager.GetObject("icon_window_close_gray", resourceCulture);

		internal static Bitmap icon_window_close_white => (Bitmap)ResourceManager.GetObject("icon_window_close_white", resourceCulture);

		internal static Bitmap icon_window_maximize => (Bitmap)ResourceManager.GetObject("icon_window_maximize", resourceCulture);

		internal static Bitmap icon_window_minimize => (Bitmap)ResourceManager.GetObject("icon_window_minimize", resourceCulture);

		internal static Bitmap icon_window_restore => (Bitmap)ResourceManager.GetObject("icon_window_restore", resourceCulture);

		internal static Bitmap icon_yogiyo => (Bitmap)ResourceManager.GetObject("icon_yogiyo", resourceCulture);

		internal static Bitmap icon_yogiyo02 => (Bitmap)ResourceManager.GetObject("icon_yogiyo02", resourceCulture);

		internal static Bitmap icon_zoom01 => (Bitmap)ResourceManager.GetObject("icon_zoom01", resourceCulture);

		internal static Bitmap icon_zoom02 => (Bitmap)ResourceManager.GetObject("icon_zoom02", resourceCulture);

		internal static Bitmap logo_talvirel => (Bitmap)ResourceManager.GetObject("logo_talvirel", resourceCulture);

		internal static Bitmap logo_talvirel_widget => (Bitmap)ResourceManager.GetObject("logo_talvirel_widget", resourceCulture);

		internal static Bitmap progress_login_download => (Bitmap)ResourceManager.GetObject("progress_login_download", resourceCulture);

		internal Resources()
		{
		}
	}
}
