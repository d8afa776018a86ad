/*
 * Runs a vertical wheel picker of district names. Awake spawns the text rows, Init fills a padded
 * list from a JSON reply, and each drag step moves a window over that list by one row. _nowList is
 * the list index shown in the top row, and RefreshDataList copies the window into the rows.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Aera_Data : MonoBehaviour, IBeginDragHandler, IDragHandler
{
	public GameObject _itemObj;
	public int _itemNum = 7;
	public Transform _itemParent;

	public List<District> _districts = new List<District>();
	Vector3 oldDragPos;
	public float _updateLength;

	int _nowList = 0;
	private void Awake()
	{
		for (int i = 0; i < _itemNum; i++)
		{
			// Offsets are symmetric around the middle row; with _itemNum 7 they run from -3 to 3.
			int item = -(_itemNum / 2) + i;
			SpawnItem(item, i);
		}
	}

	public void Init(JsonData json)
	{
		_nowList = 0;
		_districts.Clear();
		// One row height is the drag distance needed to scroll by one entry.
		_updateLength = _itemObj.GetComponent<RectTransform>().sizeDelta.y;
		JsonData data;
		District district;

		if (int.Parse(CStringExt.TryParse(json, "code")) != 0)
		{
			string message = CStringExt.TryParse(json, "message");
			Debug.Log("District Error!" + message);
			return;
		}
		if (CStringExt.TryParse(json, "data") == null)
		{
			//-- nothing to do!

			return;
		}
		data = json["data"];
		// Three blank entries pad each end so the first and last district can reach the middle
		// row. With 2 districts the list has max(8, 7) = 8 entries, with the real ones at 3 and 4.
		for (int i = 0; i < Mathf.Max(data.Count + 6, _itemNum); i++)
		{
			if (i < 3 || i > data.Count - 1 + 6 - 3)
			{
				district = new District();
				district.Name = "";
				district.Id = "";
			}
			else
			{
				district = new District();
				district.Name = CStringExt.ObjToString(data[i - 3]["name"]);
				district.Id = CStringExt.ObjToString(data[i - 3]["id"]);
			}
			_districts.Add(district);
		}
		RefreshDataList();
	}

	GameObject SpawnItem(float real_i, int i)
	{
		GameObject item = Instantiate(_itemObj);
		item.SetActive(true);
		item.transform.SetParent(_itemParent);
		item.transform.localPosition = new Vector3(0, 0F, 0);
		item.transform.localScale = new Vector3(1, 1, 1);
		item.transform.localEulerAngles = Vector3.zero;
		if (real_i != 0.0f)
		{
			// Rows fade with distance from the middle. For _itemNum 7 the divisor is 4, so alpha
			// is 1.05, 0.8 and 0.55 at offsets 1, 2 and 3, and the middle row keeps the prefab
			// colour.
			item.GetComponent<Text>().color = new Color(0, 0, 0, 0.9f - Mathf.Abs(real_i) / (_itemNum / 2 + 1) + 0.4f);
		}
		item.GetComponent<Text>().text = "";
		return item;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		oldDragPos = (Vector3)eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		UpdateSelectDate(eventData);
	}

	private void UpdateSelectDate(PointerEventData eventData)
	{
		// An event moves at most one row, and oldDragPos is reset only after a step.
		if (Mathf.Abs(eventData.position.y - oldDragPos.y) >= _updateLength)
		{
			if (eventData.position.y > oldDragPos.y)
			{
				// With N districts the list has N + 6 entries, so _nowList stops at N - 1, where
				// the last district sits in the middle row.
				if (_nowList + 1 + 4 > _districts.Count - 3)
				{
					return;
				}
				_nowList++;
			}
			else
			{
				if (_nowList - 1 < 0)
				{
					return;
				}
				_nowList--;
			}
			RefreshDataList();
			oldDragPos = (Vector3)eventData.position;
		}
	}

	public void RefreshDataList()
	{
		for (int i = _nowList; i < _itemNum + _nowList; i++)
		{
			_itemParent.GetChild(i - _nowList).GetComponent<Text>().text = _districts[i].Name;

		}
		// Child 3 is the middle row when seven rows are spawned.
		_itemParent.GetChild(3).GetComponent<Text>().fontSize = 46;
	}
}
