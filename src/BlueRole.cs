/*
 * A RoleManager subclass for the blue side that adds no behaviour of its own.
 */
using UnityEngine;

public class BlueRole : RoleManager
{

}
