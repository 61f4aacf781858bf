/*
 * Fixed web page addresses for in-app web views: rules, help, commercial-law and payment-law
 * notices, news and two gacha detail pages. Several share the content host prefix defined first,
 * which must stay above them because static readonly initializers run in textual order.
 */
using UnityEngine;

namespace WEBVIEW {
	public class HtmlUrl {
		private static readonly string DOMAIN_HEADER 				= "https://cdn.gamepublisher.example/";
		public static readonly string RULE 							= "http://www.gamepublisher.example/app/rule.html";
		public static readonly string HELP 							= DOMAIN_HEADER + "page/help.html";
		public static readonly string SPECIFIC_GOODS 				= "http://www.gamepublisher.example/pages/tokushoho/";
		public static readonly string FUND_SETTLEMENT				= "http://www.gamepublisher.example/app/sikinkesaiho.html";
		public static readonly string NEWS							= DOMAIN_HEADER + "page/news.html";
		public static readonly string GATSHA_DETAIL					= DOMAIN_HEADER + "page/chara.html";
		public static readonly string GATSHA_LIMIT_DETAIL			= DOMAIN_HEADER + "page/pickup.html";
	}
}
