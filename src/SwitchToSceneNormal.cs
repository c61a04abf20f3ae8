// 切换场景


using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads sceneName when the attached Button is clicked, with no fee or mode checks. The coroutine
/// calls LoadScene before its only yield, so there is no added wait.
/// </summary>
public class SwitchToSceneNormal : MonoBehaviour
{
    public string sceneName;

    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(OnButton);
    }

    void OnButton()
    {
        StartCoroutine(DelayLoad(sceneName));
    }
    IEnumerator DelayLoad(string name)
    {
        SceneManager.LoadScene(name);
        yield return null;
    }

}
