// 确实应用的来源是否正确
using UnityEngine;

/// <summary>
/// Quits the application at start when SignatureVerify.IsCorrect returns false.
/// </summary>
public class VerifyApp : MonoBehaviour
{

    void Start()
    {
        if (!SignatureVerify.IsCorrect())
        {
            Application.Quit();
        }
    }
}
