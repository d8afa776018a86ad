/*
 * Item type with no behaviour beyond what CKChemistryBaseItem provides.
 */
using UnityEngine;
public class CKChemistryDoubleRubberlItem : CKChemistryBaseItem
{
}
