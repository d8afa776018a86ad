/// <summary>
/// The subject's 3D surroundings for a lesson. Engine scenes are not part of this project, so it
/// only records the current subject in the session, where the lesson code reads its name.
/// </summary>
public class CScenesManager
{
    public static CScenesManager instance = new CScenesManager();

    public void LoadScene(string subjectName)
    {
        CUserInfoManager.instance.m_CurrSubjectName = subjectName ?? string.Empty;
    }
}
