/*
 * Counts down the manager's combosShowTime each frame and plays the fade-out animation once, when
 * the time drops below zero. BlueClose hides the combo display and reloads the countdown from
 * combosTime.
 */
using UnityEngine;

/// <summary>
/// Combos类
/// </summary>
public class NoviceGuidanceCombos : MonoBehaviour
{
    private void Update()
    {
        if (NoviceGuidanceManager.instance.combosShowTime > 0)
        {
            NoviceGuidanceManager.instance.combosShowTime -= Time.deltaTime;
            if (NoviceGuidanceManager.instance.combosShowTime < 0)
            {
                NoviceGuidanceManager.instance.blueAnim.Play("END_ziti_xiaoshi_001");
            }
        }
    }

    public void BlueClose()
    {
        NoviceGuidanceManager.instance.blueCombosObj.SetActive(false);
        NoviceGuidanceManager.instance.combosShowTime = NoviceGuidanceManager.instance.combosTime;
    }
}
