/*
 * Holds the match-wide state in static fields that other scripts read and write between scenes:
 * each side's heroine, the winning camp, the stake room (siteNumber), the player profile and the
 * current match. The heroine enum is the key for the name and portrait getters, which hand back
 * the matching localized name and sprites through ref parameters. siteNumber drives the
 * room-dependent choices: the background map, the computer's bullet and cannon ids, the starting
 * pool round and the room tag. Server JSON is parsed with LitJson into profile, match, result and
 * ranking objects, and parse failures are logged and returned as null. Match objects are then
 * rearranged so the local player is always on the blue side.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Static only, so every field lives for the whole process and is shared by all scenes until
/// InitData or a setter changes it.
/// </summary>
public static class GlobleData
{

	//	---	------------------------------游戏配置数据------------------------------    --- 

	//放置在GlobleData里  
	public static bool isHost = false;

	//离线模式
	public static bool isOffLineMode = false;

	//开发调试模式
	public static bool isDevelopeMode = false;

	public static float sys_onlineRewardTime;

	private static Dictionary<string, int> gz;


	/// <summary>
	/// Heroine for the blue (local) side; GetCharacter, GetWinCamp and GetXiaobing read it, and
	/// both SetCharacter overloads write it.
	/// </summary>
	public static Character blueCharacter = Character.Natural;      //要扮演的角色

	public static Character redCharacter = Character.Natural;      //红队
//	---	------------------------------游戏配置数据------------------------------    --- 






//　----------------------------------游戏全局逻辑相关数据-------------------------- ---

	//设置第一次开始游戏是谁
	public static Camp firstCamp = Camp.Blue;  


	//姓名接口
	public static string GetName0()
	{
		// Looked up on every call rather than cached, so the returned name follows whatever
		// language the manager currently holds; the digit in GetNameN matches the face_N sprite
		// set of the same heroine.
		return MultiLanguageManager.GetInstance ().GetTextContent ("tx_speak_merryName");
	}

	public static string GetName1()
	{
		return MultiLanguageManager.GetInstance().GetTextContent("tx_speak_isabellaName");
	}

	public static string GetName2()
	{
		return MultiLanguageManager.GetInstance().GetTextContent("tx_speak_victoriaName");
	}

	public static string GetName3()
	{
		return MultiLanguageManager.GetInstance().GetTextContent("tx_speak_arisaName");
	}

	public static string GetName4()
	{
		return MultiLanguageManager.GetInstance().GetTextContent("tx_speak_sylphynName");
	}

	public static string GetName5()
	{
		return MultiLanguageManager.GetInstance().GetTextContent("tx_speak_natalyaName");
	}


	public static Sprite ballSp = null;

	//玩家选择的模式  增加疯狂模式 和 变异模式
	public static int newMode = 1;


	/// <summary>
	/// Any camp other than Blue is treated as red.
	/// </summary>
	public static void SetCharacter(Camp camp,Character character)
	{
		if (camp == Camp.Blue) {
			blueCharacter = character;
		} else {
			redCharacter = character;
		}
	}

	//转换为英文名称
	public static string ConversionName(string name)
	{
		// Accepts either the English or the Chinese spelling of a heroine name and returns the
		// English one; an unknown name comes back as string.Empty.
		string conName = string.Empty;

		if (name == "Merry"|| name == "梅莉")
		{
			conName = "Merry";
		}
		else if (name == "Isabella"|| name == "伊莎贝拉")
		{
			conName = "Isabella";
		}
		else if (name == "Victoria" || name == "维多利亚")
		{
			conName = "Victoria";
		}
		else if (name == "Arisa" || name == "阿丽莎")
		{
			conName = "Arisa";
		}
		else if (name == "Sylphyn" || name == "希尔芬")
		{
			conName = "Sylphyn";
		}
		else if (name == "Natalya" || name == "娜塔莉亚")
		{
			conName = "Natalya";
		}

		return conName;
	}


	public static void SetCharacter(Camp camp,string roleName)
	{

		// Natural is the fallback, so an unrecognized name (ConversionName gives empty, which
		// matches no case) still assigns Merry's type instead of leaving the previous choice.
		Character character = Character.Natural;

		// Normalizing first lets one switch serve both spellings, e.g. "伊莎贝拉" becomes "Isabella"
		// and then Yandere.
		roleName = ConversionName(roleName);

		switch(roleName)
		{
		case "Merry":
			character = Character.Natural;
			break;

		case "Isabella":
			character = Character.Yandere;
			break;

		case "Victoria":
			character = Character.Tsundere;
			break;

		case "Arisa":
			character = Character.Scheming;
			break;

		case "Sylphyn":
			character = Character.Reticence;
			break;

		case "Natalya":
			character = Character.Sister;
			break;
		}

		if (camp == Camp.Blue) {
			blueCharacter = character;
		} else {
			redCharacter = character;
		}

	}

	//赢家方
	public static Camp winCamp = Camp.Blue;
	/// <summary>
	/// GetWinCamp reads this value to pick which side's heroine to show as the winner.
	/// </summary>
	public static void SetWinCamp(Camp camp)
	{
		winCamp = camp;
	}




	//积分
	public static int score = 0;

	public static bool isCloseMusic = false;
	public static bool ID_PhotoFirst = true;
	public static int userFormerGold = 0;
	public static int userFormerDia = 0;

	//肖像
	/// <summary>
	/// 梅莉肖像
	/// </summary>
	public static Sprite face_0_normal = LoadSprite("Merry_ct_pt");
	/// <summary>
	/// Each heroine has six sprites: the first four feed GetCharacter and GetWinCamp, and the last
	/// two feed GetXiaobing. They are all loaded by static field initializers when the class is
	/// first touched, so one missing prefab makes the whole class fail to initialize.
	/// </summary>
	public static Sprite face_0_combo = LoadSprite("Merry_ct_kx");
	public static Sprite face_0_dangerous = LoadSprite("Merry_ct_hp");
	public static Sprite face_0_success = LoadSprite("Merry_ct_dy");
	public static Sprite face_0_xiaobingN = LoadSprite("Merry_xb_pt");
	public static Sprite face_0_xiaobingH = LoadSprite("Merry_xb_sj");

	/// <summary>
	/// 伊莎贝拉肖像
	/// </summary>
	public static Sprite face_1_normal = LoadSprite("Isabella_ct_pt");
	public static Sprite face_1_combo = LoadSprite("Isabella_ct_kx");
	public static Sprite face_1_dangerous = LoadSprite("Isabella_ct_hp");
	public static Sprite face_1_success = LoadSprite("Isabella_ct_dy");
	public static Sprite face_1_xiaobingN = LoadSprite("Isabella_xb_pt");
	public static Sprite face_1_xiaobingH = LoadSprite("Isabella_xb_sj");

	/// <summary>
	/// 维多利亚肖像
	/// </summary>
	public static Sprite face_2_normal = LoadSprite("Victoria_ct_pt");
	public static Sprite face_2_combo = LoadSprite("Victoria_ct_kx");
	public static Sprite face_2_dangerous = LoadSprite("Victoria_ct_hp");
	public static Sprite face_2_success = LoadSprite("Victoria_ct_dy");
	public static Sprite face_2_xiaobingN = LoadSprite("Victoria_xb_pt");
	public static Sprite face_2_xiaobingH = LoadSprite("Victoria_xb_sj");

	/// <summary>
	/// 阿丽莎肖像
	/// </summary>
	public static Sprite face_3_normal = LoadSprite("Arisa_ct_pt");
	public static Sprite face_3_combo = LoadSprite("Arisa_ct_kx");
	public static Sprite face_3_dangerous = LoadSprite("Arisa_ct_hp");
	public static Sprite face_3_success = LoadSprite("Arisa_ct_dy");
	public static Sprite face_3_xiaobingN = LoadSprite("Arisa_xb_pt");
	public static Sprite face_3_xiaobingH = LoadSprite("Arisa_xb_sj");

	/// <summary>
	/// 希尔芬肖像
	/// </summary>
	public static Sprite face_4_normal = LoadSprite("Sylphyn_ct_pt");
	public static Sprite face_4_combo = LoadSprite("Sylphyn_ct_kx");
	public static Sprite face_4_dangerous = LoadSprite("Sylphyn_ct_hp");
	public static Sprite face_4_success = LoadSprite("Sylphyn_ct_dy");
	public static Sprite face_4_xiaobingN = LoadSprite("Sylphyn_xb_pt");
	public static Sprite face_4_xiaobingH = LoadSprite("Sylphyn_xb_sj");

	/// <summary>
	/// 娜塔莉亚肖像
	/// </summary>
	public static Sprite face_5_normal = LoadSprite("Natalya_ct_pt");
	public static Sprite face_5_combo = LoadSprite("Natalya_ct_kx");
	public static Sprite face_5_dangerous = LoadSprite("Natalya_ct_hp");
	public static Sprite face_5_success = LoadSprite("Natalya_ct_dy");
	public static Sprite face_5_xiaobingN = LoadSprite("Natalya_xb_pt");
	public static Sprite face_5_xiaobingH = LoadSprite("Natalya_xb_sj");

	//获取角色   -----获取角色头像
	/// 获取角色肖像数据
	public static void GetCharacter(Camp camp, ref string name, ref Sprite normal,ref Sprite combo ,ref Sprite dangerous, ref Sprite success)
	{
		// The enum order differs from the sprite index: Tsundere uses set 2, Natural set 0,
		// Yandere set 1, Scheming set 3, Reticence set 4 and Sister set 5. The red branch below
		// repeats the same table.
		if (camp == Camp.Blue)
		{
			switch (blueCharacter)
			{

			// Example: blue is Tsundere, so name comes from GetName2 and the four portraits come
			// from face_2.
			case Character.Tsundere:
				name = GetName2();
				normal = face_2_normal;
				combo = face_2_combo;
				dangerous = face_2_dangerous;
				success = face_2_success;
				break;

			case Character.Natural:
				name = GetName0();
				normal =face_0_normal;
				combo =face_0_combo;
				dangerous =face_0_dangerous;
				success =face_0_success;
				break;

			case Character.Yandere:
				name = GetName1();
				normal =face_1_normal;
				combo =face_1_combo;
				dangerous =face_1_dangerous;
				success =face_1_success;
				break;

			case Character.Scheming:
				name = GetName3();
				normal =face_3_normal;
				combo =face_3_combo;
				dangerous =face_3_dangerous;
				success =face_3_success;
				break;

			case Character.Reticence:
				name = GetName4();
				normal =face_4_normal;
				combo =face_4_combo;
				dangerous =face_4_dangerous;
				success =face_4_success;
				break;

			case Character.Sister:
				name = GetName5();
				normal =face_5_normal;
				combo =face_5_combo;
				dangerous =face_5_dangerous;
				success =face_5_success;
				break;

			// None lands here and leaves all five ref arguments holding whatever the caller passed
			// in.
			default:
				break;
			}
		}
		else
		{
			// Any camp other than Blue reads redCharacter.
			switch (redCharacter)
			{

			case Character.Tsundere:
				name = GetName2();
				normal =face_2_normal;
				combo =face_2_combo;
				dangerous =face_2_dangerous;
				success =face_2_success;
				break;

			case Character.Natural:
				name = GetName0();
				normal =face_0_normal;
				combo =face_0_combo;
				dangerous =face_0_dangerous;
				success =face_0_success;
				break;

			case Character.Yandere:
				name = GetName1();
				normal =face_1_normal;
				combo =face_1_combo;
				dangerous =face_1_dangerous;
				success =face_1_success;
				break;

			case Character.Scheming:
				name = GetName3();
				normal =face_3_normal;
				combo =face_3_combo;
				dangerous =face_3_dangerous;
				success =face_3_success;
				break;

			case Character.Reticence:
				name = GetName4();
				normal =face_4_normal;
				combo =face_4_combo;
				dangerous =face_4_dangerous;
				success =face_4_success;
				break;

			case Character.Sister:
				name = GetName5();
				normal =face_5_normal;
				combo =face_5_combo;
				dangerous =face_5_dangerous;
				success =face_5_success;
				break;

			default:
				break;
			}
		}

	}


	/// <summary>
	/// Picks the side from winCamp instead of a parameter and returns only the name and the success
	/// portrait of that side's heroine; with None, both refs stay unchanged.
	/// </summary>
	public static void GetWinCamp(ref string winName,ref Sprite winFace)
	{
		if (winCamp == Camp.Blue)
		{
			switch (blueCharacter)
			{
			
			case Character.Tsundere:
				winName = GetName2();
				
				winFace =face_2_success;
				
				break;
			
			case Character.Natural:
				winName = GetName0();
				
				winFace =face_0_success;
				
				break;
			
			case Character.Yandere:
				winName = GetName1();
				
				winFace =face_1_success;
				
				break;
			
			case Character.Scheming:
				winName = GetName3();
				
				winFace =face_3_success;
				
				break;
			
			case Character.Reticence:
				winName = GetName4();
				
				winFace =face_4_success;
				
				break;
			
			case Character.Sister:
				winName = GetName5();
				
				winFace =face_5_success;
				
				break;
			
			default:
				break;
			}
		}
		else
		{
			switch (redCharacter)
			{
				
			case Character.Tsundere:
				winName = GetName2();
				
				winFace =face_2_success;
				
				break;
				
			case Character.Natural:
				winName = GetName0();
				
				winFace =face_0_success;
				
				break;
				
			case Character.Yandere:
				winName = GetName1();
				
				winFace =face_1_success;
				
				break;
				
			case Character.Scheming:
				winName = GetName3();
				
				winFace =face_3_success;
				
				break;
				
			case Character.Reticence:
				winName = GetName4();
				
				winFace =face_4_success;
				
				break;
				
			case Character.Sister:
				winName = GetName5();
				
				winFace =face_5_success;
				
				break;
				
			default:
				break;
			}
		}
		
	}


	/// <summary>
	/// Returns the two small sprites (the ones ending in N and H) for the given camp's heroine,
	/// using the same enum-to-index table as GetCharacter.
	/// </summary>
	public static void GetXiaobing(Camp camp,ref Sprite normal,ref Sprite damage)
	{

		if (camp == Camp.Blue)
		{
			switch (blueCharacter)
			{
				
			case Character.Tsundere:
				
				normal = face_2_xiaobingN;
				damage = face_2_xiaobingH;		
				break;
				
			case Character.Natural:
							normal =face_0_xiaobingN;
							damage =face_0_xiaobingH;
				break;
				
			case Character.Yandere:
							normal =face_1_xiaobingN;
							damage =face_1_xiaobingH;
				break;
				
			case Character.Scheming:
							normal =face_3_xiaobingN;
							damage  =face_3_xiaobingH;
				break;
				
			case Character.Reticence:
							normal =face_4_xiaobingN;
							damage =face_4_xiaobingH;
				break;
				
			case Character.Sister:
							normal =face_5_xiaobingN;
							damage =face_5_xiaobingH;
				break;
				
			default:
				break;
			}
		}
		else
		{
			switch (redCharacter)
			{
				
			case Character.Tsundere:
				
				normal = face_2_xiaobingN;
				damage = face_2_xiaobingH;
				break;
				
			case Character.Natural:
				normal =face_0_xiaobingN;
				damage =face_0_xiaobingH;
				break;
				
			case Character.Yandere:
				normal =face_1_xiaobingN;
				damage =face_1_xiaobingH;
				break;
				
			case Character.Scheming:
				normal =face_3_xiaobingN;
				damage  =face_3_xiaobingH;
				break;
				
			case Character.Reticence:
				normal =face_4_xiaobingN;
				damage =face_4_xiaobingH;
				break;
				
			case Character.Sister:
				normal =face_5_xiaobingN;
				damage =face_5_xiaobingH;
				break;
				
			default:
				break;
			}
		}
		
	}
//　----------------------------------游戏全局逻辑相关数据-------------------------- ---




	//　---	---	--	---	--	---部分数据接口	---	--	---	--	-------------    
	public static Sprite LoadSprite(string spriteName)
	{
		// Resources.Load returns null when no prefab exists at Resources/Sprite/<name>, and
		// GetComponent on that null throws. The prefab must also carry a SpriteRenderer, because
		// its sprite is what gets returned.
		return Resources.Load<GameObject>("Sprite/" + spriteName).GetComponent<SpriteRenderer>().sprite;
	}

	//关卡
	public static GoldSite siteNumber = GoldSite.Zreo;
	/// <summary>
	/// Resets only the room, the network mode and the current match; the heroines, the computer
	/// kind and the profile keep their values.
	/// </summary>
	public static void InitData()
	{
		siteNumber = GoldSite.Zreo;
		netMode = 0;
		onlineGame = null;
	}
	/// <summary>
	/// The profile that UpdateUserData merges into and that the computer-opponent builders read
	/// roleId and nickyName from.
	/// </summary>
	public static UserData userData = new UserData();

	/// <summary>
	/// Current match; null until set, and set back to null by InitData.
	/// </summary>
	public static OnlineGameData onlineGame = null;
	//在线游戏类型
	public static int netMode = 0;

	/// <summary>
	/// Stays at Computer_null for a match whose room type is neither "Single" nor "1V1", because
	/// GetOnlineGameData assigns it only in those two branches.
	/// </summary>
	public static Computer computer = Computer.Computer_null;


	//获取用户登录后的信息
	public static UserData GetUpdateUserData(string fd)
	{
		try {
			JsonData jsonData = JsonMapper.ToObject(fd);
			// The whole string is mapped onto UserData; any mapping exception is logged and null
			// is returned, so callers must check for null.
			UserData data = JsonMapper.ToObject<UserData> (fd);
			return data;
		} catch (Exception e) {
			Debug.LogError("UserData解析错误:"+e);

			return null;
		}

	}

	//用作刷新部分数据
	public static void UpdateUserData(UserData t_UserDate)
	{
		// Merges a partial update into userData: -1 for numbers and string.Empty for strings mean
		// "no change", so a real value of -1 cannot be stored through this path.
		if (t_UserDate.nickyName != string.Empty)
						userData.nickyName = t_UserDate.nickyName;

		if (t_UserDate.roleId != -1)
						userData.roleId = t_UserDate.roleId;

		if (t_UserDate.diamond != -1)
						userData.diamond = t_UserDate.diamond;

		if (t_UserDate.gold != -1)
						userData.gold = t_UserDate.gold;

		if (t_UserDate.level != -1)
						userData.level = t_UserDate.level;

		if (t_UserDate.level_exp != -1)
						userData.level_exp = t_UserDate.level_exp;

		if (t_UserDate.exp != -1)
						userData.exp = t_UserDate.exp;

		if (t_UserDate.total_play != -1)
						userData.total_play = t_UserDate.total_play;

		if (t_UserDate.total_win != -1)
						userData.total_win = t_UserDate.total_win;

		if (t_UserDate.high_score != -1)
						userData.high_score = t_UserDate.high_score;

		if (t_UserDate.high_round != -1)
						userData.high_round = t_UserDate.high_round;

		// Arrays replace the stored ones only when non-empty, so an empty array keeps the old
		// contents.
		if (t_UserDate.avatars.Length > 0)
						userData.avatars = t_UserDate.avatars;

		if (t_UserDate.balls.Length > 0)
						userData.balls = t_UserDate.balls;

		if (t_UserDate.cannons.Length > 0)
						userData.cannons = t_UserDate.cannons;

		if (t_UserDate.weekly_win_G != -1)
						userData.weekly_win_G = t_UserDate.weekly_win_G;

		if (t_UserDate.weekly_play != -1)
						userData.weekly_play = t_UserDate.weekly_play;

		if (t_UserDate.weekly_win_rate != -1)
						userData.weekly_win_rate = t_UserDate.weekly_win_rate;

		if (t_UserDate.total_win_rate != -1)
			userData.total_win_rate = t_UserDate.total_win_rate;

		if(t_UserDate.icon != string.Empty)
			userData.icon = t_UserDate.icon;

		if (t_UserDate.winCountList.Length>0)
			userData.winCountList = t_UserDate.winCountList;

		if (t_UserDate.winNeedCountList.Length>0)
			userData.winNeedCountList = t_UserDate.winNeedCountList;

		if (t_UserDate.rankRewardMoney!=-1)
			userData.rankRewardMoney = t_UserDate.rankRewardMoney;
		
		if (t_UserDate.lastRankNum!=-1)
			userData.lastRankNum = t_UserDate.lastRankNum;

	    // onlineRewardTime is a float, so its "no change" marker is -1f.
	    if (t_UserDate.onlineRewardTime!=-1f)
			userData.onlineRewardTime = t_UserDate.onlineRewardTime;

		// A bool flag is copied only when it is true, so an update with false never clears a true
		// flag.
		if (t_UserDate.todayBenefit)
			userData.todayBenefit = t_UserDate.todayBenefit;

		if (t_UserDate.showRankReward)
			userData.showRankReward = t_UserDate.showRankReward;
	}

	//需要使用玩家数据
	public static OnlineGameData GetGameMachineData(int gold)
	{
		UserGameData red = new UserGameData ();
		// The int overload of Random.Range excludes its upper bound, so the computer's id lies in
		// 101000..108999.
		int redRoleId = UnityEngine.Random.Range (101000, 109000);
		// On a clash with the player's id a further 1..998 is added, e.g. 105000 becomes
		// 105001..105998.
		if (redRoleId == userData.roleId) {
						redRoleId = redRoleId + 	UnityEngine.Random.Range (1, 999);
				}
		red.roleId = redRoleId;
		// The offline opponent is named "G_" plus its id, e.g. "G_104321".
		red.nickyname = "G_" + redRoleId;
		// Fills the red side's ball and cannon ids and their stats from the current siteNumber.
		FalseEquipment (ref red.ballId, ref red.ballHp, ref red.cannonId, ref red.cannonCount);

		UserGameData blue = new UserGameData ();
		blue.roleId = userData.roleId;
		blue.nickyname = userData.nickyName;

		// The player's loadout comes from PlayerPrefs; with no stored bullet the defaults are ball
		// 2001 with hp 15, and with no stored cannon they are cannon 4001 with count 1.
		if (!PlayerPrefs.HasKey ("StoreBullet")) {

			blue.ballId = 2001;
			blue.ballHp = 15;
				} else {

			blue.ballId = PlayerPrefs.GetInt("StoreBullet");
			blue.ballHp = PlayerPrefs.GetInt("BulletAttribute");
				}
		
		if (!PlayerPrefs.HasKey ("StoreCannon")) {
						blue.cannonId = 4001;
						blue.cannonCount = 1;
				} else {
						blue.cannonId = PlayerPrefs.GetInt ("StoreCannon");
						blue.cannonCount = PlayerPrefs.GetInt ("CannonAttribute");
				}

		OnlineGameData or = new OnlineGameData ();
		or.redA = red;
		or.blueB = blue;

		// Room id drawn from 11000..15998 (upper bound excluded).
		or.roomId =  UnityEngine.Random.Range (11000,15999);
		or.maxGold = gold;

		// Range(0, 2) yields 0 or 1, so random_number holds the blue or the red roleId with even
		// odds.
		if (UnityEngine.Random.Range (0, 2) == 0) {
			or.random_number =  blue.roleId;
				}
				else{
			or.random_number = 	red.roleId;
				}

		// Built from siteNumber, so the room must be set before this call.
		or.gameMap = GetGameMap ();

		return or;
	}

	// ------可调改值 和 配置文件有直接联系----------
	public static int[] oneBall = {2001};
	/// <summary>
	/// Ball and cannon id pools that GetCtData draws computer gear from. Each id must also appear
	/// in the bullet or cannon tables that FalseEquipment loads, or its lookup there fails.
	/// </summary>
	public static int[] twoBall = {2001,2002,2003,2004,2005,2006,3001,3002,3003,3004,3005,3006};
	public static int[] threeBall = {2001,2002,2003,2004,2005,2006,2007,2008,2009,3001,3002,3003,3004,3005,3006,3007,3008};
	public static int[] fourBall = {2007,2008,2009,3001,3002,3006,3007,3008};
	public static int[] fiveBall = {2001,2002,2003,2004,2005,2006};
	public static int[] twoCannon = {4001,4002,5001};
	public static int[] threeCannon ={4002,4003,5001,5002};
	

	/// <summary>
	/// Given-name and surname pools for generated opponent nicknames.
	/// </summary>
	private static string[] firstNames = {"涵易","映阳","雁丝","丝特芬妮","新之","纳塔利","素阴","葵阴","黛儿","萧","淩粤","冬熙","芹","眧变","思博","修能","昆蒂娜","家儿","锐逸","和通","宛","锐进","成败","碧曼","道消","沛岚","炳驿","高达","难胜","鲁思玛丽","凡旋","雪萍","山彤","元冬","宪群","雁桃","凡霜","斐斐","玛佩尔","普鲁登斯","凯伊","半莲","元思","亦旋","弘文","逸明","阳夏","皓洪","以晴","绍元","笑槐","星华","牛青","金百莉","莹","楷钊","林赛","马丽娜","一手","尔竹","冰心","阳曜","星光","柏柳","俊发","成和","从梦","行天","夜天","斌","雪松","夜香","文虹","雁蓉","建华","厄休拉","露比","浦和","虹影","立轩","海儿","翰池","依霜","寻绿","慕蕊","访彤","眙赫","思淼","含之","翠彤","筝","冰绿","映安","山菡","诺玛","孤丝","普莉斯拉","紫真","烁亭","树壮"};
	private static string[] lastNames = {"李","车","凯瑟琳","诸","乌","马奇","方","纽曼","崔","艾泼斯坦","公孙","房","豪斯曼","盖洛普","于","贺拉斯","休斯","拉金","索莫费尔德","子车","魏克利夫","惠勒","萨利","锡西","丽贝卡","卢卡斯","克罗宁","边沁","艾米丽","格斯","科南","呼延","尚","莫姆","威廉明娜","贝","密德尔顿","特里萨","佩兴斯","有","凌","亚当","锡特尼","何","卡拉米","肖","桂","埃利诺","狄龙","布莱克","司","杰弗逊","蓝","德莱塞","欧内斯特","本瑟姆","裘","布尔沃","苗","邓","拉姆","许","巩","计","长孙","索罗","伯","埃拉","巴特","米","翟","亚伯拉罕","林塞","淳于","唐","斯温伯恩","桓","段","齐","骆","鲍尔","夏芝","克里斯蒂","佩蒂","常","澹台","卢修斯","咸","凯洛格","翁","沃","邰","姚","谭","克里斯蒂","迪莉娅","萨洛扬","饶","佩恩","糜"};





	// 获取虚拟玩家数据
	public static UserGameData GetComputerData()
	{
		UserGameData userGameData = new UserGameData ();
		// This range (101000..158999) is wider than the one in GetGameMachineData, and the same
		// clash adjustment follows.
		int roleId = UnityEngine.Random.Range (101000, 159000);
		if (roleId == userData.roleId) {
			roleId  = roleId + UnityEngine.Random.Range(1,999);
				}
		userGameData.roleId = roleId;
		int lastNameIndex = UnityEngine.Random.Range (0, lastNames.Length);
		int firstNameIndex = UnityEngine.Random.Range (0, firstNames.Length);
		// Surname first, then given name; both indices are drawn over the full array length, so
		// every entry can be picked.
		userGameData.nickyname = lastNames[lastNameIndex] + firstNames[firstNameIndex] ;

		FalseEquipment (ref userGameData.ballId, ref userGameData.ballHp, ref userGameData.cannonId, ref userGameData.cannonCount);

		return userGameData;
	}

	//机器人默认装备数据
	public static void FalseEquipment(ref int ballId,ref int ballHp,ref int cannonId,ref int cannonCount)
	{
		
		
		//做一个子弹的hp表格
		BulletDiamondInfo bulletDiamonds = WWWCharacter.instance.GetBulletDiamondData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("BulletDiamondInfo")));
		// All four tables are loaded and parsed again on every call, through the WWWCharacter
		// instance, which must already exist.
		BulletGoldInfo bulletGolds = WWWCharacter.instance.GetBulletGoldData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("BulletGoldInfo")));
		CannonDiamondInfo cannonDiamonds = WWWCharacter.instance.GetCannonDiamondData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("CannonDiamondInfo")));
		CannonGoldInfo cannonGolds = WWWCharacter.instance.GetCannonGoldData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("CannonGoldInfo")));
		
		// Maps bullet id to hp across the diamond and gold tables; an id present in both tables
		// makes Add throw, outside the try below.
		Dictionary<int ,int> bulletHpInfo = new Dictionary<int, int> ();
		foreach (var item in bulletDiamonds.bulletDiamondList) {
			bulletHpInfo.Add(item.id,item.hp);
		}
		foreach (var item in bulletGolds.bulletGoldList) {
			bulletHpInfo.Add (item.id, item.hp);
		}
		//做一个炮台的子弹数表格
		Dictionary<int ,int> cannonCountInfo = new Dictionary<int, int> ();
		// Maps cannon id to bullet count, built the same way as the bullet map.
		foreach (var item in cannonDiamonds.cannonDiamondList) {
			cannonCountInfo.Add (item.id, item.bulletCount);
		}
		foreach (var item in cannonGolds.cannonGoldList) {
			cannonCountInfo.Add (item.id, item.bulletCount);
		}
		
		// Element 0 is the ball id and element 1 is the cannon id, the order GetCtData builds.
		List<int> ctData = GetCtData ();
		// If an id is missing from its map, the error is logged, the ids already assigned stay
		// set, and the remaining refs keep their prior values.
		try {
			ballId = ctData [0];
			cannonId = ctData [1];
			ballHp = 	bulletHpInfo[ballId] ;
			cannonCount = cannonCountInfo[cannonId];
			
		} catch (Exception e) {
			Debug.LogError("错误"+e);
		}
	}

	public static List<int> GetCtData()
	{
		int tempBallId = 0;
		int tempCannonId =0 ;
		switch (siteNumber) {
				case GoldSite.Zreo:
				// Range(0, 1) on ints returns only 0, so room Zreo always gives ball 2001 with
				// cannon 4001.
				tempBallId = oneBall [UnityEngine.Random.Range (0, 1)];
				tempCannonId =4001;
						break;
				case GoldSite.One:
				// Room One draws from fiveBall but keeps the base cannon 4001.
				tempBallId = fiveBall [UnityEngine.Random.Range (0, fiveBall.Length )];
				tempCannonId = 4001;
				break;
				
				case GoldSite.Two:
				tempBallId = twoBall [UnityEngine.Random.Range (0, twoBall.Length)];
				tempCannonId =twoCannon [UnityEngine.Random.Range (0, twoCannon.Length)];
				break;
				
				// Room Three pairs the larger threeBall pool with the twoCannon pool. Four and
				// Five use threeBall with threeCannon, and Six to Eight use fourBall with
				// threeCannon.
				case GoldSite.Three:
				tempBallId =  threeBall [UnityEngine.Random.Range (0, threeBall.Length)];
				tempCannonId = twoCannon[UnityEngine.Random.Range(0,twoCannon.Length)];
				break;
				
				case GoldSite.Four:
				tempBallId = threeBall [UnityEngine.Random.Range (0, threeBall.Length)];
				tempCannonId = threeCannon [UnityEngine.Random.Range (0, threeCannon.Length)];
				break;
				
				case GoldSite.Five:
				tempBallId = threeBall [UnityEngine.Random.Range (0, threeBall.Length)];
				tempCannonId = threeCannon [UnityEngine.Random.Range (0, threeCannon.Length)];
				break;
				
				case GoldSite.Six:
				tempBallId = fourBall [UnityEngine.Random.Range (0, fourBall.Length)];
				tempCannonId = threeCannon [UnityEngine.Random.Range (0, threeCannon.Length)];
				break;
				
				case GoldSite.Seven:
				tempBallId = fourBall [UnityEngine.Random.Range (0, fourBall.Length)];
				tempCannonId = threeCannon [UnityEngine.Random.Range (0, threeCannon.Length)];
				break;
				
				case GoldSite.Eight:
				tempBallId =fourBall [UnityEngine.Random.Range (0, fourBall.Length)];
				tempCannonId = threeCannon [UnityEngine.Random.Range (0, threeCannon.Length)];
				break;
				
		}
		// Returned as a two-element list, ball then cannon.
		List<int> cutList = new List<int> ();
		cutList.Add (tempBallId);
		cutList.Add (tempCannonId);

		return cutList;
	}


	// 同步数据本地处理
	public static OnlineGameData GetOnlineGameData(string fd)
	{
		try {
			
			// After parsing, the match is reordered so blueB is the local player and redA the
			// opponent, and gameMap is set from siteNumber. Any exception, including an absent
			// roleA, is logged and null is returned.
			OnlineGameData data = JsonMapper.ToObject<OnlineGameData> (fd);

			// 与机器人匹配
			if (data.roomType == "Single") {
				// A "Single" room replaces the red side with a generated opponent and makes the
				// server's roleA the blue player.
				computer = Computer.Computer_idiot;
				data.redA = GetComputerData ();
				data.redA.role = "roleB";
				data.blueB = data.roleA;
				data.blueB.role = "roleA";
			}
			// 与玩家匹配
			else if(data.roomType == "1V1"){
				computer = Computer.Computer_null;
				// In "1V1" the side whose roleId equals the player's becomes blueB, and each side
				// keeps its server slot name in role, e.g. the player as roleB becomes blue with
				// role "roleB".
				if(data.roleA.roleId == userData.roleId)
				{
					data.redA = data.roleB;
					data.blueB = data.roleA;
					data.redA.role = "roleB";
					data.blueB.role = "roleA";
				}
				else
				{
					data.redA = data.roleA;
					data.blueB = data.roleB;
					data.redA.role = "roleA";
					data.blueB.role = "roleB";
				}

			}


			// 根据场相关的贴图替换
			data.gameMap = GetGameMap ();
						
			return data;
		} catch (Exception e) {
			Debug.LogError("OnlineGameData解析错误:"+e);

			return null;
		}

	}

	public static void GoogleOrderDataHandler(string productId,string orderId)
	{
		try {
			
			// Product ids in the 100 series and in the 200 series map pairwise to the same token
			// and price, e.g. "103" and "203" both send token 3 at 4.99. Unknown ids send nothing.
			switch(productId)
			{
			// Adjust

			case "101":
			AdjustHandler("ADJUST_EVENT_TOKEN_1",orderId,0.99);
				break;
			case "102":
			AdjustHandler("ADJUST_EVENT_TOKEN_2",orderId,1.99);
				break;
			case "103":
			AdjustHandler("ADJUST_EVENT_TOKEN_3",orderId,4.99);
				break;
			case "104":
			AdjustHandler("ADJUST_EVENT_TOKEN_4",orderId,9.99);
				break;
			case "105":
			AdjustHandler("ADJUST_EVENT_TOKEN_5",orderId,19.99);
				break;
			case "106":
			AdjustHandler("ADJUST_EVENT_TOKEN_6",orderId,49.99);
				break;
			case "107":
			AdjustHandler("ADJUST_EVENT_TOKEN_7",orderId,99.99);
				break;

			case "201":
			AdjustHandler("ADJUST_EVENT_TOKEN_1",orderId,0.99);
				break;
			case "202":
			AdjustHandler("ADJUST_EVENT_TOKEN_2",orderId,1.99);
				break;
			case "203":
			AdjustHandler("ADJUST_EVENT_TOKEN_3",orderId,4.99);
				break;
			case "204":
			AdjustHandler("ADJUST_EVENT_TOKEN_4",orderId,9.99);
				break;
			case "205":
			AdjustHandler("ADJUST_EVENT_TOKEN_5",orderId,19.99);
				break;
			case "206":
			AdjustHandler("ADJUST_EVENT_TOKEN_6",orderId,49.99);
				break;
			case "207":
			AdjustHandler("ADJUST_EVENT_TOKEN_7",orderId,99.99);
				break;
			}

		} catch (Exception e) {
			Debug.LogError("GoogleOrderData解析错误:" + e);
		}

	}

	public static void AdjustHandler(string token,string transactionId,double number)
	{
	}




	//游戏结算数据解析
	public static GameSettlement GetGameSettlement(string fd)
	{
		try {

			// Maps the settlement JSON onto GameSettlement; failures are logged and null is
			// returned.
			GameSettlement data = JsonMapper.ToObject<GameSettlement> (fd);			
					
			return data;
		} catch (Exception e) {
			Debug.LogError("GameSettlement解析错误"+e);
			return null;
		}

	
	}

	// 根据场次获取相应地图
	public static Sprite GetGameMap()
	{
		string gameMapName = string.Empty;

		// Room Zreo to Seven each map to a Background/ resource path. Resources.Load returns null
		// when the path has no Sprite, and callers then receive that null.
		switch (siteNumber) {
		case GoldSite.Zreo:
			gameMapName = "Background/A1_liebing";
			break;
		case GoldSite.One:
			gameMapName = "Background/A2_xiashi";
			break;
		case GoldSite.Two:
			gameMapName = "Background/A3_zhongshi";
			break;
		case GoldSite.Three:
			gameMapName = "Background/A4_shangshi";
			break;
		case GoldSite.Four:
			gameMapName = "Background/A5_shangwei";
			break;
		case GoldSite.Five:
			gameMapName = "Background/A6_zhongwei";
			break;
		case GoldSite.Six:
			gameMapName = "Background/A7_shaowei";
			break;
		case GoldSite.Seven:
			gameMapName = "Background/A8_shaoxiao";
			break;
		case GoldSite.Eight:
			gameMapName = string.Empty;
			break;
		}
		Sprite sprite = Resources.Load<Sprite>(gameMapName);
		return sprite;
	}

	public static int GetPoolInitRound()
	{
		int poolInitRound = 0;

		// Starting pool round by room: 0 for Zreo, One and Two, 1 for Three to Seven, 2 for Eight.
		if (siteNumber == GoldSite.Three || siteNumber == GoldSite.Four || siteNumber == GoldSite.Five || siteNumber == GoldSite.Six || siteNumber == GoldSite.Seven) {
			poolInitRound = 1;
				} else if (siteNumber == GoldSite.Eight) {
			poolInitRound = 2;
				}

		return poolInitRound;
	}

	// 场的标实
	public static int ObjTagat()
	{
		int tag = 0;
		// Each case returns the room's enum value as an int, e.g. Five gives 5.
		switch (siteNumber) {
		case GoldSite.Zreo:
			tag = 0;
			break;
		case GoldSite.One:
			tag = 1;
			break;
		case GoldSite.Two:
			tag = 2;
			break;
		case GoldSite.Three:
			tag = 3;
			break;
		case GoldSite.Four:
			tag = 4;
			break;
		case GoldSite.Five:
			tag = 5;
			break;
		case GoldSite.Six:
			tag = 6;
			break;
		case GoldSite.Seven:
			tag = 7;
			break;
		case GoldSite.Eight:
			tag = 8;
			break;
		}

		return tag;
	}

	// 排行榜
	public static RankingListWorldData GetRankingWorldData(string fd)
	{
		try {
			
			// Same pattern as the other parsers: a failure is logged and null is returned.
			RankingListWorldData data = JsonMapper.ToObject<RankingListWorldData> (fd);
			
			return data;
		} catch (Exception e) {
			Debug.LogError("RankingListWorldData:"+e);
			return null;
		}

		
	}

    //无尽模式排行榜
	public static RankingListWorldData_Endless GetRankingWorldData_Endless(string fd)
	{
		try {
			
			// The endless-mode ranking is parsed into its own type, and a failure is logged and
			// returned as null.
			RankingListWorldData_Endless data = JsonMapper.ToObject<RankingListWorldData_Endless> (fd);			
			return data;
		} catch (Exception e) {
			Debug.LogError("RankingListWorldData_Endless:"+e);
			return null;
		}		
	}
}
