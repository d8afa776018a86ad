/*
 * Drives a recycling scroll list of cities whose rows all have the default height: enabling it
 * empties the list, and ResolverJson later fills it from a server reply.
 */
using System.Collections.Generic;
using UnityEngine;
public class CityController : ReuseScroller.BaseController<CityItem>
{
    public string pCode = "";
    protected override void Start()
    {
        base.Start();
    }

    protected override float GetCellSize(int index)
    {
        return defaultCellSize;
    }

    protected override void OnEnable()
    {
        List<CityItem> tempcityList = new List<CityItem>();

        CellData = tempcityList;
        // Takes the user's stored m_strPCdoe only when no code was set beforehand.
        if (pCode.Length <= 0)
        {
            pCode = CUserInfoManager.instance.m_UserInfo.m_strPCdoe;
        }
    }

    public void ResolverJson(LitJson.JsonData jsonData)
    {
        int count = jsonData["data"].Count;
        LitJson.JsonData dataDetail = jsonData["data"];
        List<CityItem> tempcityList = new List<CityItem>();
        // Expects data to be an array of objects with Name and Code; an empty array leaves the
        // list empty.
        for (int i = 0; i <= count - 1; i++)
        {
            var data = dataDetail[i];
            tempcityList.Add(new CityItem(data["Name"].ToString(), data["Code"].ToString()));
        }
        CellData = tempcityList;
    }
}
