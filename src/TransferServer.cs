/*
 * TCP relay: each chunk of bytes a connected client sends is forwarded to all other connected
 * clients. An accept thread wraps each incoming socket in a Client, whose own thread reads from it
 * and calls TransferData. clientList is shared by these threads and Unity's main thread, so it is
 * only touched under its lock.
 */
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
        // The server listens on this machine's local address at port 5566, with a backlog of 2
        // pending connections.
        Debug.Log(Network.player.ipAddress);

        tcpServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        tcpServer.Bind(new IPEndPoint(IPAddress.Parse(Network.player.ipAddress), 5566));
        tcpServer.Listen(2);
        t = new Thread(ReceiveClient);
        t.Start();
    }

    // Stops listening and closes the clients, so that the port is free for the next start.
    void OnDestroy()
    {
        tcpServer.Close();
        lock (clientList)
        {
            foreach (var client in clientList)
            {
                client.Close();
            }
        }
    }

    void ReceiveClient()
    {
        while (true)
        {
            Socket client;
            try
            {
                client = tcpServer.Accept();
            }
            catch (System.Exception)
            {
                // The listening socket was closed (OnDestroy): the accept thread ends.
                return;
            }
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
            // Copying under the lock lets sends run outside it while other threads add or remove
            // clients.
            snapshot = new List<Client>(clientList);
        }

        foreach (var client in snapshot)
        {
            if (client != sender)
            {
                // Socket.Connected reflects the state as of the last operation, so a client is
                // dropped on the first relay after its socket was closed or failed.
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

    /// <summary>
    /// Reused by every read. TCP keeps no message boundaries, so one read may hold part of a
    /// message or several.
    /// </summary>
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
            int count;
            try
            {
                // Readable with nothing available means the peer closed the connection cleanly;
                // the poll waits 10 microseconds.
                if (clientSocket.Poll(10, SelectMode.SelectRead) && clientSocket.Available == 0)
                {
                    clientSocket.Close();
                    break;
                }

                count = clientSocket.Receive(data);
            }
            catch (System.Exception)
            {
                // Reset by the peer, or closed by the relay: ended as a closed connection.
                count = 0;
            }
            if (count <= 0)
            {
                clientSocket.Close();
                break;
            }

            // Only the count bytes actually read are forwarded, in their own array, since data is
            // overwritten by the next read.
            byte[] received = new byte[count];
            System.Array.Copy(data, 0, received, 0, count);

            transferServer.TransferData(received, this);
        }
    }

    public void SendData(byte[] data)
    {
        try
        {
            clientSocket.Send(data);
        }
        catch (System.Exception)
        {
            // The peer is gone: closed, so the relay drops it (Connneted) and the sender goes on.
            clientSocket.Close();
        }
    }

    public void Close()
    {
        clientSocket.Close();
    }

    public bool Connneted
    {
        get
        {
            return clientSocket.Connected;
        }
    }
}
