/*
 * Holds an inspector-edited array of tiered tuning records and, at Start, hands each record in
 * array order to a MapManager on the same GameObject. The nested serializable record groups
 * per-round probabilities, counts and bounce limits. The ranged fields are clamped to 0..1 only by
 * the inspector, not at runtime, and nothing here checks that a group of probabilities sums to
 * one.
 */
using System.Security.Policy;
using UnityEngine;

public class DataList : MonoBehaviour
{
    /// <summary>
    /// Serializable so Unity shows and saves each element of datas in the inspector; the Header
    /// labels are display text only and change no behaviour.
    /// </summary>
    [System.Serializable]
    public class MyData
    {
        [Header("在第几回合时变更数据")]
        public int round;

        [Header("初始附加回合数")]
        public int extraRound;

        [Header("生成一个方块的概率")]
        [Range(0f, 1f)]
        public float singleProbability;

        [Header("生成二个方块的概率")]
        [Range(0f, 1f)]
        public float doubleProbability;

        [Header("生成三个方块的概率")]
        [Range(0f, 1f)]
        public float tribleProbability;

        [Header("生成四个方块的概率")]
        [Range(0f, 1f)]
        public float quadraProbability;

        [Header("血量为一倍的概率")]
        [Range(0f, 1f)]
        public float singlePowerProbability;

        [Header("血量为二倍的概率")]
        [Range(0f, 1f)]
        public float doublePowerProbability;

        [Header("血量为三倍的概率")]
        [Range(0f, 1f)]
        public float triblePowerProbability;

        [Header("血量为四倍的概率")]
        [Range(0f, 1f)]
        public float quadraPowerProbability;

        [Header("每回合血量上限的倍率")]
        public int maxPowerOfRound;

        [Header("加一球（单回合出现概率）")]
        [Range(0f, 1f)]
        public float addBulletProbability;

        [Header("临时球（单回合出现概率）")]
        [Range(0f, 1f)]
        public float tempBulletProbability;

        [Header("横激光（单回合出现概率）")]
        [Range(0f, 1f)]
        public float razer0Probability;

        [Header("竖激光（单回合出现概率）")]
        [Range(0f, 1f)]
        public float razer1Probability;

        [Header("弹簧（单回合出现概率）")]
        [Range(0f, 1f)]
        public float springProbability;

        [Header("金币（单人模式）（单回合出现概率）")]
        [Range(0f, 1f)]
        public float goldProbability = 0f;

        [Header("单球可弹射次数(红)")]
        public int red_Times;

        [Header("单球可弹射次数(蓝)")]
        public int blue_Times;
    }
    [Header("Size设定为需要几个档次")]
    public MyData[] datas;

    /// <summary>
    /// GetComponent runs once per element, so without a MapManager the first item throws a
    /// NullReferenceException; an empty array passes nothing on.
    /// </summary>
    void Start()
    {
        foreach (var item in datas)
        {
            GetComponent<MapManager>().InputData(item);
        }
    }
}
