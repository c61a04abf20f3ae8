/*
 * Renders a win-progress bar and label for one match pool from GlobleData.userData, hides its own
 * GameObject when the pool needs no wins, and leaves active only the avatar object whose index
 * matches the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadProgress : MonoBehaviour 
{
    public Text progress_Text;
    public Image progress_Image;
    public Image head_Image;
    public Sprite[] avator;
    public GameObject[] avatorObj;

    public void OnShow(int matchPoolNo)
    {
        if (progress_Text != null)
        {
            string progress = string.Empty;
            int winCount = GlobleData.userData.winCountList[matchPoolNo];
            int winNeedCount = GlobleData.userData.winNeedCountList[matchPoolNo];
            // Clamps the shown wins to the requirement, e.g. 7 wins of 5 needed shows (5/5) with a
            // full bar.
            if (winCount > winNeedCount)
            {
                winCount = winNeedCount;
            }

            if (winNeedCount > 0)
            {
                progress = "(" + winCount + "/" + winNeedCount + ")";
            }
            else
            {
                gameObject.SetActive(false);
                progress = string.Empty;
            }
            if (avator.Length > matchPoolNo)
            {
                // Loops over avatorObj although the guard checks avator's length; only the entry
                // at matchPoolNo stays active.
                for (int i = 0; i < avatorObj.Length; i++)
                {
                    if (i == matchPoolNo)
                    {
                        avatorObj[matchPoolNo].SetActive(true);
                    }
                    else
                    {
                        avatorObj[i].SetActive(false);
                    }

                }
            }
            // Fill is the ratio of wins to the requirement, e.g. 2 of 5 gives 0.4.
            progress_Image.fillAmount = (float)winCount / (float)winNeedCount;

            progress_Text.text = progress;
        }
        
    }

}
