/*
 * Contract for a prop that reacts to a game object belonging to a given MxCamp.
 */
using UnityEngine;

namespace Brinofen
{
    public interface Prop
    {
        void Event(GameObject obj,MxCamp camp);
    }
}
