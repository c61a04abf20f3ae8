/*
 * Drives a horizontal carousel of this object's children in which one index, targetNumber, is
 * selected, and gates match pools by player level. Every frame TargetPosHandle eases all children
 * so the selected one moves to world x 0 and grows to changeSize. Arrow buttons and swipes change
 * targetNumber, each first calling CheckMatchPoolLv to rebuild the static unlock list and then
 * ShowMatchPoolLock to show the lock for the new index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public class SliderCtrlDoubleHit : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public static int targetMatchItemNum = 0;
	[Header("物体的间隔")]
	[Range(-10.0f, 10.0f)]
	public float objInterval;
	[Header("移动的速度")]
	[Range(0.0f, 30.0f)]
	public float moveSpeed;
	[Header("初始位置")]
	public Vector3 initPos;
	[Header("选中大小")]
	public Vector3 changeSize;
	[Header("待选大小")]
	public Vector3 initSize;
	[Header("目标选中")]
	public int targetNumber;
	public GameObject btnLeftObj;
	public GameObject btnRightObj;
	GameObject objParent;
	public Transform[] arrMatchItem;
	/// <summary>
	/// Static, so it is shared by every instance; entry i is true when the player's level reaches
	/// arrUnlockValues[i].
	/// </summary>
	public static List<bool> listMatchPoolBool = new List<bool>();

	List<Transform> listMatchPoolItem = new List<Transform>();
	public GameObject objLock;
	public Text lockText;
	[Header("开锁等级")]
	public int[] arrUnlockValues;
	[Header("对应匹配池锁的内容")]
	public string[] arrStringMatchPoolLockContent = { "Lv0", "Lv2", "Lv4", "Lv7", "Lv10", "", "", "" };
	public Transform tfMatchPool;
    /// <summary>
    /// Set false by the first step of a drag and back to true in OnEndDrag, so each drag gesture
    /// moves at most one item.
    /// </summary>
    public bool tag_drag = true;

	public List<Transform> listRules;

	void OnEnable()
	{
		// Appends the pool children on every enable without clearing, so the first children keep
		// indices 0 upward.
		GetMatchPoolItems();
	}
	void Start()
	{
		objParent = transform.GetComponent<Transform>().gameObject;
		GetObjHandler();
		ObjPosHandler();
		// Replaces the inspector value after layout; TargetPosHandle then slides the items to this
		// selection.
		targetNumber = GlobleData.ObjTagat();
		GetRuleObj();
	}

	List<GameObject> objList = new List<GameObject>();


	void Update()
	{
		TargetPosHandle();
	}

	void TargetPosHandle()
	{
		// Targets are shifted copies of current positions, e.g. selected at x 3 and neighbour at 5
		// give targets 0 and 2, so spacing is kept while the selection goes to x 0.
		float offset = -objList[targetNumber].transform.position.x;
		List<Vector3> targetPosList = new List<Vector3>();
		foreach (var item in objList)
		{
			targetPosList.Add(new Vector3(item.transform.position.x + offset, item.transform.position.y, item.transform.position.z));
		}
		for (int i = 0; i < objList.Count; i++)
		{

			GameObject obj = objList[i];

			obj.transform.position = Vector3.Lerp(obj.transform.position, targetPosList[i], Time.deltaTime * moveSpeed);
			if (i == targetNumber)
			{
				// The selected item grows only once it is within objInterval of its target;
				// otherwise it shrinks toward initSize like the rest.
				if (Mathf.Abs(obj.transform.position.x - targetPosList[i].x) < objInterval)
				{
					obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, changeSize, Time.deltaTime * moveSpeed);
					continue;
				}
			}
			obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, initSize, Time.deltaTime * moveSpeed);
		}
		HideBtn();
	}

	public void HideBtn()
	{
		if (targetNumber == 0)
		{
			btnLeftObj.SetActive(false);
		}
		else if (targetNumber == objList.Count - 1)
		{
			btnRightObj.SetActive(false);
		}
		else
		{
			btnLeftObj.SetActive(true);
			btnRightObj.SetActive(true);
		}
	}

	/// <summary>
	/// 这个代表向右
	/// </summary>
	public void LeftMoveEvent()
	{
		// Runs before the index changes so ShowMatchPoolLock reads a freshly built list at the new
		// index.
		CheckMatchPoolLv();
		if (targetNumber == objList.Count - 1)
			return;
		targetNumber++;
		ShowMatchPoolLock();
		HideAllRules();
	}
	/// <summary>
	/// 这个代表向左
	/// </summary>
	public void RightMoveEvent()
	{
		CheckMatchPoolLv();
		if (targetNumber == 0)
			return;
		targetNumber--;
		ShowMatchPoolLock();
		HideAllRules();
	}
	void GetObjHandler()
	{
		Transform tr = objParent.transform;
		foreach (Transform trs in tr)
		{
			objList.Add(trs.gameObject);
		}
	}
	void ObjPosHandler()
	{
		float temp = 0;
		foreach (var item in objList)
		{
			// Lays children out in local space at initPos.x + k*objInterval, e.g. interval 2 from
			// -1 gives -1, 1, 3; only the first gets changeSize unless objInterval is 0.
			item.gameObject.transform.localPosition = new Vector3(initPos.x + temp, initPos.y, initPos.z);
			if (temp == 0)
			{
				item.gameObject.transform.localScale = changeSize;
			}
			else
			{
				item.gameObject.transform.localScale = initSize;
			}
			temp += objInterval;
		}
	}

	float initPosx;
	float endPosx;
	public void OnBeginDrag(PointerEventData eventData)
	{
		initPosx = eventData.position.x;
	}

	public void OnDrag(PointerEventData eventData)
	{
		endPosx = eventData.position.x;
		if (initPosx != endPosx)
		{
			if (tag_drag)
			{
				tag_drag = false;
				if (!tag_drag)
				{
					// A swipe to the left (start x greater than current x) selects the next item,
					// as LeftMoveEvent does.
					if (initPosx > endPosx)
					{
						if (targetNumber < objList.Count - 1)
						{
							CheckMatchPoolLv();
							targetNumber += 1;
							ShowMatchPoolLock();
						}
					}
					else
					{
						if (targetNumber > 0)
						{
							CheckMatchPoolLv();
							targetNumber -= 1;
							ShowMatchPoolLock();
						}
					}

					HideAllRules();
				}
			}
		}
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		tag_drag = true;
	}
	public void GetRuleObj()
	{
		foreach (Transform item in arrMatchItem)
		{
			listRules.Add(item.Find("rules"));
		}
	}
	public void HideAllRules()
	{
		foreach (var item in listRules)
		{
			item.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// 是否显示锁
	/// </summary>
	void ShowMatchPoolLock()
	{
		if (!listMatchPoolBool[targetNumber])
		{
			lockText.text = arrStringMatchPoolLockContent[targetNumber];
			objLock.SetActive(true);
		}
		else
		{
			objLock.SetActive(false);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{

	}

	public void OnPointerUp(PointerEventData eventData)
	{

	}
	void CheckMatchPoolLv()
	{
		listMatchPoolBool.Clear();
		for (int i = 0; i < arrUnlockValues.Length; i++)
		{
			// Example: level 3 with unlock values 0, 2, 4 gives true, true, false, and the locked
			// pool's Button and its rules_logo_! Button are disabled. listMatchPoolItem needs at
			// least arrUnlockValues.Length entries.
			if (GlobleData.userData.level >= arrUnlockValues[i])
			{
				listMatchPoolBool.Add(true);
				listMatchPoolItem[i].GetComponent<Button>().enabled = true;
				listMatchPoolItem[i].Find("rules_logo_!").GetComponent<Button>().enabled = true;
			}
			else
			{
				listMatchPoolBool.Add(false);
				listMatchPoolItem[i].GetComponent<Button>().enabled = false;
				listMatchPoolItem[i].Find("rules_logo_!").GetComponent<Button>().enabled = false;
			}
		}
	}

	void GetMatchPoolItems()
	{
		foreach (Transform item in tfMatchPool)
		{
			listMatchPoolItem.Add(item);
		}
	}
}
