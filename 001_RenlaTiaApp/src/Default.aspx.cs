/*
 * Serves the main page and a set of page web methods that build the signed-in user's shell:
 * license-derived titles cached in application state, a per-user detail dictionary in session,
 * notification counts, sign-out, and role-filtered menu lists. Page_Load and appData fill the same
 * Application keys only while "AppTitle" is missing, and both rewrite Session["userData"] whenever
 * they run. The menu methods share one pattern: they start from enabled rows of
 * system_Applications and narrow them by code or phone settings. They then keep rows with null
 * Roles plus rows whose comma-separated Roles contain any of the user's roles. Most results are
 * wrapped as {"data":...,"error":""}.
 */
using System;
using System.Collections.Generic;
using System.Web.Security;
using System.Web.SessionState;

using System.Linq;
using System.Web.Script.Serialization;
using System.Web.Services;

namespace RenlaTia.App
{
	public class Default : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			// Work runs only on the first GET; postbacks rely on the values already cached in
			// application and session state.
			if (!IsPostBack) {
				// Application state is shared by all users, so the license lookup runs once until
				// the title is cleared. Field 4 adds an expiry bracket only when it is non-empty,
				// so fields "A","B","C","10","" give "AB [C 10用户] ".
				if (Application["AppTitle"] == null) {
					string[] license = Web.Lib.GetLicenses("RenlaTia");
					Application["RegName"] = license[0];
					Application["AppName"] = license[1];
					Application["AppTitle"] = license[0] + license[1] + " [" + license[2] + " " + license[3] + "用户] " + (string.IsNullOrEmpty(license[4])?"":"["+license[4]+"到期]");
					Application["AppLicense"] = license[3];
					Application["Upgrade"] = license[5];
				}
				if (User.Identity.IsAuthenticated) {
					string user = User.Identity.Name;
					// The five selected columns map by position to name, kind, dept, size and mass
					// below. Single quotes in the login name are doubled to keep the SQL literal
					// intact.
					string[] ud = Web.Lib.GetArray("system_UserDetail INNER JOIN system_UserKind ON system_UserDetail.Kind = system_UserKind.Code",
					                               "TrueName, Kind, system_UserKind.Name AS deptName, FileSize, MsgAmount",
					                               "UserName='" + (user ?? "").Replace("'", "''") + "'");
					// With no matching row, the display name falls back to the upper-cased login
					// name and mass defaults to "1".
					if (ud==null) {
						ud = new string[] {user.ToUpper(),"","","","1"};
					}
					Session["userData"] = new Dictionary<string, string>() {
						{"user", user??""},
						{"name", ud[0]??""},
						{"kind", ud[1]??""},
						{"dept", ud[2]??""},
						{"size", ud[3]??""},
						{"mass", ud[4]??""}
					};
					MembershipUser u = Membership.GetUser();
					Membership.UpdateUser(u);
				}
			}
		}
		
		[WebMethod()]
		public static string getNotify()
		{
			Membership.UpdateUser(Membership.GetUser());
			int msgs = Web.Lib.GetMsgAmount(System.Web.HttpContext.Current.User.Identity.Name, "NULL");
			// Counts tasks matched by the RuleWrite clause or stationed to the user whose EndDate
			// is in the current calendar year and less than three days ahead, which includes past
			// dates because DATEDIFF goes negative. AND binds tighter than OR, so the exclusion
			// drops OrderId '已放弃', or Cycle '0' together with OrderId '已完成'.
			int reminds = Web.Lib.CountCode("system_UserTask", "(" + Web.Lib.MyRule("RuleWrite",System.Web.HttpContext.Current.User.Identity.Name) + " OR Station = '" + (System.Web.HttpContext.Current.User.Identity.Name ?? "").Replace("'", "''") + "') AND DATEDIFF(yy,getdate(),EndDate) = 0 AND DATEDIFF(day,getdate(),EndDate) < 3  AND NOT(OrderId = '已放弃' OR Cycle = '0' AND OrderId = '已完成')");
			// The keys are unquoted, so the result is a JavaScript object literal rather than
			// strict JSON.
			return "{messenger:" + msgs + ",remind:" + reminds + "}";
		}
		
		[WebMethod()]
		public static string Exit()
		{
			MembershipUser user = Membership.GetUser();
			// Moving LastActivityDate back one minute past UserIsOnlineTimeWindow stops the
			// provider from counting the user as online. For example, a 20-minute window moves it
			// back 21 minutes.
			user.LastActivityDate = user.LastActivityDate.Subtract(new TimeSpan(0, Membership.UserIsOnlineTimeWindow + 1, 0));
			Membership.UpdateUser(user);
			FormsAuthentication.SignOut();
			// Returns the configured login page URL after the forms ticket is removed.
			return FormsAuthentication.LoginUrl;
		}
		
		[WebMethod()]
		public static string getMenus(string code, bool pwa)
		{
			Web.DB db = new Web.DB();
			var appa = db.system_Applications.Where(a=>a.Enable == true);
			if (string.IsNullOrEmpty(code)) {//原根菜单

				// First throws if the user has no detail row. Interest is a comma-separated list
				// of codes, and empty entries from doubled or trailing commas are dropped.
				string interest = db.system_UserDetail.First(a=>a.UserName == System.Web.HttpContext.Current.User.Identity.Name).Interest;
				if (!string.IsNullOrEmpty(interest)) {//快捷列表
					string[] arr = interest.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries);
					appa = appa.Where(a=>arr.Contains(a.Code));
				}
			} else {//子菜单
				// Prefix matching also returns deeper descendants, and the row with the code
				// itself is excluded.
				appa = appa.Where(a=>a.Code != code && a.ParentCode.StartsWith(code));
			}
			if (pwa) {//手机版
				appa = appa.Where(a=>a.PhoneUrl.Length > 0);
			}
			var appb = appa.Where(a=>a.Roles == null);//放开管控的
			string[] roles = Roles.GetRolesForUser(System.Web.HttpContext.Current.User.Identity.Name);
			foreach (string role in roles) {
				// Wrapping both sides in commas forces whole-entry matches: role "Ad" does not
				// match Roles "Admin,User" because ",Ad," is absent from ",Admin,User,". Union
				// removes duplicates when a row fits several roles, and the query runs only when
				// it is serialized.
				appb = appb.Union(appa.Where(a=>("," +a.Roles+ ",").Contains("," +role+ ",")));
			}
			
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			// The inner join supplies ParentName and ParentIconType, so any row whose parent code
			// has no matching row drops out of the list.
			string json = serializer.Serialize(appb.OrderBy(a=>a.Number).Join(db.system_Applications, a=>a.ParentCode, b=>b.Code, (a, b) => new { 
			                                         	ParentCode = a.ParentCode,
			                                         	Code = a.Code,
			                                         	Name = a.Name,
			                                         	Url = a.Url,
			                                         	Target = a.Target,
			                                         	IconType = a.IconType,
			                                         	ParentName = b.Name,
			                                         	ParentIconType = b.IconType
			                                         }));
			return "{\"data\":" + json + ",\"error\":\"\"}";
		}
		
		[WebMethod()]
		public static string getMenu(string code, bool pwa)
		{
			string[] roles = Roles.GetRolesForUser(System.Web.HttpContext.Current.User.Identity.Name);
			var appa = (new Web.DB()).system_Applications.Where(a=>a.Enable == true);
			// The literal text "undefined" is treated the same as an empty code.
			if (code == "" || code == "undefined") {//全部根菜单
				if (!pwa) {
					appa = appa.Where(a=>a.ParentCode == null);
				} else {
					// In phone mode, the root rows coded "Sys" and "Ext" are left out.
					appa = appa.Where(a=>a.ParentCode == null&&a.Code != "Sys"&&a.Code != "Ext");
				}
			} else {//子菜单
				// Unlike getMenus, this keeps the row equal to the code itself, does no parent
				// join, and also outputs PhoneUrl.
				appa = pwa ? appa.Where(a=>a.PhoneUrl.Length > 0&&a.ParentCode.StartsWith(code)) : appa.Where(a=>a.ParentCode.StartsWith(code));
			}
			var appb = appa.Where(a=>a.Roles == null);//放开管控的
			foreach (string role in roles) {
				appb = appb.Union(appa.Where(a=>("," +a.Roles+ ",").Contains("," +role+ ",")));
			}
			
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			string json = serializer.Serialize(appb.OrderBy(a=>a.Number).Select(a=> new {
			                                         	ParentCode = a.ParentCode,
			                                         	Code = a.Code,
			                                         	Name = a.Name,
			                                         	Url = a.Url,
			                                         	PhoneUrl = a.PhoneUrl,
			                                         	Target = a.Target,
			                                         	IconType = a.IconType
			                                         }));
			return "{\"data\":" + json + ",\"error\":\"\"}";
		}
		
		[WebMethod()]		
		public static string appData()
		{
			// Uses the same lazy license cache as Page_Load, except that "Upgrade" is not set
			// here.
			if (System.Web.HttpContext.Current.Application["AppTitle"] == null) {
				string[] license = Web.Lib.GetLicenses("RenlaTia");
				System.Web.HttpContext.Current.Application["RegName"] = license[0];
				System.Web.HttpContext.Current.Application["AppName"] = license[1];
				System.Web.HttpContext.Current.Application["AppTitle"] = license[0] + license[1] + " [" + license[2] + " " + license[3] + "用户] " + (string.IsNullOrEmpty(license[4])?"":"["+license[4]+"到期]");
				System.Web.HttpContext.Current.Application["AppLicense"] = license[3];
			}
			string user = System.Web.HttpContext.Current.User.Identity.Name;
			string[] ud = Web.Lib.GetArray("system_UserDetail INNER JOIN system_UserKind ON system_UserDetail.Kind = system_UserKind.Code",
			                               "TrueName, Kind, system_UserKind.Name AS deptName, FileSize, MsgAmount",
			                               "UserName='" + (user ?? "").Replace("'", "''") + "'");
			if (ud==null) {
				ud = new string[] {user.ToUpper(),"","","","1"};
			}
			
			System.Web.HttpContext.Current.Session["userData"] = new Dictionary<string, string>() {
				{"user", user??""},
				{"name", ud[0]??""},
				{"kind", ud[1]??""},
				{"dept", ud[2]??""},
				{"size", ud[3]??""},
				{"mass", ud[4]??""}
			};
			MembershipUser u = Membership.GetUser();
			Membership.UpdateUser(u);
			// The JSON is assembled by hand: user, name, kind and dept pass through FmtJson, while
			// title, size and mass are inserted as they are.
			string json = "{\"title\":\"" + System.Web.HttpContext.Current.Application["AppName"] + "\",\"user\":\"" + Web.Lib.FmtJson(user) + "\",\"name\":\"" + Web.Lib.FmtJson(ud[0]) + "\",\"kind\":\"" + Web.Lib.FmtJson(ud[1]) + "\",\"dept\":\"" + Web.Lib.FmtJson(ud[2]) + "\",\"size\":\"" + ud[3] + "\",\"mass\":\"" + ud[4] + "\"}";
			return "{\"data\":"+json+",\"error\":\"\"}";
		}
		
		[WebMethod()]
		public static string getIndex()
		{
			// Lists only enabled rows flagged for phone, applies the same role filter, and returns
			// only Code, Name and Args.
			var appa = (new Web.DB()).system_Applications.Where(a=>a.Enable == true&&a.Phone == true);
			var appb = appa.Where(a=>a.Roles == null);//放开管控的
			string[] roles = Roles.GetRolesForUser(System.Web.HttpContext.Current.User.Identity.Name);
			foreach (string role in roles) {
				appb = appb.Union(appa.Where(a=>("," +a.Roles+ ",").Contains("," +role+ ",")));
			}
			
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			string json = serializer.Serialize(appb.OrderBy(a=>a.Number).Select(a=> new {
			                                         	Code = a.Code,
			                                         	Name = a.Name,
			                                         	Args = a.Args
			                                         }));
			return "{\"data\":" + json + ",\"error\":\"\"}";
		}
		
	}
}
