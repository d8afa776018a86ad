/// <summary>
/// The subject's 3D surroundings for a lesson. Engine scenes are not part of this project, so it
/// keeps which subject's scene is current; the lesson code reads the subject name from the session.
/// </summary>
public class CScenesManager
{
    public static CScenesManager instance = new CScenesManager();

    public string m_CurrScene = string.Empty;

    public void LoadScene(string subjectName)
    {
        m_CurrScene = subjectName ?? string.Empty;
        CUserInfoManager.instance.m_CurrSubjectName = m_CurrScene;
    }
}
