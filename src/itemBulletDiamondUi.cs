/*
 * The store cell for one bullet bought with diamonds. UiShow fills the image, price and bonus
 * text, then applies ownership, lock and selection in that order, and hooks the click. The
 * selected bullet id is kept in PlayerPrefs under "StoreBullet", a key shared with the gold bullet
 * cells. BtnEvent plays a press animation, refuses locked cells, equips owned ones and otherwise
 * sends a diamond purchase to StoreManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
///商店子弹Item对应的ＵＩ.
///  Class ItemBulletDiamondUi.
/// </summary>
[RequireComponent(typeof(Button))]
public class ItemBulletDiamondUi : StoreItemData<BulletDiamond> {

    /// <summary>
    /// Text colours for the bonus value: green when selected, yellow otherwise.
    /// </summary>
    Color green = new Color(0.12f, 0.83f, 0.08f);
    Color yellow = new Color(0.83f, 0.81f, 0.05f);

    public void UiShow()
    {
        sbDt = GetSubobject(this.gameObject.transform);
        sbDt["Imager"].GetComponent<Image>().sprite = StoreManager.instance.bulletDiamondSprite[t.id];
        sbDt["money"].GetComponent<Text>().text = string.Empty+t.price;
        sbDt["show"].GetComponent<Text>().text = "+"+t.show;

        // IsHave, Unlock and Selected all read sbDt, so they must come after GetSubobject.
        IsHave();
        Unlock();
        Selected();

        this.GetComponent<Button>().onClick.AddListener(BtnEvent);
    }
    /// <summary>
    /// 判断该子弹是否拥有
    /// </summary>
    public void IsHave()
    {
        // Owned bullets hide the price and diamond icon.
        if (StoreManager.instance.JudgeBulletHave(t.id))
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
    /// 解锁优先级最高 ...
    /// </summary>
    public void Unlock()
    {
        // Example: at player level 4, a bullet with level 5 stays locked and shows "LV5". A level
        // of 5 or higher unlocks it.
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
    /// 装载时是否选中
    /// </summary>
    public void Selected()
    {

        // Only an exact id match opens this cell. A stored 0 selects nothing here, unlike the gold
        // bullet cells.
        int id = PlayerPrefs.GetInt("StoreBullet");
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
        // The animator returns to its idle state after 0.26 s, about the length of the press clip.
        // The method is called by its name string.
        Invoke("ResetAnimator", 0.26f);

        // The lock object's active state, set by Unlock, decides whether the click is refused.
        if (sbDt["lock"].activeSelf)
        {
            if (AudioManager.Instance!=null&&StoreManager.instance!=null)
            {
                AudioManager.Instance.PlayAudio(StoreManager.instance.noUseAud, 1);
            }
            return;
        }
        if (StoreManager.instance.JudgeBulletHave(t.id))
        {
            // Both bullet lists are closed because diamond and gold bullets share one selection.
            StoreManager.instance.BulletDiamondClose();
            StoreManager.instance.BulletGoldClose();
            Open();
            PlayerPrefs.SetInt("StoreBullet", t.id);
            // Stores t.hp as the equipped bullet's attribute next to its id.
            PlayerPrefs.SetInt("BulletAttribute", t.hp);
        }
        else
        {
            // Example: with 50 diamonds and a price of 80, BtnAddGoldEvent is called and no
            // purchase is sent.
            if (GlobleData.userData.diamond < t.price)
            {
                StoreManager.instance.BtnAddGoldEvent();
            }
            else
            {
                // Ownership is not changed here. The cell reflects the result only when IsHave
                // runs again.
                StoreManager.instance.ShoppingBtnItem("ball", "diamond", t.id);
            }
        }

    }
    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        // Shows this cell as selected.
        sbDt["show"].GetComponent<Text>().color = green;
        sbDt["beijing"].GetComponent<Image>().color = openColor;
        sbDt["xuanzhong"].SetActive(true);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // Reverts the selected look set by Open.
        sbDt["show"].GetComponent<Text>().color = yellow;
        sbDt["beijing"].GetComponent<Image>().color = closeColor;
        sbDt["xuanzhong"].SetActive(false);
    }
}
