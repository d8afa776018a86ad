/*
 * Uses the base item behaviour unchanged, adding no fields or overrides.
 */
using UnityEngine;

public class CKnowledgeQAPanelAItemA : CKnowledgeQAPanelAItemBase {

}
