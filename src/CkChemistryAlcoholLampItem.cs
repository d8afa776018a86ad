/*
 * Alcohol-lamp item; its empty constructor adds nothing to CKChemistryClickBaseItem.
 */
using UnityEngine;
using DG.Tweening;

//酒精灯
public class CkChemistryAlcoholLampItem : CKChemistryClickBaseItem
{
    public CkChemistryAlcoholLampItem()
    {
    }
}
