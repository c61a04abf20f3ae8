/*
 * Plain record of one block to spawn: type index, position, and current and maximum health.
 */
using UnityEngine;

public class BlockInfo  {

    public int index;//哪种砖块
    public int x;//砖块生成位置
    public int y;//砖块生成位置
    public int hp;//砖块当前血量
    public int maxHp;//砖块最大血量

    public BlockInfo(int index, int x, int y, int hp, int maxHp) {
        this.index = index;
        this.x = x;
        this.y = y;
        this.hp = hp;
        this.maxHp = maxHp;
    }

}
