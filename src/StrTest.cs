/*
 * Logs the first piece of str after splitting at braces.
 */
using UnityEngine;

public class StrTest : MonoBehaviour {

    string str = "{1111}2}22}4";

    void Start () {

        Debug.Log(str.Split('{', '}')[0]);

	}
}
