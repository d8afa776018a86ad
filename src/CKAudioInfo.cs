/*
 * Audio item data: an auto flag plus clip strings keyed by integer.
 */
using System.Collections.Generic;
using UnityEngine;
public class CKAudioInfo : CBase
{
    public bool m_isAuto = false;
    public Dictionary<int, string> m_AudioClips = new Dictionary<int, string>();

}
