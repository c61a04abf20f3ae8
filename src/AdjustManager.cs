/*
 * An empty MonoBehaviour: its constructor, Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdjustManager : MonoBehaviour
{
    public AdjustManager() { }
    void Start()
    {
    }

    void Update()
    {
    }
}
