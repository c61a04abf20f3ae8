/*
 * The store cell for one avatar. UiShow fills the image, the name for the current language and the
 * unlock progress text, and hooks the click. IsHave, Selected, Open and Close switch the price,
 * diamond and "xuanzhong" children found through sbDt, so UiShow must run first. The StoreManager
 * static counters carry data from one UiShow call to the next, and the selected avatar id is kept
 * in PlayerPrefs under "StoreAvatar".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 商店头像Item对应的ＵＩ.
/// </summary>
[RequireComponent(typeof(Button))]
public class ItemAvatarUi:StoreItemData<Avatar>
{
    /// <summary>
    /// 显示Item头像数据.
    /// </summary>
    public void UiShow(int i)
    {

        // Progress shown on cell i comes from entry i-1, so cells must be shown in index order
        // starting at 0. Example: winCountList [3,5] and winNeedCountList [5,10]. UiShow(0) stores
        // 3/5 and shows nothing, then UiShow(1) shows "(3/5)" and stores 5/10.
        string allCount = string.Empty;
        if (i == 0)
        {
            allCount = string.Empty;
            StoreManager.tempCurUnlock = GlobleData.userData.winCountList[i];
            StoreManager.tempAllUnlock = GlobleData.userData.winNeedCountList[i];
        }
        else
        {
            // A count above the need is clamped, so 7 of 5 is shown as complete, with empty text.
            if (StoreManager.tempCurUnlock > StoreManager.tempAllUnlock)
            {
                StoreManager.tempCurUnlock = StoreManager.tempAllUnlock;
            }
            // A need of 0 leaves the text empty.
            if (StoreManager.tempAllUnlock>0)
            {
                //如果当前解锁数等于总的解锁数，将允重置:
                if (StoreManager.tempCurUnlock == StoreManager.tempAllUnlock)
                {
                    allCount = string.Empty;
                }
                else
                {
                    allCount = string.Empty + "(" + StoreManager.tempCurUnlock + "/" + StoreManager.tempAllUnlock + ")";
                }
            }
            // Loads this index's counts for the next cell to show.
            StoreManager.tempCurUnlock = GlobleData.userData.winCountList[i];
            StoreManager.tempAllUnlock = GlobleData.userData.winNeedCountList[i];
        }

        // Keys are the direct children's names. Two children with the same name make
        // Dictionary.Add throw.
        sbDt = GetSubobject(this.gameObject.transform);
        sbDt["Imager"].GetComponent<Image>().sprite = StoreManager.instance.avatarSprite[t.id];
        // A language code other than "ch" or "en" leaves the Name text unchanged.
        switch (MultiLanguageManager.GetInstance().GetCurrentLanguageType())
        {
            case "ch":
                sbDt["Name"].GetComponent<Text>().text = t.name_CN;
                break;
            case "en":
                sbDt["Name"].GetComponent<Text>().text = t.name;
                break;
        }
        sbDt["money"].GetComponent<Text>().text = allCount;


        // Each call adds one more listener, so two UiShow calls run BtnEvent twice per click.
        this.GetComponent<Button>().onClick.AddListener(BtnEvent);
    }
    /// <summary>
    /// 判断头像是否拥有
    /// </summary>
    public void IsHave()
    {
        // An owned avatar hides its price and diamond icon.
        if (StoreManager.instance.JudgeAvatarHave(t.id))
        {
            sbDt["money"].SetActive(false);
            sbDt["zuanshi"].SetActive(false);
        }
        else
        {
            sbDt["money"].SetActive(true);
            sbDt["zuanshi"].SetActive(true);
        }
    }
    /// <summary>
    /// 判断头像是否被选中
    /// </summary>
    public void Selected()
    {

        //获取商店缓存数据的当前头像存储ID：
        int id = PlayerPrefs.GetInt("StoreAvatar");
        //当前头像缓存存储的ID和自身对应的头像存储ID一样,则说明这个头像框是已经使用的头像：
        if (id == t.id)
        {
            Open();
        }
        else if (id == 0)
        {
            //说明缓存的数据没有东西：
            //此时就读取商店Avatar集合中的第一个值进行判断：
            List<int> tempId = new List<int>(StoreManager.instance.avatarSprite.Keys);
            // With nothing stored, the default is the first key enumerated from avatarSprite.
            if (tempId[0] == t.id)
            {
                Open();
            }
            else
            {
                Close();
            }
        }
        else {
            Close(); }
    }
    /// <summary>
    /// 点击事件
    /// </summary>
    public void BtnEvent()
    {

        // StoreManager closes all avatar cells first, so only this one stays open.
        StoreManager.instance.AvatarClose();
        Open();

        // Saves the choice that Selected reads when the cells are shown again.
        PlayerPrefs.SetInt("StoreAvatar", t.id);
    }
    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close() {
        // Tints the cell's own Image rather than a child, and hides the selection mark.
        this.GetComponent<Image>().color = closeColor;
        sbDt["xuanzhong"].SetActive(false);
    }
}
