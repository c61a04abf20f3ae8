/*
 * Builds the shared block field from queued spawn data and moves blocks each turn. RedBlockAction
 * and BlueBlockAction drain a BlockInfo queue and instantiate each entry. They then push every
 * block of that camp spawned here one step toward the other side. SpwanProp drains PropInfo the
 * same way without moving anything. DestroyAllBlock clears the central area of blocks not in the
 * given camp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetWorkMapCtrl : MonoBehaviour {

	public GameObject blueBlock;
	public GameObject redBlock;

	public GameObject addBulletProp;  
	public GameObject RazerUpProp;  
	public GameObject RazerLeftProp;
	public GameObject SpringProp;

	public BoxCollider2D blueCollider;
	public BoxCollider2D redCollider;

	/// <summary>
	/// Every block spawned by this controller, per camp; MoveAllBlock calls StartMove on each
	/// entry.
	/// </summary>
	public List<Block> allBlueBlock = new List<Block>();
	public List<Block> allRedBlock = new List<Block>();

	/// <summary>
	/// 0 -- 红色砖块
	/// 1 -- 蓝色砖块
	/// 2 -- 投掷球道具
	/// 3 -- 导弹down下落道具
	/// 4 -- 导弹right下落
	/// 5 -- 弹簧道具
	/// </summary>

    /// <summary>
    /// 清除中央砖块区域的砖块
    /// </summary>
    /// <param name="desCamp"></param>
    public void DestroyAllBlock(Camp desCamp)
    {
        // Box centred on the world origin, 5 by 5 units, unrotated; only colliders overlapping it
        // are considered.
        Collider2D[] all = Physics2D.OverlapBoxAll(Vector2.zero, Vector2.one * 5, 0);

        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].tag == "Block")
            {
                Block temp = all[i].GetComponent<Block>();
                // desCamp names the camp that survives: blocks of every other camp are destroyed.
                if (temp.camp != desCamp)
                {
                    temp.FastDestroy();
                }
            }
        }
    }

    /// <summary>
    /// 处理红方发送的砖块信息
    /// </summary>
    /// <param name="queue"></param>
    public void RedBlockAction(Queue<BlockInfo> queue)
    {
        // The queue is emptied first, so newly spawned blocks are already in the list and move
        // together with the older ones.
        while (queue.Count > 0)
        {
            BlockInfo tempBlockInfo = queue.Dequeue();
            SwawnPerfabWithData(tempBlockInfo.index, tempBlockInfo.x, tempBlockInfo.y, tempBlockInfo.hp, tempBlockInfo.maxHp);
        }
        MoveAllBlock(Camp.Red);
    }

    /// <summary>
    /// 处理蓝方发送的砖块信息
    /// </summary>
    /// <param name="queue"></param>
    public void BlueBlockAction(Queue<BlockInfo> queue)
    {
        while (queue.Count > 0)
        {
            BlockInfo tempBlockInfo = queue.Dequeue();
            SwawnPerfabWithData(tempBlockInfo.index, tempBlockInfo.x, tempBlockInfo.y, tempBlockInfo.hp, tempBlockInfo.maxHp);
        }
        MoveAllBlock(Camp.Blue);
    }

    /// <summary>
    /// 生成道具
    /// </summary>
    /// <param name="queue"></param>
    public void SpwanProp(Queue<PropInfo> queue)
    {
        while (queue.Count > 0)
        {
            PropInfo temp = queue.Dequeue();
            // Props carry no health, so zero is passed for both.
            SwawnPerfabWithData(temp.index, temp.x, temp.y, 0, 0);
        }
    }

    /// <summary>
    /// 通过传入的砖块信息生产砖块
    /// </summary>
    /// <param name="index">砖块类型</param>
    /// <param name="x">x坐标</param>
    /// <param name="y">y坐标</param>
    /// <param name="hp">血量</param>
    /// <param name="maxHp">最大血量</param>
    private void SwawnPerfabWithData(int index, float x, float y, int hp, int maxHp)
    {
        // Indexes outside 0 to 5 match no case and spawn nothing.
        switch (index)
        {
            case 0:
                {
                    GameObject obj = Instantiate(redBlock, new Vector2(x, y), Quaternion.identity);
                    Block block = obj.GetComponent<Block>();
                    // Health comes from the sender unchanged, so a red block sent with 3 of 5
                    // appears already damaged.
                    block.hp = hp;
                    block.maxHp = maxHp;
                    block.camp = Camp.Red;
                    allRedBlock.Add(block);
                }
                break;
            case 1:
                {
                    GameObject obj = Instantiate(blueBlock, new Vector2(x, y), Quaternion.identity);
                    Block block = obj.GetComponent<Block>();
                    block.hp = hp;
                    block.maxHp = maxHp;
                    block.camp = Camp.Blue;
                    allBlueBlock.Add(block);
                }
                break;
            case 2:
                {
                    Instantiate(addBulletProp, new Vector2(x, y), Quaternion.identity);
                }
                break;
            case 3:
                {
                    Instantiate(RazerUpProp, new Vector2(x, y), Quaternion.identity);
                }
                break;
            case 4:
                {
                    Instantiate(RazerLeftProp, new Vector2(x, y), Quaternion.identity);
                }
                break;
            case 5:
                {
                    Instantiate(SpringProp, new Vector2(x, y), Quaternion.identity);
                }
                break;
        }
    }

    /// <summary>
    /// 指定移动砖块
    /// </summary>
    /// <param name="camp"></param>
    private void MoveAllBlock(Camp camp)
    {
        // Blue blocks move up; blocks of any other camp move down.
        if (camp == Camp.Blue)
        {
            for (int i = 0; i < allBlueBlock.Count; i++)
            {
                allBlueBlock[i].StartMove(Vector2.up);
            }
        }
        else
        {
            for (int i = 0; i < allRedBlock.Count; i++)
            {
                allRedBlock[i].StartMove(Vector2.down);
            }
        }
    }
}
