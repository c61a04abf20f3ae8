/*
 * Builds 2D polygon colliders that outline the blocks on a unit grid. CreatAllPoly gathers block
 * centres, and MathPolyColiider groups them into 4-connected clusters and fills single-cell holes
 * with FillPolyCols. It then reduces each cluster to its outline corners and orders them by
 * walking between extreme corners. CreatPolyCollider makes one PolygonCollider2D per cluster, held
 * in polyObjs, so ClearPolyColliders must run before a rebuild, as in UpdateCollider on each red
 * or blue bullet event. Positions are compared with exact float equality, so block centres must
 * lie on whole numbers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ColliderMaker : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the last instance to wake is the one reached through instance.
    /// </summary>
    public static ColliderMaker instance = null;

    public GameObject obj;
    /// <summary>
    /// When set, a copy of obj is placed at each cluster's four extreme corners.
    /// </summary>
    public bool isDevelopeMode;

    private enum GetBlockMode { Fast, Normal }

    Queue<GameObject> polyObjs = new Queue<GameObject>();
    /// <summary>
    /// Starts at Fast, the enum's default, which reads the MapManager lists; Normal queries physics
    /// for colliders tagged Block instead.
    /// </summary>
    GetBlockMode gbm;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        // Both events call UpdateCollider, so the outlines are rebuilt whenever either is raised.
        GameManger.instance.RedBulletEvent += UpdateCollider;
        GameManger.instance.BlueBulletEvent += UpdateCollider;
    }

    /// <summary>
    /// Numbers the screenshots CapScreen writes, starting at 0 for each run of this component.
    /// </summary>
    int index = 0;
    // Update is called once per frame
    void Update () {
		if(Input.GetKeyDown(KeyCode.M))
        {
            CreatAllPoly();
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            ClearPolyColliders();
        }
    }

    public void CreatAllPoly()
    {
        List<Vector2> boxPoints = new List<Vector2>();
        if (gbm == GetBlockMode.Fast)
        {
            // The MapManager is found by the GameObject name "GameManager", not through
            // GameManger.instance.
            MapManager m = GameObject.Find("GameManager").GetComponent<MapManager>();

            foreach (var item in m.allBlueBlock)
            {
                if (item == null)
                {
                    continue;
                }
                boxPoints.Add(item.transform.position);
            }

            foreach (var item in m.allRedBlock)
            {
                if (item == null)
                {
                    continue;
                }
                boxPoints.Add(item.transform.position);
            }
        }
        else if (gbm == GetBlockMode.Normal)
        {
            // Only colliders overlapping a 5 by 5 box centred on the origin, from -2.5 to 2.5 on
            // each axis, are picked up.
            Collider2D[] cols = Physics2D.OverlapBoxAll(Vector2.zero, Vector2.one * 5, 0);
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].tag == "Block")
                {
                    boxPoints.Add(cols[i].transform.position);
                }
            }
        }

        MathPolyColiider(boxPoints);
    }

    /// <summary>
    /// Logs 0 to 9: i-- then i++ keeps i at 0, so each pass prints and removes the front element
    /// until the list is empty.
    /// </summary>
    public void Test()
    {
        List<int> t = new List<int>();

        for (int i = 0; i < 10; i++)
        {
            t.Add(i);
        }

        for (int i = 0; i < t.Count; i--, i++)
        {
            Debug.Log(t[i]);
            t.RemoveAt(i);
        }
    }

    /// <summary>
    /// Empties boxPoints as it runs. Phase one repeatedly takes the first point as a seed and grows
    /// a cluster breadth-first, one layer of 4-neighbours (Manhattan distance exactly 1) at a time.
    /// Every point found is removed from boxPoints, so it joins exactly one cluster. Phase two
    /// turns each cluster into an ordered outline and builds its collider.
    /// </summary>
    public void MathPolyColiider(List<Vector2> boxPoints)
    {
        Queue<Queue<Vector2>> polysList = new Queue<Queue<Vector2>>();
        while (boxPoints.Count > 0)
        {
            Queue<Vector2> polys = new Queue<Vector2>();
            List<Vector2> layerPoints = new List<Vector2>();

            Vector2 pos = boxPoints[0];
            boxPoints.RemoveAt(0);

            for (int i = 0; i < boxPoints.Count; i++)
            {
                if (Mathf.Abs(pos.x - boxPoints[i].x) + Mathf.Abs(pos.y - boxPoints[i].y) == 1)
                {
                    layerPoints.Add(boxPoints[i]);
                    // Removing shifts later items down, so i-- re-checks the same index.
                    boxPoints.RemoveAt(i);
                    i--;
                }
            }

            polys.Enqueue(pos);

            while (layerPoints.Count > 0)
            {
                Queue<Vector2> nextLayerPoints = new Queue<Vector2>();

                // j-- then j++ leaves j at 0: each pass handles the front point and removes it,
                // until this layer is empty and the next layer takes its place.
                for (int j = 0; j < layerPoints.Count; j--, j++)
                {
                    for (int i = 0; i < boxPoints.Count; i++)
                    {

                        if (Mathf.Abs(boxPoints[i].x - layerPoints[j].x) + Mathf.Abs(boxPoints[i].y - layerPoints[j].y) == 1)
                        {
                            nextLayerPoints.Enqueue(boxPoints[i]);
                            boxPoints.RemoveAt(i);
                            i--;
                        }
                    }
                    polys.Enqueue(layerPoints[j]);
                    layerPoints.RemoveAt(j);
                }

                while (nextLayerPoints.Count > 0)
                {
                    layerPoints.Add(nextLayerPoints.Dequeue());
                }
            }

            // Single empty cells walled in by cluster cells are added before corners are computed.
            FillPolyCols(ref polys);
            polysList.Enqueue(polys);
        }

        while (polysList.Count > 0)
        {
            List<Vector2> polys = new List<Vector2>();
            Queue<Vector2> pls = new Queue<Vector2>();

            pls = polysList.Dequeue();

            while (pls.Count > 0)
            {
                Vector2 pos = pls.Dequeue();

                // Each cell toggles its four corners, and a corner touched by an even number of
                // cells cancels. A straight-edge point is shared by 2 cells and an inner point by
                // 4, while a concave corner (3 cells) or a convex one (1 cell) remains. Cells
                // (0,0) and (1,0) leave (-0.5,0.5), (-0.5,-0.5), (1.5,0.5) and (1.5,-0.5).
                Vector2 p1 = new Vector2(-0.5f, 0.5f)   + pos;
                Vector2 p2 = new Vector2(0.5f, 0.5f)    + pos;
                Vector2 p3 = new Vector2(-0.5f, -0.5f)  + pos;
                Vector2 p4 = new Vector2(0.5f, -0.5f)   + pos;

                if (polys.Contains(p1))
                {
                    polys.Remove(p1);
                }
                else
                {
                    polys.Add(p1);
                }

                if (polys.Contains(p2))
                {
                    polys.Remove(p2);
                }
                else
                {
                    polys.Add(p2);
                }

                if (polys.Contains(p3))
                {
                    polys.Remove(p3);
                }
                else
                {
                    polys.Add(p3);
                }
                if (polys.Contains(p4))
                {
                    polys.Remove(p4);
                }
                else
                {
                    polys.Add(p4);
                }
            }

            Queue<Vector2> lp = new Queue<Vector2>();
            // Extreme corners with ties broken: leftPoint is the highest of the leftmost, upPoint
            // the rightmost of the top, rightPoint the lowest of the rightmost, downPoint the
            // leftmost of the bottom. For the 2x1 example: (-0.5,0.5), (1.5,0.5), (1.5,-0.5),
            // (-0.5,-0.5).
            Vector2 leftPoint = polys[0];
            Vector2 upPoint = polys[0];
            Vector2 rightPoint = polys[0];
            Vector2 downPoint = polys[0];
            for (int i = 0; i < polys.Count; i++)
            {
                Vector2 temp = polys[i];
                if (temp.x < leftPoint.x || (temp.x == leftPoint.x && temp.y > leftPoint.y))
                {
                    leftPoint = temp;
                }

                if (temp.y > upPoint.y || (temp.y == upPoint.y && temp.x > upPoint.x))
                {
                    upPoint = temp;
                }

                if (temp.x > rightPoint.x || (temp.x == rightPoint.x && temp.y < rightPoint.y))
                {
                    rightPoint = temp;
                }

                if (temp.y < downPoint.y || (temp.y == downPoint.y && temp.x < downPoint.x))
                {
                    downPoint = temp;
                }
            }

            if (isDevelopeMode)
            {
                Instantiate(obj, upPoint, Quaternion.identity);
                Instantiate(obj, rightPoint, Quaternion.identity);
                Instantiate(obj, leftPoint, Quaternion.identity);
                Instantiate(obj, downPoint, Quaternion.identity);
            }

            // Step guard for each quarter walk: past 100 steps it logs through LogScript, saves a
            // screenshot and stops that quarter.
            int counter = 0;

            // The outline is walked in four quarters: left to up, up to right, right to down, down
            // to left. Each quarter alternates a horizontal and a vertical search, as a grid
            // outline's edges alternate, and removes each corner it takes. A quarter stops at its
            // target corner or at the (1000, 1000) sentinel, and the target is then appended. The
            // 2x1 example yields left, up, right, down: a clockwise rectangle.
            Vector2 currentPos = leftPoint;
            polys.Remove(currentPos);
            lp.Enqueue(currentPos);

            while (polys.Count > 0)
            {
                counter++;

                if (counter > 100)
                {
                    LogScript.instance.LogMsg("find from lp to rp");
                    CapScreen();
                    break;
                }

                currentPos = FindLeftRight(currentPos, polys);
                if (currentPos == upPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);

                currentPos = FindUpDown(currentPos, polys);
                if (currentPos == upPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);
            }

            // The target corner is appended even when the loop stopped on the sentinel or the step
            // guard.
            currentPos = upPoint;
            polys.Remove(currentPos);
            lp.Enqueue(currentPos);

            counter = 0;
            while (polys.Count > 0)
            {
                counter++;
                if (counter > 100)
                {
                    LogScript.instance.LogMsg("find from rp to rd");
                    CapScreen();
                    break;
                }
                currentPos = FindUpDown(currentPos, polys);
                if (currentPos == rightPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);

                currentPos = FindRightLeft(currentPos, polys);
                if (currentPos == rightPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);
            }

            currentPos = rightPoint;
            polys.Remove(currentPos);
            lp.Enqueue(currentPos);

            counter = 0;
            while (polys.Count > 0)
            {
                counter++;
                if (counter > 100)
                {
                    LogScript.instance.LogMsg("find from rd to ld");
                    CapScreen();
                    break;
                }
                currentPos = FindRightLeft(currentPos, polys);
                if (currentPos == downPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);

                currentPos = FindDownUp(currentPos, polys);
                if (currentPos == downPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);
            }

            currentPos = downPoint;
            polys.Remove(currentPos);
            lp.Enqueue(currentPos);

            counter = 0;
            while (polys.Count > 0)
            {
                counter++;
                if (counter > 100)
                {
                    LogScript.instance.LogMsg("find from ld to lp");
                    CapScreen();
                    break;
                }

                currentPos = FindDownUp(currentPos, polys);
                if (currentPos == leftPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);

                currentPos = FindLeftRight(currentPos, polys);
                if (currentPos == leftPoint || currentPos == Vector2.one * 1000)
                {
                    break;
                }

                polys.Remove(currentPos);
                lp.Enqueue(currentPos);
            }

            // The queue is drained into an array in walk order, which becomes the collider path.
            Vector2[] lps = new Vector2[lp.Count];

            for (int i = 0; i < lps.Length; i++)
            {
                lps[i] = lp.Dequeue();
            }

            CreatPolyCollider(lps);
        }
    }

    /// <summary>
    /// CreatAllPoly only adds colliders, so clearing first keeps rebuilds from stacking new
    /// colliders on old ones; Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    public void UpdateCollider()
    {
        ClearPolyColliders();
        CreatAllPoly();
    }

    public void CreatPolyCollider(Vector2[] vec2)
    {
        // Each outline gets its own GameObject on the "BulletCollider" layer, with its single path
        // set at index 0.
        GameObject go = new GameObject("PolyCollider");
        go.layer = LayerMask.NameToLayer("BulletCollider");
        go.AddComponent(typeof(PolygonCollider2D));
        PolygonCollider2D pc2 = go.GetComponent<PolygonCollider2D>();

        pc2.SetPath(0, vec2);

        // Kept so ClearPolyColliders can destroy it later.
        polyObjs.Enqueue(go);
    }

    public void ClearPolyColliders()
    {
        while (polyObjs.Count > 0)
        {
            Destroy(polyObjs.Dequeue());
        }
    }

    /// <summary>
    /// Checks whole-unit steps 1 to 7 along one axis and returns the nearest corner still in list,
    /// or the sentinel (1000, 1000) when none is in range. FindUp, FindLeft and FindDown do the
    /// same in their directions.
    /// </summary>
    Vector2 FindRight(Vector2 pos, List<Vector2> list)
    {
        for (int i = 1; i < 8; i++)
        {
            if (list.Contains(pos + Vector2.right * i))
            {
                return pos + Vector2.right * i;
            }
        }
        return Vector2.one * 1000;
    }

    Vector2 FindUp(Vector2 pos, List<Vector2> list)
    {
        for (int i = 1; i < 8; i++)
        {
            if (list.Contains(pos + Vector2.up * i))
            {
                return pos + Vector2.up * i;
            }
        }
        return Vector2.one * 1000;
    }

    Vector2 FindLeft(Vector2 pos, List<Vector2> list)
    {
        for (int i = 1; i < 8; i++)
        {
            if (list.Contains(pos + Vector2.left * i))
            {
                return pos + Vector2.left * i;
            }
        }
        return Vector2.one * 1000;
    }

    Vector2 FindDown(Vector2 pos, List<Vector2> list)
    {
        for (int i = 1; i < 8; i++)
        {
            if (list.Contains(pos + Vector2.down * i))
            {
                return pos + Vector2.down * i;
            }
        }
        return Vector2.one * 1000;
    }

    /// <summary>
    /// Uses the first-named direction and falls back to the opposite one only when it finds
    /// nothing; the three other pairs follow the same rule.
    /// </summary>
    Vector2 FindLeftRight(Vector2 pos, List<Vector2> list)
    {
        if (FindLeft(pos, list) != Vector2.one * 1000)
        {
            return FindLeft(pos, list);
        }
        else
        {
            return FindRight(pos, list);
        }
    }

    Vector2 FindRightLeft(Vector2 pos, List<Vector2> list)
    {
        if (FindRight(pos, list) != Vector2.one * 1000)
        {
            return FindRight(pos, list);
        }
        else
        {
            return FindLeft(pos, list);
        }
    }

    Vector2 FindUpDown(Vector2 pos, List<Vector2> list)
    {
        if (FindUp(pos, list) != Vector2.one * 1000)
        {
            return FindUp(pos, list);
        }
        else
        {
            return FindDown(pos, list);
        }
    }

    Vector2 FindDownUp(Vector2 pos, List<Vector2> list)
    {
        if (FindDown(pos, list) != Vector2.one * 1000)
        {
            return FindDown(pos, list);
        }
        else
        {
            return FindUp(pos, list);
        }
    }

    /// <summary>
    /// Bounds start at 0 rather than at the first point, so the scan always includes the origin: a
    /// cluster spanning x 2 to 4 is scanned from x 0 to 4. Coordinates are truncated to int. New
    /// cells wait in temp, so a filled cell does not count as a neighbour during this scan.
    /// </summary>
    void FillPolyCols(ref Queue<Vector2> polys)
    {
        Queue<Vector2> temp = new Queue<Vector2>();

        int minX = 0, minY = 0;
        int maxX = 0, maxY = 0;
        foreach (Vector2 item in polys)
        {
            if (item.x < minX)
            {
                minX = (int)item.x;
            }

            if (item.x > maxX)
            {
                maxX = (int)item.x;
            }

            if (item.y < minY)
            {
                minY = (int)item.y;
            }

            if (item.y > maxY)
            {
                maxY = (int)item.y;
            }
        }

        for (int x = minX; x < maxX + 1; x++)
        {
            // y stops below maxY; a top-row cell could not have a cluster cell above it.
            for (int y = minY; y < maxY; y++)
            {
                if (polys.Contains(new Vector2(x, y)))
                {
                    continue;
                }

                if (polys.Contains(new Vector2(x, y - 1)) == false)
                {
                    continue;
                }

                if (polys.Contains(new Vector2(x, y + 1)) == false)
                {
                    continue;
                }

                // In columns -3 and 3 a missing outer neighbour is ignored, so the cell needs
                // cluster cells above, below and on its inner side only.
                if (polys.Contains(new Vector2(x - 1, y)) == false && x != -3)
                {
                    continue;
                }

                if (polys.Contains(new Vector2(x + 1, y)) == false && x != 3)
                {
                    continue;
                }

                temp.Enqueue(new Vector2(x, y));
            }
        }

        while (temp.Count > 0)
        {
            polys.Enqueue(temp.Dequeue());
        }
    }

    /// <summary>
    /// The index advances after each capture, so each screenshot in a run gets a new file name.
    /// </summary>
    public void CapScreen()
    {
        Application.CaptureScreenshot("Screenshot" + index + ".png");

        index++;
    }

}
