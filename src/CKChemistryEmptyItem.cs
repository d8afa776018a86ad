/*
 * Passive marker component whose ItemType other items compare with their TargetTriggerType.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;

public class CKChemistryEmptyItem : MonoBehaviour
{
    public eChemistryItemType ItemType;
}
