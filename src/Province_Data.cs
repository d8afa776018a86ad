using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Province wheel, the top level: it loads its own list on Awake and then drives the city wheel,
/// which in turn drives the area wheel.
/// </summary>
public class Province_Data : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public GameObject _itemObj;
    public Transform _itemParent;
    private Vector3 oldDragPos;
    public float _updateLength;
    public GameObject _cityView;
    public GameObject _areaView;


    public int _itemNum = 7;
    private List<District> _districts = new List<District>();
    private int _nowList = 0;
    private void Awake()
    {
        _nowList = 0;
        _districts.Clear();
        // The step length equals one item's height, so one drag step moves the list by one row.
        _updateLength = _itemObj.GetComponent<RectTransform>().sizeDelta.y;
        for (int i = 0; i < _itemNum; i++)
        {
            int real_i = -(_itemNum / 2) + i;
            SpawnItem(real_i, i);
        }

        // The province list is requested once at start-up; each item's Id is then used to fetch
        // the next level down.
        PostMgr.GetInst().GetDistrict("100000", Init);
    }

    public void Init(JsonData json)
    {
        int codeJson = int.Parse(json.TryParse("code"));
        if (codeJson != 0)
        {
            string message = json.TryParse("message");
            Debug.Log("District Error!" + message);
            return;
        }
        JsonData data = json["data"];
        // Three blank entries sit on each side so the first and last provinces can reach the
        // centre row (index 3).
        for (int i = 0; i < data.Count + 6; i++)
        {

            District go;
            if (i >= 3 && i <= data.Count - 1 + 6 - 3)
            {

                go = new District
                {
                    Name = data[i - 3]["name"].ObjToString(),
                    Id = data[i - 3]["id"].ObjToString(),
                };
            }
            else
            {
                go = new District
                {
                    Name = "",
                    Id = "",
                };
            }


            _districts.Add(go);
        }

        RefreshDataList();
        // Loading the centred province's cities also refreshes the area wheel through
        // City_Data.Init.
        PostMgr.GetInst().GetDistrict(_districts[_nowList + 3].Id, _cityView.GetComponent<City_Data>().Init);

    }


    GameObject SpawnItem(float real_i, int i)
    {
        GameObject go = Instantiate(_itemObj);
        go.SetActive(true);
        go.transform.SetParent(_itemParent);

        go.transform.localPosition = new Vector3(0, 0, 0);

        go.transform.localScale = new Vector3(1, 1, 1);

        go.transform.localEulerAngles = Vector3.zero;

        if (real_i != 0)
            go.GetComponent<Text>().color = new Color(0, 0, 0, (0.9f - Mathf.Abs(real_i) / (_itemNum / 2 + 1) + 0.4f));

        go.GetComponent<Text>().text = "";

        return go;

    }
    bool _onClick = true;
    public void OnBeginDrag(PointerEventData eventData)
    {
        _onClick = false;
        oldDragPos = eventData.position;

    }


    public void OnDrag(PointerEventData eventData)
    {
        UpdateSelectDate(eventData);


    }


    bool isMove = false;

    private void UpdateSelectDate(PointerEventData eventData)
    {
        if (Mathf.Abs(eventData.position.y - oldDragPos.y) >= _updateLength)
        {
            if (eventData.position.y > oldDragPos.y)
            {
                // The window of 7 rows must stay inside the list; this blocks the step that would
                // show entries past the trailing padding.
                if (_nowList + 1 + 4 > _districts.Count - 3)
                {

                    return;
                }
                _nowList += 1;
            }
            else
            {
                if (_nowList - 1 < 0)
                {
                    return;
                }
                _nowList -= 1;
            }


          
            isMove = true;
            RefreshDataList();

           
            oldDragPos = eventData.position;
        }
    }

    public void RefreshDataList()
    {
        int j = 0;
        for (int i = _nowList; i < _itemNum + _nowList; i++)
        {
            _itemParent.GetChild(j).GetComponent<Text>().text = _districts[i].Name;
            j++;
        }

        _itemParent.GetChild(3).GetComponent<Text>().fontSize = 46;
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        if (isMove)
        {
            PostMgr.GetInst().GetDistrict(_districts[_nowList + 3].Id, _cityView.GetComponent<City_Data>().Init);
            // The area texts are cleared right away, so a stale area cannot be confirmed before
            // the new city list arrives.
            for (int i = 0; i < _areaView.GetComponent<Aera_Data>()._itemNum; i++)
            {
                _areaView.GetComponent<Aera_Data>()._itemParent.GetChild(i).GetComponent<Text>().text = "";
            }
            isMove = false;
        }
        // The click is enabled again only here, after the release's click, so a tap that ends a
        // drag does not fire a second request.
        _onClick = true;


    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_onClick)
        {
            PostMgr.GetInst().GetDistrict(_districts[_nowList + 3].Id, _cityView.GetComponent<City_Data>().Init);
        }
    }

}
