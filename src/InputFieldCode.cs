/*
 * Mirrors a hidden InputField onto a row of one-character boxes and masks a phone label. Start
 * collects a Text and an Image from each child of inputParent, and the value-changed listener
 * fills box i with character i, whitening filled boxes and greying cleared ones. Update masks
 * textPhoneNum every frame through ReturnPhoneNO.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldCode : MonoBehaviour
{
    [HideInInspector]
    public Text[] inputFieldText;
    public Text textPhoneNum;
    public InputField inputField;
    public Transform inputParent;
    string strLenght;
    int m_lastVcodeLength = 0;
    [HideInInspector]
    public Image[] inputFieldImage;

    void Start()
    {
        // The listener indexes these arrays by character position, so six-character input needs at
        // least six children under inputParent.
        inputFieldText = new Text[inputParent.childCount];
        inputFieldImage= new Image[inputParent.childCount];
        for (int i = 0; i < inputFieldText.Length; i++)
        {
            inputFieldText[i] = inputParent.GetChild(i).GetComponentInChildren<Text>();
            inputFieldImage[i] = inputParent.GetChild(i).GetComponentInChildren<Image>();
        }

        inputField.onValueChanged.AddListener(
            (string s) =>
            {
                if (s.Length < 0 || s.Length > 6)
                    return;

                strLenght = s;
                // A longer value sets only the newest box; a shorter one clears the box at the new
                // length, e.g. going from "123" to "12" clears box 2.
                if (s.Length > m_lastVcodeLength)
                {
                    inputFieldText[strLenght.Length - 1].text = s[s.Length - 1].ToString();
                }
                else
                {
                    inputFieldText[strLenght.Length].text = "";
                    inputFieldImage[strLenght.Length].color = new Color(0.9339623f, 0.9339623f, 0.9339623f, 1);
                }

                if (inputField.text == "")
                {
                    for (int i = 0; i < inputParent.childCount; i++)
                    {
                        inputFieldText[i].text = "";
                        inputFieldImage[i].color = new Color(0.9339623f, 0.9339623f, 0.9339623f, 1);
                    }

                }
               
                for (int i = 0; i < inputField.text.Length; i++)
                {
                    inputFieldText[i].text = inputField.text[i].ToString();
                    inputFieldImage[i].color = new Color(1f, 1f, 1f, 1f);
                }
                m_lastVcodeLength = s.Length;
            }
            );
    }

    void Update()
    {
        textPhoneNum.text = ReturnPhoneNO(textPhoneNum.text);
    }

    /// <summary>
    /// 横屏电话号码 手机显示中间四位 PC正常显示
    /// </summary>
    public string ReturnPhoneNO(string phoneNo)
    {
        // Each run of eleven digits keeps its first three and last four digits, e.g. 12345678901
        // becomes 123 **** 8901.
        phoneNo = System.Text.RegularExpressions.Regex.Replace(phoneNo, @"(\d{3})(\d{4})(\d{4})", "$1 **** $3");
        return phoneNo;
    }
}
