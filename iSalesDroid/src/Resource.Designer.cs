#pragma warning disable 1591

namespace iSalesDroid {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Color {
			
			public const int actionbar_background_end = 2130968577;
			
			public const int actionbar_background_item_end = 2130968579;
			
			public const int actionbar_background_item_pressed_end = 2130968581;
			
			public const int actionbar_background_item_pressed_start = 2130968580;
			
			public const int actionbar_background_item_start = 2130968578;
			
			public const int actionbar_background_start = 2130968576;
			
			public const int black = 2130968583;
			
			public const int black_white = 2130968595;
			
			public const int blue_white = 2130968596;
			
			public const int boxes = 2130968605;
			
			public const int darkdarkblue = 2130968606;
			
			public const int darkgreen = 2130968607;
			
			public const int divider_color = 2130968593;
			
			public const int divider_color2 = 2130968594;
			
			public const int general_background_color = 2130968592;
			
			public const int gray = 2130968586;
			
			public const int gray_white = 2130968597;
			
			public const int green_white = 2130968598;
			
			public const int group_item_text_color = 2130968591;
			
			public const int list_item_border = 2130968587;
			
			public const int list_item_focused_center = 2130968589;
			
			public const int list_item_focused_end = 2130968590;
			
			public const int list_item_focused_start = 2130968588;
			
			public const int pelnonex_blue = 2130968608;
			
			public const int pelnonex_gold_text = 2130968609;
			
			public const int radio_colors = 2130968599;
			
			public const int red = 2130968585;
			
			public const int red_white = 2130968600;
			
			public const int text_selector_black_white = 2130968601;
			
			public const int text_selector_blue_white = 2130968602;
			
			public const int text_selector_white_black = 2130968603;
			
			public const int text_shadow_selector = 2130968604;
			
			public const int transparent = 2130968582;
			
			public const int units = 2130968610;
			
