/*
 * Runs a horizontal carousel of this object's children stepped by buttons, where number is the
 * selected index. Start lays the children out and sets the arrow buttons. Each move event changes
 * number, updates the buttons and starts the Mo coroutine, which slides every child by one
 * objInterval and rescales them. The moveEnd flag blocks further moves until that coroutine
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SliderListMx : MonoBehaviour
{
    [Header("物体的间隔")]
    [Range(-10.0f, 10.0f)]
    public float objInterval;
    [Header("移动的速度")]
    [Range(0.0f, 10.0f)]
    public float moveSpeed;
    [Header("初始位置")]
    public Vector3 initPos;
    [Header("选中大小")]
    public Vector3 changeSize;
    [Header("待选大小")]
    public Vector3 initSize;
    [Header("当前选中")]
    public int number;
    public GameObject btnLeftObj;
    public GameObject btnRightObj;
    GameObject objParent;

    // Use this for initialization
    void Start()
    {
        objParent = transform.GetComponent<Transform>().gameObject;
        GetObjHandler();
        ObjPosHandler();
        HideBtn();
    }
    List<GameObject> objList = new List<GameObject>();

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Sets both arrows on every branch, so moving off an end shows the hidden arrow again.
    /// </summary>
    public void HideBtn()
    {
        if (number == 0)
        {
            btnLeftObj.SetActive(false);
            btnRightObj.SetActive(true);
        }
        else if (number == objList.Count - 1)
        {
            btnLeftObj.SetActive(true);
            btnRightObj.SetActive(false);
        }
        else
        {
            btnLeftObj.SetActive(true);
            btnRightObj.SetActive(true);
        }
    }
    bool moveEnd;
    public void LeftMoveEvent()
    {
        if (moveEnd)
            return;
        if (number == objList.Count - 1)
            return;

        number++;
        HideBtn();
        // Selecting the next item shifts everything left by objInterval, bringing that item to
        // where the selected one stood.
        Move(-objInterval);
    }
    public void RightMoveEvent()
    {
        if (moveEnd)
            return;
        if (number == 0)
            return;
        number--;
        HideBtn();
        Move(objInterval);
    }
    void Move(float pos)
    {
        StartCoroutine(Mo(pos));
    }
    IEnumerator Mo(float pos)
    {
        moveEnd = true;
        // Targets are fixed once from the positions at the start of the move, so each move is
        // exactly one objInterval.
        List<Vector3> targetPosList = new List<Vector3>();
        foreach (var item in objList)
        {
            targetPosList.Add(new Vector3(item.transform.position.x + pos, item.transform.position.y, item.transform.position.z));
        }
        while (true)
        {
            for (int i = 0; i < objList.Count; i++)
            {
                GameObject obj = objList[i];
                obj.transform.position = Vector3.Lerp(obj.transform.position, targetPosList[i], Time.deltaTime * moveSpeed);

                if (i == number)
                {
                    obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, changeSize, Time.deltaTime * moveSpeed);
                }
                else
                {
                    obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, initSize, Time.deltaTime * moveSpeed);
                }
            }
            // Completion is judged by the last child only. Each Lerp closes a deltaTime*moveSpeed
            // share of the gap, so positions near the target without reaching it; once within
            // 0.01, every child is snapped to its target and final scale. Needs at least one
            // child.
            if (Mathf.Abs(objList[objList.Count - 1].transform.position.x - targetPosList[targetPosList.Count - 1].x) < 0.01f)
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    GameObject obj = objList[i];
                    obj.transform.position = targetPosList[i];
                    if (i == number)
                    {
                        obj.transform.localScale = changeSize;
                    }
                    else
                    {
                        obj.transform.localScale = initSize;
                    }
                }
                break;
            }
            // A zero-second wait resumes the loop on a later frame, so the move animates over
            // several frames.
            yield return new WaitForSeconds(0.0f);
        }
        // Clearing the flag here lets LeftMoveEvent and RightMoveEvent start a new move.
        moveEnd = false;
        yield return null;
    }
    void ChangeBig()
    {

    }
    void ChangeSmall()
    {

    }
    void SelectedEvent()
    {
        // Enables only the selected item's Button and disables the rest.
        for (int i = 0; i < objList.Count; i++)
        {
            GameObject obj = objList[i];
            if (i == number)
            {
                obj.GetComponent<Button>().enabled = true;
            }
            else
            {
                obj.GetComponent<Button>().enabled = false;
            }
        }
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
            // Local x is initPos.x + k*objInterval, and only the first child starts at changeSize
            // unless objInterval is 0.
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
}
