// 切换场景


using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads sceneName when its button is clicked. In net mode 1 it first looks up the entry fee for
/// matchPoolNo and opens the shop instead when gold is short. Items under a parent named "List"
/// also get a rules panel: a logo button shows it and a nested back button hides it. On enable, the
/// item shows the win progress for its pool.
/// </summary>
public class SwitchToScene : MonoBehaviour
{
    public string sceneName;

    private Transform tfRuleLogo;//规则logo
    private Transform tfRules;//规则
    private Transform tfBack;//返回按钮

    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(OnButton);
        // Only match-list items carry the rules children. On other items the Find calls would
        // return null and tfRules.Find would throw.
        if (transform.parent.name == "List")
        {
            tfRuleLogo = transform.Find("rules_logo_!");
            tfRules = transform.Find("rules");
            // The back button is found at the path rules/back/back. Renaming any level breaks
            // Start with a null reference.
            tfBack = tfRules.Find("back").Find("back");
            AddMatchItemShowRulesEvent();
            AddMatchItemHideRulesEvent();
        }
    }

    public Text winCount_Text;

    void OnEnable()
    {//激活时判断条件的数量
        if (winCount_Text != null)
        {
            string temp = string.Empty;
            // Both lists are indexed by matchPoolNo, so each must have an entry for it whenever
            // winCount_Text is set.
            int cmpCount =
                GlobleData.userData.winCountList[matchPoolNo];
            int needCount =
                GlobleData.userData.winNeedCountList[matchPoolNo];
            // Caps the shown count at the requirement, so 7 wins with 5 needed shows 5/5. A
            // requirement of 0 or less shows an empty label.
            if (cmpCount > needCount)
                cmpCount = needCount;
            if (needCount > 0)
            {
                temp = string.Empty
                    + cmpCount + "/"
                    + needCount + string.Empty;
            }
            else
            {
                temp = string.Empty;
            }

            winCount_Text.text = temp;
        }
    }

    void OnButton()
    {
        PoolKey();
    }
    IEnumerator DelayLoad(string name)
    {
        // LoadScene is called before the only yield, so the coroutine adds no wait of its own.
        SceneManager.LoadScene(name);
        yield return null;
    }

    public int matchPoolNo;//对战池编号
    private void PoolKey()//对战池购买门票
    {
        if (GlobleData.netMode == 1)
        {
            // Must run before the comparison, because the fee is read back from the shared
            // GlobleData.siteNumber that it sets.
            SiteNumber();
            //我的金币
            print(GlobleData.userData.gold + "  " + (int)GlobleData.siteNumber);
            // The GoldSite value cast to int serves as the gold fee, and gold equal to the fee is
            // enough to enter.
            if (GlobleData.userData.gold >= (int)GlobleData.siteNumber)
            {
                StartCoroutine(DelayLoad(sceneName));
            }
            else
            {
                //弹出商店界面
                MenuScript.instance.BtnAddDiamondsEvent();
            }
        }
        else
        {
            // Any other net mode loads the scene with no fee check.
            StartCoroutine(DelayLoad(sceneName));
        }
    }


    void SiteNumber()
    {//配置门票！
        // A pool number outside 0–8 leaves siteNumber at whatever an earlier call set.
        switch (matchPoolNo)
        {
            case 0:
                GlobleData.siteNumber = GoldSite.Zreo;
                break;
            case 1:
                GlobleData.siteNumber = GoldSite.One;
                break;
            case 2:
                GlobleData.siteNumber = GoldSite.Two;
                break;
            case 3:
                GlobleData.siteNumber = GoldSite.Three;
                break;
            case 4:
                GlobleData.siteNumber = GoldSite.Four;
                break;
            case 5:
                GlobleData.siteNumber = GoldSite.Five;
                break;
            case 6:
                GlobleData.siteNumber = GoldSite.Six;
                break;
            case 7:
                GlobleData.siteNumber = GoldSite.Seven;
                break;
            case 8:
                GlobleData.siteNumber = GoldSite.Eight;
                break;
        }
    }

    public void AddMatchItemShowRulesEvent()
    {
        tfRuleLogo.GetComponent<Button>().onClick.AddListener(BtnShowRulesEvent);
    }

    public void AddMatchItemHideRulesEvent()
    {
        tfBack.GetComponent<Button>().onClick.AddListener(BtnHideRulesEvent);
    }

    public void BtnShowRulesEvent()
    {
        tfRules.gameObject.SetActive(true);
    }

    public void BtnHideRulesEvent()
    {

        tfRules.gameObject.SetActive(false);
    }
}