			public const int white = 2130968584;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Dimension {
			
			public const int actionbar_height = 2131034112;
			
			public const int actionbar_item_height = 2131034113;
			
			public const int actionbar_item_width = 2131034114;
			
			public const int badge_item = 2131034127;
			
			public const int button_item = 2131034128;
			
			public const int default_button_font = 2131034129;
			
			public const int default_font = 2131034125;
			
			public const int list_item_border_width = 2131034115;
			
			public const int list_item_padding_bottom = 2131034117;
			
			public const int list_item_padding_left = 2131034118;
			
			public const int list_item_padding_right = 2131034119;
			
			public const int list_item_padding_top = 2131034116;
			
			public const int list_item_radius = 2131034120;
			
			public const int list_item_radius_left_bottom = 2131034122;
			
			public const int list_item_radius_left_top = 2131034121;
			
			public const int list_item_radius_right_bottom = 2131034124;
			
			public const int list_item_radius_right_top = 2131034123;
			
			public const int listview_subitem = 2131034126;
			
			public const int login_table_padding = 2131034130;
			
			public const int login_table_row_space = 2131034131;
			
			public const int login_textbox_width = 2131034132;
			
			public const int main_columnWidth = 2131034133;
			
			public const int main_iconSize = 2131034134;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int actionbar_background = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ActionBarButton = 2130837505;
			
			// aapt resource value: 0x7f02009a
			public const int ActivityHeaderOtherFunctions = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int alert = 2130837659;
			
			// aapt resource value: 0x7f020002
			public const int arrow_gray = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int arrow_gray2 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int arrow_selector = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int arrow_white = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int background_login = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int badge = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int badge1 = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int badge2 = 2130837513;
			
			// aapt resource value: 0x7f02009c
			public const int Banner = 2130837660;
			
			// aapt resource value: 0x7f02000a
			public const int barcode = 2130837514;
			
			// aapt resource value: 0x7f02009d
			public const int bottommainlist_item_background = 2130837661;
			
			// aapt resource value: 0x7f02000b
			public const int button_bg_blue = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int button_bg_green = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int button_bg_orange = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int button_bg_pink = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int button_bg_red = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int button_blue = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int button_item = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int button_photo = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int button_save = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int carbon_fibre = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int cart = 2130837525;
			
			// aapt resource value: 0x7f02009e
			public const int cart_background = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int cart_freeitem_background = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int Category = 2130837664;
			
			// aapt resource value: 0x7f020016
			public const int category = 2130837526;
			
			// aapt resource value: 0x7f0200a1
			public const int check = 2130837665;
			
			// aapt resource value: 0x7f020017
			public const int clear = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int close = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int collection = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int customerInfo = 2130837530;
			
			// aapt resource value: 0x7f0200a2
			public const int customers_icon = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int DailySales = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int defselector_center = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int discount_cart_background = 2130837669;
			
			// aapt resource value: 0x7f02001b
			public const int divider = 2130837531;
			
			// aapt resource value: 0x7f0200a6
			public const int Document = 2130837670;
			
			// aapt resource value: 0x7f02001c
			public const int download = 2130837532;
			
			// aapt resource value: 0x7f0200a7
			public const int EltatiaLogo = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int Error = 2130837672;
			
			// aapt resource value: 0x7f02001d
			public const int expandable_group_indicator_max_black = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int expandable_group_indicator_max_white = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int expandable_group_indicator_min_black = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int expandable_group_indicator_min_white = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int expandable_group_indicator_selector = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int expandable_group_item = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int ExpandableGroup = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int expander_ic_maximized = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int expander_ic_minimized = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int fadein = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int fadeout = 2130837543;
			
			// aapt resource value: 0x7f0200a9
			public const int Failed = 2130837673;
			
			// aapt resource value: 0x7f020028
			public const int favorite_product = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int focused_item_text = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int focused_subitem_text = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int global = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int green = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int HeaderItem = 2130837549;
			
			// aapt resource value: 0x7f0200aa
			public const int ic_add = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int ic_basket = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int ic_products = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int ic_settings_b = 2130837677;
			
			// aapt resource value: 0x7f02002e
			public const int Icon = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int icon_required = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int icon_task_finish = 2130837552;
			
			// aapt resource value: 0x7f0200ae
			public const int Information = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int information = 2130837679;
			
			// aapt resource value: 0x7f020031
			public const int iSales = 2130837553;
			
			// aapt resource value: 0x7f0200b0
			public const int ISales_CustomerInfo = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int ISales_CustomerInventory = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int isales_icon_color = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int ISales_MemAudit = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int ISales_MemOrder = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int ISales_Message = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int ISales_Order = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int ISales_Reports = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int ISales_Settings = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int ISales_Survey = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int ISales_Sync = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int ISales_Visit = 2130837691;
			
			// aapt resource value: 0x7f020032
			public const int iSalesText = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int item_bg_selector = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int item_first_bg_selector = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int item_last_bg_selector = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int item_last_bg_selector_for_error = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int item_one_bg_selector = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int item_selector = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int item_selector2 = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int item_selector_discount = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int item_selector_favorite = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int item_selector_free = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int item_selector_has_order = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int item_selector_visited = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int ListFirstItem = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int ListItem = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int ListItemSeperator = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int ListLastItem = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int ListOneItem = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int ListViewFirstItem = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int ListViewItem = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int ListViewLastItem = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int ListViewOneItem = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int main_customerInfo = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int main_customerInfo2 = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int main_inventoryCounting = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int main_inventoryCounting2 = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int main_mem2 = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int main_memAudit = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int main_memOrder = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int main_message = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int main_message2 = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int main_multimedia2 = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int main_order = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int main_order2 = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int main_report = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int main_report2 = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int main_setting2 = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int main_settings = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int main_survey = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int main_survey2 = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int main_sync = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int main_sync2 = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int main_visit = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int main_visit2 = 2130837597;
			
			// aapt resource value: 0x7f0200bc
			public const int mainlist_item_background = 2130837692;
			
			// aapt resource value: 0x7f02005e
			public const int MemGridSelector1 = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int MemGridSelector2 = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int Menu = 2130837600;
			
			// aapt resource value: 0x7f0200bd
			public const int minus = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int nav_customers = 2130837694;
			
			// aapt resource value: 0x7f020061
			public const int navigation_arrow = 2130837601;
			
			// aapt resource value: 0x7f0200bf
			public const int navitemlist_bg_full = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int navitemlist_bottom = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int navitemlist_center = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int navitemlist_circle = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int navitemlist_top = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int notification_done = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int notification_error = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int notification_information = 2130837702;
			
			// aapt resource value: 0x7f020062
			public const int ok = 2130837602;
			
			// aapt resource value: 0x7f0200c7
			public const int Order = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int Penetration = 2130837704;
			
			// aapt resource value: 0x7f020063
			public const int planogram = 2130837603;
			
			// aapt resource value: 0x7f0200c9
			public const int Printer = 2130837705;
			
			// aapt resource value: 0x7f020064
			public const int printer = 2130837604;
			
			// aapt resource value: 0x7f0200ca
			public const int Product = 2130837706;
			
			// aapt resource value: 0x7f020065
			public const int product = 2130837605;
			
			// aapt resource value: 0x7f0200cb
			public const int ProgressBar = 2130837707;
			
			// aapt resource value: 0x7f020066
			public const int promo = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int quantity = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int red = 2130837608;
			
			// aapt resource value: 0x7f0200cc
			public const int remove = 2130837708;
			
			// aapt resource value: 0x7f020069
			public const int report_category_brand = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int report_daily_sales = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int report_document = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int report_order = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int report_penetration = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int report_product = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int report_product2 = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int report_route_kpi = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int report_stock = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int rightarrow = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int round = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int round_layout = 2130837620;
			
			// aapt resource value: 0x7f0200cd
			public const int RouteKpi = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int row_gray_selector = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int sales = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int search_row = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int search_row_ordersent = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int search_row_visited = 2130837714;
			
			// aapt resource value: 0x7f020075
			public const int segment_button = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int segment_grey = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int segment_grey_focus = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int segment_grey_press = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int segment_radio_grey_left = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int segment_radio_grey_left_focus = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int segment_radio_grey_left_press = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int segment_radio_grey_middle = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int segment_radio_grey_middle_focus = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int segment_radio_grey_middle_press = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int segment_radio_grey_right = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int segment_radio_grey_right_focus = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int segment_radio_grey_right_press = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int segment_radio_left = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int segment_radio_middle = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int segment_radio_right = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int segment_radio_white_left = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int segment_radio_white_left_focus = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int segment_radio_white_left_press = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int segment_radio_white_middle = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int segment_radio_white_middle_focus = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int segment_radio_white_middle_press = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int segment_radio_white_right = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int segment_radio_white_right_focus = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int segment_radio_white_right_press = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int segment_white = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int segment_white_focus = 2130837647;
			
			// aapt resource value: 0x7f0200d3
			public const int selector_navigationlist_cell_allborder = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int selector_navigationlist_cell_bottomborder = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int selector_navigationlist_cell_noborder = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int selector_navigationlist_cell_topborder = 2130837718;
			
			// aapt resource value: 0x7f020090
			public const int SeperatorItem = 2130837648;
			
			// aapt resource value: 0x7f0200d7
			public const int slide_in_top = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int slide_out_top = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int Stock = 2130837721;
			
			// aapt resource value: 0x7f020091
			public const int survey_question_item = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int survey_question_item_content = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int survey_question_item_header = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int textview_borderless = 2130837652;
			
			// aapt resource value: 0x7f0200da
			public const int Tick = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int topmainlist_item_background = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int transparent = 2130837724;
			
			// aapt resource value: 0x7f020095
			public const int upload = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int visited = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int visited2 = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int visited_default = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int visited_pressed = 2130837657;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			public const int accounting_history_invoice_mtdebit = 2131296501;
			
			public const int accounting_history_payment_mtcredit = 2131296502;
			
			public const int ActionBar = 2131296416;
			
			public const int ActionBarItem = 2131296266;
			
			public const int AdapterOrderProduct_CurrentlyCounted = 2131296503;
			
			public const int AdapterOrderProduct_Visit1 = 2131296504;
			
			public const int AdapterOrderProduct_Visit1Order = 2131296505;
			
			public const int AdapterOrderProduct_Visit1Stock = 2131296506;
			
			public const int AdapterOrderProduct_Visit2 = 2131296507;
			
			public const int AdapterOrderProduct_Visit2Order = 2131296508;
			
			public const int AdapterOrderProduct_Visit2Stock = 2131296509;
			
			public const int AdapterOrderProduct_Visit3 = 2131296510;
			
			public const int AdapterOrderProduct_Visit3Order = 2131296511;
			
			public const int AdapterOrderProduct_Visit3Stock = 2131296512;
			
			public const int AdapterOrderProduct_VisitAverage = 2131296513;
			
			public const int AnswerContainer = 2131296514;
			
			public const int BarLogo = 2131296262;
			
			public const int BarProgress = 2131296265;
			
			public const int BarTitle = 2131296263;
			
			public const int btn_cancel = 2131296515;
			
			public const int btn_save = 2131296516;
			
			public const int btnAuditDetail_addEquipment = 2131296517;
			
			public const int ButtonShowReportParameters = 2131296518;
			
			public const int cellImage = 2131296519;
			
			public const int cellInfo = 2131296520;
			
			public const int cellTitle = 2131296521;
			
			public const int chk_warehouse = 2131296522;
			
			public const int chkAuditDetail_isRepairRequired = 2131296523;
			
			public const int chkAuditDetail_isRoundoutRequired = 2131296524;
			
			public const int Container = 2131296264;
			
			public const int btn0 = 2131296340;
			
			public const int btn1 = 2131296330;
			
			public const int btn2 = 2131296331;
			
			public const int btn3 = 2131296332;
			
			public const int btn4 = 2131296333;
			
			public const int btn5 = 2131296334;
			
			public const int btn6 = 2131296335;
			
			public const int btn7 = 2131296336;
			
			public const int btn8 = 2131296337;
			
			public const int btn9 = 2131296338;
			
			public const int btnAddEquipment = 2131296376;
			
			public const int btnAddNew = 2131296375;
			
			public const int btnBack = 2131296341;
			
			public const int btnBarcode = 2131296369;
			
			public const int btnCancel = 2131296342;
			
			public const int btnCheck = 2131296370;
			
			public const int btnDot = 2131296339;
			
			public const int btnFinalize = 2131296500;
			
			public const int btnLogin = 2131296360;
			
			public const int btnOK = 2131296343;
			
			public const int btnPrepareReport = 2131296476;
			
			public const int btnReceiveGps = 2131296277;
			
			public const int btnRefresh = 2131296457;
			
			public const int btnSave = 2131296269;
			
			public const int btnShipment = 2131296397;
			
			public const int btnStartProcess = 2131296492;
			
			public const int btnTestPrinter = 2131296470;
			
			public const int btnVisit = 2131296279;
			
			public const int chkCheck = 2131296272;
			
			public const int chkDisplayCounted = 2131296289;
			
			public const int chkDisplayOnlyExistingProducts = 2131296419;
			
			public const int chkGroupByDate = 2131296302;
			
			public const int chkRepairRequired = 2131296387;
			
			public const int chkRoundoutRequired = 2131296388;
			
			public const int chkWarehouse = 2131296474;
			
			public const int CustomerInventory_Brand = 2131296525;
			
			public const int CustomerInventory_Category = 2131296526;
			
			public const int CustomerInventory_DisplayCounted = 2131296527;
			
			public const int CustomerInventory_List = 2131296528;
			
			public const int CustomerInventory_Save = 2131296529;
			
			public const int CustomerInventory_Size = 2131296530;
			
			public const int elvwMain = 2131296308;
			
			public const int GrdMain = 2131296531;
			
			public const int grdMain = 2131296365;
			
			public const int header_1_text1 = 2131296532;
			
			public const int header_2_text1 = 2131296533;
			
			public const int holder = 2131296534;
			
			public const int imgArrow = 2131296321;
			
			public const int imgClear = 2131296324;
			
			public const int imgFavorite = 2131296442;
			
			public const int imgIcon = 2131296270;
			
			public const int imgImage1 = 2131296346;
			
			public const int imgIndicator = 2131296319;
			
			public const int imgLogo = 2131296478;
			
			public const int imgPrinter = 2131296472;
			
			public const int imgText = 2131296479;
			
			public const int infoRowCellLayout = 2131296535;
			
			public const int infoRowCellText1 = 2131296536;
			
			public const int infoRowCellText2 = 2131296537;
			
			public const int iSales_btnSave = 2131296538;
			
			public const int layInvoicePrinter = 2131296458;
			
			public const int layPrinterImage = 2131296471;
			
			public const int layRefreshButton = 2131296456;
			
			public const int layReportPrinter = 2131296464;
			
			public const int laySaveButton = 2131296473;
			
			public const int layTestPrinter = 2131296467;
			
			public const int layTestPrinterButton = 2131296469;
			
			public const int layWaybillPrinter = 2131296461;
			
			public const int lbInventory = 2131296404;
			
			public const int lbl_basket_total = 2131296539;
			
			public const int lbl_discount_amount = 2131296540;
			
			public const int lbl_gross_amount = 2131296541;
			
			public const int lbl_total_cases = 2131296542;
			
			public const int lbl_total_sku = 2131296543;
			
			public const int lbl_vat_amount = 2131296544;
			
			public const int lblAddress = 2131296316;
			
			public const int lblBarcode = 2131296372;
			
			public const int lblBrand = 2131296284;
			
			public const int lblBusiness = 2131296400;
			
			public const int lblCases = 2131296432;
			
			public const int lblCasesAmount = 2131296433;
			
			public const int lblCategory = 2131296283;
			
			public const int lblChannel = 2131296315;
			
			public const int lblClearUserInfo = 2131296362;
			
			public const int lblComment = 2131296366;
			
			public const int lblDate = 2131296257;
			
			public const int lblDebit = 2131296260;
			
			public const int lblDefinition = 2131296271;
			
			public const int lblDiscount = 2131296426;
			
			public const int lblDiscountAmount = 2131296427;
			
			public const int lblDocNumber = 2131296259;
			
			public const int lblFail = 2131296498;
			
			public const int lblGross = 2131296424;
			
			public const int lblGrossAmount = 2131296425;
			
			public const int lblGroup = 2131296317;
			
			public const int lblInformation = 2131296364;
			
			public const int lblInvoicePrinter = 2131296459;
			
			public const int lblLast = 2131296443;
			
			public const int lblLogo = 2131296385;
			
			public const int lblMenge1 = 2131296545;
			
			public const int lblMenge2 = 2131296546;
			
			public const int lblMenge3 = 2131296547;
			
			public const int lblMenge4 = 2131296548;
			
			public const int lblMessage = 2131296412;
			
			public const int lblModel = 2131296383;
			
			public const int lblName = 2131296496;
			
			public const int lblNetumsatz = 2131296549;
			
			public const int lblNotes = 2131296398;
			
			public const int lblPassword = 2131296357;
			
			public const int lblProblem = 2131296378;
			
			public const int lblProduct = 2131296437;
			
			public const int lblProductName = 2131296291;
			
			public const int lblProposed = 2131296444;
			
			public const int lblQuantity = 2131296300;
			
			public const int lblQuantity1 = 2131296299;
			
			public const int lblQuantity2 = 2131296298;
			
			public const int lblQuantity3 = 2131296297;
			
			public const int lblQuantity4 = 2131296296;
			
			public const int lblQuestion = 2131296483;
			
			public const int lblReportPrinter = 2131296465;
			
			public const int lblSave = 2131296320;
			
			public const int lblSerial = 2131296380;
			
			public const int lblServerUrl = 2131296488;
			
			public const int lblShipment = 2131296396;
			
			public const int lblSize = 2131296285;
			
			public const int lblSku = 2131296434;
			
			public const int lblSkuAmount = 2131296435;
			
			public const int lblStock = 2131296441;
			
			public const int lblSuccess = 2131296497;
			
			public const int lblText = 2131296268;
			
			public const int lblText1 = 2131296438;
			
			public const int lblText2 = 2131296439;
			
			public const int lblText3 = 2131296440;
			
			public const int lblTextInfo = 2131296281;
			
			public const int lblTitle = 2131296314;
			
			public const int lblTitle1 = 2131296273;
			
			public const int lblTitle2 = 2131296275;
			
			public const int lblTotal = 2131296430;
			
			public const int lblTotalAmount = 2131296431;
			
			public const int lblType = 2131296402;
			
			public const int lblUnclosed = 2131296258;
			
			public const int lblUnit = 2131296328;
			
			public const int lblUsername = 2131296354;
			
			public const int lblValue1 = 2131296274;
			
			public const int lblValue2 = 2131296276;
			
			public const int lblVat = 2131296428;
			
			public const int lblVatAmount = 2131296429;
			
			public const int lblWaybillPrinter = 2131296462;
			
			public const int lblWeek1 = 2131296295;
			
			public const int lblWeek2 = 2131296294;
			
			public const int lblWeek3 = 2131296293;
			
			public const int lblWeek4 = 2131296292;
			
			public const int lblWoche1 = 2131296550;
			
			public const int lblWoche2 = 2131296551;
			
			public const int lblWoche3 = 2131296552;
			
			public const int lblWoche4 = 2131296553;
			
			public const int ListRowOrderProduct_ImageView_IsFavorite = 2131296554;
			
			public const int ListRowOrderProduct_TextView_LastOrder = 2131296555;
			
			public const int ListRowOrderProduct_TextView_ProductName = 2131296556;
			
			public const int ListRowOrderProduct_TextView_ProposedOrder = 2131296557;
			
			public const int ListRowOrderProduct_TextView_Quantity = 2131296558;
			
			public const int ListRowOrderProduct_TextView_Stock = 2131296559;
			
			public const int ListRowSync_ImageView_Type = 2131296560;
			
			public const int ListRowSync_ProgressBar = 2131296561;
			
			public const int ListRowSync_TextView_Description = 2131296562;
			
			public const int ListRowSyncSentList_Fail = 2131296563;
			
			public const int ListRowSyncSentList_Success = 2131296564;
			
			public const int ListRowSyncSentList_TableName = 2131296565;
			
			public const int ll_basket = 2131296566;
			
			public const int ll_controls = 2131296567;
			
			public const int ll_products = 2131296568;
			
			public const int ll_promotions = 2131296569;
			
			public const int llAnswers = 2131296484;
			
			public const int llAuditDetail_idProblem = 2131296570;
			
			public const int llBarcode = 2131296368;
			
			public const int llButton = 2131296413;
			
			public const int llContainer = 2131296418;
			
			public const int llControls = 2131296373;
			
			public const int llGroupItem = 2131296318;
			
			public const int llItem = 2131296494;
			
			public const int llListItem = 2131296267;
			
			public const int llMain = 2131296309;
			
			public const int llMessage = 2131296411;
			
			public const int llNavigation = 2131296349;
			
			public const int llPager = 2131296482;
			
			public const int llProblem = 2131296377;
			
			public const int llPromotions = 2131296420;
			
			public const int llSave = 2131296282;
			
			public const int llSearch = 2131296310;
			
			public const int llServerUrl = 2131296499;
			
			public const int llTitle = 2131296410;
			
			public const int llVisit = 2131296278;
			
			public const int lvw_basket = 2131296571;
			
			public const int lvw_customAttributes = 2131296572;
			
			public const int lvw_products = 2131296573;
			
			public const int lvw_promotions = 2131296574;
			
			public const int lvwAnswers = 2131296486;
			
			public const int lvwAudits = 2131296374;
			
			public const int lvwBasket = 2131296436;
			
			public const int lvwCustomAttributes = 2131296417;
			
			public const int lvwCustomers = 2131296313;
			
			public const int lvwDetails = 2131296406;
			
			public const int lvwInfos = 2131296575;
			
			public const int lvwMain = 2131296280;
			
			public const int lvwMultimedia = 2131296414;
			
			public const int lvwProducts = 2131296290;
			
			public const int lvwPromotions = 2131296421;
			
			public const int lvwReportParameter = 2131296576;
			
			public const int lvwReports = 2131296577;
			
			public const int lvwSurvey = 2131296578;
			
			public const int lvwSyncResult = 2131296493;
			
			public const int mainItemImage = 2131296579;
			
			public const int memOrderButtonAddNew = 2131296580;
			
			public const int memOrderButtonCancel = 2131296581;
			
			public const int memOrderButtonSave = 2131296582;
			
			public const int memOrderButtonShipment = 2131296583;
			
			public const int memOrderEditTextComment = 2131296584;
			
			public const int memOrderEditTextNotes = 2131296585;
			
			public const int memOrderListViewDetails = 2131296586;
			
			public const int memOrderSpinnerBusiness = 2131296587;
			
			public const int memOrderSpinnerCategory = 2131296588;
			
			public const int memOrderSpinnerType = 2131296589;
			
			public const int memOrderTextInventory = 2131296590;
			
			public const int messagesListView = 2131296591;
			
			public const int mmpView = 2131296415;
			
			public const int multimedia_lvw_main = 2131296592;
			
			public const int multimedia_view_video = 2131296593;
			
			public const int navigationItemInformation = 2131296594;
			
			public const int navitemlist_image = 2131296595;
			
			public const int navitemlist_item = 2131296596;
			
			public const int orderBasketProduct = 2131296597;
			
			public const int orderBasketQuantity = 2131296598;
			
			public const int orderBasketStock = 2131296599;
			
			public const int orderBasketText1 = 2131296600;
			
			public const int orderBasketText2 = 2131296601;
			
			public const int orderBasketText3 = 2131296602;
			
			public const int pagerContainer = 2131296603;
			
			public const int pbProcess = 2131296480;
			
			public const int pbSurveyQuestion = 2131296604;
			
			public const int PrinterSettings_btnRefresh = 2131296605;
			
			public const int PrinterSettings_btnTestPrinter = 2131296606;
			
			public const int PrinterSettings_lblInvoicePrinter = 2131296607;
			
			public const int PrinterSettings_lblReportPrinter = 2131296608;
			
			public const int PrinterSettings_lblWaybillPrinter = 2131296609;
			
			public const int PrinterSettings_spnInvoicePrinter = 2131296610;
			
			public const int PrinterSettings_spnReportPrinter = 2131296611;
			
			public const int PrinterSettings_spnTestPrinter = 2131296612;
			
			public const int PrinterSettings_spnWaybillPrinter = 2131296613;
			
			public const int radio1 = 2131296304;
			
			public const int radio2 = 2131296305;
			
			public const int radio3 = 2131296306;
			
			public const int radio4 = 2131296307;
			
			public const int rbCheck = 2131296475;
			
			public const int rbDownload = 2131296490;
			
			public const int rbUpload = 2131296491;
			
			public const int rgMain = 2131296303;
			
			public const int rgProcess = 2131296495;
			
			public const int rgUnit = 2131296329;
			
			public const int rlBasket = 2131296422;
			
			public const int rlListItem = 2131296256;
			
			public const int rlMain = 2131296301;
			
			public const int rlServerUrl = 2131296487;
			
			public const int rowInventoryDetailBarcodeRead = 2131296614;
			
			public const int rowInventoryDetailComment = 2131296615;
			
			public const int rowInventoryDetailCondition = 2131296616;
			
			public const int rowInventoryDetailLogo = 2131296617;
			
			public const int rowInventoryDetailModel = 2131296618;
			
			public const int rowInventoryDetailRecordedLogo = 2131296619;
			
			public const int rowInventoryDetailRecordedModel = 2131296620;
			
			public const int rowInventoryDetailRecordedSerial = 2131296621;
			
			public const int rowInventoryDetailSerial = 2131296622;
			
			public const int rowMEMOrderActionBusiness = 2131296623;
			
			public const int rowMEMOrderActionCategory = 2131296624;
			
			public const int rowMEMOrderActionType = 2131296625;
			
			public const int sbQuestions = 2131296481;
			
			public const int screen = 2131296261;
			
			public const int spn_brand = 2131296626;
			
			public const int spn_category = 2131296627;
			
			public const int spn_size = 2131296628;
			
			public const int spnAuditDetail_dsSerial = 2131296629;
			
			public const int spnAuditDetail_idLogo = 2131296630;
			
			public const int spnAuditDetail_idModel = 2131296631;
			
			public const int spnAuditDetail_idProblem = 2131296632;
			
			public const int spnBrand = 2131296287;
			
			public const int spnBusiness = 2131296401;
			
			public const int spnCategory = 2131296286;
			
			public const int spnDays = 2131296312;
			
			public const int spnInvoicePrinter = 2131296460;
			
			public const int spnLogo = 2131296386;
			
			public const int spnModel = 2131296384;
			
			public const int spnProblem = 2131296379;
			
			public const int spnReportPrinter = 2131296466;
			
			public const int spnSerial = 2131296381;
			
			public const int spnSize = 2131296288;
			
			public const int spnTestPrinter = 2131296468;
			
			public const int spnType = 2131296403;
			
			public const int spnWaybillPrinter = 2131296463;
			
			public const int svMain = 2131296350;
			
			public const int tag = 2131296633;
			
			public const int tag_first = 2131296634;
			
			public const int tAuditDetail_dsBarcode = 2131296635;
			
			public const int tAuditDetail_dsComment = 2131296636;
			
			public const int tAuditDetail_dsSerial = 2131296637;
			
			public const int text1 = 2131296638;
			
			public const int tlBasket = 2131296423;
			
			public const int tlMain = 2131296351;
			
			public const int top_basket_bar = 2131296639;
			
			public const int tr1 = 2131296352;
			
			public const int tr2 = 2131296353;
			
			public const int tr3 = 2131296356;
			
			public const int tr4 = 2131296359;
			
			public const int tr5 = 2131296361;
			
			public const int tr6 = 2131296363;
			
			public const int trDelete = 2131296640;
			
			public const int trPrice = 2131296325;
			
			public const int tvLabelAmount = 2131296641;
			
			public const int tvLabelBalance = 2131296642;
			
			public const int tvLabelCurrency = 2131296643;
			
			public const int tvLabelDate = 2131296644;
			
			public const int tvLabelInvoice = 2131296645;
			
			public const int tvLabelProductName = 2131296646;
			
			public const int tvSearchAddress = 2131296647;
			
			public const int tvSearchChannel = 2131296648;
			
			public const int tvSearchTitle = 2131296649;
			
			public const int txtAnswer = 2131296485;
			
			public const int txtBarcode = 2131296371;
			
			public const int txtBarcodeRead = 2131296390;
			
			public const int txtBusiness = 2131296407;
			
			public const int txtCategory = 2131296408;
			
			public const int txtComment = 2131296367;
			
			public const int txtCurrentlyCounted = 2131296454;
			
			public const int txtGross = 2131296327;
			
			public const int txtInventory = 2131296405;
			
			public const int txtItem = 2131296650;
			
			public const int txtLogo = 2131296393;
			
			public const int txtModel = 2131296391;
			
			public const int txtNotes = 2131296399;
			
			public const int txtPassword = 2131296358;
			
			public const int txtQuantity = 2131296323;
			
			public const int txtQuestion = 2131296651;
			
			public const int txtRecordedLogo = 2131296394;
			
			public const int txtRecordedModel = 2131296392;
			
			public const int txtRecordedSerial = 2131296395;
			
			public const int txtSearch = 2131296311;
			
			public const int txtSerial = 2131296382;
			
			public const int txtServerUrl = 2131296489;
			
			public const int txtStatus = 2131296389;
			
			public const int txtText1 = 2131296344;
			
			public const int txtText2 = 2131296345;
			
			public const int txtText3 = 2131296347;
			
			public const int txtText4 = 2131296348;
			
			public const int txtTitle = 2131296322;
			
			public const int txtType = 2131296409;
			
			public const int txtUnitPrice = 2131296326;
			
			public const int txtUsername = 2131296355;
			
			public const int txtVisit1 = 2131296447;
			
			public const int txtVisit1Order = 2131296453;
			
			public const int txtVisit1Stock = 2131296452;
			
			public const int txtVisit2 = 2131296446;
			
			public const int txtVisit2Order = 2131296451;
			
			public const int txtVisit2Stock = 2131296450;
			
			public const int txtVisit3 = 2131296445;
			
			public const int txtVisit3Order = 2131296449;
			
			public const int txtVisit3Stock = 2131296448;
			
			public const int txtVisitAverage = 2131296455;
			
			public const int wvReport = 2131296477;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			public const int GetViewSetTagId = 2131165185;
			
			public const int badge_value = 2131165186;
			
			public const int list_item_focused_angle = 2131165184;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030049
			public const int AccountingHistoryChildLayout = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int AccountingHistoryGroupLayout = 2130903114;
			
			// aapt resource value: 0x7f030000
			public const int AccountingHistoryListItem = 2130903040;
			
			// aapt resource value: 0x7f03004b
			public const int AccountingHistoryPayments = 2130903115;
			
			// aapt resource value: 0x7f030001
			public const int ActionBar = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int ActionBarItem = 2130903042;
			
			// aapt resource value: 0x7f03004c
			public const int Button = 2130903116;
			
			// aapt resource value: 0x7f030003
			public const int ButtonItem = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int ButtonSave = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int CheckboxListItem = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int CustomerGPS = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int CustomerInfo = 2130903047;
			
			// aapt resource value: 0x7f03004d
			public const int CustomerInfoLayout = 2130903117;
			
			// aapt resource value: 0x7f030008
			public const int CustomerInfoListItem = 2130903048;
			
			// aapt resource value: 0x7f03004e
			public const int CustomerInformationStockDetailRow = 2130903118;
			
			// aapt resource value: 0x7f030009
			public const int CustomerInventory = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int CustomerInventoryListItem = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int CustomerMessages = 2130903051;
			
			// aapt resource value: 0x7f03004f
			public const int CustomerPromotions = 2130903119;
			
			// aapt resource value: 0x7f03000c
			public const int CustomerSalesHistory = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int CustomerSearch = 2130903053;
			
			// aapt resource value: 0x7f030050
			public const int CustomerSearchCell = 2130903120;
			
			// aapt resource value: 0x7f03000e
			public const int CustomerSearchListItem = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int CustomerSearchListItemNew = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int ExpandableGroup = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int ExpandableGroupItem = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int ExpandableListViewActivity = 2130903058;
			
			// aapt resource value: 0x7f030051
			public const int Generic = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int GenericGroupView_1 = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int GenericGroupView_2 = 2130903123;
			
			// aapt resource value: 0x7f030013
			public const int GridItem = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int GroupItemSaveButton = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int HeaderDetailItem = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int HorizontalLine = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int InputDialog = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int ListItem1 = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int ListItem2 = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int ListItem3 = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int ListItem4 = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int ListItem5 = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int ListItem6 = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int ListItemNavigation = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int ListItemSepearator = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int ListItemWithArrow = 2130903072;
			
			// aapt resource value: 0x7f030054
			public const int ListRowOrderProduct = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int ListRowSync = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int ListRowSyncItem = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int ListRowSyncSentList = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int ListView = 2130903128;
			
			// aapt resource value: 0x7f030021
			public const int ListViewActivity = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int ListViewLayout = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int Login = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int Main = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int MemAudit = 2130903077;
			
			// aapt resource value: 0x7f030059
			public const int MemAuditControlLabels = 2130903129;
			
			// aapt resource value: 0x7f030026
			public const int MemAuditDetail = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int MemAuditListHeader = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int MemAuditListItem = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int MemOrder = 2130903081;
			
			// aapt resource value: 0x7f03005a
			public const int MemOrderGridHeader = 2130903130;
			
			// aapt resource value: 0x7f03002a
			public const int MemOrderListHeader = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int MemOrderListItem = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int MessageDialog1 = 2130903084;
			
			// aapt resource value: 0x7f03005b
			public const int Messages = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int MessagesLayout = 2130903132;
			
			// aapt resource value: 0x7f03002d
			public const int Multimedia = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int MultimediaItem = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int MultimediaPlayer = 2130903087;
			
			// aapt resource value: 0x7f03005d
			public const int MultimediaView = 2130903133;
			
			// aapt resource value: 0x7f030030
			public const int NavigationItem = 2130903088;
			
			// aapt resource value: 0x7f03005e
			public const int NavigationListButtonCell = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int NavigationListDetailHeaderCell = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int NavigationListNavigateCell = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int NavigationListSeperatorCell = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int NavListViewItem = 2130903138;
			
			// aapt resource value: 0x7f030031
			public const int Order = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int OrderBasketListItem = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int OrderProductsListItem = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int PrinterSettings = 2130903092;
			
			// aapt resource value: 0x7f030063
			public const int product_search = 2130903139;
			
			// aapt resource value: 0x7f030035
			public const int ProductSearch = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int RadioButtonListItem = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int ReportParameter = 2130903095;
			
			// aapt resource value: 0x7f030064
			public const int ReportParameters = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int Reports = 2130903141;
			
			// aapt resource value: 0x7f030038
			public const int ReportViewer = 2130903096;
			
			// aapt resource value: 0x7f030066
			public const int Row_Child = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int Row_InventoryDetail = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int Row_MainItem = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int Row_Multimedia = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int Row_Navigation = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int Row_OrderBasket = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int Row_OrderMEMAction = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int Row_Seperator = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int Row_SurveyAnswerCheck = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int Row_SurveyAnswerRadio = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int SalesHistoryLayout = 2130903152;
			
			// aapt resource value: 0x7f030039
			public const int SeperatorItem = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int SimpleListItem = 2130903098;
			
			// aapt resource value: 0x7f030071
			public const int SimpleListViewItem = 2130903153;
			
			// aapt resource value: 0x7f03003b
			public const int SplashScreen = 2130903099;
			
			// aapt resource value: 0x7f030072
			public const int Start = 2130903154;
			
			// aapt resource value: 0x7f03003c
			public const int Survey = 2130903100;
			
			// aapt resource value: 0x7f030073
			public const int SurveyAnswer = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int SurveyAnswerAlpha = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int SurveyAnswerCheck = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int SurveyAnswerContainer = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int SurveyAnswerNumeric = 2130903159;
			
			// aapt resource value: 0x7f030078
			public const int SurveyAnswerRadio = 2130903160;
			
			// aapt resource value: 0x7f030079
			public const int SurveyList = 2130903161;
			
			// aapt resource value: 0x7f03003d
			public const int SurveyQuestionItem = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int SurveyQuestionItemAlphanumeric = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int SurveyQuestionItemCheckbox = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int SurveyQuestionItemNumeric = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int SurveyQuestionItemRadio = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int Sync = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int SyncItem = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int SyncRadioItem = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int SyncSentListItem = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int SyncUrlItem = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int VerticalLine = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int VisitFinalize = 2130903112;
			
			// aapt resource value: 0x7f03007a
			public const int WELRERIO_MEM_AuditDetail = 2130903162;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class String {
			
			public const int AccountingHeaders = 2131231063;
			
			public const int AgentMessages_NoNewMessage = 2131231061;
			
			public const int AgentMessages_Title = 2131231062;
			
			public const int alertDialogExitMessage = 2131231064;
			
			public const int alertDialogExitTitle = 2131231065;
			
			public const int app_name = 2131231066;
			
			public const int app_title = 2131231067;
			
			public const int AppTag = 2131231068;
			
			public const int attribute = 2131231069;
			
			public const int AUDIT_ADDNEW = 2131231070;
			
			public const int AUDIT_AUDIT = 2131231071;
			
			public const int AUDIT_AUDITED = 2131231072;
			
			public const int AUDIT_CANCELBODY = 2131231073;
			
			public const int AUDIT_CANCELCONFIRMATION = 2131231074;
			
			public const int AUDIT_CONTEXTTITLE = 2131231075;
			
			public const int AUDIT_INFO_8DIGITSBARCODE = 2131231076;
			
			public const int AUDIT_INFO_AUDITEXISTS = 2131231077;
			
			public const int AUDIT_INFO_CHECK_BC_EXISTS = 2131231078;
			
			public const int AUDIT_INFO_MEMNOTFULLYAUDITED = 2131231079;
			
			public const int AUDIT_INFO_NODETAILS = 2131231080;
			
			public const int AUDIT_INFO_NOTADDED = 2131231081;
			
			public const int AUDIT_INFO_SAVED = 2131231082;
			
			public const int AUDIT_INFO_WASAUDITED = 2131231083;
			
			public const int AUDIT_LOST = 2131231084;
			
			public const int AUDIT_MEMTITLE = 2131231085;
			
			public const int basket = 2131231086;
			
			public const int brandCategory = 2131231087;
			
			public const int brandColumn = 2131231088;
			
			public const int brands = 2131231089;
			
			public const int byBrand = 2131231090;
			
			public const int byCategory = 2131231091;
			
			public const int cannotEditReward = 2131231092;
			
			public const int categories = 2131231093;
			
			public const int category = 2131231094;
			
			public const int channel = 2131231095;
			
			public const int CLEAR = 2131231096;
			
			public const int comment = 2131231097;
			
			public const int Common_AllDays = 2131230736;
			
			public const int Common_Apply = 2131230731;
			
			public const int Common_Approve = 2131230727;
			
			public const int Common_Attention = 2131230725;
			
			public const int Common_Cancel = 2131230730;
			
			public const int Common_ChangesNotSaved = 2131230753;
			
			public const int Common_Confirm = 2131230721;
			
			public const int Common_Error = 2131230722;
			
			public const int Common_FileNotFound = 2131230751;
			
			public const int Common_Information = 2131230726;
			
			public const int Common_Loading = 2131230734;
			
			public const int Common_Menu = 2131230739;
			
			public const int Common_Message = 2131230733;
			
			public const int Common_No = 2131230729;
			
			public const int Common_NoGpsConnection = 2131230750;
			
			public const int Common_NoInternetConnection = 2131230749;
			
			public const int Common_NotFound = 2131230752;
			
			public const int Common_Ok = 2131230720;
			
			public const int Common_PleaseWait = 2131230732;
			
			public const int Common_SelectADay = 2131230738;
			
			public const int Common_Success = 2131230723;
			
			public const int Common_Today = 2131230737;
			
			public const int Common_Wait = 2131230735;
			
			public const int Common_Warning = 2131230724;
			
			public const int Common_Yes = 2131230728;
			
			public const int Common_btnCancel = 2131230741;
			
			public const int Common_btnOk = 2131230742;
			
			public const int Common_btnSave = 2131230740;
			
			public const int Common_lblBrand = 2131230744;
			
			public const int Common_lblCategory = 2131230743;
			
			public const int Common_lblSize = 2131230745;
			
			public const int Common_spnBrandPrompt = 2131230747;
			
			public const int Common_spnCategoryPrompt = 2131230746;
			
			public const int Common_spnSizePrompt = 2131230748;
			
			public const int confirm_cancelOrder = 2131231098;
			
			public const int confirm_exitWithoutSave = 2131231099;
			
			public const int ConfirmRegistration = 2131231100;
			
			public const int connectionError = 2131231101;
			
			public const int contextMenuOptionDelete = 2131231102;
			
			public const int contextMenuOptionEdit = 2131231103;
			
			public const int ContinueVisit = 2131231104;
			
			public const int custAccountingHistory = 2131231105;
			
			public const int custDsAddress = 2131231106;
			
			public const int custDsChannel = 2131231107;
			
			public const int custDsIdentification = 2131231108;
			
			public const int custDsPhone = 2131231109;
			
			public const int custDsSignboard = 2131231110;
			
			public const int custDsTitle = 2131231111;
			
			public const int custInfo = 2131231112;
			
			public const int custMessages = 2131231113;
			
			public const int custMultimedia = 2131231114;
			
			public const int customer = 2131231115;
			
			public const int customer_option_account_header_invoices = 2131231116;
			
			public const int customer_option_account_header_payments = 2131231117;
			
			public const int customer_option_account_nodata_message = 2131231118;
			
			public const int customer_option_account_title = 2131231119;
			
			public const int CustomerGPS_CoordinatesReceivedViaSatellite = 2131231049;
			
			public const int CustomerGPS_ReceiveGPS = 2131231050;
			
			public const int CustomerGPS_RecordedGpsCoordinates = 2131231048;
			
			public const int CustomerGPS_SaveConfirm = 2131231053;
			
			public const int CustomerGPS_Saved = 2131231052;
			
			public const int CustomerGPS_Title = 2131231051;
			
			public const int CustomerInfo = 2131231120;
			
			public const int CustomerInfo_AccountingHistory = 2131230783;
			
			public const int CustomerInfo_Address = 2131230782;
			
			public const int CustomerInfo_Channel = 2131230780;
			
			public const int CustomerInfo_CustomerID = 2131230777;
			
			public const int CustomerInfo_Messages = 2131230785;
			
			public const int CustomerInfo_Multimedia = 2131230786;
			
			public const int CustomerInfo_Phone = 2131230781;
			
			public const int CustomerInfo_SalesHistory = 2131230784;
			
			public const int CustomerInfo_Signboard = 2131230779;
			
			public const int CustomerInfo_Title = 2131230778;
			
			public const int CustomerInfo_btnVisit = 2131230776;
			
			public const int CustomerInventory = 2131231121;
			
			public const int CustomerInventory_SuccessSave = 2131230803;
			
			public const int CustomerInventory_chkDisplayCounted = 2131230797;
			
			public const int CustomerInventory_lblCurrent = 2131230802;
			
			public const int CustomerInventory_lblWeek1 = 2131230801;
			
			public const int CustomerInventory_lblWeek2 = 2131230800;
			
			public const int CustomerInventory_lblWeek3 = 2131230799;
			
			public const int CustomerInventory_lblWeek4 = 2131230798;
			
			public const int CustomerInventoryActivity_SaveSucceed = 2131231122;
			
			public const int CustomerRelated_Last5Payments = 2131230788;
			
			public const int CustomerRelated_NoAccountingHistory = 2131230787;
			
			public const int CustomerRelated_NoMessage = 2131230790;
			
			public const int CustomerRelated_NoSalesHistory = 2131230791;
			
			public const int CustomerRelated_UnclosedInvoices = 2131230789;
			
			public const int CustomerSalesHistory_chkGroupByDate = 2131230792;
			
			public const int CustomerSalesHistory_rbKG = 2131230795;
			
			public const int CustomerSalesHistory_rbRC = 2131230794;
			
			public const int CustomerSalesHistory_rbSmallest = 2131230793;
			
			public const int CustomerSalesHistory_rbруб = 2131230796;
			
			public const int CustomerSearch_spnSelectRoutePrompt = 2131230775;
			
			public const int CustomerSearch_txtSearchHint = 2131230774;
			
			public const int CustomerSignature = 2131231123;
			
			public const int custSalesHistory = 2131231124;
			
			public const int dailySales = 2131231125;
			
			public const int DataTransaction = 2131231126;
			
			public const int dateFrom = 2131231127;
			
			public const int dateTo = 2131231128;
			
			public const int DeletingDataToDownload = 2131231129;
			
			public const int DIALOG_CONFIRMATION_INFO = 2131231130;
			
			public const int DIALOG_CONFIRMATION_INFO_EXITWITHOUTSAVE = 2131231131;
			
			public const int DIALOG_CONFIRMATION_TITLE = 2131231132;
			
			public const int DIALOG_CONFIRMATION_TITLE1 = 2131231133;
			
			public const int DIALOG_ERROR_RECONNECT = 2131231134;
			
			public const int document = 2131231135;
			
			public const int efektif_planlanan = 2131231136;
			
			public const int efektif_planlanan_disi = 2131231137;
			
			public const int efektif_toplam = 2131231138;
			
			public const int efektiflik = 2131231139;
			
			public const int enter = 2131231140;
			
			public const int error = 2131231141;
			
			public const int Exit = 2131231142;
			
			public const int ExternalStorageFail = 2131231143;
			
			public const int filterBy = 2131231144;
			
			public const int finalize_action = 2131231145;
			
			public const int finalize_without_gps = 2131231146;
			
			public const int freeProductNotSpecified = 2131231147;
			
			public const int generalError = 2131231148;
			
			public const int id = 2131231149;
			
			public const int Info = 2131231150;
			
			public const int infoMessage = 2131231151;
			
			public const int Information = 2131231152;
			
			public const int information = 2131231153;
			
			public const int InputDialog_Product_Not_Divisible = 2131230761;
			
			public const int InputDialog_btnCancel = 2131230759;
			
			public const int InputDialog_btnDelete = 2131230758;
			
			public const int InputDialog_btnOk = 2131230760;
			
			public const int InputDialog_lblGross = 2131230756;
			
			public const int InputDialog_lblQuantity = 2131230754;
			
			public const int InputDialog_lblUnit = 2131230757;
			
			public const int InputDialog_lblUnitPrice = 2131230755;
			
			public const int InventoryHeaders = 2131231154;
			
			public const int Loading = 2131231155;
			
			public const int loading = 2131231156;
			
			public const int LOADING_SAVING = 2131231157;
			
			public const int loadingData = 2131231158;
			
			public const int LocalDBException = 2131231159;
			
			public const int Login_ApplicationFolderError = 2131230772;
			
			public const int Login_ApplicationFolderError2 = 2131230773;
			
			public const int Login_ClearUserInfoConfirmation = 2131230767;
			
			public const int Login_DatabaseCreateError = 2131230771;
			
			public const int Login_ExistingUserInfoClearing = 2131230768;
			
			public const int Login_UserInfoClearSuccess = 2131230769;
			
			public const int Login_WrongPassword = 2131230770;
			
			public const int Login_btnLogin = 2131230764;
			
			public const int Login_lblClearUserInfo = 2131230765;
			
			public const int Login_lblInformation = 2131230766;
			
			public const int Login_lblPassword = 2131230763;
			
			public const int Login_lblUsername = 2131230762;
			
			public const int Main_ApplicationExit = 2131231047;
			
			public const int Main_CustomerInfo = 2131231037;
			
			public const int Main_CustomerInventory = 2131231034;
			
			public const int Main_FinalizeVisit = 2131231044;
			
			public const int Main_InventoryNotCountedPrompt = 2131231046;
			
			public const int Main_MemAudit = 2131231039;
			
			public const int Main_MemOrder = 2131231038;
			
			public const int Main_Messages = 2131231041;
			
			public const int Main_OngoingVisitFound = 2131231045;
			
			public const int Main_Order = 2131231035;
			
			public const int Main_Reports = 2131231040;
			
			public const int Main_Settings = 2131231043;
			
			public const int Main_StartVisit = 2131231033;
			
			public const int Main_Survey = 2131231036;
			
			public const int Main_Sync = 2131231042;
			
			public const int MemAudit = 2131231160;
			
			public const int MemAuditCodeSerialMismatch = 2131231161;
			
			public const int MemAuditDetail_Another = 2131230927;
			
			public const int MemAuditDetail_SelectProblem = 2131230929;
			
			public const int MemAuditDetail_SelectSerialOrAnotherProblem = 2131230928;
			
			public const int MemAuditDetail_btnAddEquipment = 2131230914;
			
			public const int MemAuditDetail_chkRepairRequired = 2131230921;
			
			public const int MemAuditDetail_chkRoundoutRequired = 2131230922;
			
			public const int MemAuditDetail_lblBarcode = 2131230917;
			
			public const int MemAuditDetail_lblComment = 2131230915;
			
			public const int MemAuditDetail_lblLogo = 2131230920;
			
			public const int MemAuditDetail_lblModel = 2131230919;
			
			public const int MemAuditDetail_lblProblem = 2131230916;
			
			public const int MemAuditDetail_lblSerial = 2131230918;
			
			public const int MemAuditDetail_spnLogoPrompt = 2131230926;
			
			public const int MemAuditDetail_spnModelPrompt = 2131230925;
			
			public const int MemAuditDetail_spnProblemPrompt = 2131230923;
			
			public const int MemAuditDetail_spnSerialPrompt = 2131230924;
			
			public const int MemAudit_AddEquipmentConfirm = 2131230881;
			
			public const int MemAudit_BarcodeRestriction = 2131230885;
			
			public const int MemAudit_CancelAuditConfirm = 2131230879;
			
			public const int MemAudit_DeleteAudit = 2131230878;
			
			public const int MemAudit_EquipmentAlreadyChecked = 2131230886;
			
			public const int MemAudit_EquipmentDuplicatedBarcodeConfirm = 2131230888;
			
			public const int MemAudit_EquipmentNotAssignedToRoute = 2131230887;
			
			public const int MemAudit_LOST = 2131230883;
			
			public const int MemAudit_MarkAsLost = 2131230876;
			
			public const int MemAudit_NoEquipmentsForAudit = 2131230891;
			
			public const int MemAudit_PASSED = 2131230884;
			
			public const int MemAudit_ReAuditClear = 2131230889;
			
			public const int MemAudit_Retrieve = 2131230877;
			
			public const int MemAudit_SuccessCancel = 2131230880;
			
			public const int MemAudit_SuccessSave = 2131230892;
			
			public const int MemAudit_UncheckedEquipmentsExist = 2131230890;
			
			public const int MemAudit_UnclosedAuditExisting = 2131230882;
			
			public const int MemAudit_btnAddNew = 2131230867;
			
			public const int MemAudit_btnCancel = 2131230866;
			
			public const int MemAudit_btnCheck = 2131230864;
			
			public const int MemAudit_lblBarcode = 2131230865;
			
			public const int MemAudit_lblBarcodeRead = 2131230869;
			
			public const int MemAudit_lblComment = 2131230863;
			
			public const int MemAudit_lblLogo = 2131230872;
			
			public const int MemAudit_lblModel = 2131230870;
			
			public const int MemAudit_lblRecordedLogo = 2131230873;
			
			public const int MemAudit_lblRecordedModel = 2131230871;
			
			public const int MemAudit_lblRecordedSerial = 2131230875;
			
			public const int MemAudit_lblSerial = 2131230874;
			
			public const int MemAudit_lblStatus = 2131230868;
			
			public const int MemAuditOtherSerial = 2131231162;
			
			public const int MemAuditProblemRequired = 2131231163;
			
			public const int MemAuditSerialsError = 2131231164;
			
			public const int MemAuditTitle = 2131231165;
			
			public const int MemOrder = 2131231166;
			
			public const int MemOrder_BusinessCategoryNotSelected = 2131230907;
			
			public const int MemOrder_Cancelled = 2131230906;
			
			public const int MemOrder_Delete = 2131230903;
			
			public const int MemOrder_DetailDelete = 2131230910;
			
			public const int MemOrder_MissingProduct = 2131230904;
			
			public const int MemOrder_ModelCategoryNotSelected = 2131230908;
			
			public const int MemOrder_ModelTypeNotSelected = 2131230909;
			
			public const int MemOrder_SuccessSave = 2131230905;
			
			public const int MemOrder_Update = 2131230902;
			
			public const int MemOrder_btnAddNew = 2131230894;
			
			public const int MemOrder_btnCancel = 2131230893;
			
			public const int MemOrder_lblBusiness = 2131230897;
			
			public const int MemOrder_lblCategory = 2131230898;
			
			public const int MemOrder_lblComment = 2131230901;
			
			public const int MemOrder_lblInventory = 2131230900;
			
			public const int MemOrder_lblNotes = 2131230896;
			
			public const int MemOrder_lblShipment = 2131230895;
			
			public const int MemOrder_lblType = 2131230899;
			
			public const int MemOrder_spnBusinessPrompt = 2131230911;
			
			public const int MemOrder_spnCategoryPrompt = 2131230912;
			
			public const int MemOrder_spnTypePrompt = 2131230913;
			
			public const int memOrderCanceled = 2131231167;
			
			public const int memOrderDetailEraze = 2131231168;
			
			public const int memOrderErrorBusiness = 2131231169;
			
			public const int memOrderErrorCategory = 2131231170;
			
			public const int memOrderErrorType = 2131231171;
			
			public const int memOrderNoItems = 2131231172;
			
			public const int memOrderSaved = 2131231173;
			
			public const int memOrderTitle = 2131231174;
			
			public const int menu = 2131231175;
			
			public const int menu_option_multimedia = 2131231176;
			
			public const int Messages = 2131231177;
			
			public const int messages = 2131231178;
			
			public const int messagesNoMessages = 2131231179;
			
			public const int mnuACReports = 2131231180;
			
			public const int msgClearingDatabase = 2131231181;
			
			public const int msgClearUserInfoSuccessfuly = 2131231182;
			
			public const int msgConfirmClearUserInfo = 2131231183;
			
			public const int msgErrorClearingDatabase = 2131231184;
			
			public const int msgLoginFail = 2131231185;
			
			public const int msgNoMessage = 2131231186;
			
			public const int msgNoSalesHistory = 2131231187;
			
			public const int msgRegisteringVisit = 2131231188;
			
			public const int multimedia_msg_notfound = 2131231189;
			
			public const int multimedia_msg_notfound_title = 2131231190;
			
			public const int NecessaryCountInventory = 2131231191;
			
			public const int noResponseFromWebService = 2131231192;
			
			public const int NoSurveyFound = 2131231193;
			
			public const int NotificationVisitLoaded = 2131231194;
			
			public const int number_of_sku_lines = 2131231195;
			
			public const int Order = 2131231196;
			
			public const int order = 2131231197;
			
			public const int Order_AddPromotionProductConfirm = 2131230841;
			
			public const int Order_AddRecommendenOrderConfirm = 2131230829;
			
			public const int Order_ApplyDiscountPromotionBeforeSaveOrder = 2131230831;
			
			public const int Order_ApplyFreePromotionBeforeSaveOrder = 2131230830;
			
			public const int order_attribute = 2131231198;
			
			public const int Order_Basket = 2131230818;
			
			public const int Order_BasketDiscount = 2131230851;
			
			public const int Order_BasketGrossPrice = 2131230849;
			
			public const int Order_BasketUnitPrice = 2131230850;
			
			public const int order_deleteProduct = 2131231199;
			
			public const int order_discountPromotionNotSatisfied = 2131231200;
			
			public const int order_discountPromotionSatisfied = 2131231201;
			
			public const int Order_ErrorCancel = 2131230839;
			
			public const int Order_ExistsOptionalDiscountPromotion = 2131230834;
			
			public const int Order_ExistsOptionalFreePromotion = 2131230833;
			
			public const int Order_FreeProductNotUpdated = 2131230820;
			
			public const int order_freeProductPromotionNotSatisfied = 2131231202;
			
			public const int order_freeProductPromotionSatisfied = 2131231203;
			
			public const int Order_Info = 2131230815;
			
			public const int Order_LeastOrderForCustomer = 2131230835;
			
			public const int order_minOrderAmount = 2131231204;
			
			public const int Order_MissingAttribute = 2131230842;
			
			public const int Order_NoUpdatedProduct = 2131230844;
			
			public const int Order_Notes = 2131230812;
			
			public const int Order_OrderCancel = 2131230837;
			
			public const int order_product_list_last_order_label = 2131231205;
			
			public const int order_product_list_proposed_label = 2131231206;
			
			public const int order_product_list_stock_label = 2131231207;
			
			public const int Order_Products = 2131230816;
			
			public const int Order_ProductsLast = 2131230847;
			
			public const int Order_ProductsProposed = 2131230846;
			
			public const int Order_ProductsStock = 2131230848;
			
			public const int Order_Promotions = 2131230817;
			
			public const int Order_ReceiveStockFailed = 2131230843;
			
			public const int order_recommendations = 2131231208;
			
			public const int order_recommended = 2131231209;
			
			public const int order_recommended_ExactlyAsRecommended = 2131231210;
			
			public const int order_recommended_ToCaseRoundDown = 2131231211;
			
			public const int order_recommended_ToCaseRoundUp = 2131231212;
			
			public const int order_recommended_ToMinSalesQuantityRoundDown = 2131231213;
			
			public const int order_recommended_ToMinSalesQuantityRoundUp = 2131231214;
			
			public const int Order_RecommendedOrderConfirm = 2131230819;
			
			public const int Order_RecommendedOrders = 2131230822;
			
			public const int Order_RecommendedQuantity = 2131230823;
			
			public const int Order_RemoveConfirm = 2131230821;
			
			public const int Order_SelectProductFromProductGroup = 2131230840;
			
			public const int Order_ShipmentDate = 2131230811;
			
			public const int order_sortBy_brand = 2131231215;
			
			public const int order_sortBy_brandDesc = 2131231216;
			
			public const int order_sortBy_code = 2131231217;
			
			public const int order_sortBy_codeDesc = 2131231218;
			
			public const int order_sortBy_mhl = 2131231219;
			
			public const int order_sortBy_mhlDesc = 2131231220;
			
			public const int order_sortBy_name = 2131231221;
			
			public const int order_sortBy_nameDesc = 2131231222;
			
			public const int order_sortBy_volume = 2131231223;
			
			public const int order_sortBy_volumeDesc = 2131231224;
			
			public const int Order_SortingBy = 2131230852;
			
			public const int Order_SortingByBrand = 2131230861;
			
			public const int Order_SortingByBrandDesc = 2131230862;
			
			public const int Order_SortingByCode = 2131230855;
			
			public const int Order_SortingByCodeDesc = 2131230856;
			
			public const int Order_SortingByMHL = 2131230857;
			
			public const int Order_SortingByMHLDesc = 2131230858;
			
			public const int Order_SortingByName = 2131230853;
			
			public const int Order_SortingByNameDesc = 2131230854;
			
			public const int Order_SortingByVolume = 2131230859;
			
			public const int Order_SortingByVolumeDesc = 2131230860;
			
			public const int Order_StockTransferSuccess = 2131230845;
			
			public const int Order_StockUpdate = 2131230828;
			
			public const int Order_SuccessCancel = 2131230838;
			
			public const int Order_SuccessSave = 2131230836;
			
			public const int Order_Tasks = 2131230814;
			
			public const int Order_ToCaseRoundDown = 2131230825;
			
			public const int Order_ToCaseRoundUp = 2131230824;
			
			public const int Order_ToMinSalesQuantityDown = 2131230827;
			
			public const int Order_ToMinSalesQuantityUp = 2131230826;
			
			public const int Order_UnsavedOrderConfirm = 2131230813;
			
			public const int order_updateStock = 2131231225;
			
			public const int Order_WrongShipmentDate = 2131230832;
			
			public const int Order_chkDisplayOnlyExistingProducts = 2131230804;
			
			public const int Order_lblCases = 2131230809;
			
			public const int Order_lblDiscount = 2131230806;
			
			public const int Order_lblGross = 2131230805;
			
			public const int Order_lblSku = 2131230810;
			
			public const int Order_lblTotal = 2131230808;
			
			public const int Order_lblVat = 2131230807;
			
			public const int order_wrongShipmentDate = 2131231226;
			
			public const int OrderBasketDiscountStr = 2131231227;
			
			public const int OrderBasketGrossStr = 2131231228;
			
			public const int OrderBasketPriceStr = 2131231229;
			
			public const int orderCancelled = 2131231230;
			
			public const int orderDate = 2131231231;
			
			public const int orderNotCancelled = 2131231232;
			
			public const int orderStatus = 2131231233;
			
			public const int orderUpdated = 2131231234;
			
			public const int page_search_products = 2131231235;
			
			public const int penetration = 2131231236;
			
			public const int planlanan = 2131231237;
			
			public const int preview = 2131231238;
			
			public const int product = 2131231239;
			
			public const int product_question = 2131231240;
			
			public const int productName = 2131231241;
			
			public const int productNo = 2131231242;
			
			public const int products = 2131231243;
			
			public const int promotions = 2131231244;
			
			public const int quantity = 2131231245;
			
			public const int records_saved = 2131231246;
			
			public const int refreshData = 2131231247;
			
			public const int RefreshingData = 2131231248;
			
			public const int RegisiteringDownloadingData = 2131231249;
			
			public const int Registration = 2131231250;
			
			public const int Registration2 = 2131231251;
			
			public const int RegistrationSuccess = 2131231252;
			
			public const int rejected = 2131231253;
			
			public const int Reports = 2131231254;
			
			public const int Reports_AllEffectiveVisits = 2131230933;
			
			public const int Reports_AllVisitDone = 2131230932;
			
			public const int Reports_Brand = 2131230965;
			
			public const int Reports_Brands = 2131230976;
			
			public const int Reports_CaptionAmount = 2131230951;
			
			public const int Reports_CaptionBrand = 2131230937;
			
			public const int Reports_CaptionCategory = 2131230938;
			
			public const int Reports_CaptionCustomer = 2131230945;
			
			public const int Reports_CaptionCustomerCode = 2131230950;
			
			public const int Reports_CaptionDailyTarget = 2131230958;
			
			public const int Reports_CaptionDailyTargetKg = 2131230959;
			
			public const int Reports_CaptionDropSize = 2131230961;
			
			public const int Reports_CaptionEffectiveVisits = 2131230939;
			
			public const int Reports_CaptionInvoiceDate = 2131230949;
			
			public const int Reports_CaptionInvoiceNo = 2131230948;
			
			public const int Reports_CaptionKg = 2131230960;
			
			public const int Reports_CaptionNo = 2131230947;
			
			public const int Reports_CaptionOrderDate = 2131230944;
			
			public const int Reports_CaptionProcessedByLegacy = 2131230952;
			
			public const int Reports_CaptionProductName = 2131230942;
			
			public const int Reports_CaptionQuantity = 2131230943;
			
			public const int Reports_CaptionRC = 2131230953;
			
			public const int Reports_CaptionSkuCode = 2131230941;
			
			public const int Reports_CaptionStatus = 2131230946;
			
			public const int Reports_CaptionSuccessRatio = 2131230940;
			
			public const int Reports_CaptionTotalMtd = 2131230954;
			
			public const int Reports_CaptionTotalMtdKg = 2131230955;
			
			public const int Reports_CaptionTotalSalesPlan = 2131230956;
			
			public const int Reports_CaptionTotalSalesPlanKg = 2131230957;
			
			public const int Reports_Categories = 2131230975;
			
			public const int Reports_Category = 2131230964;
			
			public const int reports_Category = 2131231255;
			
			public const int Reports_Customer = 2131230984;
			
			public const int reports_DailySales = 2131231256;
			
			public const int Reports_DateFrom = 2131230985;
			
			public const int Reports_DateTo = 2131230986;
			
			public const int reports_Document = 2131231257;
			
			public const int Reports_EffectiveVisitScheduled = 2131230934;
			
			public const int Reports_EffectiveVisitUnscheduled = 2131230935;
			
			public const int Reports_FilterBy = 2131230974;
			
			public const int Reports_NameCategoryBrand = 2131230966;
			
			public const int Reports_NameDailySales = 2131230972;
			
			public const int Reports_NameDocument = 2131230967;
			
			public const int Reports_NameOrder = 2131230968;
			
			public const int Reports_NamePenetration = 2131230969;
			
			public const int Reports_NameProduct = 2131230970;
			
			public const int Reports_NameRouteKpi = 2131230971;
			
			public const int Reports_NameStock = 2131230973;
			
			public const int reports_Order = 2131231258;
			
			public const int Reports_OrderStatus = 2131230987;
			
			public const int reports_Penetration = 2131231259;
			
			public const int reports_Product = 2131231260;
			
			public const int Reports_RefreshData = 2131230979;
			
			public const int Reports_RefreshingData = 2131230988;
			
			public const int reports_RouteKpi = 2131231261;
			
			public const int Reports_Size = 2131230978;
			
			public const int Reports_Sizes = 2131230977;
			
			public const int reports_Stock = 2131231262;
			
			public const int Reports_StockType = 2131230981;
			
			public const int Reports_StockTypes = 2131230980;
			
			public const int Reports_SubTotal = 2131230962;
			
			public const int Reports_SuccessRatio = 2131230936;
			
			public const int Reports_Total = 2131230963;
			
			public const int Reports_Unit = 2131230982;
			
			public const int Reports_Units = 2131230983;
			
			public const int Reports_VisitScheduled = 2131230931;
			
			public const int Reports_btnPrepareReport = 2131230930;
			
			public const int routeKpi = 2131231263;
			
			public const int saving = 2131231264;
			
			public const int sel_no_sales_reason = 2131231265;
			
			public const int ServerAddressInDetail = 2131231266;
			
			public const int Settings = 2131231267;
			
			public const int signboard = 2131231268;
			
			public const int size = 2131231269;
			
			public const int sortBy = 2131231270;
			
			public const int stock = 2131231271;
			
			public const int stockType = 2131231272;
			
			public const int subtotal = 2131231273;
			
			public const int success = 2131231274;
			
			public const int Survey = 2131231275;
			
			public const int SurveyNeedsAnswers = 2131231276;
			
			public const int SurveyNeedsQA = 2131231277;
			
			public const int Surveys_ListTitle = 2131230995;
			
			public const int Surveys_MissingAnswer = 2131230993;
			
			public const int Surveys_QustionAnswered = 2131230990;
			
			public const int Surveys_SaveConfirm = 2131230991;
			
			public const int Surveys_SuccessSave = 2131230992;
			
			public const int Surveys_ThereIsNoSurvey = 2131230994;
			
			public const int Surveys_lblQuestion = 2131230989;
			
			public const int Sync = 2131231278;
			
			public const int Sync_DeletingOldData = 2131231000;
			
			public const int Sync_DeletingUploadedData = 2131231006;
			
			public const int Sync_Done = 2131231008;
			
			public const int Sync_Errors = 2131231016;
			
			public const int Sync_InitializingConnection = 2131231001;
			
			public const int Sync_NoUploadData = 2131231015;
			
			public const int Sync_OngoingProcess = 2131231013;
			
			public const int Sync_OngoingVisit = 2131231014;
			
			public const int Sync_PreparingData = 2131231004;
			
			public const int Sync_ProcessingData = 2131231003;
			
			public const int Sync_ReceivingData = 2131231002;
			
			public const int Sync_RefreshingCache = 2131231007;
			
			public const int Sync_SelectProcessType = 2131231010;
			
			public const int Sync_SendingData = 2131231005;
			
			public const int Sync_TransferFinishedSuccessfully = 2131231009;
			
			public const int Sync_TransferNodeCollection = 2131231020;
			
			public const int Sync_TransferNodeCustomerInventoryCount = 2131231024;
			
			public const int Sync_TransferNodeInventoryCount = 2131231021;
			
			public const int Sync_TransferNodeInvoice = 2131231019;
			
			public const int Sync_TransferNodeOrder = 2131231018;
			
			public const int Sync_TransferNodeSurvey = 2131231023;
			
			public const int Sync_TransferNodeVisit = 2131231022;
			
			public const int Sync_TransferUploadFail = 2131231017;
			
			public const int Sync_UnsentDataExists = 2131231012;
			
			public const int Sync_VisitExists = 2131231011;
			
			public const int Sync_btnStartProcess = 2131230999;
			
			public const int Sync_lblServerUrl = 2131230996;
			
			public const int Sync_rbDownload = 2131230997;
			
			public const int Sync_rbUpload = 2131230998;
			
			public const int syncErrorMessage = 2131231279;
			
			public const int title = 2131231280;
			
			public const int Title_AccountingHistory = 2131231056;
			
			public const int Title_CustomerSearch = 2131231054;
			
			public const int Title_EquipmentAudit = 2131231060;
			
			public const int Title_Messages = 2131231057;
			
			public const int Title_Multimedia = 2131231058;
			
			public const int Title_ProductSearch = 2131231055;
			
			public const int Title_SalesHistory = 2131231059;
			
			public const int total = 2131231281;
			
			public const int total_time_worked = 2131231282;
			
			public const int unit = 2131231283;
			
			public const int UpdateProcess = 2131231284;
			
			public const int UploadError = 2131231285;
			
			public const int Visit = 2131231286;
			
			public const int visit_finalize = 2131231287;
			
			public const int visit_no_pos = 2131231288;
			
			public const int visit_no_survey = 2131231289;
			
			public const int VisitActivity_CustomerInventory = 2131231290;
			
			public const int VisitFinalize_DistinctSku = 2131231027;
			
			public const int VisitFinalize_FinalizeError = 2131231029;
			
			public const int VisitFinalize_NoGPSCoordinates = 2131231032;
			
			public const int VisitFinalize_NoSalesReason = 2131231028;
			
			public const int VisitFinalize_POSWarning = 2131231031;
			
			public const int VisitFinalize_SurveyWarning = 2131231030;
			
			public const int VisitFinalize_VisitDuration = 2131231026;
			
			public const int VisitFinalize_btnFinalize = 2131231025;
			
			public const int Warning = 2131231291;
			
			public const int warning = 2131231292;
			
			public const int yapilan = 2131231293;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			public const int ActionBar = 2131099648;
			
			public const int ActionBarItem = 2131099649;
			
			public const int ActionBarProgressBar = 2131099650;
			
			public const int GridItemText = 2131099651;
			
			public const int ListItemStyle1 = 2131099652;
			
			public const int ListItemStyle2 = 2131099653;
			
			public const int ListItemStyle3 = 2131099654;
			
			public const int ShadowedText = 2131099655;
			
			public const int list_item_text_shadow = 2131099656;
			
			public const int listview_style = 2131099657;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Styleable {
			
			public static int[] CompoundButton = new int[] {
					16843015};
			
			// aapt resource value: 0
			public const int CompoundButton_android_button = 0;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
