/*
 * Progress bar data: a resource name and a list of slider event entries, which Test fills with
 * three fixed entries whose max values split the range into thirds (0.33333, 0.66666, 1), each
 * with its own event and end event ids.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CKPlayerProgressInfo : CKUIBase
{
    public string m_ResName = "";
    public List<CSliderEventInfo> m_SliderEventInfo = new List<CSliderEventInfo>();
    public void Test()
    {
        CSliderEventInfo _info1 = new CSliderEventInfo();
        _info1.m_EndEventID = 1001;
        _info1.m_fMaxValue = 0.33333f;
        _info1.m_EventID = 101;


        CSliderEventInfo _info2 = new CSliderEventInfo();
        _info2.m_EndEventID = 2001;
        _info2.m_fMaxValue = 0.66666f;
        _info2.m_EventID = 201;

        CSliderEventInfo _info3 = new CSliderEventInfo();
        _info3.m_EndEventID = 3001;
        _info3.m_fMaxValue = 1f;
        _info3.m_EventID = 301;


        // Entries are appended, so calling Test twice leaves six.
        m_SliderEventInfo.Add(_info1);
        m_SliderEventInfo.Add(_info2);
        m_SliderEventInfo.Add(_info3);
    }
}
