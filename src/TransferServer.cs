using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using UnityEngine;

public class TransferServer : MonoBehaviour
{
    Thread t;
    Socket tcpServer;
    List<Client> clientList = new List<Client>();

    void Start()
    {
        Debug.Log(Network.player.ipAddress);

        tcpServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        tcpServer.Bind(new IPEndPoint(IPAddress.Parse(Network.player.ipAddress), 5566));
        tcpServer.Listen(2);
        t = new Thread(ReceiveClient);
        t.Start();
    }

    void ReceiveClient()
    {
        while (true)
        {
            Socket client = tcpServer.Accept();
            Client c = new Client(client, this);
            lock (clientList)
            {
                clientList.Add(c);
            }
        }
    }

    public void TransferData(byte[] bytes, Client sender)
    {
        List<Client> snapshot;
        lock (clientList)
        {
            snapshot = new List<Client>(clientList);
        }

        foreach (var client in snapshot)
        {
            if (client != sender)
            {
                if (client.Connneted)
                {
                    client.SendData(bytes);
                }
                else
                {
                    lock (clientList)
                    {
                        clientList.Remove(client);
                    }
                }
            }
        }
    }
}

public class Client
{
    TransferServer transferServer;
    Socket clientSocket;
    Thread t;

    byte[] data = new byte[1024];
    public Client(Socket s, TransferServer transferServer)
    {
        clientSocket = s;

        this.transferServer = transferServer;
        t = new Thread(ReceiveMessage);
        t.Start();
    }

    void ReceiveMessage()
    {
        while (true)
        {
            if (clientSocket.Poll(10, SelectMode.SelectRead) && clientSocket.Available == 0)
            {
                clientSocket.Close();
                break;
            }

            int count = clientSocket.Receive(data);
            if (count <= 0)
            {
                clientSocket.Close();
                break;
            }

            byte[] received = new byte[count];
            System.Array.Copy(data, 0, received, 0, count);

            transferServer.TransferData(received, this);
        }
    }

    public void SendData(byte[] data)
    {
        clientSocket.Send(data);
    }

    public bool Connneted
    {
        get
        {
            return clientSocket.Connected;
        }
    }
}
