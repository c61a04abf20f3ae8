/*
 * A RoleManager subclass for the red side that adds no behaviour of its own.
 */
using UnityEngine;

public class RedRole : RoleManager
{

}
