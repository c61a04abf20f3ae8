/*
 * Downloads the game's shop tables as JSON, saves them as text files under the persistent data
 * folder, and then downloads the pictures each table lists into one image folder per table type.
 * InitConnect picks a server by comparing the build's version code with a remote number and
 * rebuilds every table URL. It then fills serviceData through DemoCorrectingData and starts
 * Correcting, which saves all tables first and only afterwards reads each saved file to fetch its
 * images. The Get...Data methods turn saved JSON into the typed Info classes at the end of the
 * file, and the image helpers read saved PNGs back as sprites by id. WWWJson is a separate path
 * that loads a role and item list straight into rolesList and ballsList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.IO;
using System;
using UnityEngine.UI;
using System.Text;
using System.Timers;

public class WWWCharacter : MonoBehaviour
{
    /// <summary>
    /// Filled only by WWWJson, with one entry per role whose name passes IsPlainFileName.
    /// </summary>
    public List<RoleData> rolesList = new List<RoleData>();
    /// <summary>
    /// Filled only by WWWJson, with one entry per item picture, each priced at 100.
    /// </summary>
    public List<BallData> ballsList = new List<BallData>();
    /// <summary>
    /// Set in Start by the first component that runs it; later copies leave it unchanged.
    /// </summary>
    public static WWWCharacter instance;

    public Image img;

    //热更新
    //服务器版本文件地址
    private string url = "http://203.0.113.10:3344/";
    //获取服务器版本文件路径
    private string versionUrl = "http://203.0.113.10:3344/version";
    //获取服务器角色数据文件路径
    private string avatarInfoUrl = "http://203.0.113.10:3344/avatar_Info";
    //获取服务器钻石子弹数据文件路径
    private string bulletDiamondInfoUrl = "http://203.0.113.10:3344/bullet_Diamond_Info";
    //获取服务器金币子弹数据文件路径
    private string bulletGoldInfoUrl = "http://203.0.113.10:3344/bullet_Gold_Info";
    //获取服务器钻石炮台数据文件路径
    private string cannonGoldInfoUrl = "http://203.0.113.10:3344/cannon_Gold_Info";
    //获取服务器金币炮台数据文件路径
    private string cannonDiamondInfoUrl = "http://203.0.113.10:3344/cannon_Diamond_Info";


    //版本文件名
    private string versionFileName = "Version";
    //角色数据文件名
    private string avatarInfoFileName = "AvatarInfo";
    //钻石子弹数据文件名
    private string bulletDiamondInfoFileName = "BulletDiamondInfo";
    //金币子弹数据文件名
    private string bulletGoldInfoFileName = "BulletGoldInfo";
    //钻石大炮数据文件名
    private string cannonDiamondInfoFileName = "CannonDiamondInfo";
    //金币大炮数据文件名
    private string cannonGoldInfoFileName = "CannonGoldInfo";

    //类型---》获取地址
    Dictionary<string, string> serviceData = new Dictionary<string, string>();

    /// <summary>
    /// Start runs before the first frame, so instance stays null until then, and a second copy
    /// never overwrites the first.
    /// </summary>
    private void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    public void StartUpdate()
    {
        StartCoroutine(InitConnect());
    }
    /// <summary>
    /// Runs as a coroutine, as StartUpdate starts it, because it waits for the remote version
    /// number before any table URL is rebuilt.
    /// </summary>
    public IEnumerator InitConnect()
    {
        WWW wwwV = new WWW("http://www.game-host.example/ClashOfCuties_CN/version.txt");
        yield return wwwV;
        int bundleVersion = MyVersion.versionCode;
        string sV = wwwV.text;
        // int.Parse throws on text that is not a plain integer, which ends the coroutine here with
        // the URLs unchanged and no download started.
        int SVcode = int.Parse(sV);
        // Example: versionCode 5 against server text "7" keeps the first host, while versionCode 8
        // against "7" switches to the second host.
        if (bundleVersion <= SVcode)
        {
            url = "http://203.0.113.10:3344/";
        }
        else
        {
            url = "http://203.0.113.20:3344/";
        }
        // Every table URL is rebuilt from the chosen host, so all six requests go to the same
        // server.
        versionUrl = url + "version";
        avatarInfoUrl = url + "avatar_Info";
        bulletDiamondInfoUrl = url + "bullet_Diamond_Info";
        bulletGoldInfoUrl = url + "bullet_Gold_Info";
        cannonGoldInfoUrl = url + "cannon_Gold_Info";
        cannonDiamondInfoUrl = url + "cannon_Diamond_Info";
        DemoCorrectingData();
    }
    /// <summary>
    /// Registers each table name with its URL, then starts the save-and-download pass. A name
    /// already present keeps its first URL, so running InitConnect again after the host changed
    /// does not update serviceData. These table names are also the saved file names and the switch
    /// labels in UpdateImage and CorrectingData.
    /// </summary>
    public void DemoCorrectingData()
    {
        if (!serviceData.ContainsKey(versionFileName))
        {
            serviceData.Add(versionFileName, versionUrl);
        }
        if (!serviceData.ContainsKey(avatarInfoFileName))
        {
            serviceData.Add(avatarInfoFileName, avatarInfoUrl);
        }
        if (!serviceData.ContainsKey(bulletDiamondInfoFileName))
        {
            serviceData.Add(bulletDiamondInfoFileName, bulletDiamondInfoUrl);
        }
        if (!serviceData.ContainsKey(bulletGoldInfoFileName))
        {
            serviceData.Add(bulletGoldInfoFileName, bulletGoldInfoUrl);
        }

        if (!serviceData.ContainsKey(cannonDiamondInfoFileName))
        {
            serviceData.Add(cannonDiamondInfoFileName, cannonDiamondInfoUrl);
        }
        if (!serviceData.ContainsKey(cannonGoldInfoFileName))
        {
            serviceData.Add(cannonGoldInfoFileName, cannonGoldInfoUrl);
        }

        //数据初始化并且校正数据
        StartCoroutine(Correcting());
    }
    /// <summary>
    /// 游戏刚起动请求数据方法
    /// </summary>
    public void DemoTextLoad()
    {
        // Saves the six tables one after another without comparing versions and without fetching
        // any images.
        StartCoroutine(UpdataStore());
    }
    /// <summary>
    /// 示例读取文件方法
    /// </summary>
    public void DemoReadText()
    {
        // Reads the saved diamond bullet table from a fixed path and logs its version and each
        // entry's fields.
        Debug.LogError("内容：" + LoadFile(@"D:/UnityProject/WarGirl/Assets/assets/StoreData/BulletDiamondInfo.txt"));
        //读取的示例
        BulletDiamondInfo data = GetBulletDiamondData(LoadFile(@"D:/UnityProject/WarGirl/Assets/assets/StoreData/BulletDiamondInfo.txt"));
        Debug.LogError("版本号:" + data.version);
        foreach (var item in data.bulletDiamondList)
        {
            Debug.LogError("bulletDiamondId:" + item.id);
            Debug.LogError("level:" + item.level);
            Debug.LogError("price:" + item.price);
            Debug.LogError("picture:" + item.picture);
        }
    }

    /// <summary>
    /// 示例加载图片方法
    /// </summary>
    public void DemoImageLoad()
    {
        //测试加载图片
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("1001", "http://game-host.example/GamePicture/avatar/A_Merry/A_ZG_putong.png");
        data.Add("1002", "http://game-host.example/GamePicture/avatar/B_Isabella/B_ZG_putong.png");
        data.Add("1003", "http://game-host.example/GamePicture/avatar/C_Victoria/C_ZG_putong.png");
        data.Add("1004", "http://game-host.example/GamePicture/avatar/D_Arisa/D_ZG_putong.png");
        data.Add("1005", "http://game-host.example/GamePicture/avatar/E_Sylphyn/E_ZG_putong.png");
        // Saves the five pictures as Demo/Image/1001.png through 1005.png under the local asset
        // folder, one file per key.
        StartCoroutine(DownLoadImage("Demo", "Image", data));
    }
    /// <summary>
    /// Downloads a JSON list of item and role pictures, saves every picture as PNG, then reads the
    /// files back into sprites for ballsList and rolesList. The download loops must finish first
    /// because the read loops open the files they wrote.
    /// </summary>
    IEnumerator WWWJson()
    {
        WWW wwwjson = new WWW("http://192.168.1.160:3344/avatar_Info");
        yield return wwwjson;
        Debug.Log(wwwjson.text);
        LvNianJson lvnianJson = new LvNianJson();
        lvnianJson = JsonMapper.ToObject<LvNianJson>(wwwjson.text);
        // The version is kept in PlayerPrefs as a float, so a double with more precision is
        // rounded.
        PlayerPrefs.SetFloat("version", (float)lvnianJson.version);
        for (int i = 0; i < lvnianJson.item.Count; i++)
        {
            WWW wwwitem = new WWW(lvnianJson.item[i]);
            yield return wwwitem;
            byte[] bytes = wwwitem.texture.EncodeToPNG();
            // Item files are named by list position, so item i is read back under the same name in
            // the read loop below.
            File.WriteAllBytes(Application.persistentDataPath + i + "ball.png", bytes);
        }
        for (int i = 0; i < lvnianJson.role.Count; i++)
        {
            // Roles whose name holds a path separator or another invalid file name character are
            // skipped here and in the read loop, so both loops handle the same names.
            if (!IsPlainFileName(lvnianJson.role[i].name))
            {
                continue;
            }
            for (int j = 0; j < lvnianJson.role[i].picture.Count; j++)
            {
                WWW wwwpict = new WWW(lvnianJson.role[i].picture[j]);
                yield return wwwpict;
                byte[] bytes = wwwpict.texture.EncodeToPNG();
                File.WriteAllBytes(Application.persistentDataPath + lvnianJson.role[i].name + j + ".png", bytes);
            }
        }
        for (int i = 0; i < lvnianJson.item.Count; i++)
        {
            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + i + "ball.png");
            // A byte array is not a wait instruction, so yielding it only pauses the coroutine
            // until the next frame.
            yield return bytes;
            // LoadImage replaces the 200 by 200 size with the picture's own size, but the sprite
            // rectangle stays 200 by 200, so each item picture must be at least that large.
            Texture2D tex = new Texture2D(200, 200);
            tex.LoadImage(bytes);
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, 200, 200), Vector2.one * 0.5f);
            ballsList.Add(new BallData(sp, 100));
        }
        for (int i = 0; i < lvnianJson.role.Count; i++)
        {
            if (!IsPlainFileName(lvnianJson.role[i].name))
            {
                continue;
            }
            List<Sprite> faces = new List<Sprite>();
            for (int j = 0; j < lvnianJson.role[i].picture.Count; j++)
            {
                byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + lvnianJson.role[i].name + j + ".png");
                yield return bytes;
                // As with items, the rectangle stays 155 by 155, so each role picture must be at
                // least that size.
                Texture2D tex = new Texture2D(155, 155);
                tex.LoadImage(bytes);
                Sprite sp = Sprite.Create(tex, new Rect(0, 0, 155, 155), Vector2.one * 0.5f);
                faces.Add(sp);
            }
            // Each role needs at least six pictures because faces 0 to 5 are passed, and its price
            // must be an integer string. Otherwise this throws, and the coroutine stops with the
            // earlier roles already added.
            rolesList.Add(new RoleData(lvnianJson.role[i].name, lvnianJson.role[i].lines_01, lvnianJson.role[i].lines_02, lvnianJson.role[i].lines_03, lvnianJson.role[i].lines_04, faces[0], faces[1], faces[2], faces[3], faces[4], faces[5], int.Parse(lvnianJson.role[i].price)));
        }
        for (int i = 0; i < rolesList.Count; i++)
        {
            Debug.Log(rolesList[i].name);
        }
    }

    /// <summary>
    /// Null or empty names count as plain. Any other name passes only when it has no invalid file
    /// name character and no slash or backslash; for example, "Merry" passes and "a/b" fails.
    /// </summary>
    private static bool IsPlainFileName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return true;
        }
        return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0;
    }

    //get~~~~~~~~~~~~~~~~~~~~~~~~~~~~~

    /// <summary>
    /// 获取本地文件存放的地址
    /// </summary>
    /// <returns>The path.</returns>
    public string GetFileUrl()
    {
        // All saved files live under this folder, and GetTextPath, GetImagePath and CreadFile all
        // build their paths on it.
        string pathF = Application.persistentDataPath + "/assets/";
        return pathF;
    }

    /// <summary>
    /// 获取图片所存放的地址
    /// </summary>
    /// <returns>The image path.</returns>
    /// <param name="typeName">Type name.</param>
    public string GetImagePath(string typeName)
    {
        // Example: "CannonGoldInfo" gives persistentDataPath + "/assets/Demo/CannonGoldInfo", the
        // same folder DownLoadImage fills when UpdateImage passes "Demo".
        return GetFileUrl() + "Demo/" + typeName;
    }

    /// <summary>
    /// 获取文本文件地址
    /// </summary>
    /// <returns>The path.</returns>
    /// <param name="typeName">Type name.</param>
    public string GetTextPath(string typeName)
    {
        // This matches the path CreadFile writes, so a table saved under "AvatarInfo" is read back
        // from StoreData/AvatarInfo.txt.
        return GetFileUrl() + "StoreData/" + typeName + ".txt";
    }
    //创建保存文件

    private IEnumerator CreadFile(string path, string name, string info)
    {
        //文件流信息
        string p = path + "StoreData/";
        // Creates the StoreData folder under path when it is missing, so the first save also works
        // on a fresh install.
        DirectoryInfo mydirectoryinfo = new DirectoryInfo(p);
        if (!mydirectoryinfo.Exists)
        {
            Directory.CreateDirectory(mydirectoryinfo + "");
        }
        string filePath = p + name + ".txt";

        FileInfo t = new FileInfo(filePath);
        // Both branches end with a new file holding info plus a line break; an existing file is
        // deleted, not appended to.
        if (!t.Exists)// 判断文件是否存在
        {
            //如果不存在则创建创建文件
            StreamWriter sw = t.CreateText();
            sw.WriteLine(info);
            sw.Close();
            sw.Dispose();
        }
        else
        {//存在就删除
            File.Delete(filePath);
            StreamWriter sw = t.CreateText();
            sw.WriteLine(info);
            sw.Close();
            sw.Dispose();
        }
        // All work happens before this single yield, so a caller that yields on this coroutine
        // finds the file fully written.
        yield return null;
    }

    //删除文件
    public void DeleteFile(string path, string name)
    {
        // Removes path/name; File.Delete does nothing when the file is absent but its folder
        // exists.
        File.Delete(path + "/" + name);
    }

    /// <summary>
    /// Returns the file's lines joined with no separator, so line breaks are dropped; JSON still
    /// parses because they were only whitespace. Any IOException, including a missing file or
    /// folder, is logged and gives null, which UpdateImage treats as having no local table.
    /// </summary>
    public string LoadFile(string path)
    {
        try
        {
            StreamReader reader = new StreamReader(path, Encoding.Default);

            //返回文件读取所有结果
            StringBuilder res = new StringBuilder();
            String content;

            while ((content = reader.ReadLine()) != null)
            {
                res.Append(content.ToString());
            }
            reader.Close();
            return res.ToString();//返回所读的内容
        }
        catch (IOException e)
        {
            Debug.LogError("读写错误" + e);
            return null;
        }
    }

    //通过id查找对应的子弹精灵图
    public Sprite GetBallImage(int id)
    {
        // The gold folder is checked before the diamond one, so an id present in both returns the
        // gold picture. Both folders must exist because JudgeImage lists their contents.
        if (JudgeImage(GetImagePath("BulletGoldInfo"), "" + id))
        {
            return ReadImage(GetImagePath("BulletGoldInfo") + "/" + id + ".png");
        }
        if (JudgeImage(GetImagePath("BulletDiamondInfo"), "" + id))
        {
            return ReadImage(GetImagePath("BulletDiamondInfo") + "/" + id + ".png");
        }
        return null;
    }

    //通过id查找对应的炮台精灵图
    public Sprite GetCannonImage(int id)
    {
        // As with bullets, the gold cannon folder wins over the diamond one, and both folders must
        // exist.
        if (JudgeImage(GetImagePath("CannonGoldInfo"), "" + id))
        {
            return ReadImage(GetImagePath("CannonGoldInfo") + "/" + id + ".png");
        }
        if (JudgeImage(GetImagePath("CannonDiamondInfo"), "" + id))
        {
            return ReadImage(GetImagePath("CannonDiamondInfo") + "/" + id + ".png");
        }
        return null;
    }

    //判断文件是否
    /// <summary>
    /// name不包含后缀
    /// </summary>
    /// <returns><c>true</c>, if image was judgeed, <c>false</c> otherwise.</returns>
    /// <param name="path">Path.</param>
    public bool JudgeImage(string path, string name)
    {
        // Directory.GetFiles throws when the folder is missing. The match is exact and
        // case-sensitive on the name without extension; for example, name "12" matches 12.png.
        string[] filenames = Directory.GetFiles(path, "*.png");//获取路径下的所有png图片文件

        foreach (string filesname in filenames) //遍历图片并返回对应功能
        {
            if (Path.GetFileNameWithoutExtension(filesname) == name)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 获取本地目标文件夹下各个图片精灵
    /// </summary>
    public Dictionary<int, Sprite> GetLocalImage(string path)
    {
        string[] filenames = Directory.GetFiles(path, "*.png");//获取路径下的所有png图片文件
        Array.Sort(filenames);
        Dictionary<int, Sprite> localImageList = new Dictionary<int, Sprite>();
        foreach (string filesname in filenames) //遍历图片并返回对应功能
        {
            // Each file name must parse as an integer. Files named 01.png and 1.png both become
            // key 1, so Add throws on the second.
            localImageList.Add(int.Parse(Path.GetFileNameWithoutExtension(filesname)), ReadImage(filesname.ToString()));
        }
        return localImageList;
    }

    /// <summary>
    /// 获取本地目标文件夹下各个文本文字
    /// </summary>
    /// <returns>The local text.</returns>
    /// <param name="path">Path.</param>
    public Dictionary<string, string> GetLocalText(string path)
    {
        string[] filenames = Directory.GetFiles(path, "*.txt");//获取路径下的所有txt文本文件
        Dictionary<string, string> localTextList = new Dictionary<string, string>();
        foreach (string filesname in filenames) //遍历文本文件
        {
            // A file that cannot be read is stored with a null value instead of being left out.
            localTextList.Add(Path.GetFileNameWithoutExtension(filesname), LoadFile(filesname));
        }
        return localTextList;
    }

    public Sprite ReadImage(string path)
    {
        FileStream files = new FileStream(path, FileMode.Open, FileAccess.Read);
        files.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[files.Length];
        files.Read(bytes, 0, (int)files.Length);
        files.Close();
        files.Dispose();
        files = null;

        int width = 800;
        int height = 640;
        // LoadImage resizes the texture to the picture's own size, so 800 by 640 is only a
        // starting size. The sprite rectangle then uses the loaded width and height, and its pivot
        // is the bottom-left corner.
        Texture2D texture = new Texture2D(width, height);
        texture.LoadImage(bytes);
        Sprite newSprites = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

        return newSprites;
    }

    /// <summary>
    /// Creates folderName/typeName under the asset folder, then fetches each URL in turn and saves
    /// it as key.png. A failed request is skipped, leaving any earlier file with that key in place.
    /// Every picture is re-encoded to PNG, whatever its source format.
    /// </summary>
    private IEnumerator DownLoadImage(string folderName, string typeName, Dictionary<string, string> imageData)
    {
        /*
		 * folderName 文件夹名
		 * typeName 表明
		 * imageData 图片信息
		 * 			key --> 图片在表中的ID  value --> 可以下载的url
		*/
        /*
		 * Exists 函式的参数不能是对象的路径 也不能是文件路径
		 * 必须是文件夹的路径 获取这个文件夹 文件夹候有些文件这样是可以的
		 * 找到这个文件夹 有这个文件夹就不创建
		 * 这个文件夹需要记录的是具体的图片的路径 通过这个路径 可以获取图片
		*/

        DirectoryInfo mydirectoryinfo = new DirectoryInfo(GetFileUrl() + folderName + "/" + typeName);
        if (!mydirectoryinfo.Exists)
        {
            Directory.CreateDirectory(mydirectoryinfo + "");
        }


        foreach (var item in imageData)
        {
            string filePath = GetFileUrl() + "/" + folderName + "/" + typeName + "/" + item.Key + ".png";
            WWW www = new WWW(item.Value);
            yield return www;
            while (!www.isDone)
            {
                yield return null;
            }
            if (www.error != null)
            {
                continue;
            }
            Texture2D texture2D = www.texture;
            byte[] bytes = texture2D.EncodeToPNG();
            // The key.png name is what GetBallImage, GetCannonImage and GetLocalImage look up by
            // id.
            File.WriteAllBytes(filePath, bytes);
        }

        yield return null;
    }
    private IEnumerator Correcting()
    {
        var svKe = new List<string>(serviceData.Keys);

        for (int i = 0; i < svKe.Count; i++)
        {
            // Each table is downloaded and saved before the next one starts, and all are saved
            // before any image pass, because UpdateImage reads the saved files rather than the
            // responses.
            yield return StartCoroutine(UpdataData(svKe[i], serviceData[svKe[i]]));
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        var imageKeys = new List<string>(serviceData.Keys);

        for (int i = 0; i < imageKeys.Count; i++)
        {
            // The saved file is read even when this run's download failed, so an older local copy
            // still drives the image pass. "Version" matches no case in UpdateImage, so for it
            // only an empty image folder is made.
            yield return StartCoroutine(UpdateImage(svKe[i], GetFileUrl() + "StoreData/" + svKe[i] + ".txt"));
            yield return null;
        }

        yield return null;
    }
    /// <summary>
    /// Parses the saved table for typeName and maps each entry's id to its picture URL. Duplicate
    /// ids make Add throw.
    /// </summary>
    private IEnumerator UpdateImage(string typeName, string path)
    {
        string data = LoadFile(path);
        //下载失败且本地没有该表时无图可更新
        if (data == null)
        {
            yield break;
        }
        Dictionary<string, string> newUrlList = new Dictionary<string, string>();
        switch (typeName)
        {
            case "AvatarInfo":
                //AvatarInfo新的地址清单
                AvatarInfo avatarInfo = GetAvatarData(data);
                foreach (var item in avatarInfo.avatar)
                {
                    newUrlList.Add("" + item.id, item.picture);
                }
                break;
            case "BulletDiamondInfo":
                //BulletDiamondInfo新的地址清单
                BulletDiamondInfo bulletDiamondInfo = GetBulletDiamondData(data);
                foreach (var item in bulletDiamondInfo.bulletDiamondList)
                {
                    newUrlList.Add("" + item.id, item.picture);
                }
                break;
            case "BulletGoldInfo":
                //BulletGoldInfo新的地址清单
                BulletGoldInfo bulletGoldInfo = GetBulletGoldData(data);
                foreach (var item in bulletGoldInfo.bulletGoldList)
                {
                    newUrlList.Add("" + item.id, item.picture);
                }
                break;
            case "CannonDiamondInfo":
                //CannonDiamondInfo新的地址清单
                CannonDiamondInfo cannonDiamondInfo = GetCannonDiamondData(data);
                foreach (var item in cannonDiamondInfo.cannonDiamondList)
                {
                    newUrlList.Add("" + item.id, item.picture);
                }
                break;
            case "CannonGoldInfo":
                //CannonGoldInfo新的地址清单
                CannonGoldInfo cannonGoldInfo = GetCannonGoldData(data);
                foreach (var item in cannonGoldInfo.cannonGoldList)
                {
                    newUrlList.Add("" + item.id, item.picture);
                }
                break;
        }
        //下载信息
        StartCoroutine(DownLoadImage("Demo", typeName, newUrlList));

        yield return null;
    }

    /// <returns><c>true</c>, if data was corrected, <c>false</c> otherwise.</returns>
    /// <param name="name">Name.</param>
    /// <param name="data">Data.</param>
    /// <param name="filePath">File path.</param>
    public bool CorrectingData(string name, string data, string filePath)
    {
        bool isNeedToUpdata = false;//是否更新
        switch (name)
        {
            case "Version":
                Version serverVersion = GetVersion(data);
                Version localVersion = GetVersion(LoadFile(filePath));//读取本地版本文件  
                IsUpdate(serverVersion, localVersion, ref isNeedToUpdata);

                break;
            case "AvatarInfo":
                AvatarInfo serverAvatarInfo = GetAvatarData(data);
                AvatarInfo localAvatarInfo = GetAvatarData(LoadFile(filePath));//读取本地版本文件  
                IsUpdate(serverAvatarInfo, localAvatarInfo, ref isNeedToUpdata);

                break;
            case "BulletDiamondInfo":
                BulletDiamondInfo serverBulletDiamondInfo = GetBulletDiamondData(data);
                BulletDiamondInfo localBulletDiamondInfo = GetBulletDiamondData(LoadFile(filePath));//读取本地版本文件  
                IsUpdate(serverBulletDiamondInfo, localBulletDiamondInfo, ref isNeedToUpdata);

                break;
            case "BulletGoldInfo":
                BulletGoldInfo serverBulletGoldInfo = GetBulletGoldData(data);
                BulletGoldInfo localBulletGoldInfo = GetBulletGoldData(LoadFile(filePath));//读取本地版本文件  
                IsUpdate(serverBulletGoldInfo, localBulletGoldInfo, ref isNeedToUpdata);

                break;
            case "CannonDiamondInfo":
                CannonDiamondInfo serverCannonDiamondInfo = GetCannonDiamondData(data);
                CannonDiamondInfo localCannonDiamondInfo = GetCannonDiamondData(LoadFile(filePath));//读取本地版本文件  
                IsUpdate(serverCannonDiamondInfo, localCannonDiamondInfo, ref isNeedToUpdata);
                break;
            case "CannonGoldInfo":
                CannonGoldInfo serverCannonGoldInfo = GetCannonGoldData(data);
                CannonGoldInfo localCannonGoldInfo = GetCannonGoldData(LoadFile(filePath));//读取本地版本文件  
                IsUpdate(serverCannonGoldInfo, localCannonGoldInfo, ref isNeedToUpdata);

                break;
        }

        return isNeedToUpdata;
    }

    /// <summary>
    /// Example: server "1.2" against local "1.2" sets isb to false, and "1.3" against "1.2" sets it
    /// to true. The strings are compared exactly, so "1.20" differs from "1.2".
    /// </summary>
    public void IsUpdate<T>(T sv, T lo, ref bool isb) where T : Version
    {
        if (sv.version == lo.version)//服务器获取的版本数据 和 本地对应的版本数据比较
        {
            //false,不需要更新json文件
            isb = false;
        }
        else
        {
            //true,需要更新json文件
            isb = true;
        }
    }

    //更新数据
    private IEnumerator UpdataData(string name, string url)
    {
        // Fetches one table and overwrites its saved file only when the request has no error, so a
        // failed download keeps the previous local copy.
        WWW wwwjson = new WWW(url);
        yield return wwwjson;
        while (!wwwjson.isDone)
        {
            yield return null;
        }
        //创建文件保存json数据
        if (wwwjson.error == null)
        {
            yield return StartCoroutine(CreadFile(GetFileUrl(), name, wwwjson.text));
        }
    }
    //游戏首次开启读取服务器数据
    private IEnumerator UpdataStore()
    {
        // Each request is waited on in turn; a failed one is not saved, and the next table is
        // still fetched.
        WWW wwwjson = new WWW(versionUrl);
        while (!wwwjson.isDone)
        {
            yield return null;
        }
        //创建文件保存json数据
        if (wwwjson.error == null)
        {
            yield return StartCoroutine(CreadFile(GetFileUrl(), versionFileName, wwwjson.text));
        }
        // The response text is logged even when the request failed.
        Debug.Log("versionUrl***********" + wwwjson.text);


        WWW wwwAvatar = new WWW(avatarInfoUrl);
        yield return wwwAvatar;
        while (!wwwAvatar.isDone)
        {
            yield return null;
        }
        //创建文件保存json数据
        if (wwwAvatar.error == null)
        {
            yield return StartCoroutine(CreadFile(GetFileUrl(), avatarInfoFileName, wwwAvatar.text));
        }
        Debug.Log("avatarInfoUrl***********" + wwwAvatar.text);

        WWW wwwBulletDiamond = new WWW(bulletDiamondInfoUrl);
        yield return wwwBulletDiamond;
        while (!wwwBulletDiamond.isDone)
        {
            yield return null;
        }
        //创建文件保存json数据
        if (wwwBulletDiamond.error == null)
        {
            yield return StartCoroutine(CreadFile(GetFileUrl(), bulletDiamondInfoFileName, wwwBulletDiamond.text));
        }
        Debug.Log("bulletDiamondInfoUrl***********" + wwwBulletDiamond.text);
        WWW wwwBulletGold = new WWW(bulletGoldInfoUrl);
        yield return wwwBulletGold;
        while (!wwwBulletGold.isDone)
        {
            yield return null;
        }
        //创建文件保存json数据
        if (wwwBulletGold.error == null)
        {
            yield return StartCoroutine(CreadFile(GetFileUrl(), bulletGoldInfoFileName, wwwBulletGold.text));
        }
        Debug.Log("bulletGoldInfoUrl***********" + wwwBulletGold.text);


        WWW wwwCannonDiamond = new WWW(cannonDiamondInfoUrl);
        yield return wwwCannonDiamond;
        while (!wwwCannonDiamond.isDone)
        {
            yield return null;
        }
        //创建文件保存json数据
        if (wwwCannonDiamond.error == null)
        {
            yield return StartCoroutine(CreadFile(GetFileUrl(), cannonDiamondInfoFileName, wwwCannonDiamond.text));
        }
        Debug.Log("cannonDiamondInfoUrl***********" + wwwCannonDiamond.text);
        WWW wwwCannonGold = new WWW(cannonGoldInfoUrl);
        yield return wwwCannonGold;
        while (!wwwCannonGold.isDone)
        {
            yield return null;
        }
        //创建文件保存json数据
        if (wwwCannonGold.error == null)
        {
            yield return StartCoroutine(CreadFile(GetFileUrl(), cannonGoldInfoFileName, wwwCannonGold.text));
        }
        Debug.Log("cannonGoldInfoUrl***********" + wwwCannonGold.text);


        yield return null;
    }




    //操作json数据

    public AvatarInfo GetAvatarData(string json)
    {
        // A missing key, a non-integer field or bad JSON throws inside this try, so a single bad
        // entry logs the error and discards the whole table as null.
        try
        {
            AvatarInfo avatars = new AvatarInfo();
            List<Avatar> avatar = new List<Avatar>();
            JsonData jsonData = JsonMapper.ToObject(json);
            avatars.version = jsonData["version"].ToString();
            // The array key "avatar" and every per-entry key must match the server table exactly.
            foreach (JsonData jsondata in jsonData["avatar"]) //avatar在json数据的名称
            {
                Avatar av = new Avatar();
                av.id = int.Parse(jsondata["avatarId"].ToString());
                av.name = jsondata["name"].ToString();
                av.name_CN = jsondata["name_CN"].ToString();
                av.picture = jsondata["picture"].ToString();
                av.price = int.Parse(jsondata["price"].ToString());
                avatar.Add(av);
            }
            avatars.avatar = avatar;
            return avatars;
        }
        catch (System.Exception e)
        {
            Debug.Log("序列化失败" + e);
            return null;
        }

    }
    public BulletGoldInfo GetBulletGoldData(string json)
    {
        try
        {
            BulletGoldInfo bulletsG = new BulletGoldInfo();
            List<BulletGold> bulletG = new List<BulletGold>();
            JsonData jsonData = JsonMapper.ToObject(json);
            bulletsG.version = jsonData["version"].ToString();
            foreach (JsonData jsondata in jsonData["bullet_Gold"])
            {
                BulletGold bulg = new BulletGold();
                bulg.id = int.Parse(jsondata["bulletGoldId"].ToString());
                bulg.hp = int.Parse(jsondata["hp"].ToString());
                bulg.price = int.Parse(jsondata["price"].ToString());
                bulg.show = jsondata["show"].ToString();
                bulg.level = int.Parse(jsondata["level"].ToString());
                bulg.picture = jsondata["picture"].ToString();
                bulletG.Add(bulg);
            }
            bulletsG.bulletGoldList = bulletG;
            return bulletsG;
        }
        catch (System.Exception e)
        {
            Debug.Log("序列化失败" + e);
            return null;
        }

    }
    public BulletDiamondInfo GetBulletDiamondData(string json)
    {
        try
        {
            BulletDiamondInfo bulletsD = new BulletDiamondInfo();
            List<BulletDiamond> bulletD = new List<BulletDiamond>();
            JsonData jsonData = JsonMapper.ToObject(json);
            bulletsD.version = jsonData["version"].ToString();
            foreach (JsonData jsondata in jsonData["bullet_Diamond"])
            {
                BulletDiamond buld = new BulletDiamond();
                // The id comes from the key "bulletDiamindId", so the table must use exactly that
                // key or this parse returns null.
                buld.id = int.Parse(jsondata["bulletDiamindId"].ToString());
                buld.hp = int.Parse(jsondata["hp"].ToString());
                buld.price = int.Parse(jsondata["price"].ToString());
                buld.show = jsondata["show"].ToString();
                buld.level = int.Parse(jsondata["level"].ToString());
                buld.picture = jsondata["picture"].ToString();
                bulletD.Add(buld);
            }
            bulletsD.bulletDiamondList = bulletD;
            return bulletsD;
        }
        catch (System.Exception e)
        {
            Debug.Log("序列化失败" + e);
            return null;
        }

    }
    public CannonGoldInfo GetCannonGoldData(string json)
    {
        try
        {
            CannonGoldInfo cannonsG = new CannonGoldInfo();
            List<CannonGold> cannonG = new List<CannonGold>();
            JsonData jsonData = JsonMapper.ToObject(json);
            cannonsG.version = jsonData["version"].ToString();
            foreach (JsonData jsondata in jsonData["cannon_Gold"])
            {
                CannonGold cang = new CannonGold();
                cang.id = int.Parse(jsondata["cannonGoldId"].ToString());
                cang.bulletCount = int.Parse(jsondata["bulletCount"].ToString());
                cang.price = int.Parse(jsondata["price"].ToString());
                cang.level = int.Parse(jsondata["level"].ToString());
                // Cannon pictures come from the key "cannonPicture", not "picture", but go into
                // the same picture field that UpdateImage downloads.
                cang.picture = jsondata["cannonPicture"].ToString();
                cannonG.Add(cang);
            }
            cannonsG.cannonGoldList = cannonG;
            return cannonsG;
        }
        catch (System.Exception e)
        {
            Debug.Log("序列化失败" + e);
            return null;
        }

    }
    public CannonDiamondInfo GetCannonDiamondData(string json)
    {
        try
        {
            CannonDiamondInfo cannonsD = new CannonDiamondInfo();
            List<CannonDiamond> cannonD = new List<CannonDiamond>();
            JsonData jsonData = JsonMapper.ToObject(json);
            cannonsD.version = jsonData["version"].ToString();
            foreach (JsonData jsondata in jsonData["cannon_Diamond"])
            {
                CannonDiamond cand = new CannonDiamond();
                cand.id = int.Parse(jsondata["cannonDiamondId"].ToString());
                cand.bulletCount = int.Parse(jsondata["bulletCount"].ToString());
                cand.price = int.Parse(jsondata["price"].ToString());
                cand.level = int.Parse(jsondata["level"].ToString());
                cand.picture = jsondata["cannonPicture"].ToString();
                cannonD.Add(cand);
            }
            cannonsD.cannonDiamondList = cannonD;
            return cannonsD;
        }
        catch (System.Exception e)
        {
            Debug.Log("序列化失败" + e);
            return null;
        }

    }
    public Version GetVersion(string json)
    {
        try
        {
            // Only the version key is read, so any table's text can be passed here to get its
            // version.
            Version version = new Version();
            JsonData jsonData = JsonMapper.ToObject(json);
            version.version = jsonData["version"].ToString();
            return version;
        }
        catch (System.Exception e)
        {
            Debug.Log("序列化失败" + e);
            return null;
        }
    }
}

