/*
 * Plain record of one prop to spawn: type index and position.
 */
using UnityEngine;

public class PropInfo {

    public int x;
    public int y;
    public int index;//道具类型

    public PropInfo(int index, int x, int y) {
        this.index = index;
        this.x = x;
        this.y = y;
    }
}
