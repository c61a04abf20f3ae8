/*
 * Wraps SMSSDK phone verification for a LoginManager. Start gets the SMSSDK component on the same
 * GameObject, initialises it and registers this object as its handler, so Start must run before
 * any code request or commit. The Get methods ask for an SMS code. The Commit methods first record
 * targetPhone and codeState, then submit the code. The SDK answers through onComplete or onError,
 * which use those two shared fields to choose the register, resetPas or Blind success or failure
 * call on the LoginManager passed to SetLoginManager.
 */
using UnityEngine;
using cn.SMSSDK.Unity;
using System;
using LitJson;

public class My_SMS : MonoBehaviour,SMSSDKHandler 
{

	public SMSSDK smssdk;
	public UserInfo userInfo;

    private LoginManager m_LoginManager;

    string result;
    private string targetPhone = string.Empty;

    public delegate void shereEvent();
    public event shereEvent shareContinue;

    private string phone =  string.Empty;

     /// <summary>
     /// The country code sent with every code request and every commit.
     /// </summary>
     private string zone = "86";

     string tempCode = "1319972";
     private string code = string.Empty;
    private string codeState = string.Empty;
	// Use this for initialization
	void Start () 
	{
		Debug.Log("[SMSSDK]Demo  ===>>>  Start");

		/***********使用您在mob注册的APPKEY 和 APPSECRET ，来初始化sdk********/
		smssdk = this.gameObject.GetComponent<SMSSDK>();
		smssdk.init("YOUR_SMSSDK_APPKEY","YOUR_SMSSDK_APPSECRET",false);

		userInfo = new UserInfo ();
		/***************** 设置sdk监听 *****************/ 
		smssdk.setHandler(this); 
	}

    /// <summary>
    /// Must be set before a commit reply arrives, because both callbacks call m_LoginManager
    /// without a null check.
    /// </summary>
    public void SetLoginManager(LoginManager m_LoginManager)
    {
        this.m_LoginManager = m_LoginManager;
    }

	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// The reply comes later through onComplete or onError with ActionType.GetCode.
    /// </summary>
    public void GetRegisterCodeSMS(string phone)
    {
        smssdk.getCode(CodeType.PhoneSMS, phone, zone, "6340440");
    }

    public void GetResetPasCodeSMS(string phone)
    {
        smssdk.getCode(CodeType.PhoneSMS, phone, zone, "6340439");
    }

    /// <summary>
    /// Sends the same template argument as GetRegisterCodeSMS.
    /// </summary>
    public void GetBlindCodeSMS(string phone)
    {
        smssdk.getCode(CodeType.PhoneSMS, phone, zone, "6340440");
    }

    /// <summary>
    /// The phone and flow are stored before committing so the callback can match the reply. A later
    /// commit overwrites both, so only the latest one is tracked.
    /// </summary>
    public void CommitRegisterCode(string phone,string code) 
	{
        targetPhone = phone;
        codeState = "register";

        smssdk.commitCode(phone, zone, code);
	}

    public void CommitResetPasCode(string phone, string code)
    {
        targetPhone = phone;
        codeState = "resetPas";

        smssdk.commitCode(phone, zone, code);
    }

    public void CommitBlindCode(string phone,string code)
    {
        targetPhone = phone;
        codeState = "blind";

        smssdk.commitCode(phone, zone, code);
    }

	/// <summary>
	/// 回调函数成功
	/// </summary>
	/// <param name='action'>
	/// 动作 
	/// </param>
	/// <param name='resp'>
	/// Resp.
	/// </param>
	public void onComplete(int action, System.Object resp)
	{
		ActionType Myaction = (ActionType) action;
		// result keeps the last response text. A null resp leaves the earlier value in place.
		if(resp != null) {
			result = resp.ToString();
		}
		/************ 获取验证码成功 ***************/
		if (Myaction == ActionType.GetCode) {
			string mResult = (string) resp;
			UnityEngine.Debug.Log ("isSmart :"+ mResult);	
		} 
		/************ 提交验证码成功   recv:[res, phone]********/
		else if(Myaction == ActionType.SubmitVerificationCode){

			string mResult = (string)resp;
		
			try{
                // The success reply is parsed as JSON. A parse error or a missing phone field is
                // caught and logged, and no LoginManager call is made.
                JsonData jd = JsonMapper.ToObject(mResult);
                string phone = jd["phone"].ToString();
              
                // A reply for any number other than targetPhone triggers nothing.
                if (phone == targetPhone)
                {
                    // An unknown codeState, including the empty starting value, matches no branch.
                    if (codeState == "register")
                    {
                        m_LoginManager.VerifyRegisterSuccess();
                    }
                    else if (codeState == "resetPas")
                    {
                        m_LoginManager.VerifyResetPasSuccess();
                    }
                    else if (codeState == "blind")
                    {
                        m_LoginManager.VerifyBlindSuccess();
                    }
                }
			}catch(Exception e){
				Debug.Log(e);
			}
		}
	}
	/// <summary>
	/// 官方原话：接口调用出现错误时触发  比如：手机号非法，验证码错误等
	/// </summary>
	/// <param name='action'>
	/// Action.
	/// </param>
	/// <param name='resp'>
	/// 官方返回参数
	/// </param>
	public void onError(int action, System.Object resp)
	{
		ActionType Myaction = (ActionType) action;
        
		// Errors on code requests are only logged and are not passed to LoginManager.
		if (Myaction == ActionType.GetCode) {
			result = resp.ToString();
			print ("OnError ******resp" + resp);
		} else if (Myaction == ActionType.SubmitVerificationCode) {

            // A failure is routed by codeState alone, without comparing the phone.
            if (codeState == "register")
            {
                m_LoginManager.VerifyRegisterFail();
            }
            else if (codeState == "resetPas")
            {
                m_LoginManager.VerifyResetPasFail();
            }
            else if (codeState == "blind")
            {
                m_LoginManager.VerifyBlindFail();
            }

			result = resp.ToString();
			print ("OnError ******resp" + resp);
		}
	}
}
