/*
 * Sends score saves and rank queries through PostMgr and passes each JSON reply to Recv, which
 * reduces it to a success flag and a payload for the caller's callback.
 */
using LitJson;
using obterix;
using System;
using UnityEngine;
using UnityEngine.Networking;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class VNetMgr : VUnityInstance<VNetMgr>
{
    public void Recv(JsonData jo, Action<bool, object> callback)
    {
        UnityEngine.Debug.LogError("Recv " + jo.ToJson());
        // A reply with no "code" field counts as success, because the default is 0; the "data"
        // field is then passed on as a JSON string.
        if (VExtend.JGetInt(jo, "code", 0) == 0)
        {
            callback(true, VExtend.JGetRef<JsonData>(jo, "data").ToJson());
        }
        else
        {
            // Failure passes an empty string, not null.
            callback(false, "");
        }
    }
    public void SaveGameStatus(string game, int score, Action<bool, object> callback)
    {
        PostMgr.GetInst().SaveGameStatus(game, score, (JsonData jo) =>
        {
            Recv(jo, callback);
        });
    }
    public void GetGameRanks(string gameName, int num, Action<bool, object> callback)
    {
        PostMgr.GetInst().GetGameRanks(gameName, num, (JsonData jo) =>
        {
            Recv(jo, callback);
        });
    }
}
