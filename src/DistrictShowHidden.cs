/*
 * Opens and closes the district picker panel. On confirm it reads the center slot (child 3) of the
 * province, city and area columns and joins the three names with spaces into the District label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistrictShowHidden : MonoBehaviour
{
   
    public Button Down;
    public Button Hideen;
    public Button OK;
    public GameObject DistrictView;
    public Text District;
    public GameObject Placeholder;

    public Transform Province;
    public Transform City;
    public Transform Aera;
    void Awake()
    {
        Down.onClick.AddListener(() =>
        {

            DistrictView.SetActive(true);
        });
        Hideen.onClick.AddListener(() =>
        {
            DistrictView.SetActive(false);
        });
        OK.onClick.AddListener(() =>
        {
            string province_name = Province.GetChild(3).GetComponent<Text>().text;
            // An empty column stops the confirm and shows a tip asking the user to choose that
            // level. The columns are checked in order (province, city, area), and the panel stays
            // open.
            if (province_name == ""||province_name==null)
            {

                MonoSingleton<CommonTips>.GetInst().ShowTips("请选择省份", true);
                return;
            }
             string city_name = City.GetChild(3).GetComponent<Text>().text;
            if ( city_name == null|| city_name=="")
            {

                MonoSingleton<CommonTips>.GetInst().ShowTips("请选择城市", true);
                return;
            }
            string aera_name = Aera.GetChild(3).GetComponent<Text>().text;
            if (aera_name == ""|| aera_name == null)
            {

                MonoSingleton<CommonTips>.GetInst().ShowTips("请选择区域", true);
                return;
            }
           

            // The label replaces the placeholder and is drawn in opaque black before the picker
            // closes.
            District.gameObject.SetActive(true);
            Placeholder.SetActive(false);
            District.color = new Color32(0,0,0,255);
            District.text = province_name + " " + city_name + " " + aera_name;
            DistrictView.SetActive(false);
        });

       
    }
}
