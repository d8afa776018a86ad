/// <summary>
/// The page an analytics record belongs to.
/// </summary>
public enum eDataRecordPageType
{
    首页界面,
    课堂界面,
    课本详情界面,
    知识点界面,
    搜索界面,
    筛选界面,
    登录界面,
    书包界面,
    切换界面,
}
