/*
 * Empty component with only a parameterless constructor; it adds no behaviour.
 */
using UnityEngine;

public class TestConsole : MonoBehaviour {

    public TestConsole()
    {
    }
}
