/*
 * Sets up the tutorial board. While the prompt is shown, the first touch hides it, shows gameObj
 * and runs Init once. Init spawns red and blue soldiers from inspector lists of positions and hp,
 * and bullet props from a list of positions, through NoviceGuidanceManager.instance, whose
 * listRed, listBlue and prop lists receive the results.
 */
using System.Collections.Generic;
using Brinofen;
using UnityEngine;

public class NoviceGuidanceMap : MonoBehaviour
{
    public GameObject PromptText;
    public GameObject gameObj;

    /// <summary>
    /// Set on the first accepted touch, so Init runs only once even if the prompt is shown again.
    /// </summary>
    private bool isStart=false;

    [Header("------------------------------小兵属性------------------------------")]
    public List<Vector3> redPos = new List<Vector3>();
    public List<int> redHp = new List<int>();

    public List<Vector3> bluePos = new List<Vector3>();
    public List<int> blueHp = new List<int>();


    [Header("------------------------------道具------------------------------")]
    public List<Vector3> bulletProp = new List<Vector3>() ;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(isStart==false&&PromptText.activeSelf==true)
        {
            if(Input.touchCount>0)
            {
                Touch touch=Input.touches[0];
                // Any touch phase except Ended or Canceled starts the guide.
                if(touch.phase==TouchPhase.Began||touch.phase==TouchPhase.Moved||touch.phase==TouchPhase.Stationary)
                {
                    isStart=true;
                    PromptText.SetActive(false);
                    gameObj.SetActive(true);
                    Init();
                }
            }
        }
    }

    public void Init()
    {
        // A camp is spawned only when its position and hp lists are non-empty and of equal length,
        // since Spawn pairs them by index.
        if (redPos.Count > 0 && redPos.Count == redHp.Count)
        {
            Spawn(MxCamp.CAMP_RED, redPos, redHp, "RedBulletCollider");
        }

        if (bluePos.Count > 0 && bluePos.Count == blueHp.Count)
        {
             Spawn(MxCamp.CAMP_BLUE, bluePos, blueHp, "BlueBulletCollider");
        }

        if (bulletProp.Count > 0)
        {
            SpwanProp("BulletPropNg",bulletProp);
        }
    }

    

    /// <summary>
    /// 生产小兵
    /// </summary>
    /// <param name="troopNumber">小兵阵营</param>
    /// <param name="pos">小兵位置集合</param>
    /// <param name="hp">小兵生命集合</param>
    /// <param name="layer">小兵层级</param>
    public void Spawn(MxCamp troopNumber,List<Vector3> pos, List<int> hp, string layer)
    {
        // An exception stops the loop and is logged; soldiers created before it stay in the scene
        // and in the manager's lists.
        try
        {
            for (int i = 0; i < pos.Count; i++)
            {
                int hpnm = hp[i];
                // Maximum hp is the starting hp plus 100, so hp 3 gives a maximum of 103 and a
                // spawned soldier always starts below its maximum.
                int hpnmax = hp[i] + 100;
                Sprite headnm = null;
                Sprite sprinm = null;
                // A camp other than blue or red leaves both background sprites null.
                switch (troopNumber)
                {
                    case MxCamp.CAMP_BLUE:
                        headnm = NoviceGuidanceManager.instance.blueNmBg;
                        sprinm = NoviceGuidanceManager.instance.blueMaxBg;
                        break;
                    case MxCamp.CAMP_RED:
                        headnm = NoviceGuidanceManager.instance.redNmBg;
                        sprinm = NoviceGuidanceManager.instance.redMaxBg;
                        break;
                    default:
                        break;
                }
                Vector3 vs = pos[i];
                GameObject obj = NoviceGuidanceManager.instance.InstantiationPrefab("SolderNg", vs, Quaternion.identity);
                NoviceGuidanceSolder nmo = obj.GetComponent<NoviceGuidanceSolder>();
                nmo.SetSetting(troopNumber, hpnmax, hpnm, NoviceGuidanceManager.instance.nmHead, NoviceGuidanceManager.instance.dgHead, headnm, sprinm, layer);
                // Soldiers are parented under this map and added to their camp's list in the
                // manager.
                obj.transform.SetParent(transform);
                switch (troopNumber)
                {
                    case MxCamp.CAMP_BLUE:
                        NoviceGuidanceManager.instance.listBlue.Add(nmo);
                        break;
                    case MxCamp.CAMP_RED:
                        NoviceGuidanceManager.instance.listRed.Add(nmo);
                        break;
                    default:
                        break;

                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("生产小兵错误：" + ex);
        }
    }

    /// <summary>
    /// 生产道具
    /// </summary>
    public void SpwanProp(string name,List<Vector3> pos)
    {
        for (int i = 0; i < pos.Count; i++)
        {
            // Each created prop is kept in NoviceGuidanceManager.instance.prop, one per position.
            NoviceGuidanceManager.instance.prop.Add(NoviceGuidanceManager.instance.InstantiationPrefab(name, pos[i], Quaternion.identity));
        }
    }
}
