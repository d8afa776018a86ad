/*
 * Plain data for a sort item: content text and a list of option IDs, empty by default.
 */
using System.Collections.Generic;

public class CKnowledgeSortItemBInfo: CKUIBase
{
    public string m_content;
    public List<int> m_optionIdList = new List<int>();
}
