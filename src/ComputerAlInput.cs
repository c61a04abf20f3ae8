/*
 * Aims and fires the computer-controlled red cannon, choosing one of three routines by
 * GlobleData.siteNumber. Each routine turns the cannon over several frames in a coroutine and then
 * calls Launch. The lowest level turns toward a random point and fires when Route reports a good
 * first hit, or when its timer runs out. The sampling routines trace bouncing 2D rays with Beam,
 * which records each hit into a RouteData. Po and SeekEvent add these to the shared routeDataList,
 * and Demo then picks one and empties the list, so a batch of traces must finish before Demo is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ComputerAlInput : MonoBehaviour
{
    /// <summary>
    /// Rewritten by StayInputComputerRed on every call; ComputerStupid passes its last value to
    /// SetClickPos as the launch direction.
    /// </summary>
    private Vector3 finalDir;

    public LayerMask groundLayer;

    /// <summary>
    /// Integer column x values from -3 to 3 that SeekGap treats as candidate gaps.
    /// </summary>
    private int[] pos = new int[] { -3, -2, -1, 0, 1, 2, 3 };

    /// <summary>
    /// Filled by Po and SeekEvent, then read and cleared by Demo, so each batch of traces starts
    /// from an empty list.
    /// </summary>
    private List<RouteData> routeDataList = new List<RouteData>();
    //不同等级的人机难度
    public void ComputerAttack()
    {
       // 低级
        if (GlobleData.siteNumber == GoldSite.Zreo)
        {
            // The lowest level only turns and checks the first ray hit, with no bounce sampling.
            StartCoroutine(ComputerStupid());
        }
        else if (GlobleData.siteNumber == GoldSite.One || GlobleData.siteNumber == GoldSite.Two)
        {
            StartCoroutine(ComputernNormal());
        }
        else
        {
            StartCoroutine(ComputerPowerful());
        }
    }
    public void Op()
    {
        // Runs the full sampling aimer whatever the level is.
        StartCoroutine(ComputerDemo());
    }
    //瞄准规则
    IEnumerator ComputerDemo()
    {
        yield return null;
        // Builds the candidate directions. i = 0 adds (0,-1) and (0,-0.9). Each i from 1 adds
        // mirrored pairs (±i/10, -(10-j)/10) for j = i and i+1, keeping only j <= 8. For example,
        // i = 3 gives (±0.3,-0.7) and (±0.3,-0.6), i = 8 gives only (±0.8,-0.2), and i = 9 adds
        // nothing, so the list holds 32 directions.
        List<Vector3> postPos = new List<Vector3>();
        for (int i = 0; i < 10; i++)
        {
            if (i == 0)
            {
                postPos.Add(new Vector3(0, -1));
                postPos.Add(new Vector3(0, -0.9f));
            }
            else
            {
                for (int j = i; j < i+2; j++)
                {
                    if (j <= 8)
                    {
                        postPos.Add(new Vector3(i/ 10f, -(10 - j) / 10f));
                        postPos.Add(new Vector3(-i / 10f, -(10 - j) / 10f));
                    }
                }
            }
            
        }
       
        for (int i = 0; i < postPos.Count; i++)
        {
            // Waiting on each Po in turn keeps the traces one after another; each Po yields once
            // per bounce, so sampling spans many frames.
            yield return StartCoroutine(Po(NewGameManger.instance.redcannon.cannon.transform.position, postPos[i]));
        }
        // routeDataList holds 32 traces by now, so Demo returns one of them rather than null.
        RouteData data = Demo();
        //角度变换
        if (data.direction.x > 0)
        {
            // Converts the chosen direction into a z rotation measured from straight down. For
            // direction (0.3,-0.7) the angle is about 23.2°, and since x > 0 the result is z ≈
            // 203.2; a negative x gives 180 minus the angle.
            data.angle = new Vector3(0, 0, 180 + Vector3.Angle(new Vector3(0, -1, 0), data.direction));
        }
        else
        {
            data.angle = new Vector3(0, 0, 180 - Vector3.Angle(new Vector3(0, -1, 0), data.direction));
        }
        NewGameManger.instance.redcannon.SetClickPos(data.angle,data.direction);
        Quaternion angles = Quaternion.Euler(data.angle.x, data.angle.y, data.angle.z);
        while (true)
        {
            NewGameManger.instance.redcannon.cannon.transform.rotation = Quaternion.Slerp(
               NewGameManger.instance.redcannon.cannon.transform.rotation, angles,
               Time.deltaTime * 6);
            // eulerAngles.z lies in 0..360, and the target 180 ± angle also lies in that range, so
            // the two values can be compared directly.
            float distance =Mathf.Abs( Mathf.Abs(NewGameManger.instance.redcannon.cannon.transform.eulerAngles.z) - Mathf.Abs(data.angle.z));
            if (distance <= 0.01f)
            {
                break;
            }
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        // Fires only after the turn loop has exited and a short pause has passed.
        NewGameManger.instance.redcannon.Launch(null);
    }
    /// <summary>
    /// Traces one candidate direction. After the first hit, the ray reflects off each surface and
    /// recasts from a point nudged off that surface. It stops on a miss, or on the cast made once
    /// number has passed 5, which makes at most eight Beam calls in all. The stored direction is
    /// the original targetpOs, so the chosen trace can be turned back into an aim.
    /// </summary>
    IEnumerator Po(Vector3 intpos, Vector3 targetpOs)
    {
        RouteData data = new RouteData();
        RaycastHit2D hits = Beam(intpos, targetpOs, ref data);
        int number = 0;
        if (hits)
        {
            Vector2 p= hits.point;
            Vector2 dir = Vector3.Reflect(targetpOs, hits.normal).normalized;
            Vector2 normal = hits.normal;
            while (true)
            {
                // Starting from the nudged point keeps the next cast from hitting the surface it
                // has just left.
                RaycastHit2D ht = Beam(CorrectingPos(p, normal), dir, ref data);
                if (ht == false || number > 5)
                {
                    break;
                }
                dir = Vector3.Reflect(dir, ht.normal).normalized;
                p = ht.point;
                normal = ht.normal;
                number++;
                yield return null;
            }
        }
        data.direction = targetpOs;
        routeDataList.Add(data);
    }

   
    /// <summary>
    /// Tries defense, then adding bullets, then attack, stopping at the first that returns true. It
    /// then waits until the reflection result is ready, and either runs the full sampling aimer or
    /// aims at the returned point.
    /// </summary>
    IEnumerator ComputerPowerful()
    {
        WarSituationData war = new WarSituationData(
            NewGameManger.instance.redcannon.cannon.transform.position, NewGameManger.instance.redSoldier, NewGameManger.instance.blueSoldier,NewGameManger.instance.propList
            );
        if (!war.FirstDefense())
        {
            if (!war.FirstAddBullet())
            {
                war.FirstAttack();
            }
        }
        while (true)
        {
            if (war.GetIsReflectionDone()) { break; };
            yield return null;
        }
        if (war.GetIsSeek())
        {
            yield return StartCoroutine(ComputerDemo());
        }
        else
        {
            yield return StartCoroutine(MoveLaunch(war.GetAnimPos()));
        }
    }
    //中级Bot搜寻方式
    IEnumerator Seek(Vector3 tgPos)
    {
        //第一种左右偏移
        int cI = 0;
        // Offset step. While cI is 0 to 3 the aim point moves up-right by cI*10 on both axes, and
        // for cI 4 to 6 it moves down-left, so cI = 5 gives (x-50, y-50).
        int num = 10;
        while (true)
        {
            float time = 0.3f;
            Vector3 newTgPos=new Vector3();
            while (true)
            {
                if (cI <= 3)
                {
                    newTgPos = new Vector3(tgPos.x + cI * num, tgPos.y + cI * num, 0);
                    NewGameManger.instance.redcannon.Aim(newTgPos);
                }
                else
                {
                    newTgPos = new Vector3(tgPos.x - cI * num, tgPos.y - cI * num, 0);
                    NewGameManger.instance.redcannon.Aim(newTgPos);
                }
                time -= Time.deltaTime;
                if (time < 0) break;
                yield return null;
            }
            // Traces along the cannon's current direction after 0.3 s of aiming, and tags the
            // trace with the aim point that produced it.
            yield return StartCoroutine(SeekEvent(NewGameManger.instance.redcannon.cannon.transform.position, NewGameManger.instance.redcannon.direction, newTgPos));

            cI++;
            if (cI > 6)
            {
                break;
            }
        }
        // Seven traces have been collected (cI 0 to 6), and the chosen one's aim point drives the
        // final shot.
        RouteData data = Demo();
        yield return StartCoroutine(MoveLaunch(data.animPos));
    }
    //激光搜寻方式
    IEnumerator MoveLaunch(Vector3 tgPos)
    {
        // A random delay of up to 0.5 s before aiming.
        yield return new WaitForSeconds(Random.Range(0f,0.5f));
        float time = 1f;
        while (true)
        {
            // Re-aims every frame for about one second so the cannon settles on tgPos before
            // firing.
            NewGameManger.instance.redcannon.Aim(tgPos);
            time -= Time.deltaTime;
            if (time < 0) break;
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        NewGameManger.instance.redcannon.Launch(null);
    }
    //普通难度的Bot,有红道具吃红道具，有蓝道具吃蓝道具
    IEnumerator ComputernNormal()
    {
        WarSituationData war = new WarSituationData(
           NewGameManger.instance.redcannon.cannon.transform.position, NewGameManger.instance.redSoldier, NewGameManger.instance.blueSoldier, NewGameManger.instance.propList
           );
        // Takes the bullet-prop plan only when FirstAddBullet reports one; otherwise it falls back
        // to the lowest level.
        if (war.FirstAddBullet())
        {
            while (true)
            {
                if (war.GetIsReflectionDone()) { break; };
                yield return null;
            }

            yield return StartCoroutine(MoveLaunch(war.GetAnimPos()));
        }
        else
        {
            yield return StartCoroutine(ComputerStupid());
        }


    }
    //最低难度的Bot
    IEnumerator ComputerStupid()
    {
        float time = Random.Range(0.5f, 1.8f);
        // The int overload of Random.Range excludes the upper bound, so x is one of -4 to 3, and
        // the target row is fixed at y = -2.
        Vector3 currentPos = new Vector3(Random.Range(-4, 4), -2, 0);
        while (true)
        {
            // The loop ends early as soon as the first ray from the current rotation gets a good
            // hit; otherwise the random 0.5–1.8 s timer ends it.
            if (StayInputComputerRed(currentPos))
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
        yield return new WaitForSeconds(0.1f);
        //随机生成射击
        NewGameManger.instance.redcannon.SetClickPos(Vector3.zero,finalDir);
        // Fires along finalDir as it stood on the last frame, whether or not a good hit was found.
        NewGameManger.instance.redcannon.Launch(null);
        yield return null;
    }
    //惊了，原来一开始就设置好方向，不用计算方向了。
    IEnumerator BrushMoney()
    {
        float time = 1f;
        while (true)
        {
            // Aims straight down for about one second, then waits another second before firing.
            NewGameManger.instance.redcannon.Aim(new Vector3(0, -1, 0));
            time -= Time.deltaTime;
            if (time < 0) break;
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        NewGameManger.instance.redcannon.Launch(null);
    }
    //最新炸弹寻找最大空位
    public Vector3 SeekGap()
    {
        // Starts with every column free and removes each column that holds a soldier at exactly y
        // = 3, with x truncated to an int.
        List<Vector3> allPos = new List<Vector3>(NewGameManger.instance.GetAllSoldierPos());
        List<Vector3> redSoldier = new List<Vector3>();
        List<int> freePos = new List<int>(pos);
        foreach (var item in allPos)
        {
            if (item.y == 3f&&freePos.Contains((int)item.x))
            {
                freePos.Remove((int)item.x);
                redSoldier.Add(item);
            }
        }
        int all = 0;
        foreach (var item in freePos)
        {
            if (item >= 0)
            {
                all++;
            }
        }
        // Sorted in ascending order, then one free column is picked at random; x stays 0 when no
        // column is free.
        freePos = QueueList(freePos);
        int x = 0;
        if (freePos.Count > 0)
        {
            x = freePos[Random.Range(0, freePos.Count)];
        }
        Vector3 tgPos;
        float selfPosX =NewGameManger.instance.redcannon.transform.position.x;
        // Both branches reduce to x*4 - |selfPosX|, and the x == 0 case is the same formula with x
        // = 0. For example, x = 2 and selfPosX = -1.5 give (6.5, -2, 0).
        if (x == 0)
        {
            //中间
            if (selfPosX >= 0)
            {
                tgPos = new Vector3(-selfPosX, -2, 0);
            }
            else
            {
                tgPos = new Vector3(selfPosX, -2, 0);

            }
        }
        else
        {
            if (selfPosX >= 0)
            {
                tgPos = new Vector3(x * 4 - selfPosX, -2, 0);
            }
            else
            {
                tgPos = new Vector3(x * 4 + selfPosX, -2, 0);
            }

        }
        return tgPos;

    }
    /// <summary>
    /// Shell sort with gaps that halve from Count/2 down to 1. It sorts the given list in place in
    /// ascending order and returns that same list, and an empty or one-item list is left as it is.
    /// </summary>
    public List<int> QueueList(List<int> list)
    {
        int temp;
        for (int inc = list.Count / 2; inc > 0; inc /= 2)//插入排序
            for (int i = inc; i < list.Count; i++)
            {
                temp = list[i];
                int j = i - inc;
                while (j >= 0)
                {
                    if (list[j] > temp)
                    {
                        list[j + inc] = list[j];
                        if (j < inc)
                        {
                            // When the shift reaches the first slot of its gap chain, the held
                            // value goes there and the inner loop stops.
                            list[j] = temp; break;
                        }
                    }
                    else
                    {
                        list[j + inc] = temp; break;
                    }
                    j -= inc;
                }
            }
        return list;
    }
    //通过电脑的输入机制创建输入点
    IEnumerator FakeInputPointBlue(Vector2 pos, int howlong)
    {
        Vector2 clickpos = Camera.main.WorldToScreenPoint(pos);
        // Yields howlong frames; zero or a negative count finishes at once.
        for (int i = 0; i < howlong; i++)
        {
            yield return 0;
        }
    }
    public  bool StayInputComputerRed(Vector3 pos)
    {
        // Truncating to ints means targets such as (2.7,-2) are treated as (2,-2).
        Vector3 tgPos =new Vector3( (int)pos.x, (int)pos.y,0);
        // A Lerp factor of deltaTime*0.4 turns the cannon only a small fraction of the way each
        // frame, and assigning transform.up rotates the cannon itself.
        NewGameManger.instance.redcannon.cannon.transform.up =  (Vector3.Lerp(NewGameManger.instance.redcannon.cannon.transform.up, tgPos, Time.deltaTime*0.4f));
        finalDir = NewGameManger.instance.redcannon.cannon.transform.up;
        finalDir.z = 0;
        finalDir=finalDir.normalized;
        // Checks the first hit along the cannon's facing after this frame's turn.
        return Route(NewGameManger.instance.redcannon.cannon.transform.position, NewGameManger.instance.redcannon.cannon.transform.up);
    }


    
    public bool GetCannonPos(Vector3 pos,ref Vector3 currentPos)
    {
        Vector3 tgPos = new  Vector3((int)pos.x,(int) pos.y,0);
        // Moves currentPos a little toward the truncated target each call and uses it as the ray
        // direction.
        currentPos = (Vector3.Lerp(currentPos,tgPos, Time.deltaTime*2));    
        return Route(NewGameManger.instance.redcannon.cannon.transform.position, currentPos);
        
    }

    public void OpenLine(Vector2 initPos, Vector2 targetPos)
    {
        StartCoroutine(RouteDemo(initPos, targetPos));

    }
    //line渲染，不用去管

    IEnumerator RouteDemo(Vector2 initPos, Vector2 targetPos)
    {
        //因为画的线条为3D，与碰撞用的2d法线不符，出现误差，原来是先发射射线，碰到后画线需要一定的时间，但是实际上是在同一帧内，就出现了问题；
        //解决方案一 自己重新计算 不清楚有没有2d文档可以计算速度，但是时间比较久，是个问题
        //第二种方案啊  通过判断 射线的法线 对前一帧的法线进行修改，就是一帧延长或者缩小，
        //列表保存的数据 主要确保数据
        //保存点    下一个点的初始向量  下一个点的法线
        List<Vector3> allPos = new List<Vector3>();
        // Same bounce walk as Po, but on groundLayer through Fashe with no bounce cap; it stops
        // only when a cast misses. Each point is stored with z = -1.
        RaycastHit2D hits = Fashe(initPos, targetPos);
        allPos.Add(new Vector3(initPos.x, initPos.y,-1));
        if (hits)
        {            
            Vector3 dirs = Vector3.Reflect(targetPos, hits.normal);
            dirs = dirs.normalized;
            Vector2 hitP = hits.point;           
            Vector2 dir = dirs;           
            Vector2 normal = hits.normal;
            allPos.Add(new Vector3(hitP.x,hitP.y, -1));
            while (true)
            {
                RaycastHit2D ht = Fashe(JudgeNormal(hitP, normal), dir);
                if (ht == false)
                {
                    //射不中了就退出去
                    break;
                }
                dir = Vector3.Reflect(dir, ht.normal).normalized;
                hitP = ht.point;
                normal = ht.normal;
                allPos.Add(new Vector3(hitP.x, hitP.y, -1));
                Debug.LogError("法线"+normal);
                Debug.LogError("下个位置"+dir);
                Debug.LogError("碰撞Pos" + hitP);
                yield return null;
            }
        }

        yield return null;
        Debug.LogError("下个位置出去了？");
    }
    //反射点修正
    public Vector2 JudgeNormal(Vector2 pos, Vector2 nor)
    {
        // Moves the point 0.01 along the normal so the next ray starts outside the collider. For
        // pos (2,1) and normal (-1,0) this gives (1.99,1); normals that are not axis-aligned use
        // pos + nor*0.01.
        Vector2 newNormal = pos + nor * 0.01f;
        if (nor.x != 0 && nor.y == 0)
        {
            if (nor.x > 0)
            {
                newNormal = new Vector2(pos.x + 0.01f, pos.y);
            }
            else
            {
                newNormal = new Vector2(pos.x - 0.01f, pos.y);
            }
        }
        else if (nor.y != 0 && nor.x == 0)
        {
            if (nor.y > 0)
            {
                newNormal = new Vector2(pos.x, pos.y + 0.01f);
            }
            else
            {
                newNormal = new Vector2(pos.x, pos.y - 0.01f);
            }
        }
        return newNormal;
    }
    public RaycastHit2D Fashe(Vector2 initPos, Vector2 targetPos)
    {
        Debug.DrawRay(initPos, targetPos,Color.red, 2000);
        // Colliders tagged Prop are skipped so the ray passes through props; an empty result
        // returns a default hit, which tests false.
        RaycastHit2D[] rays = Physics2D.RaycastAll(initPos, targetPos, 2500, groundLayer);
        if (rays.Length > 0)
        {
            for (int i = 0; i < rays.Length; i++)
            {
                RaycastHit2D hit = rays[i];
                if (hit.collider.tag != "Prop")
                {
                    return hit;
                }
            }
        }
        return new RaycastHit2D();
    }
    //返点机制
    public bool Route(Vector2 initPos, Vector2 targetPos)
    {
       
        // Only the first groundLayer hit counts. The result is true for an object named with
        // Soldier on layer 10 at y >= 2, or, above the lowest level, for one named with
        // BulletProp; any other hit returns false.
        RaycastHit2D hit = Physics2D.Raycast(initPos, targetPos, 2500, groundLayer);
        if (!hit)
        {
            return false;
        }
        else if (hit.collider.gameObject.name.Contains("Soldier"))
        {
            if (hit.collider.gameObject.layer == 10)
            {
                if (hit.collider.gameObject.transform.position.y >= 2)
                {
                    return true;
                }
            }
        }
        if (GlobleData.siteNumber != GoldSite.Zreo && hit.collider.gameObject.name.Contains("BulletProp"))
        {
            return true;
        }
       
        Vector2 dir = Vector2.Reflect(targetPos, hit.normal);
        dir = dir.normalized;
        return false;
    }
    public void WarSituationHandler()
    {
       

    }
    /// <summary>
    /// Like Po without the bounce cap; the trace is tagged with the aim point instead of the
    /// direction.
    /// </summary>
    IEnumerator SeekEvent(Vector2 initPos, Vector2 targetPos,Vector3 animPos)
    {
        RouteData data = new RouteData();
        RaycastHit2D hits = Beam(initPos, targetPos, ref data);       
        if (hits)
        {
            Vector2 p = hits.point;
            Vector2 dir = Vector3.Reflect(targetPos, hits.normal).normalized;
            Vector2 normal = hits.normal;
            while (true)
            {
                RaycastHit2D ht = Beam(CorrectingPos(p, normal), dir,ref data);
                if (ht == false )
                {
                    //射不中了就退出去
                    break;
                }
                dir = Vector3.Reflect(dir, ht.normal).normalized;
                p = ht.point;
                normal = ht.normal;
                yield return null;
            }
        }
        data.animPos = animPos;
        routeDataList.Add(data);
        yield return null;
    }
    public RouteData Demo()
    {
        // Takes the first trace, then lets a later one replace it. With more blue hits, it
        // replaces when it also has more bullet props, more horizontal or vertical laser hits, or
        // at least as many red hits. Otherwise it replaces only when the current pick has zero
        // blue hits, its red hits are at least as many, and it has at least as many bullet props
        // or more laser hits. For example, a current pick with blue 1 and red 2 loses to blue 2
        // and red 2.
        RouteData maxData = null;
        for (int i = 0; i < routeDataList.Count; i++)
        {
            RouteData itemData = routeDataList[i];
            if (maxData != null)
            {
                if (itemData.meetBlueSoldier > maxData.meetBlueSoldier)
                {
                    if (itemData.meetBulletProp > maxData.meetBulletProp)
                    {
                        maxData = itemData;
                    }  else if (itemData.meetHorizontalLaser > maxData.meetHorizontalLaser || itemData.meetVerticalLaser > maxData.meetVerticalLaser)
                    {
                        maxData = itemData;
                    }
                    else if (itemData.meetRedSoldier >= maxData.meetRedSoldier)
                    {
                        maxData = itemData;
                    }
                }
                else if (maxData.meetBlueSoldier == 0)
                {
                    if (itemData.meetRedSoldier >= maxData.meetRedSoldier)
                    {
                        if (itemData.meetBulletProp >= maxData.meetBulletProp)
                        {
                            maxData = itemData;
                        }
                        else if (itemData.meetHorizontalLaser > maxData.meetHorizontalLaser || itemData.meetVerticalLaser > maxData.meetVerticalLaser)
                        {
                            maxData = itemData;
                        }
                    }

                }
            }
            else
            {
                maxData = itemData;
            }

        }
        // Clearing here starts the next batch fresh; an empty list returns null.
        routeDataList.Clear();
        return maxData;
    }
    private Vector2 CorrectingPos(Vector2 pos, Vector2 nor)
    {
        // Same nudge as JudgeNormal: 0.01 off the surface along the normal.
        Vector2 newNormal = pos + nor * 0.01f;
        if (nor.x != 0 && nor.y == 0)
        {
            if (nor.x > 0)
            {
                newNormal = new Vector2(pos.x + 0.01f, pos.y);
            }
            else
            {
                newNormal = new Vector2(pos.x - 0.01f, pos.y);
            }
        }
        else if (nor.y != 0 && nor.x == 0)
        {
            if (nor.y > 0)
            {
                newNormal = new Vector2(pos.x, pos.y + 0.01f);
            }
            else
            {
                newNormal = new Vector2(pos.x, pos.y - 0.01f);
            }
        }
        return newNormal;
    }
    //bot激光检测
    private RaycastHit2D Beam(Vector2 initPos, Vector2 targetPos,ref RouteData data)
    {
        // Casts on layers 8, 10 and 11 with a 1500 range, independent of groundLayer.
        LayerMask layer = (1<<8|1<<10|1<<11);
        RaycastHit2D[] rays = Physics2D.RaycastAll(initPos, targetPos, 1500, layer);
        if (rays.Length > 0)
        {
            for (int i = 0; i < rays.Length; i++)
            {
                RaycastHit2D hit = rays[i];
                // Records every hit up to and including the first non-Prop one, so props the ray
                // passes through are counted before the blocking hit is returned.
                data.HandleData(hit);
                if (hit.collider.tag != "Prop")
                {
                    return hit;
                }
            }
        }
        return new RaycastHit2D();
    }
    
}
