using UnityEngine;
using System.Collections;

/// <summary>
/// Toggles a sprite overlay around each camp's turn. The camp's bullet event hides the sprite, its
/// block event shows it, and the camp that moves first starts with it hidden.
/// </summary>
public class FadeBlackEff : MonoBehaviour
{
    [Range (0,1)]
    public float fadeIntensity;//褪色强度
    public float speed;
    public Camp camp;
    SpriteRenderer sr;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        if (camp == Camp.Red)
        {
            // GameManger.instance must exist before this Start runs.
            GameManger.instance.RedBulletEvent += new GameManger.RoundEventHandler(Show);
            GameManger.instance.RedBlockEvent += new GameManger.RoundEventHandler(Dispear);
        }
        else
        {
            GameManger.instance.BlueBulletEvent += new GameManger.RoundEventHandler(Show);
            GameManger.instance.BlueBlockEvent += new GameManger.RoundEventHandler(Dispear);
        }
        // GlobleData.firstCamp must be set before this Start for the first camp to begin with the
        // overlay hidden.
        if (camp == GlobleData.firstCamp)
        {
            Show();
        }
    }

    public void Show()
    {
        sr.enabled = false;
    }

    public void Dispear()
    {
        sr.enabled = true;
    }

    IEnumerator FadeShow()
    {
        // Lowers alpha by speed per second until it reaches zero or below.
        while (sr.color.a > 0)
        {
            sr.color -= new Color(0,0,0,Time.deltaTime) * speed;
            yield return 0;
        }
    }

    IEnumerator FadeDispear()
    {
        // Raises alpha until it reaches fadeIntensity, which the Range attribute keeps within 0 to
        // 1.
        while (sr.color.a < fadeIntensity)
        {
            sr.color += new Color(0, 0, 0, Time.deltaTime) * speed;
            yield return 0;
        }
    }
}
