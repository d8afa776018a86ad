using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scrolling wheel for the city level: shows a window of _itemNum names from _districts, and the
/// entry in the middle row (child 3) is the current selection.
/// </summary>
public class City_Data : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{

    public GameObject _itemObj;
    public Transform _itemParent;
    private Vector3 oldDragPos;
    public float _updateLength;

    public GameObject _areaView;


    public int _itemNum = 7;
    public List<District> _districts = new List<District>();
    private int _nowList = 0;
    private void Awake()
    {
        for (int i = 0; i < _itemNum; i++)
        {
            // With _itemNum 7, real_i runs -3..3, so 0 marks the centre row.
            int real_i = -(_itemNum / 2) + i;
            SpawnItem(real_i, i);
        }

      
    }


    public void Init(JsonData json)
    {
        _updateLength = _itemObj.GetComponent<RectTransform>().sizeDelta.y;
        // A non-zero code aborts before anything is touched, so the wheel keeps the previous list
        // on the screen.
        int codeJson = int.Parse(json.TryParse("code"));
        if (codeJson != 0)
        {
            string message = json.TryParse("message");
            Debug.Log("District Error!" + message);
            return;
        }

        string dataJson = json.TryParse("data");
        if (dataJson == null)
        {
            return;
            
        }
        _nowList = 0;
        _districts.Clear();
        JsonData data = json["data"];
        // Three blank entries are padded on each side so the first and last real names can still
        // reach the centre row; 5 cities give 11 entries, indexes 3..7 real.
        for (int i = 0; i < data.Count + 6; i++)
        {
            
            District go;
            if (i>= 3&&i<= data.Count-1+6-3)
            {
               
                 go =new District
                {
                    Name = data[i-3]["name"].ObjToString(),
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
        // _nowList + 3 is the centre row of the visible window, so this loads the districts of the
        // city that is now centred.
        PostMgr.GetInst().GetDistrict(_districts[_nowList + 3].Id, _areaView.GetComponent<Aera_Data>().Init);
        
       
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

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Mathf.Abs(oldDragPos.y - eventData.position.y) == 0)
        {
            PostMgr.GetInst().GetDistrict(_districts[_nowList + 3].Id, _areaView.GetComponent<Aera_Data>().Init);
        }
    }

    bool isMove;
    private void UpdateSelectDate(PointerEventData eventData)
    {
        // One step of the wheel happens only after the pointer has moved a full item height since
        // the last step.
        if (Mathf.Abs(eventData.position.y - oldDragPos.y) >= _updateLength)
        {
            if (eventData.position.y > oldDragPos.y)
            {
                // Upward movement stops once the window would run past the padded end of the list.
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


            RefreshDataList();
          
            isMove = true;
            // The reference point is reset so each further item height moves exactly one more
            // step.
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

        // Only child 3 is enlarged, which matches the centre index used for the selection.
        _itemParent.GetChild(3).GetComponent<Text>().fontSize = 46;
    }


    public void OnEndDrag(PointerEventData eventData)
    {

        if (isMove)
        {
            // The district request is sent only after a drag that actually moved the wheel.
            PostMgr.GetInst().GetDistrict(_districts[_nowList + 3].Id, _areaView.GetComponent<Aera_Data>().Init);

            isMove = false;
        }
        _onClick = true;




    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_onClick)
        {
            PostMgr.GetInst().GetDistrict(_districts[_nowList + 3].Id, _areaView.GetComponent<Aera_Data>().Init);
        }
    }

}
