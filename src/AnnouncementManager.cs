/*
 * Shows the cached notice and event texts at once, then downloads both lists as JSON in two
 * coroutines and fills each tab's title, content and date, saving them into AnnoucementContent's
 * static fields for the next showing. Both coroutines share the af field, each replacing it with
 * its own parse. The animator's isPublic bool picks which tab is highlighted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine.UI;

/// <summary>
/// LitJson maps the keys notice and activity onto these properties by name; a key missing from the
/// body leaves its list null.
/// </summary>
public class AnnouncementJsonClass
{
    public List<Notice> notice
    {
        get;
        set;
    }

    public List<Festival> activity
    {
        get;
        set;
    }

}

public class Notice
{
    public string title
    {
        get;
        set;
    }

    public string content
    {
        get;
        set;
    }

    public string date
    {
        get;
        set;
    }
}

public class Festival
{
    public string title
    {
        get;
        set;
    }

    public string content
    {
        get;
        set;
    }

    public string date
    {
        get;
        set;
    }
}

public class AnnouncementManager : MonoBehaviour
{
    public Animator aniPublicAndFestival;
    public Text txNoticeTitle;
    public Text txNoticeContent;
    public Text txNoteceDate;
    public Text txFestivalTitle;
    public Text txFestivalContent;
    public Text txFestivalDate;
    /// <summary>
    /// Latest parsed response; each download overwrites it, so it holds either the notice or the
    /// activity result.
    /// </summary>
    AnnouncementJsonClass af;

    void Start()
    {
        af = new AnnouncementJsonClass();
        DownloadAnnoucement();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Fills the texts from the cache first so the tabs have content while both requests run and
    /// finish in either order.
    /// </summary>
    public void DownloadAnnoucement() {
        SetContent();
        StartCoroutine("GetNoticeJsonMsg");
        StartCoroutine("GetFestivalJsonMsg");
    }

    void SetContent() {
        txNoticeTitle.text = AnnoucementContent.strNoticetitle;
        txNoticeContent.text = AnnoucementContent.strNoticeContent;
        txNoteceDate.text = AnnoucementContent.strNoticeDate;
        
        txFestivalTitle.text = AnnoucementContent.strFestivaltitle;
        txFestivalContent.text = AnnoucementContent.strFestivaContent;
        txFestivalDate.text = AnnoucementContent.strFestivalDate;
    }

    IEnumerator GetNoticeJsonMsg()
    {
        WWW w = new WWW("http://203.0.113.10:3344/notice");
        yield return w;
        try
        {
            //从第三个字符开始，去掉头字符串
            string s = Encoding.UTF8.GetString(w.bytes, 3, w.bytes.Length - 3);
            af = LitJson.JsonMapper.ToObject<AnnouncementJsonClass>(s);
        }
        catch (Exception e)
        {
            print(e);
        }
        // If parsing threw, af still holds whatever it held before this request; with no notice list
        // there, nothing new is shown.
        if (af.notice == null)
        {
            yield break;
        }
        Debug.Log(af.notice.Count);
        if (af.notice.Count > 0)
        {
            // Each entry overwrites the same fields, so only the last stays shown and cached; with
            // three notices, the third is displayed.
            foreach (Notice i in af.notice)
            {
                AnnoucementContent.strNoticetitle = i.title;
                AnnoucementContent.strNoticeContent = i.content;
                AnnoucementContent.strNoticeDate = i.date;
                txNoticeTitle.text = AnnoucementContent.strNoticetitle;
                txNoticeContent.text = AnnoucementContent.strNoticeContent;
                txNoteceDate.text = AnnoucementContent.strNoticeDate;
            }
        }
    }

    IEnumerator GetFestivalJsonMsg()
    {
        WWW w = new WWW("http://203.0.113.10:3344/activity");
        yield return w;
        try
        {
            //从第三个字符开始，去掉头字符串
            string s = Encoding.UTF8.GetString(w.bytes, 3, w.bytes.Length - 3);
            af = LitJson.JsonMapper.ToObject<AnnouncementJsonClass>(s);
        }
        catch (Exception e)
        {
            print(e);
        }
        if (af.activity == null)
        {
            yield break;
        }
        Debug.Log(af.activity.Count);
        if (af.activity.Count > 0)
        {
            // As with notices, only the last activity entry remains.
            foreach (Festival i in af.activity)
            {
                AnnoucementContent.strFestivaltitle = i.title;
                AnnoucementContent.strFestivaContent = i.content;
                AnnoucementContent.strFestivalDate = i.date;
                txFestivalTitle.text = AnnoucementContent.strFestivaltitle;
                txFestivalContent.text = AnnoucementContent.strFestivaContent;
                txFestivalDate.text = AnnoucementContent.strFestivalDate;
            }
        }
    }

    public void OnPublicHighlight()
    {
        // Sets isPublic true; the animator's transitions decide how the notice tab appears.
        aniPublicAndFestival.SetBool("isPublic",true);
    }

    public void OnFestivalHighlight()
    {
        aniPublicAndFestival.SetBool("isPublic", false);
    }
}
