/*
 * Slider callbacks that set power and lowfallOff on the two SliderListCtrl objects, cs and bs, and
 * echo each value in its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderDevelop : MonoBehaviour {

    public SliderListCtrl cs;
    public SliderListCtrl bs;
    public Text cspt;
    public Text csst;
    public Text bspt;
    public Text bssp;

    public void CsPowerChange(float value)
    {
        cspt.text = "力量" + value;
        // The stored value is ten times the slider value: 0.5 becomes 5.
        cs.power = value * 10;
    }

    public void BsPowerChange(float value)
    {
        bspt.text = "力量" + value;
        bs.power = value * 10;
    }

    public void CsSubChange(float value)
    {
        csst.text = "衰减" + value;
        cs.lowfallOff = value * 10;
    }

    public void BsSubChange(float value)
    {
        bssp.text = "衰减" + value;
        bs.lowfallOff = value * 10;
    }
}