/// <summary>
/// This is the base of every Info class, which lets IsUpdate compare two tables of the same type by
/// this string.
/// </summary>
public class Version
{
    public string version;//版本号
}
/// <summary>
/// These are the fields every table entry shares; UpdateImage names each download by id and fetches
/// it from picture.
/// </summary>
public class Data
{
    public int id;//角色/子弹Id
    public int price;//价格
    public string picture;//角色/子弹图片
}
public class AvatarInfo : Version
{
    public List<Avatar> avatar;
}
public class Avatar : Data
{
    public string name;//头像英文名字
    public string name_CN;//头像名字和前头属性
}

//金币列表
public class BulletGoldInfo : Version
{
    public List<BulletGold> bulletGoldList;
}
public class BulletGold : Data
{
    public int hp;
    public string show;
    public int level;//出子弹时候玩家需要到达的等级
}

//钻石列表
public class BulletDiamondInfo : Version
{
    public List<BulletDiamond> bulletDiamondList;
}
public class BulletDiamond : Data
{
    public int hp;
    public string show;
    public int level;
}
//金币列表
public class CannonGoldInfo : Version
{
    public List<CannonGold> cannonGoldList;
}
public class CannonGold : Data
{
    public int bulletCount;//充能一颗炸弹需要子弹的个数
    public int level;//炮台需要到达的等级
}
//钻石列表
public class CannonDiamondInfo : Version
{
    public List<CannonDiamond> cannonDiamondList;
}
public class CannonDiamond : Data
{
    public int bulletCount;//充能一颗炸弹需要子弹的个数
    public int level;//炮台需要到达的等级
}

