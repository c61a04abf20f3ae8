/*
 * Owns the TCP link to the game server and routes its messages. InitSocket runs as a coroutine: it
 * checks server state and version over HTTP, reads the host list, and starts a background thread
 * that connects and reads length-prefixed frames into msgList. DistributionMessageFormList moves
 * each message into the static waitforSend queue, once per handler registered in funcDict under
 * the message name, and NetUpdate delivers them on the main thread. SocketSend frames JSON the
 * same way and writes it on the calling thread. FixedUpdate sends a heartbeat every five seconds
 * and, after twenty seconds without a heartbeat reply, reconnects and logs in again.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System;
using System.Text;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class NetManager : MonoBehaviour,IRecieveFromServer
{
    /// <summary>
    /// Set by the first Awake; later NetManager objects leave it alone but still run their own
    /// Update and other callbacks.
    /// </summary>
    public static NetManager instance = null;

    /// <summary>
    /// One pending delivery: a handler and the message body it will receive.
    /// </summary>
    public struct WaitForSend
    {
        public IRecieveFromServer ir;
        public string jd;

        public WaitForSend(IRecieveFromServer ir, string jd)
        {
            this.ir = ir;
            this.jd = jd;
        }
    }


    /// <summary>
    /// Maps a message name to its handlers. It is static, so registrations outlive a NetManager
    /// object, and a handler registered twice is called twice.
    /// </summary>
    public static Dictionary<string, List<IRecieveFromServer>> funcDict = new Dictionary<string,List<IRecieveFromServer>>();

    /// <summary>
    /// Filled by the dispatch coroutine and drained by NetUpdate, both on the main thread.
    /// </summary>
    public static Queue<WaitForSend> waitforSend = new Queue<WaitForSend>();

    public bool useLocalServer = false;

    private string serverIp;
    private string serverIp_2;
    private int port;
    private int port_2;

    private Socket socket;
    private IPAddress ip;
    private IPEndPoint iep;

    private byte[] recvData = new byte[1024];
    private byte[] sendData = new byte[1024];
    private string recvStr;
    private string sendStr;
    private int recvLen;
    private Thread connectThread;

    private bool isInit = false;

    /// <summary>
    /// NetUpdate runs once per 0.1 s of game time.
    /// </summary>
    private float TimeRate = 0.1f;
    private float tempTime = 0f;

    private string tipText = string.Empty;
    private string tipTypeText = string.Empty;

    public string GetTipText()
    {
        return tipText;
    }
    public string GetTipTypeText()
    {
        return tipTypeText;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public bool ifIsInit()
    {
        return isInit;
    }

    /// <summary>
    /// The remainder carries over. With 0.06 s frames, tempTime reaches 0.12 after two frames,
    /// NetUpdate runs and 0.02 is kept. Only one call happens per frame, even if several intervals
    /// have passed.
    /// </summary>
    private void Update()
    {
        tempTime += Time.deltaTime;

        if (tempTime > TimeRate)
        {
            NetUpdate();
            tempTime -= TimeRate;
        }
    }

    private void NetUpdate()
    {
        // Every queued delivery runs in this call; a handler that throws is logged and the rest
        // still run.
        while (waitforSend.Count > 0)
        {
            try
            {
                WaitForSend waitForSend = waitforSend.Dequeue();
                waitForSend.ir.OnRecieve(waitForSend.jd);
            }catch(Exception e)
            {
                print("not exit" + e);
            }


        }
    }

    /// <summary>
    /// Callers read the result through ifIsInit, GetTipText and GetTipTypeText once the coroutine
    /// ends. isInit true means a receive thread was started; a non-empty tip text means maintenance
    /// or a required update.
    /// </summary>
    public IEnumerator InitSocket()
    {
        isInit = false;
        tipText = string.Empty;
        
        bool isServerRun = true;

        WWW isServerRun_www = new WWW("http://www.game-server.example/ClashOfCuties_CN/serverState.txt");

        yield return isServerRun_www;

        WWW versionTxt = new WWW("http://www.game-server.example/ClashOfCuties_CN/version.txt");
        
        yield return versionTxt;

        // With the app's code B and the server's code S: B < S asks for an update, while B == S
        // and B > S both connect, B > S using the test host list. The run state is checked only
        // when B <= S. Example: B 12 and S 11 skip the state check and read the test hosts.
        int bundleVersion = MyVersion.versionCode;
        string sV = versionTxt.text;
        int SVcode;
        // No version (offline, or the download failed): not connected, the callers show the network error.
        if (!int.TryParse(sV, out SVcode)) yield break;


        if (bundleVersion <= SVcode)
        {
            // Any text other than exactly "run" is treated as maintenance.
            if (isServerRun_www.text == "run")
            {
                isServerRun = true;
            }
            else
            {
                isServerRun = false;
                isInit = false;
                tipText = "指挥部正在对战场进行升级维护，目前无法进入战场，请指挥官稍后再来。";
                tipTypeText = "战场升级中";
            }
        }
        if (isServerRun)
        {
            bool isNeedUpdate = false;

            if (bundleVersion >= SVcode)
            {
                isNeedUpdate = false;
            }
            else
            {
                isNeedUpdate = true;
                isInit = false;
                tipText = "检测到战场内容有变动，请指挥官点击下方按钮前往更新。";
                tipTypeText = "战场需要升级";
            }

            if (!isNeedUpdate && !isInit)
            {
                // Gives the new connection a full 20 s heartbeat deadline.
                heartBeatTime = 20.0f;
                // The local server uses a fixed address and port and sets no second host in this
                // branch.
                if (useLocalServer)
                {
                    port = 2201;
                    serverIp = "192.168.1.111";
                }
                else
                {

                    string hosturl = string.Empty;
                    if (bundleVersion > SVcode)
                    {
                        hosturl = "http://www.game-server.example/ClashOfCuties_CN/hostsTest.txt"; //测试
                    }else
                    {
                        hosturl = "http://www.game-server.example/ClashOfCuties_CN/hosts.txt";
                    }
                    WWW www = new WWW(hosturl);
                    yield return www;
                    string s = www.text;
                    
                    // The first line holds "ip port" for the main server and the second line the
                    // same for the fallback, split on single spaces. Missing lines or a
                    // non-numeric port throw, which ends the coroutine before any thread starts.
                    string[] lines = s.Split('\n');
                    string[] host_1 = lines[0].Split(' ');
                    string[] host_2 = lines[1].Split(' ');

                    string ip_1 = host_1[0];
                    int port_1 = int.Parse(host_1[1]);
                    string ip_2 = host_2[0];
                    int port_2 = int.Parse(host_2[1]);

                    serverIp = ip_1;
                    port = port_1;
                    serverIp_2 = ip_2;
                    this.port_2 = port_2;

                }

                // A parse failure of the main address switches to the second host. Connecting
                // happens later on the new thread, so isInit becomes true before the server is
                // known to be reachable.
                try {

                    ip = IPAddress.Parse(serverIp);
                    iep = new IPEndPoint(ip, port);
                    // Replacing connectThread makes any earlier receive thread leave its loop
                    // after its current read.
                    connectThread = new Thread(new ThreadStart(SocketReceive));
                    connectThread.Start();
                    Debug.Log(port + "start");
                    isInit = true;


                }catch 
                {
                    ip = IPAddress.Parse(serverIp_2);
                    iep = new IPEndPoint(ip, this.port_2);
                    connectThread = new Thread(new ThreadStart(SocketReceive));
                    connectThread.Start();
                    Debug.Log(this.port_2 + "start");
                    isInit = true;
                }

                StartCoroutine(DistributionMessageFormList());
            }
        }
    }

    
    /// <summary>
    /// Removes the first registration of ir under funcName; an unknown name is only logged.
    /// </summary>
    public void UnRegisterFromServer(IRecieveFromServer ir, string funcName)
    {
        List<IRecieveFromServer> irs = new List<IRecieveFromServer>();
        
        if (funcDict.ContainsKey(funcName)) {
            irs = funcDict[funcName];
            irs.Remove(ir);
            funcDict[funcName] = irs;
        }else
        {
            UnityEngine.Debug.Log(ir + " no regisrer " + funcName);
        }
    }

    /// <summary>
    /// A new name gets a fresh list; after that the same list object is extended in place.
    /// </summary>
    public void RegisterFromServer(IRecieveFromServer ir, string funcName) {
        List<IRecieveFromServer> irs = new List<IRecieveFromServer>();
        if (funcDict.ContainsKey(funcName))
        {
            irs = funcDict[funcName];
            irs.Add(ir);
            funcDict[funcName] = irs;
        }else
        {
            irs.Add(ir);
            funcDict.Add(funcName, irs);
        }


    }

    /// <summary>
    /// Same as UnRegisterFromServer, but an unknown name is ignored without logging.
    /// </summary>
    public void DeleteFromServer(IRecieveFromServer ir,string funcName)
    {
        List<IRecieveFromServer> irs = new List<IRecieveFromServer>();
        if (funcDict.ContainsKey(funcName))
        {
            irs = funcDict[funcName];
            irs.Remove(ir);
            funcDict[funcName] = irs;
          
        }
        
    }

    /// <summary>
    /// The receive thread adds to this list and the dispatch coroutine removes from it; both do so
    /// under a lock on the list itself.
    /// </summary>
    List<string> msgList = new List<string>();
    private void DistributionMessage(string str)
    {
        lock (msgList) msgList.Add(str);
    }

    /// <summary>
    /// Handles messages oldest first and removes each one only after routing it. A message is a
    /// JSON array whose element 0 is the name and element 1 the body string. If the parse or the
    /// string cast fails, JsonTools extracts both parts instead. Names with no handlers are
    /// dropped.
    /// </summary>
    IEnumerator DistributionMessageFormList()
    {
        // Waits one frame before the first pass.
        yield return null;

        while (true)
        {
            while (msgList.Count > 0)
            {
                string json;
                lock (msgList) json = msgList[0];
                string funcName = string.Empty;
                string funcValue = null;

                try
                {
                    JsonData jd = JsonMapper.ToObject(json);
                    funcName = (string)jd[0];
                    funcValue = (string)jd[1];


                }catch
                {
                    funcName = JsonTools.GetFuncName(json);
                    funcValue = JsonTools.GetFuncBody(json);
                }

                if(funcName != "heart_beat_rsp")
                {
                    Debug.Log("receive : " + json);
                }

                if (funcDict.ContainsKey(funcName))
                {
                    List<IRecieveFromServer> irs = new List<IRecieveFromServer>();
                    irs = funcDict[funcName];

                    // Each handler gets its own queued entry; the call itself happens at the next
                    // NetUpdate.
                    for (int i = 0; i < irs.Count; i++)
                    {
                        waitforSend.Enqueue(new WaitForSend(irs[i], funcValue));
                    }
                }
                lock (msgList) msgList.RemoveAt(0);
            }
            // Polls every 0.1 s, so a message can wait about that long here plus up to one
            // NetUpdate interval.
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Returns without sending before InitSocket succeeds, when the device has no network, or for
    /// the names "transfer" and "block_event". The frame is logged except for heartbeats and any
    /// text containing "password".
    /// </summary>
    public void SocketSend(string funcName, JsonData funcValue)
    {
        if (!isInit) return;
        if (Application.internetReachability == NetworkReachability.NotReachable) return;
        if (funcName == "transfer" || funcName == "block_event") return;
        string str = JsonTools.JsonDataToJson(funcName, funcValue);
        if(funcName != "heart_beat" && !str.Contains("password"))
        {
            Debug.Log("send : " + str);
        }
        // The frame is a 4-byte total length, type byte 2, then the UTF-8 JSON. The length counts
        // the whole frame, so 20 bytes of JSON give 25.
        sendData = GetDataPackage(Encoding.UTF8.GetByteCount(str), 2, str);

        try
        {
            // A send on a broken socket is caught and logged; nothing is retried or queued.
            if (socket != null)
            {
                socket.Send(sendData, 0, sendData.Length, SocketFlags.None);
            }

        }catch(System.Exception e)
        {
            Debug.Log("断线" + e);
        }
    }
    
    /// <summary>
    /// Unlike the JsonData overload, this sends whether or not isInit is set; with no socket the
    /// call fails inside the try and is logged as a failure. i numbers the attempts in the log.
    /// </summary>
    public void SocketSend(string funcName, string funcValue)
    {
        
        if (Application.internetReachability == NetworkReachability.NotReachable) return;
        if (funcName == "transfer" || funcName == "block_event") return;
        string str = JsonTools.StrToJson(funcName, funcValue);
        sendData = GetDataPackage(Encoding.UTF8.GetByteCount(str), 2, str);

        try
        {
            socket.Send(sendData, 0, sendData.Length, SocketFlags.None);
            Debug.Log(i + "success to send ： " + str);


        }catch(Exception ex)
        {
            Debug.Log(ex + i.ToString() + "fail to send ： " + str);
        }
        i++;
    }

    /// <summary>
    /// Runs on connectThread. It connects, falling back once to the second host, then reads frames
    /// that each begin with their total length as 4 little-endian bytes. A frame may be split over
    /// several reads, or several frames may share one read. ifStartTemp is true when the next read
    /// starts a new frame; totalLength, curLength and Data hold a frame being assembled.
    /// </summary>
    private void SocketReceive()
    {
        string tempData = string.Empty;

        int totalLength = 0;
        int curLength = 0;

        bool ifStartTemp = true;

        // The first server unreachable: the second one of the hosts list.
        if (!SocketConnet() && serverIp_2 != null)
        {
            iep = new IPEndPoint(IPAddress.Parse(serverIp_2), port_2);
            SocketConnet();
        }

        byte[] Data = new byte[1024 * 30];

        // A new connection (InitSocket) or SocketQuit ends this thread: one thread reads the socket.
        while (connectThread == Thread.CurrentThread)
        {
            recvData = new byte[1024 * 30];
            try
            {
                // Receive blocks until data arrives; SocketQuit closing the socket ends the wait
                // with an exception.
                recvLen = socket.Receive(recvData);
            }
            catch (Exception)
            {
                // The socket was closed: this receive thread ends (on .NET an exception leaving a thread ends the process).
                return;
            }
            // Zero bytes means the peer closed the connection, so this reconnects to the current
            // endpoint and reads again. If the reconnect fails, the next Receive throws and the
            // thread ends.
            if (recvLen == 0)
            {
                SocketConnet();
                continue;
            }
            
            // One read may hold several messages: the bytes after a message go round again (more).
            for (bool more = true; more; )
            try
            {
                more = false;
                if (ifStartTemp)
                {
                    byte[] byte_4 = new byte[4];
                    Array.Copy(recvData, 0, byte_4, 0, 4);
                    totalLength = bytesToInt(byte_4, 0);

                    // Example: totalLength 25 with recvLen 25 is exactly one frame; 25 with 10
                    // starts assembly; 25 with 40 is one frame plus 15 bytes of the next.
                    if (totalLength == recvLen)
                    {
                        recvStr = GetJsonFromByte(recvData);
                        DistributionMessage(recvStr);
                        Data = new byte[1024 * 30];

                    }else if (totalLength > recvLen)
                    {
                        
                        ifStartTemp = false;
                        Array.Copy(recvData, 0, Data, curLength, recvLen);
                        curLength += recvLen;
                    }else
                    {
                        // The first of several messages: taken below as the end of a message.
                        ifStartTemp = false;
                        more = true;
                    }
                }else
                {
                    // Compares what the frame needs with what is held plus this read. Example with
                    // totalLength 25 and curLength 10: a 15-byte read completes the frame, an
                    // 8-byte read keeps waiting, and a 20-byte read completes it with 5 bytes left
                    // over.
                    if (totalLength == curLength + recvLen)
                    {
                        Array.Copy(recvData, 0, Data, curLength, recvLen);
                        curLength += recvLen;
                        recvStr = GetJsonFromByte(Data);
                        DistributionMessage(recvStr);

                        curLength = 0;
                        Data = new byte[1024 * 30];
                        ifStartTemp = true;

                    }else if (totalLength > curLength + recvLen)
                    {
                        Array.Copy(recvData, 0, Data, curLength, recvLen);
                        curLength += recvLen;
                    }else if (totalLength < curLength + recvLen)
                    {
                        // Copies only the remainder of this frame, totalLength - curLength bytes.
                        Array.Copy(recvData, 0, Data, curLength, totalLength - curLength);
                        recvStr = GetJsonFromByte(Data);
                        DistributionMessage(recvStr);
                        Data = new byte[1024 * 30];

                        // Example: totalLength 25, curLength 10 and recvLen 20 give 15 bytes to
                        // finish the frame and a leftLength of 5.
                        int leftLength = recvLen - (totalLength-curLength);

                        byte[] leftByte = new byte[1024 * 30];

                        Array.Copy(recvData, totalLength - curLength, leftByte, 0, leftLength);

                        curLength = 0;
                        ifStartTemp = true;

                        byte[] byte_4 = new byte[4];
                        // The leftover bytes begin a new frame, whose length field is read from
                        // their first 4 bytes.
                        Array.Copy(leftByte, 0, byte_4, 0, 4);
                        totalLength = bytesToInt(byte_4, 0); 
                        print(totalLength);

                        if (totalLength == leftLength)
                        {
                            recvStr = GetJsonFromByte(leftByte);
                            DistributionMessage(recvStr);

                        }else if (totalLength > leftLength)
                        {

                            ifStartTemp = false;
                            Array.Copy(leftByte, 0, Data, 0, leftLength);
                            // curLength was reset to 0 above, so this sets it to leftLength.
                            curLength += leftLength;
                        }else
                        {
                            // Several messages left: read again as a read of their own.
                            recvData = leftByte;
                            recvLen = leftLength;
                            more = true;
                        }
                        
                    }



                }
                


            }catch (System.Exception e)
            {
                UnityEngine.Debug.Log("can't to object" + e);
            }

        }
    }

    /// <summary>
    /// Little-endian: the bytes 0x19 0x00 0x00 0x00 give 25.
    /// </summary>
    public int bytesToInt(byte[] src, int offset)
    {
        int value;
        value = (src[offset] & 0xFF)
                | ((src[offset + 1] & 0xFF) << 8)
                | ((src[offset + 2] & 0xFF) << 16)
                | ((src[offset + 3] & 0xFF) << 24);
        return value;
    }
    /// <summary>
    /// 向服务器发送心跳
    /// </summary>
    public void SendBeatToServer()
    {
        JsonData jd = new JsonData();
        SocketSend("heart_beat", jd);
    }

    /// <summary>
    /// Clearing connectThread stops the receive loop, and closing the socket wakes a thread blocked
    /// in Receive.
    /// </summary>
    public void SocketQuit()
    {
        if (connectThread != null)
        {
            connectThread.Interrupt();
            connectThread = null;
        }

        if (socket != null)
        {
            socket.Close();
            socket = null;
        }

        isInit = false;
    }


    private void OnApplicationQuit()
    {
        SocketQuit();

    }

    int i = 0;

    /// <summary>
    /// Always replaces the socket. It returns false when Connect throws, which leaves an
    /// unconnected socket in the field.
    /// </summary>
    public bool SocketConnet()
    {
        
        if (socket != null)
        {
            socket.Close();
            socket = null;
        }
        try
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(iep);
        }catch(Exception e)
        {
            print(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// msgLength must be the UTF-8 byte count of json, as both callers pass, or the length field
    /// will not match the body.
    /// </summary>
    private byte[] GetDataPackage(int msgLength, int type, string json)
    {
        byte[] byte_Length = new byte[4];
        byte_Length = BitConverter.GetBytes(msgLength + 5);

        byte[] byte_Json = Encoding.UTF8.GetBytes(json);

        byte[] byte_Type = new byte[1];
        byte_Type[0] = (byte)(type);

        byte[] totalByte = new byte[5 + byte_Json.Length];

        byte_Length.CopyTo(totalByte, 0);
        byte_Type.CopyTo(totalByte, 4);
        byte_Json.CopyTo(totalByte, 5);

        return totalByte;
    }

    /// <summary>
    /// Expects a buffer that starts at a frame. The first 4 bytes give the length, the type byte is
    /// skipped, and the JSON follows; any bytes past the frame are ignored.
    /// </summary>
    private string GetJsonFromByte(byte[] totalByte)
    {
        byte[] byte_Length = new byte[4];
        Array.Copy(totalByte, 0, byte_Length, 0, 4);

        byte[] byte_Type = new byte[1];
        Array.Copy(totalByte, 4, byte_Type, 0, 1);

        int jsonLength = BitConverter.ToInt32(totalByte, 0) - 5;
        
        byte[] byte_Json = new byte[jsonLength];
        Array.Copy(totalByte, 5, byte_Json, 0, jsonLength);

        string json = Encoding.UTF8.GetString(byte_Json);

        return json;
    }

    void OnDestroy()
    {
        // Removes this object from the static dictionary so that deliveries stop reaching it once
        // it is destroyed.
        DeleteFromServer(this, "heart_beat_rsp");
        SocketQuit();
    }

    void Start()
    {
        RegisterFromServer(this, "heart_beat_rsp");
    }

    /// <summary>
    /// The deadline counts down only after a heartbeat reply has set connect, and never in offline
    /// mode. When it runs out, the login is marked lost and ResetConnet starts; connect stays false
    /// until the next heartbeat reply, so only one reconnect starts.
    /// </summary>
    void FixedUpdate()
    {
        TimerHandler();

        if (connect && !GlobleData.isOffLineMode)
        {
            if (heartBeatTime > 0)
            {
                heartBeatTime -= Time.deltaTime;
            }else
            {

                NetLogin.instance.isLogin = false;
                StartCoroutine(ResetConnet());
                connect = false;
                
            }

        }
    }

    /// <summary>
    /// Sends a logout on the old socket, runs a new InitSocket, waits one second for the receive
    /// thread to connect, then calls DefaultLogin and restarts the 20 s deadline. If InitSocket
    /// fails, nothing more happens here.
    /// </summary>
    IEnumerator ResetConnet()
    {

        JsonData jd = new JsonData();

        SocketSend("logout", jd);
        yield return StartCoroutine(InitSocket());
        if (ifIsInit())
        {
            yield return new WaitForSeconds(1.0f);
            NetLogin.instance.DefaultLogin();
            ResetHeartBeatTime();
        }

    }

    /// <summary>
    /// Seconds left until the next heartbeat is sent.
    /// </summary>
    private float time = 5; //最大心跳间隔
    //定时器  
    /// <summary>
    /// 定时向服务器发送心跳
    /// </summary>
    public void TimerHandler()
    {
        if (GlobleData.isOffLineMode)
        {
            return;
        }
        // Heartbeats go out only while ifShouldSendHeart is set; the login calls clear it and a
        // successful login reply sets it. The countdown pauses in between.
        if (ifShouldSendHeart)
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
            }
            else
            {
                SendBeatToServer();
                time = 5;
            }
        }
    }

    /// <summary>
    /// Seconds left before a missing heartbeat reply counts as a lost connection; each "ok" reply
    /// resets it.
    /// </summary>
    private float heartBeatTime = 20;

    public void ResetHeartBeatTime()
    {
        heartBeatTime = 20;
    }

    public bool ifShouldSendHeart = false;
    /// <summary>
    /// Set by the first "ok" heartbeat reply, which starts the deadline counting in FixedUpdate.
    /// </summary>
    bool connect = false;

    /// <summary>
    /// An "ok" reply refreshes the deadline. Action "needLogin", while heartbeats are on, marks the
    /// login lost and signs in again through DefaultLogin. A reply without "action" throws, and
    /// NetUpdate logs it.
    /// </summary>
    public void OnRecieve(string funcbody)
    {
        JsonData jd = JsonMapper.ToObject(funcbody);
        if (jd["err"].ToString() == "ok")
        {
            connect = true;
            heartBeatTime = 20.0f;
            if (jd["action"].ToString() == "needLogin" && ifShouldSendHeart)
            {
                NetLogin.instance.isLogin = false;
                NetLogin.instance.DefaultLogin();
            }
           
        }
    }
}
