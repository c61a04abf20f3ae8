/*
 * The store cell for one bullet bought with gold. UiShow fills the image, price and bonus text,
 * then runs IsHave, Unlock and Selected in order, and hooks the click. Selection shares the
 * "StoreBullet" PlayerPrefs key with the diamond bullets. BtnEvent plays a press animation,
 * refuses locked cells, equips owned ones and otherwise asks StoreManager to buy with gold.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
/// <summary>
///商店子弹Item对应的ＵＩ.
///  Class ItemBulletGoldUi.
/// </summary>
[RequireComponent(typeof(Button))]
public class ItemBulletGoldUi : StoreItemData<BulletGold> {

    /// <summary>
    /// Bonus text colours: green for the selected cell, yellow for the others.
    /// </summary>
    Color green = new Color(0.12f, 0.83f, 0.08f);
    Color yellow = new Color(0.83f, 0.81f, 0.05f);



    public void UiShow()
    {       
        // Builds the name-to-child map that every later method of this cell indexes.
        sbDt = GetSubobject(this.gameObject.transform);
        sbDt["Imager"].GetComponent<Image>().sprite = StoreManager.instance.bulletGoldSprite[t.id];
        sbDt["money"].GetComponent<Text>().text = string.Empty + t.price;
        sbDt["show"].GetComponent<Text>().text = "+" + t.show;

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
        // Ownership hides the price and the gold icon "jinbi".
        if (StoreManager.instance.JudgeBulletHave(t.id))
        {
            sbDt["money"].SetActive(false);
            sbDt["jinbi"].SetActive(false);
        }
        else
        {
            sbDt["money"].SetActive(true);
            sbDt["jinbi"].SetActive(true);
        }
    }
    /// <summary>
    /// 解锁
    /// </summary>
    public void Unlock()
    {
        // The cell unlocks once the player's level reaches t.level. Example: level 3 against
        // t.level 6 shows the lock with "LV6".
        if (GlobleData.userData.level >= t.level)
        {
            sbDt["lock"].SetActive(false);
        }
        else
        {
            sbDt["lock"].SetActive(true);
            // The level label sits under the lock object, so that object's own children are
            // mapped.
            Dictionary<string, GameObject> tempGo = GetSubobject(sbDt["lock"].transform);
            tempGo["lv"].GetComponent<Text>().text = "LV" + t.level;
        }
    }
    /// <summary>
    /// 装载时是否选中
    /// </summary>
    public void Selected()
    {
        // A stored 0 means no bullet has been saved yet.
        int id = PlayerPrefs.GetInt("StoreBullet");
        if (id == t.id)
        {
            Open();
        }
        else if (id == 0)
        {
            // In that case the cell whose id is the first key enumerated from bulletGoldSprite is
            // shown as selected.
            List<int> tempId = new List<int>(StoreManager.instance.bulletGoldSprite.Keys);
            if (tempId[0] == t.id)
            {
                Open();
            }
            else
            {
                Close();
            }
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
        // Resets the animator to "New State" after 0.26 s through a call by name string.
        Invoke("ResetAnimator", 0.26f);


        // Relies on the lock state Unlock set during UiShow. A locked cell plays noUseAud, but
        // only if both singletons exist.
        if (sbDt["lock"].activeSelf)
        {
            if (AudioManager.Instance != null && StoreManager.instance != null)
            {
                AudioManager.Instance.PlayAudio(StoreManager.instance.noUseAud, 1);
            }
            return;
        }

        if (StoreManager.instance.JudgeBulletHave(t.id))
        {
            // Clears both bullet lists, because gold and diamond bullets share one selection.
            StoreManager.instance.BulletDiamondClose();
            StoreManager.instance.BulletGoldClose();
            Open();
            PlayerPrefs.SetInt("StoreBullet", t.id);
            // Stores t.hp as the equipped bullet's attribute.
            PlayerPrefs.SetInt("BulletAttribute", t.hp);


        }
        else
        {
            // Example: with 200 gold and a price of 300, BtnAddDiamondsEvent is called instead of
            // a purchase.
            if (GlobleData.userData.gold < t.price)
            {
                StoreManager.instance.BtnAddDiamondsEvent();
            }
            else
            {
                    // 向服务器请求购买子弹
                    StoreManager.instance.ShoppingBtnItem("ball", "gold", t.id);
            }

        }
    }
    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        // Shows the selected look: green bonus text, openColor background, "xuanzhong" mark shown.
        sbDt["show"].GetComponent<Text>().color = green;
        sbDt["beijing"].GetComponent<Image>().color = openColor;
        sbDt["xuanzhong"].SetActive(true);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close(){
        // Reverts Open's look: yellow text, closeColor background, mark hidden.
        sbDt["show"].GetComponent<Text>().color = yellow;
        sbDt["beijing"].GetComponent<Image>().color = closeColor;
        sbDt["xuanzhong"].SetActive(false);
    }
}
