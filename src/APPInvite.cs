/*
 * Component whose Invite method has an empty body, so calling it does nothing.
 */
using UnityEngine;

public class APPInvite : MonoBehaviour {

    public APPInvite()
    {

    }

    public void Invite() {
    }
    
}
