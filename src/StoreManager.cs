/*
 * Runs the in-game store for avatars, bullets and cannons priced in gold or diamonds. Start loads
 * the catalogues and sprites through WWWCharacter, builds one item object per catalogue entry
 * under five list parents, registers for "buy_rsp" messages and wires the buttons. A purchase
 * moves from ShoppingBtnItem (which keeps the pending message and opens the confirm panel) to
 * ShpingEvent (which sends "buy_req" unless the item is owned and shows juhua) to OnRecieve. On
 * "ok" it adds the id to the owned array and refreshes the matching items. Both "ok" and "fail"
 * end in ShoppingStop, which applies the server's balances. GlobleData.userData and the
 * userFormerDia/userFormerGold fields are the shared state; the latter hold the previous balances
 * so the counters animate from there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class StoreManager : MonoBehaviour,IRecieveFromServer
{	
	public static int tempCurUnlock=1;
	public static int tempAllUnlock=1;
	/// <summary>
	/// Assigned in Start only when no instance is set, so a second store started while the first
	/// still exists does not take it over.
	/// </summary>
	public static StoreManager instance;
	//交易音效
	public AudioClip audMoney_cost;
	//购买条目
	public ShoppingMessage shoppingmsg;
	//菊花数据
	public GameObject juhua;
	//解释按钮
	public Button btnExplain;

	//加钻石按钮
	public Button btnAddDiamonds;

	//加金币按钮
	public Button btnAddGold;

	//解释信息面板
	public GameObject objExplain;

	//加钻石
	public GameObject objAddDiamonds;

	//加金币
	public GameObject objAddGold;

	/// <summary>
	/// BtnPdGoldEvent shows bulletDdUi and BtnPdDiamondsEvent shows bulletGdUi; after either
	/// handler exactly one of the pair is active.
	/// </summary>
	public GameObject bulletDdUi;
	public GameObject bulletGdUi;

	/// <summary>
	/// Toggled the same way by the Dp handlers: the gold button shows cannonDdUi and the diamond
	/// button shows cannonGdUi.
	/// </summary>
	public GameObject cannonDdUi;
	public GameObject cannonGdUi;


	//炮弹变换按钮
	public Button btnPdDiamonds;
	public Button btnPdGold;

	//炮台变换按钮
	public Button btnDpDiamonds;
	public Button btnDpGold;

	//炮弹动画
	public Animator pdAnim;
	public Animator dpAnim;

	//购买界面确认按钮
	public Button shping;

	//购买确认界面
	public GameObject shpingUi;

	/// <summary>
	/// Shown by BtnAddDiamondsEvent, which also plays its "gold_is_not_enough" animation.
	/// </summary>
	public GameObject notGold_UI;

	//头像的父对象
	public GameObject objAvatarList;
	//子弹金币的父对象
	public GameObject objBulletGoldList;
	//子弹钻石的父对象
	public GameObject objBulletDiamondList;
	//炮台金币的父对象
	public GameObject objCannonGOldList;
	//炮台钻石的父对象
	public GameObject objCannonDiamondList;

	//头像的商品集合
	private AvatarInfo avatarInfo;
	//子弹钻石购买的集合
	private BulletDiamondInfo bulletDiamondInfo;
	//子弹金币购买的集合
	private BulletGoldInfo bulletGoldInfo;
	//炮台钻石购买的集合
	private CannonDiamondInfo cannonDiamondInfo;
	//炮台金币购买的集合
	private CannonGoldInfo cannonGoldInfo;
	//头像的图片集合
	public Dictionary<int,Sprite> avatarSprite;
	//子弹钻石购买的图片集合
	public Dictionary<int,Sprite> bulletDiamondSprite;
	//子弹金币购买的图片集合
	public Dictionary<int,Sprite> bulletGoldSprite;
	//炮台钻石购买的图片集合
	public Dictionary<int,Sprite> cannonDiamondSprite;
	//炮台金币购买的图片集合
	public Dictionary<int,Sprite> cannonGoldSprite;
	//头像的Obj集合
	private Dictionary<int,GameObject> avatarItemObj=new Dictionary<int, GameObject>();
	//子弹金币的Obj集合
	private Dictionary<int,GameObject> bulletGoldItemObj=new Dictionary<int, GameObject>();
	//子弹钻石的Obj集合
	private Dictionary<int,GameObject> bulletDiamondItemObj=new Dictionary<int, GameObject>();
	//炮台金币的Obj集合
	private Dictionary<int,GameObject> cannonGoldItemObj=new Dictionary<int, GameObject>();
	//炮台钻石的Obj集合
	private Dictionary<int,GameObject> cannonDiamondItemObj=new Dictionary<int, GameObject>();

	/// <summary>
	/// Set directly in Init, then animated by SetNum in UpdateUIData and ShoppingStop.
	/// </summary>
	public Text goldText;
	public Text diamondText;
	//商店跳转的音效
	public AudioClip normalAud;
	//商店返回的音效
	public AudioClip backAud;
	//禁用的音效
	public AudioClip noUseAud;
	/// <summary>
	/// Given normalAud and backAud in SetBtnAudioClip, only if AudioManager.Instance exists.
	/// </summary>
	public Button[] arrBtnNormal;
	public Button[] arrBtnBack;

	void Start () 
	{	
		if(instance==null)
		{
			instance=this;
		}

		// Init must come first: a buy response is looked up in the item dictionaries that
		// UiShowHandler fills, and InitBtn's default handlers assume the panels are built.
		Init();
		InitNet();
		InitBtn();
		SetBtnAudioClip();
	}

	void Update () 
	{

	}

	//刷新货币的数据
	public void UpdateUIData()
	{
		// Any exception from playing the sound is swallowed, so the balance update below still
		// runs.
		try
		{
			AudioManager.Instance.PlayAudio (audMoney_cost,1);
		}
		catch
		{
		}
		// Each counter animates from the stored former value to the current balance, with 1.5f
		// passed as an argument.
		StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.diamond,1.5f,diamondText,string.Empty,GlobleData.userFormerDia));
		StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.gold,1.5f,goldText,string.Empty,GlobleData.userFormerGold));
		// Former values are updated right after the coroutines start, so the next animation begins
		// from this balance.
		GlobleData.userFormerDia=GlobleData.userData.diamond;
		GlobleData.userFormerGold=GlobleData.userData.gold;
	}

	void OnDestroy()
	{
		// Unregisters the handler so NetManager stops calling this object once it is destroyed.
		NetManager.instance.DeleteFromServer(this,"buy_rsp");
	}

	//注册监听器
	void InitNet()
	{
		NetManager.instance.RegisterFromServer(this,"buy_rsp");
	}

	//回调数据
	public void OnRecieve(string    funcbody)
	{
		Debug.LogError("???"+funcbody);
		JsonData data=JsonMapper.ToObject(funcbody);
		// A missing key or a non-integer field lands in the catch, which hides the confirm panel
		// and the spinner and logs the error.
		try
		{
			// Any err value other than "ok" or "fail" falls through with no UI change.
			if(data["err"].ToString()=="ok")
			{
				// The response's "type" field picks the branch in ShoppingSuccess; the goodId and
				// the new balances come from the server, not from shoppingmsg.
				StartCoroutine(ShoppingSuccess(data["type"].ToString(),int.Parse(data["goodId"].ToString()),int.Parse(data["gold"].ToString()),int.Parse(data["diamond"].ToString())));

			}
			else if(data["err"].ToString()=="fail")
			{				
				ShoppingFail(int.Parse(data["gold"].ToString()),int.Parse(data["diamond"].ToString()));
			}
		}
		catch(Exception e)
		{
			shpingUi.SetActive(false);
			juhua.SetActive(false);
			Debug.LogError("解析失败,交易失败。失败理由是"+e);
		}


	}

	//购买成功
	IEnumerator ShoppingSuccess(string type,int goodId,int gold,int diamond)
	{
		// Each case copies the owned array into a list, appends the id and writes it back as a new
		// array. A null array starts from empty. Example: avatars {1001,1003} with goodId 1005
		// becomes {1001,1003,1005}. No duplicate check is made, and an unknown type skips straight
		// to the wait.
		switch(type)
		{
		case "avatar":
			if(GlobleData.userData.avatars!=null)
			{
				List<int> list=new List<int>(GlobleData.userData.avatars);
				list.Add(goodId);
				GlobleData.userData.avatars=list.ToArray();
			}
			else
			{
				List<int> list=new List<int>();
				list.Add(goodId);
				GlobleData.userData.avatars=list.ToArray();
			}
			AvartarRefreshUi(goodId);
			break;
		case "ball":
			if(GlobleData.userData.balls!=null)
			{
				List<int> list=new List<int>(GlobleData.userData.balls);
				list.Add(goodId);
				GlobleData.userData.balls=list.ToArray();
			}
			else
			{
				List<int> list=new List<int>();
				list.Add(goodId);
				GlobleData.userData.balls=list.ToArray();
			}
			// The id is tried against both the diamond and the gold item dictionaries; each
			// refresh method ignores ids it does not hold.
			BulletDiamondRefreshUi(goodId);
			BulletGoldRefreshUi(goodId);
			break;
		case "cannon":
			if(GlobleData.userData.cannons!=null)
			{
				List<int> list=new List<int>(GlobleData.userData.cannons);
				list.Add(goodId);
				GlobleData.userData.cannons=list.ToArray();
			}
			else
			{
				List<int> list=new List<int>();
				list.Add(goodId);
				GlobleData.userData.cannons=list.ToArray();
			}
			CannonDiamondRefreshUi(goodId);
			CannonGoldRefreshUi(goodId);
			break;
		}
		// The balances and the spinner stay unchanged for 2 seconds after the owned list and items
		// update.
		yield return new WaitForSeconds(2);
		ShoppingStop(gold,diamond);
	}

	//购买失败
	public void ShoppingFail(int gold,int diamond)
	{
		ShoppingStop(gold,diamond);
	}

	//购买以后回调
	public void ShoppingStop(int gold,int diamond)
	{
		// The server's figures overwrite the local balances before the counters animate from the
		// former values.
		GlobleData.userData.diamond=diamond;
		GlobleData.userData.gold=gold;
		try
		{
			AudioManager.Instance.PlayAudio (audMoney_cost,1);
		}
		catch
		{
		}
		StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.diamond,1.5f,diamondText,string.Empty,GlobleData.userFormerDia));
		StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.gold,1.5f,goldText,string.Empty,GlobleData.userFormerGold));
		GlobleData.userFormerDia=GlobleData.userData.diamond;
		GlobleData.userFormerGold=GlobleData.userData.gold;		
		// The spinner shown by ShpingEvent is hidden here, where both success and failure end.
		juhua.SetActive(false);
	}

	//购买商品
	public void Shopping(ShoppingMessage s)
	{
		// The whole ShoppingMessage is serialized with LitJson and sent under "buy_req"; the reply
		// arrives through OnRecieve.
		NetManager.instance.SocketSend("buy_req",JsonMapper.ToJson(s));		
	}

	//商品Btn赋值
	public void ShoppingBtnItem(string type,string buyType,int goodId)
	{
		// Only builds the pending message and opens the confirm panel; nothing is sent until
		// ShpingEvent runs. shoppingmsg is kept until the next call replaces it.
		ShoppingMessage s=new ShoppingMessage();
		s.type=type;
		s.buyType=buyType;
		s.goodId=goodId;
		shoppingmsg=s;
		shpingUi.SetActive(true);	
	}

	//挂载Btn的回调事件
	void InitBtn()
	{
		btnExplain.onClick.AddListener(BtnExplainEvent);
		btnAddDiamonds.onClick.AddListener(BtnAddDiamondsEvent);
		btnAddGold.onClick.AddListener(BtnAddGoldEvent);

		btnPdDiamonds.onClick.AddListener(BtnPdDiamondsEvent);
		btnPdGold.onClick.AddListener(BtnPdGoldEvent);
		btnDpDiamonds.onClick.AddListener(BtnDpDiamondsEvent);
		btnDpGold.onClick.AddListener(BtnDpGoldEvent);
		shping.onClick.AddListener(ShpingEvent);

		//默认
		BtnPdDiamondsEvent();
		BtnDpDiamondsEvent();
	}

	public void ShpingEvent()
	{
		// Ownership is checked locally before sending, using the message's buyType. With no
		// pending message or an owned item, only the confirm panel closes.
		if(shoppingmsg==null || JudgeHave(shoppingmsg)==true)
		{
			shpingUi.SetActive(false);
			return;
		}
		else
		{
			Shopping(shoppingmsg);
			shpingUi.SetActive(false);
			juhua.SetActive(true);
		}
	}

	//Btn事件解释
	public void BtnExplainEvent()
	{
		// Only opens the panel; nothing here closes it.
		if(objExplain.activeSelf==false)
		{
			objExplain.SetActive(true);
		}
	}

	//Btn事件加钻石
	public void BtnAddDiamondsEvent()
	{
		notGold_UI.SetActive(true);
		notGold_UI.GetComponent<Animator>().Play("gold_is_not_enough");
	}

	//btn事件加金币
	public void BtnAddGoldEvent()
	{
	}

	//Btn事件的炮弹加钻石的类
	void BtnPdDiamondsEvent()
	{
		// The guard avoids restarting the animation if it is already in that state, so repeated
		// clicks do not replay it from the start.
		if(pdAnim.GetCurrentAnimatorStateInfo(0).IsName("jinbi_donghua")==false)
		{
			pdAnim.Play("jinbi_donghua");
		}
		bulletDdUi.SetActive(false);
		bulletGdUi.SetActive(true);
	}

	void BtnPdGoldEvent()
	{
		if(pdAnim.GetCurrentAnimatorStateInfo(0).IsName("zuanshi_donghua")==false)
		{
			pdAnim.Play("zuanshi_donghua");
		}
		bulletGdUi.SetActive(false);
		bulletDdUi.SetActive(true);
	}

	void BtnDpDiamondsEvent()
	{
		if(dpAnim.GetCurrentAnimatorStateInfo(0).IsName("jinbi_donghua")==false)
		{
			dpAnim.Play("jinbi_donghua");
		}
		cannonDdUi.SetActive(false);
		cannonGdUi.SetActive(true);
	}

	void BtnDpGoldEvent()
	{
		if(dpAnim.GetCurrentAnimatorStateInfo(0).IsName("zuanshi_donghua")==false)
		{
			dpAnim.Play("zuanshi_donghua");
		}
		cannonGdUi.SetActive(false);
		cannonDdUi.SetActive(true);
	}

	//数据和Ui的初始化。
	public void Init()
	{		
		// DataHandler must run before UiShowHandler, whose loops read the catalogue objects. The
		// texts are set without animation.
		DataHandler();
		UiShowHandler();
		goldText.text=string.Empty+GlobleData.userData.gold;
		diamondText.text=string.Empty+GlobleData.userData.diamond;

	}

	//数据处理
	public void DataHandler()
	{
		// Each catalogue is read from the text path for its key and parsed by the matching
		// Get…Data call.
		avatarInfo=WWWCharacter.instance.GetAvatarData(WWWCharacter.instance.LoadFile(WWWCharacter.instance.GetTextPath("AvatarInfo")));
		bulletDiamondInfo=WWWCharacter.instance.GetBulletDiamondData(WWWCharacter.instance.LoadFile(WWWCharacter.instance.GetTextPath("BulletDiamondInfo")));
		bulletGoldInfo=WWWCharacter.instance.GetBulletGoldData(WWWCharacter.instance.LoadFile(WWWCharacter.instance.GetTextPath("BulletGoldInfo")));
		cannonDiamondInfo=WWWCharacter.instance.GetCannonDiamondData(WWWCharacter.instance.LoadFile(WWWCharacter.instance.GetTextPath("CannonDiamondInfo")));
		cannonGoldInfo=WWWCharacter.instance.GetCannonGoldData(WWWCharacter.instance.LoadFile(WWWCharacter.instance.GetTextPath("CannonGoldInfo")));

		// Sprite dictionaries are loaded from the image path under the same five keys.
		avatarSprite=WWWCharacter.instance.GetLocalImage(WWWCharacter.instance.GetImagePath("AvatarInfo"));
		bulletDiamondSprite=WWWCharacter.instance.GetLocalImage(WWWCharacter.instance.GetImagePath("BulletDiamondInfo"));
		bulletGoldSprite=WWWCharacter.instance.GetLocalImage(WWWCharacter.instance.GetImagePath("BulletGoldInfo"));
		cannonDiamondSprite=WWWCharacter.instance.GetLocalImage(WWWCharacter.instance.GetImagePath("CannonDiamondInfo"));
		cannonGoldSprite=WWWCharacter.instance.GetLocalImage(WWWCharacter.instance.GetImagePath("CannonGoldInfo"));
	}

	//Ui显示的初始化
	public void UiShowHandler()
	{
		// For each entry: instantiate the prefab from Resources, parent it, add the item
		// component, assign its data, show it, then map id to object. Dictionary.Add throws on a
		// duplicate id, which stops the remaining loops. Avatar UiShow gets the loop index here,
		// but AvartarRefreshUi later passes the id.
		for(int i=0;i<avatarInfo.avatar.Count;i++)
		{
			GameObject obj=Instantiate(Resources.Load("Store/Avatar") as GameObject);
			obj.transform.SetParent(objAvatarList.transform);
			obj.AddComponent<ItemAvatarUi>();
			ItemAvatarUi script=obj.GetComponent<ItemAvatarUi>();
			script.t=avatarInfo.avatar[i];
			script.UiShow(i);
			avatarItemObj.Add(avatarInfo.avatar[i].id,obj);
		}

		for(int i=0;i<bulletDiamondInfo.bulletDiamondList.Count;i++)
		{
			GameObject obj=Instantiate(Resources.Load("Store/BulletDiamond") as GameObject);
			obj.transform.SetParent(objBulletDiamondList.transform);
			obj.AddComponent<ItemBulletDiamondUi>();
			ItemBulletDiamondUi script=obj.GetComponent<ItemBulletDiamondUi>();
			script.t=bulletDiamondInfo.bulletDiamondList[i];
			script.UiShow();
			bulletDiamondItemObj.Add(bulletDiamondInfo.bulletDiamondList[i].id,obj);
		}

		for(int i=0;i<bulletGoldInfo.bulletGoldList.Count;i++)
		{
			GameObject obj=Instantiate(Resources.Load("Store/BulletGold") as GameObject);
			obj.transform.SetParent(objBulletGoldList.transform);
			obj.AddComponent<ItemBulletGoldUi>();
			ItemBulletGoldUi script=obj.GetComponent<ItemBulletGoldUi>();
			script.t=bulletGoldInfo.bulletGoldList[i];
			script.UiShow();
			bulletGoldItemObj.Add(bulletGoldInfo.bulletGoldList[i].id,obj);
		}

		for(int i=0;i<cannonDiamondInfo.cannonDiamondList.Count;i++)
		{
			GameObject obj=Instantiate(Resources.Load("Store/CannonDiamond") as GameObject);
			obj.transform.SetParent(objCannonDiamondList.transform);
			obj.AddComponent<ItemCannonDiamondUi>();
			ItemCannonDiamondUi script=obj.GetComponent<ItemCannonDiamondUi>();
			script.t=cannonDiamondInfo.cannonDiamondList[i];
			script.UiShow();
			cannonDiamondItemObj.Add(cannonDiamondInfo.cannonDiamondList[i].id,obj);
		}

		for(int i=0;i<cannonGoldInfo.cannonGoldList.Count;i++)
		{
			GameObject obj=Instantiate(Resources.Load("Store/CannonGold") as GameObject);
			obj.transform.SetParent(objCannonGOldList.transform);
			obj.AddComponent<ItemCannonGoldUi>();
			ItemCannonGoldUi script=obj.GetComponent<ItemCannonGoldUi>();
			script.t=cannonGoldInfo.cannonGoldList[i];
			script.UiShow();
			cannonGoldItemObj.Add(cannonGoldInfo.cannonGoldList[i].id,obj);
		}
	}

	//刷新头像的Obj,根据传过来的id
	 public void AvartarRefreshUi(int id)
	{
		// Unknown ids are ignored; a known item re-runs UiShow and then its BtnEvent.
		if(avatarItemObj.ContainsKey(id))
		{
			ItemAvatarUi script=avatarItemObj[id].GetComponent<ItemAvatarUi>();
			script.UiShow(id);
			script.BtnEvent();
		}
	}

	//刷新子弹金币的Obj,根据传过来的id
	public void BulletGoldRefreshUi(int id)
	{
		if(bulletGoldItemObj.ContainsKey(id))
		{
			ItemBulletGoldUi script=bulletGoldItemObj[id].GetComponent<ItemBulletGoldUi>();
			script.UiShow();
			script.BtnEvent();
		}
	}

	//刷新子弹钻石的Obj,根据传过来的id
	public void BulletDiamondRefreshUi(int id)
	{
		if(bulletDiamondItemObj.ContainsKey(id))
		{
			ItemBulletDiamondUi script=bulletDiamondItemObj[id].GetComponent<ItemBulletDiamondUi>();
			script.UiShow();
			script.BtnEvent();
		}
	}

	//刷新炮台金币的Obj,根据传过来的id
	public void CannonGoldRefreshUi(int id)
	{
		if(cannonGoldItemObj.ContainsKey(id))
		{
			ItemCannonGoldUi script=cannonGoldItemObj[id].GetComponent<ItemCannonGoldUi>();
			script.UiShow();
			script.BtnEvent();
		}
	}

	//刷新炮台钻石的Obj,根据传过来的id
	public void CannonDiamondRefreshUi(int id)
	{
		if(cannonDiamondItemObj.ContainsKey(id))
		{
			ItemCannonDiamondUi script=cannonDiamondItemObj[id].GetComponent<ItemCannonDiamondUi>();
			script.UiShow();
			script.BtnEvent();
		}
	}

	//判断购买的东西是否已经拥有
	public bool JudgeHave(ShoppingMessage s)
	{
		// An unrecognized buyType returns false (not owned), so ShpingEvent goes on to send the
		// request.
		bool conShopping=false;
		switch(s.buyType)
		{
		case "avatar":			
			conShopping=JudgeAvatarHave(s.goodId);
			break;		
		case "ball":			
			conShopping=JudgeBulletHave(s.goodId);
			break;
		case "cannon":
			conShopping=JudgeCannonHave(s.goodId);
			break;
		}
		return conShopping;
	}

	//判断是否拥有新头像
	public bool JudgeAvatarHave(int id)
	{
		// Id 1001 always counts as owned, so it can never be bought; ids 2001 and 4001 below work
		// the same way.
		if(id==1001)
		{
			return true;
		}

		// A null or empty array means nothing is owned; otherwise a linear scan looks for the id.
		if(GlobleData.userData.avatars==null||GlobleData.userData.avatars.Length==0)
		{
			return false;
		}
         
		for(int i=0;i<GlobleData.userData.avatars.Length;i++)
		{
			if(GlobleData.userData.avatars[i]==id)
			{
				return true;
			}			
		}
		return false;
		
	}

	//判断是否拥有新子弹
	public bool JudgeBulletHave(int id)
	{
		if(id==2001)
		{
			return true;
		}
		if(GlobleData.userData.balls==null || GlobleData.userData.balls.Length==0)
		{
			return false;
		}

		for(int i=0;i<GlobleData.userData.balls.Length;i++)
		{
			if(GlobleData.userData.balls[i]==id)
			{
				return true;
			}			
		}
		return false;
	}

	//判断是否拥有新炮台
	public bool JudgeCannonHave(int id)
	{
		if(id==4001)
		{
			return true;
		}
		if(GlobleData.userData.cannons==null || GlobleData.userData.cannons.Length==0)
		{
			return false;
		}
		for(int i=0;i<GlobleData.userData.cannons.Length;i++)
		{
			if(GlobleData.userData.cannons[i]==id)
			{
				return true;
			}			
		}
		return false;
	}

	//关闭头像子对象的Ui界面
	public void AvatarClose()
	{
		// Copies the dictionary values into a list, then calls Close on each item's component.
		List<GameObject> l=new List<GameObject>(avatarItemObj.Values);
		for(int i=0;i<l.Count;i++)
		{
			l[i].GetComponent<ItemAvatarUi>().Close();
		}
	}

	//关闭子弹钻石子对象的Ui界面
	public void BulletDiamondClose()
	{
		List<GameObject> l=new List<GameObject>(bulletDiamondItemObj.Values);
		for(int i=0;i<l.Count;i++)
		{
			l[i].GetComponent<ItemBulletDiamondUi>().Close();
		}
	}

	//关闭子弹金币子对象的Ui界面
	public void BulletGoldClose()
	{
		List<GameObject> l=new List<GameObject>(bulletGoldItemObj.Values);
		for(int i=0;i<l.Count;i++)
		{
			l[i].GetComponent<ItemBulletGoldUi>().Close();
		}
	}

	//关闭炮台金币子对象的Ui界面
	public void CannonGoldClose()
	{
		List<GameObject> l=new List<GameObject>(cannonGoldItemObj.Values);
		for(int i=0;i<l.Count;i++)
		{
			l[i].GetComponent<ItemCannonGoldUi>().Close();
		}
	}

	//关闭炮台钻石子对象的Ui界面
	public void CannonDiamondClose()
	{
		List<GameObject> l=new List<GameObject>(cannonDiamondItemObj.Values);
		for(int i=0;i<l.Count;i++)
		{
			l[i].GetComponent<ItemCannonDiamondUi>().Close();
		}
	}
	//设置按钮的音效
	void SetBtnAudioClip()
	{
		// Skipped when AudioManager.Instance is null, leaving the button arrays without clips.
		if(AudioManager.Instance!=null)
		{
			AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnNormal,normalAud);
			AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnBack,backAud);
		}
	}
}
