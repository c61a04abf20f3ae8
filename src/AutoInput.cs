/*
 * Drives the red side as a computer player and holds scripted-input coroutines for either side.
 * Update watches the InputManager's redInput flag. Each time that flag is raised, Update clears it
 * and starts one ComputerOperation turn. A turn waits for GetCannonPos to accept one of two far
 * positions, falls back to a column from SeekGap when neither is accepted, holds that point
 * through StayInputComputerRed, then releases with ExitInputRed. FakeInputRed and FakeInputBlue
 * share the actions queue and play random points one after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoInput : MonoBehaviour {

    public bool autoBlue = false;
    public bool autoRed = false;

    InputManager im;

    /// <summary>
    /// Candidate columns for SeekGap; a copy loses each column that has a block at height 3.
    /// </summary>
    int[] pos = new int[] { -3,-2,-1 ,0,1 ,2,3 };

    public Transform redFire;
    public Transform blueFire;

    private void Start()
    {
        // Update and every coroutine here read im, so InputManager must be on this same
        // GameObject.
        im = GetComponent<InputManager>();
        // For a computer-driven red side, redAutoInput is turned off and redLineSpeed set to 4
        // before the first turn.
        if (autoRed)
        {
            im.redAutoInput = false;
            im.redLineSpeed = 4;
        }
    }

    /// <summary>
    /// Shared by FakeInputRed and FakeInputBlue; each clears it before filling it, so starting one
    /// drops whatever the other still had queued.
    /// </summary>
    Queue<IEnumerator> actions = new Queue<IEnumerator>();

    // Update is called once per frame
    void Update () {

        if (autoRed)
        {
            
            // Clearing the flag first means each raise of redInput starts exactly one
            // ComputerOperation.
            if(im.redInput)
            {
                im.redInput = false;
                StartCoroutine(ComputerOperation());
            }
        }
	}

    IEnumerator ComputerOperation()
    {
        Vector3 firstPos;
        Vector3 nextPos;

        // The int Random.Range(0,2) returns 0 or 1, so x = 12 and x = -12 are equally likely to be
        // tried first.
        if (Random.Range(0,2) == 0)
        {
             firstPos = new Vector3(12 , -2, 0);
             nextPos = new Vector3(-12, -2, 0);
        }
        else
        {
             firstPos = new Vector3(-12 , -2, 0);
             nextPos = new Vector3(12, -2, 0);
        }

        // GetCannonPos is tried with firstPos every frame for 0.5 to 1.5 seconds, then with
        // nextPos until time falls below -1.5, that is 1.5 seconds more.
        float time = Random.Range(0.5f, 1.5f);

        bool isFind = false;

        // Handed by ref to GetCannonPos; on success it is replaced by the requested position
        // itself.
        Vector3 currentPos = im.redCan.transform.up;

        while (true)
        {
            if (time > 0)
            {
                if (im.GetCannonPos(firstPos, ref currentPos))
                {
                    isFind = true;
                    currentPos = firstPos;

                    break;
                }
                time -= Time.deltaTime;
            }
            else
            {
                if (im.GetCannonPos(nextPos, ref currentPos))
                {
                    currentPos = nextPos;
                    isFind = true;
                    break;
                }

                time -= Time.deltaTime;
                if (time < -1.5f)
                {
                    break;
                }
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        // The int overload of Random.Range excludes its maximum, so this is always 1:
        // StayInputComputerRed is retried for at most one second.
        time = Random.Range(1, 2);

        if (!isFind)
        {
            currentPos = SeekGap();
        }

        while (true)
        {
            if (im.StayInputComputerRed(currentPos))
            {
                break;
            }

            time -= Time.deltaTime;
            if (time < 0)
            {
                break;
            }

            yield return null;
        }

       

        // The point is held one more second before the red input is released.
        yield return new WaitForSeconds(1);

        im.ExitInputRed();
        yield return null;
    }

    public Vector3 SeekGap()
    {
        List<Block> blocksList = new List<Block>(GetComponent<MapManager>().allRedBlock);
        foreach (var item in GetComponent<MapManager>().allBlueBlock)
        {
            blocksList.Add(item);
        }

        List<Vector3> haveBlock = new List<Vector3>();
        List<int> haveNo = new List<int>(pos);

        foreach (var item in blocksList)
        {
            // Destroyed blocks compare equal to null in Unity and are skipped.
            if (item == null)
            {
                continue;
            }
            // Exact float test: only blocks at y exactly 3 count, and x is truncated to int to
            // match a column. A second block in the same column is ignored by the Contains check.
            if (item.gameObject.transform.position.y == 3)
            {
                if (haveNo.Contains((int)item.gameObject.transform.position.x))
                {
                    haveNo.Remove((int)item.gameObject.transform.position.x);
                    haveBlock.Add(item.gameObject.transform.position);
                }
            }
        }

        int counter = 0;
        foreach (var item in haveNo)
        {
            if (item >= 0)
            {
                counter++;
            }
        }

        haveNo = QueueList(haveNo);

        // With no free column temp stays 0, the same as picking column 0; both return (1, -2, 0).
        int temp = 0;
        if(haveNo.Count > 0)
            temp = haveNo[Random.Range(0, haveNo.Count)];

        
        if(temp == 0)
            return new Vector3(1, -2, 0);

        // Columns sit 4 world units apart: column 2 gives (8, -2, 0), column -3 gives (-12, -2,
        // 0).
        return new Vector3(temp * 4, -2, 0);
    }

    /// <summary>
    /// Shell sort: gap starts at half the count and halves each pass, each pass an insertion sort
    /// over elements gap apart. Sorts the given list in place and returns that same instance; with
    /// 0 or 1 elements gap starts at 0 and nothing moves. Trace [3,1,2]: gap 1 moves 1 before 3,
    /// then puts 2 between them, giving [1,2,3].
    /// </summary>
    public List<int> QueueList(List<int> list)
    {
        int j, i;
        for (int gap = list.Count / 2; gap > 0; gap = gap / 2)
        {
            for (int h = gap; h < list.Count; h++)
            {
                j = list[h];
                for (i = h - gap; i >= 0; i -= gap)
                {
                    if (j < list[i])
                    {
                        list[i + gap] = list[i];
                        // At the first slot of this gap chain no smaller index is left to compare,
                        // so j is placed here.
                        if (i - gap < 0)
                        {
                            list[i] = j;
                            break;
                        }
                    }
                    else
                    {
                        list[i + gap] = j;
                        break;
                    }
                }
            }
        }

        return list;
    }

    IEnumerator FakeInputPointBlue(Vector2 pos, int howlong)
    {
        Vector2 position = Camera.main.WorldToScreenPoint(pos);

        for (int i = 0; i < howlong; i++)
        {
            yield return 0;
        }
    }

    IEnumerator FakeInputPointRed(Vector2 pos,int howlong)
    {
        Vector2 position = Camera.main.WorldToScreenPoint(pos);

        for (int i = 0; i < howlong; i++)
        {
            // Sends the same screen point to InputManager once per frame, for howlong frames.
            im.StayInputRed(position);
            yield return 0;
        }
    }

    IEnumerator FakeInputBlue()
    {
        actions.Clear();

        // Int Random.Range(1,3) gives 1 or 2 points, each with x and y from -3 to 3 and a duration
        // of 20 to 89 frames here (50 to 199 for blue).
        int timers = Random.Range(1, 3);

        for (int i = 0; i < timers; i++)
        {
            actions.Enqueue(FakeInputPointBlue(new Vector2(Random.Range(-3, 4), Random.Range(-3, 4)), Random.Range(50, 200)));
        }

        while (actions.Count > 0)
        {
            // Yielding an IEnumerator runs it as a nested coroutine, so points play one after
            // another before the release.
            yield return actions.Dequeue();
        }

        im.ExitInputBlue();
    }

    IEnumerator FakeInputRed()
    {
        actions.Clear();

        int timers = Random.Range(1, 3);

        for (int i = 0; i < timers; i++)
        {
            actions.Enqueue(FakeInputPointRed(new Vector2(Random.Range(-3, 4), Random.Range(-3, 4)), Random.Range(20, 90)));
        }

        while (actions.Count > 0)
        {
            yield return actions.Dequeue();
        }

        im.ExitInputRed();
    }

    void ThrowLine(Vector2 direction,Camp camp)
    {
        Vector2 startPos;
        if (camp == Camp.Blue)
        {
            startPos = blueFire.position + Vector3.up * 0.4f;
        }
        else
        {
            startPos = redFire.position + Vector3.up *  0.4f;
        }
    }


}
