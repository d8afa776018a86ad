/*
 * Plain data holders that every content item builds on: an id, a type code and a path, with 3D or
 * UI default placement added by the subclasses.
 */
using System;
using UnityEngine;

public class CBase
{
    public int m_id;
    public int Type; //资源类型;
    public string path = string.Empty;
}

public class CK3DBASE : CBase
{
    public Vector3 m_DefaultPosition = Vector3.zero;
    public Vector3 m_DefaultRotation = Vector3.zero;
    public Vector3 m_DefaultScale = Vector3.zero;
}

public class CKUIBase : CBase
{
    public Vector2 m_UIPos = Vector2.zero;
    public Vector2 m_UIsizeDelta = Vector2.one;
}
