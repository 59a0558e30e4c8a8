/*
 * Declares compile-time string constants for talking to a web backend. Post holds the parameter
 * names, mostly lower snake_case, plus two version values. URL holds the endpoint addresses, each
 * built by appending a path to Main. There are no methods and no mutable state, so callers only
 * read these values. Callers combine a URL constant with Post keys to form a request.
 */
using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// Each constant except AppVer and AppVerCode is a field name used as a key in request data.
	/// The member name is only the C# handle; the string is what is sent, so rename members freely
	/// but change a string only together with whatever reads that key.
	/// </summary>
	public static class Post 
	{
		public const string DeviceID 		 	= "device_id";
		public const string CountryCode 		= "country_code";
		public const string UserName			= "user_name";

		public const string UserValue01  		= "user_value01";
		public const string UserValue02  	 	= "user_value02";
		public const string UserValue03  	 	= "user_value03";
		public const string UserValue04  	 	= "user_value04";

		public const string Period 			 	= "period";
		public const string SortType 		 	= "sort_type";
		public const string TotalPlaytime		= "total_playtime";
		public const string UserState1		 	= "user_state01";
		public const string UserState2		 	= "user_state02";
		public const string UserState3		 	= "user_state03";
		public const string UserState4		 	= "user_state04";
		public const string UserState5		 	= "user_state05";
		
		public const string ActionCategory		= "action_category";
		public const string ActionState01 	 	= "action_state01";
		public const string ActionState02 	 	= "action_state02";
		public const string ActionState03 	 	= "action_state03";
		public const string DispType 		 	= "disp_type";
		public const string AppVerStr 		 	= "app_ver";
		/// <summary>
		/// AppVer and AppVerCode hold version values, not keys: AppVer is the string "2" and
		/// AppVerCode the integer 25. AppVerStr on the line above is the key name.
		/// </summary>
		public const string AppVer 			 	= "2";
		public const int 	AppVerCode	     	= 25;

		public const string ItemCategory 	 	= "item_category";
		public const string ItemRank			= "item_rank";
		public const string ItemBefore 		 	= "item_before";
		public const string ItemAfter 		 	= "item_after";

		public const string CompleteStatus	 	= "complete_status";
 		public const string PruductId 		 	= "pruduct_id";
		public const string CashValue		 	= "cash_value";
		public const string OrderNumber		 	= "order_number";

		public const string Id					= "id";

		public const string ItemId				= "item_id";
		public const string CoinType	      	= "coin_type";
		public const string CoinUsage			= "coin_usage";
		public const string CoinBefore		      	= "coin_before";
		public const string CoinAfter		      	= "coin_after";

	        public const string PresentId                    = "present_id";

		public const string EventId                    = "event_id";
		public const string TypeId                     = "type_id";
		/// <summary>
		/// UserValue1 to UserValue4 hold the same strings as UserValue01 to UserValue04, so either
		/// member yields the identical key. Only UserValue5 to UserValue7 add keys not defined
		/// above.
		/// </summary>
		public const string UserValue1  		= "user_value01";
		public const string UserValue2  	 	= "user_value02";
		public const string UserValue3  	 	= "user_value03";
		public const string UserValue4  	 	= "user_value04";
		public const string UserValue5  	 	= "user_value05";
		public const string UserValue6  	 	= "user_value06";
		public const string UserValue7  	 	= "user_value07";


		public const string LoginDateTime		= "login_datetime";


	}

	/// <summary>
	/// Every endpoint is Main followed by a path, joined at compile time because all operands are
	/// const. Assemblies that reference these constants embed the full strings, so changing Main
	/// takes effect there only after they are rebuilt.
	/// </summary>
	public static class URL
	{
		public const string Main		 				= "https://lb2.game-backend.example/bubble4web/rest";
		public const string UpdateUserStatus				= Main + "/user/updateUserStatus";
		public const string InsertUserScore					= Main + "/battle/insertUserScore";
		public const string LoadRankingList     			= Main + "/battle/loadRankingList";
		public const string InsertUserLogin	    			= Main + "/history/insertUserLogin";	
		public const string InsertUserAction	    			= Main + "/history/insertUserAction";	
		public const string LoadAdStatus 	    			= Main + "/user/loadAdStatus";
		public const string LoadAdStatusById 	    			= Main + "/user/loadAdStatusById";
	        public const string LoadIncentiveFlgResource 		= Main + "/user/loadIncentiveFlgResource";
		public const string UtilFlags 		    			= Main + "/user/checkUtil";
		public const string InsertUserPurchase	    			= Main + "/history/insertUserPurchase";
		public const string InsertUserItems	    			= Main + "/history/insertUserItems";			
		public const string LoadStarRankingList  			= Main + "/battle/loadStarRankingList";
		public const string RequestPresentList	    			= Main + "/user/requestPresentList";	
		public const string RequestPresentHistory    			= Main + "/user/requestPresentHistory";	
		public const string RequestPresentItem	    			= Main + "/user/requestPresentItem";
		public const string LoadDateTime	    				= Main + "/battle/loadDateTime";
		/// <summary>
		/// These event paths begin with a capital letter, unlike most others here. Keep each path's
		/// casing exactly as written rather than normalising it.
		/// </summary>
		public const string LoadCurrentEvent	    				= Main + "/battle/LoadCurrentEvent";
		public const string LoadEventRewards	    				= Main + "/battle/LoadEventRewards";
		public const string LoadEventUserRank				= Main + "/battle/LoadEventUserRank";
		public const string InsertEventUserScore				= Main + "/battle/insertEventUserScore";
		public const string DeleteUserEvent					= Main + "/battle/deleteUserEvent";
	}
}