/// <summary>
/// JsonMapper.ToObject in WWWJson matches these field names to the JSON keys, so they must keep
/// their exact spelling.
/// </summary>
public class LvNianJson
{
    public double version;
    public List<RoleJson> role;
    public List<string> item;
}

public class RoleJson
{
    public string name;
    /// <summary>
    /// The price arrives as a string and is converted with int.Parse when WWWJson builds a
    /// RoleData.
    /// </summary>
    public string price;
    public List<string> picture = new List<string>();
    public string lines_01;
    public string lines_02;
    public string lines_03;
    public string lines_04;
}

/// <summary>
/// WWWJson builds these: face_01 to face_06 take the role's pictures 0 to 5 in order, and dialog_01
/// to dialog_04 take lines_01 to lines_04.
/// </summary>
public class RoleData
{
    public Sprite face_01;
    public Sprite face_02;
    public Sprite face_03;
    public Sprite face_04;
    public Sprite face_05;
    public Sprite face_06;
    public string name;
    public string dialog_01;
    public string dialog_02;
    public string dialog_03;
    public string dialog_04;
    public int price;
    public RoleData(string name, string dialog_01, string dialog_02, string dialog_03, string dialog_04, Sprite face_01, Sprite face_02, Sprite face_03, Sprite face_04, Sprite face_05, Sprite face_06, int price)
    {
        this.name = name;
        this.dialog_01 = dialog_01;
        this.dialog_02 = dialog_02;
        this.dialog_03 = dialog_03;
        this.dialog_04 = dialog_04;
        this.face_01 = face_01;
        this.face_02 = face_02;
        this.face_03 = face_03;
        this.face_04 = face_04;
        this.face_05 = face_05;
        this.face_06 = face_06;
        this.price = price;
    }
}
/// <summary>
/// WWWJson builds these from each item picture, always with a price of 100.
/// </summary>
public class BallData
{
    public Sprite face;
    public int price;
    public BallData(Sprite face, int price)
    {
        this.face = face;
        this.price = price;
    }
}
