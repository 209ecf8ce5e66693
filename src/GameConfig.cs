/*
 * Holds the app's fixed configuration as public static members: identity and version, store and
 * policy links, SDK keys, server addresses and timeout values. Static initializers set every field
 * when the class is first used, and nothing in this class assigns them afterwards.
 */
using System;

public class GameConfig
{
    #region Application Information

    public static string Company                        = "Example Games Co., Ltd.";
	public static string Product                        = "ねこび〜と";
	public static string Bundle                         = "Zalriro";
    /// <summary>
    /// System.Version parses the four dotted parts here. A malformed string would throw while the
    /// type initializes, and every GameConfig access would then fail.
    /// </summary>
    public static System.Version Version                = new System.Version("1.0.7.91");
    public static string URL_Scheme_Name                = "com.example-games.neko-beat";
	/// <summary>
	/// A semicolon-separated list that ends with a trailing semicolon.
	/// </summary>
	public static string Symbols                        = "ENABLE_FAST_PLATFORM_SWITCH;USE_PAYMENT_SERVER;USE_ITWEEN;";
    public static string Unity_Ads_Game_Id              = "YOUR_UNITY_ADS_GAME_ID";
    public static string Nex8_Sdk_Key                   = "YOUR_NEX8_SDK_KEY";
	public static string Policy_Agreement_Url           = "http://example-games.example/Zalriro/";
	public static string Privacy_Policy_Url             = "http://policy-site.example/privacy_policy.html";
	public static string Store_Url                      = "https://play.google.com/store/apps/details?id=com.examplegames.Zalriro";
	public static string Invite_Url_IOS                 = "https://itunes.apple.com/jp/app/nekobi-to/idYOUR_APP_STORE_ID?mt=8";
	public static string Invite_Url_Android             = "https://play.google.com/store/apps/details?id=com.examplegames.Zalriro";
	/// <summary>
	/// Static initializers run in textual order, so Store_Url is already set here. Moving this line
	/// above Store_Url would copy null.
	/// </summary>
	public static string Review_Url                     = Store_Url;

    public static string Rmc_AppId                      = "YOUR_RMC_APP_ID";
    public static string Round1_App_URL_Scheme_Name     = "raupokebrowser://round1_rmc";
    public static string Round1_Store_URL_Scheme_Name   = "https://play.google.com/store/apps/details?id=com.Round1";

    #endregion

    #region URLs

    public static string Account                        = String.Empty;

    public static string Domain                         = "game-server.example";

    public static string Asset_Server_Url               = String.Empty;
    public static string Round1_Server_Url              = "http://rmc.round1.jp/proto";

	/// <summary>
	/// Built once from Domain during type initialization. Assigning Domain later does not update
	/// this value.
	/// </summary>
	public static string Game_Server_Url                = "http://" + Domain + "/api";

    #endregion

    #region Game Settigns

    public const int Default_Timeout                    = 60;
    public const int Matching_Timeout                   = 60;

    #endregion
}
