/*
 * Drives the nickname panel. InitSelf stores App and passes this panel to ChangeName. Suggested
 * names arrive from the server as a list on "getName_rsp_CN". When the panel is enabled with an
 * empty field, it either requests the list or shows its first entry. The random button steps
 * through the list and requests a fresh one after the last entry. The set button checks that the
 * name is non-empty, hides the panel and sends the name through ChangeName; changeNameSuccess then
 * finishes the login through App.loginSuccess.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UserSetNameFunc : MonoBehaviour,IRecieveFromServer {

    public InputField name_Input;
    public Button random_Btn;
    public Button setName_Btn;
    public ChangeName m_ChangeName;

    public GameObject name_Error;
    public Text name_Error_Text;

    public GameObject tipError;
    public Text tipError_Text;

    private bool isNameCorrect;

    private App m_App;
    /// <summary>
    /// Position in m_nameList of the suggestion being shown. It resets to 0 whenever a new list
    /// arrives.
    /// </summary>
    private int index;

    private List<string> m_nameList = new List<string>();

    public void InitSelf(App m_App) {
        this.m_App = m_App;
        m_ChangeName.Init(this);

        random_Btn.onClick.AddListener(random_Event);
        setName_Btn.onClick.AddListener(SetName_Event);

        name_Input.onEndEdit.AddListener(NameInputEnd);
        name_Input.onValueChanged.AddListener(NameInputChanged);
    }



    void Start () {
        NetManager.instance.RegisterFromServer(this, "getName_rsp_CN");
    }

    void OnDestroy() {
        NetManager.instance.UnRegisterFromServer(this, "getName_rsp_CN");
    }

    void OnEnable() {
        // Only an empty field is filled, so a name the user typed survives the panel being
        // re-enabled.
        if (name_Input.text == string.Empty) {
            if (m_nameList.Count <= 0) {
                //第一次输入初始化
                index = 0;
                NetLogin.instance.GetRandomNameList();
            }
            else {
                name_Input.text = m_nameList[0];
            }            
        }
    }

    #region Btn事件
    //点击随机按钮事件
    void random_Event() {
        // With a 3-name list, clicks move the index through 1 and 2. The next click reaches 3, so
        // the index resets to 0 and a new list is requested; the field keeps its old name until
        // that reply arrives.
        index++;
        if (index < m_nameList.Count) {
            ShowName();
        } else {
            index = 0;
            NetLogin.instance.GetRandomNameList();
        }           
    }

    //点击设置昵称事件
    void SetName_Event() {
        NameInputEnd(null);

        if (isNameCorrect) {
            // The panel hides itself before sending, and changeNameSuccess continues the login
            // from there.
            controlSelfActive(false);
            string name = name_Input.text;
            m_ChangeName.SendChangeName(name);
        }
    }
    #endregion

    public void changeNameSuccess() {
        m_App.loginSuccess();
    }

    //控制此控件是否显示
    public void controlSelfActive(bool state) {
        this.gameObject.SetActive(state);
    }

    //更改显示的名字
    public void ShowName(int t_index) {
        name_Input.text = m_nameList[t_index];
    }
    //更改显示的名字 - 不计数
    public void ShowName() {
        // If the index is past the end, the first name is shown instead; an empty list leaves the
        // field unchanged.
        if (index < m_nameList.Count) {
            name_Input.text = m_nameList[index];
        } else if(m_nameList.Count>0){
            name_Input.text = m_nameList[0];
        }
    }



    #region INPUT事件
    public void NameInputEnd(string arg) {
        // Both tests reject only an empty field. No trimming is done, so a name made only of
        // spaces passes.
        if (name_Input.text.Length <= 0 || name_Input.text == string.Empty) {
            isNameCorrect = false;
            showNameError("输入的昵称无效");           
        } else {
            isNameCorrect = true;
            ControlShowObj(name_Error, false);
        }
    }

    public void NameInputChanged(string arg) {
        isNameCorrect = false;
        ControlShowObj(name_Error, false);
    }
    #endregion

    #region 随机名字列表回应
    public void OnRecieve(string fd) {
        try {
            JsonData jdata = JsonMapper.ToObject(fd);
            // A reply whose "err" is not "ok" is ignored. A good reply replaces the whole list and
            // shows its first name.
            if (jdata["err"].ToString() == "ok") {
                //返回的是正确列表
                RandomNameList m_data = JsonMapper.ToObject<RandomNameList>(fd);
                m_nameList = m_data.nameList;
                index = 0;
                ShowName();
            }
        } catch (System.Exception ex) {
            // Parse errors are only printed, so the field keeps whatever it showed before.
            print(ex);
        }
    }
    #endregion

    /// <summary> 昵称错误提示 </summary>
    public void showNameError(string error) {
        // Nothing is shown if name_Error is unassigned. The text component is written only when
        // the object exists.
        if (name_Error != null) {
            name_Error.SetActive(true);
            name_Error_Text.text = error;
        }
    }

    public void TipError_Event(string error_Text) {
        // Shows the same one-second tip as LoginManager, but uses this panel's own tip objects.
        tipError_Text.text = error_Text;
        StartCoroutine(ShowTipError());
    }

    private IEnumerator ShowTipError() {
        yield return null;
        ControlShowObj(tipError, true);
        yield return new WaitForSeconds(1.0f);
        ControlShowObj(tipError, false);
    }


    private void ControlShowObj(GameObject targetObj, bool state) {
        if (targetObj != null) {
            targetObj.SetActive(state);
        }
    }
	

}

/// <summary>
/// Target type for JsonMapper.ToObject in OnRecieve. LitJson matches by member name, so the reply's
/// list must be under the key "nameList".
/// </summary>
public class RandomNameList {
    public List<string> nameList = new List<string>();
}
