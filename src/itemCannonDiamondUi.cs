/*
 * The store cell for one cannon bought with diamonds. UiShow fills the image, price and bullet
 * count, then applies ownership, lock and selection, and hooks the click. The selected cannon id
 * is kept in PlayerPrefs under "StoreCannon", shared with the gold cannon cells. BtnEvent plays a
 * press animation, refuses locked cells, equips owned ones and otherwise sends a diamond purchase
 * to StoreManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 商店炮台Item对应的ＵＩ.
/// </summary>
[RequireComponent(typeof(Button))]
public class ItemCannonDiamondUi:StoreItemData<CannonDiamond>
{
    /// <summary>
    /// 显示钻石炮台数据.
    /// </summary>
    public void UiShow()
    {      
        // Every later method indexes sbDt by child name, so this map must be built first.
        sbDt = GetSubobject(this.gameObject.transform);
        sbDt["Imager"].GetComponent<Image>().sprite = StoreManager.instance.cannonDiamondSprite[t.id];
        sbDt["money"].GetComponent<Text>().text = string.Empty + t.price;
        // The "number" text shows the cannon's bulletCount with a plus sign.
        sbDt["number"].GetComponent<Text>().text = "+" + t.bulletCount;

        IsHave();
        Unlock();
        Selected();

        this.GetComponent<Button>().onClick.AddListener(BtnEvent);
    }
    /// <summary>
    /// 判断钻石炮台是否拥有
    /// </summary>
    public void IsHave()
    {
        // Owned cannons hide the price and diamond icon.
        if (StoreManager.instance.JudgeCannonHave(t.id))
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
    /// 判断钻石炮台是否已经解锁
    /// </summary>
    public void Unlock()
    {
        // Example: player level 2 against t.level 3 keeps the lock shown with "LV3". At level 3 or
        // more it is hidden.
        if (GlobleData.userData.level >= t.level)
        {
            sbDt["lock"].SetActive(false);
        }
        else
        {
            sbDt["lock"].SetActive(true);
            Dictionary<string, GameObject> tempGo = GetSubobject(sbDt["lock"].transform);
            tempGo["lv"].GetComponent<Text>().text = "LV"+t.level;
        }
    }
    /// <summary>
    /// 判断该钻石按钮是否处于选中状态
    /// </summary>
    public void Selected()
    {

        // Only an exact id match opens this cell. A stored 0 leaves every diamond cannon closed.
        int id = PlayerPrefs.GetInt("StoreCannon");
        if (id == t.id)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    void ResetAnimator()
    {
        GetComponent<Animator>().Play("New State");
    }
    /// <summary>
    /// 点击事件
    /// </summary>
    public void BtnEvent()
    {


        GetComponent<Animator>().Play("UI_BUTTON_press_001");
        // After 0.26 s, ResetAnimator is called by its name string and puts the animator back to
        // "New State".
        Invoke("ResetAnimator", 0.26f);


        // A locked cell only plays noUseAud, when both singletons exist, and ignores the click.
        if (sbDt["lock"].activeSelf) 
        {
            if (AudioManager.Instance != null && StoreManager.instance != null)
            {
                AudioManager.Instance.PlayAudio(StoreManager.instance.noUseAud, 1);
            }
            return;
        }
        if (StoreManager.instance.JudgeCannonHave(t.id))
        {
            // Both cannon lists are closed because the two currencies share one selection.
            StoreManager.instance.CannonGoldClose();
            StoreManager.instance.CannonDiamondClose();
            Open();

            PlayerPrefs.SetInt("StoreCannon", t.id);
            // bulletCount is saved as the equipped cannon's attribute.
            PlayerPrefs.SetInt("CannonAttribute", t.bulletCount);
        }
        else
        {
            // Example: with 30 diamonds and a price of 60, BtnAddGoldEvent is called and nothing
            // is bought.
            if (GlobleData.userData.diamond < t.price)
            {
                StoreManager.instance.BtnAddGoldEvent();
            }
            else
            {
                // 向服务器请求购买钻石炮台
                StoreManager.instance.ShoppingBtnItem("cannon", "diamond", t.id);
            }

        }

    }

    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        // The selected look changes only the background colour and the "xuanzhong" mark. There is
        // no text colour change, unlike the bullet cells.
        sbDt["beijing"].GetComponent<Image>().color = openColor;
        sbDt["xuanzhong"].SetActive(true);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        sbDt["beijing"].GetComponent<Image>().color = closeColor;
        sbDt["xuanzhong"].SetActive(false);
    }

    public void SetLockAudio()
    {
    }
}
