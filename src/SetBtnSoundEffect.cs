// 点击按钮音效设置
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds a click listener to each non-null button that plays btnAud through AudioManager. Nothing is
/// attached if AudioManager.Instance is null at setup, and errors during playback are swallowed.
/// </summary>
public class SetBtnSoundEffect
{
    public void SetBtnAudioClip(Button[] btns, AudioClip btnAud)
    {
        if (AudioManager.Instance != null)
        {
            if (btns != null)
            {
                for (int i = 0; i < btns.Length; i++)
                {
                    if (btns[i] != null)
                    {
                        // Calling this again on the same button adds a second listener, so the
                        // clip then plays twice per click.
                        btns[i].onClick.AddListener(() => { SetBtnAudioEvent(btnAud); });
                    }
                }
            }

        }



    }

    public void SetBtnAudioEvent(AudioClip btnAud)
    {
        //播放按钮音效
        try
        {
            AudioManager.Instance.PlayAudio(btnAud, 1);
        }
        catch
        {
        }
    }
}
