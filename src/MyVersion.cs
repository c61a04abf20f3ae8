/*
 * Holds the build's numeric version code and the version name shown to users.
 */
using UnityEngine;

public class MyVersion : MonoBehaviour {

    public static int versionCode = 11; //版本号代码(更新的时候这里的数字变下,最新版本号从云端获取 )
    public static string versionName = "1.0.10";//终端显示 应该显示的版本

}
