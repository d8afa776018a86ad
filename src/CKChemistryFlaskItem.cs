using System.Collections; using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 除玻璃缸之外的容器
/// </summary>
public class CKChemistryFlaskItem : CKChemistryBaseItem
{

}
