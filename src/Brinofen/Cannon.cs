/*
 * Declares the cannon phases as an enum, and a cannon contract to aim at a world position and step
 * forward or back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brinofen
{
    public enum CannonState { WAIT, READLY, OPERATION, LAUNCH, END }

    /// <summary>
    /// 炮台接口
    /// </summary>
    public interface Cannon
    {
        void Aim(Vector3 aimPos);
        void Forward();
        void Retreat();
    }
}
