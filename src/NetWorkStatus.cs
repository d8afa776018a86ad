/*
 * Reports network reachability and can log a test ping. GetNetStatus is true for local-area or
 * carrier-data reachability from Application.internetReachability, which describes the route type
 * and does not prove that any host answers. PingNetAddress sends one synchronous ICMP ping with a
 * 3000 ms timeout, blocking the caller, and only logs the outcome, catching any exception.
 */
using System;
using System.Net.NetworkInformation;
using UnityEngine;

public class NetWorkStatus : Singleton<NetWorkStatus>
{
    public bool GetNetStatus()
    {
        bool bIsConnected = false;
        NetworkReachability networkReachability = Application.internetReachability;

        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            bIsConnected = true;

        }
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            bIsConnected = true;
        }
        return bIsConnected;
    }

    public void PingNetAddress()
    {
        try
        {
            System.Net.NetworkInformation.Ping sender = new System.Net.NetworkInformation.Ping();
            PingReply reply = sender.Send("www.baidu.com", 3000);
            IPStatus status = reply.Status;
            if (status == IPStatus.Success)
                Debug.Log("网络连接信号正常");
            else
                Debug.Log("网络连接无信号");
        }
        catch (Exception e)
        {
            Debug.Log("网络连接信号异常" + e.Message);

        }
    }
}
