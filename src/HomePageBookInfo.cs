/*
 * Home-page book card data; GetStudyProgress returns the learned count divided by the
 * knowledge-point count.
 */
using UnityEngine;

public class HomePageBookInfo
{
    public int m_CategoryId;
    public string m_CategoryName;
    public int m_BookId;
    public string m_BookName;
    public int m_GradeId;
    public string m_GradeName;
    public string m_SemesterName;
    public int m_KPointCount;
    public int m_LearnigCount;
    public bool m_Free;

    public float GetStudyProgress()
    {
        // This guard avoids division by zero. For example, 3 learned out of 12 points gives 0.25.
        // The result is not clamped, so a learned count above the total gives a value above 1.
        if (m_KPointCount <= 0)
        {
            return 0f;
        }
        else
        {
            return (float)m_LearnigCount / (float)m_KPointCount;
        }
    }
}
