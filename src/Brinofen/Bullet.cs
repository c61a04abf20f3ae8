/*
 * Contract for a bullet that moves along a direction with an hp value and reports whether it is
 * moving.
 */
using UnityEngine;

namespace Brinofen
{
    public interface Bullet
    {
        //子弹移动
        void Move(Vector2 Direction,int hp);
        bool GetMoveState();
    }
}
