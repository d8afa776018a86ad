/*
 * Turns each direct child's collider into a JSON row of [collider type name, [position, euler
 * angles, scale]], with each vector as three numbers rounded to three decimals. isWorld_ chooses
 * world or local position and rotation, while scale is localScale in both modes. The returned
 * array is consumed by the plugin generators, which call Gen on each instance they find.
 */
using LitJson;
using UnityEngine;

public class GenDynamicColliderConf : MonoBehaviour
{
    public bool isWorld_;
    public JsonData Gen() {
        JsonData jdAll = new JsonData();
        for (int i = 0, c = transform.childCount; i < c; i++) {
            JsonData jdRow = new JsonData();

            var t = transform.GetChild(i);
            // The runtime type name is split on '.' and the second segment is kept, so
            // "UnityEngine.BoxCollider" becomes "BoxCollider". A child without a Collider throws
            // here.
            var n = t.GetComponent<Collider>().GetType().ToString().Split('.')[1];
            Debug.LogError("type - " + n);
            jdRow.Add(n);

            var jd = new JsonData();
            JsonData jdPos = null;
            JsonData jdAngle = null;
            JsonData jdScale = null;

            if (isWorld_) {
                jdPos = new JsonData();
                // Formatting with "F3" and parsing back rounds to three decimals, so 1.23456
                // becomes 1.235. Both steps use the current culture, so they agree.
                jdPos.Add(double.Parse(t.position.x.ToString("F3")));
                jdPos.Add(double.Parse(t.position.y.ToString("F3")));
                jdPos.Add(double.Parse(t.position.z.ToString("F3")));

                jdAngle = new JsonData();
                jdAngle.Add(double.Parse(t.eulerAngles.x.ToString("F3")));
                jdAngle.Add(double.Parse(t.eulerAngles.y.ToString("F3")));
                jdAngle.Add(double.Parse(t.eulerAngles.z.ToString("F3")));

                jdScale = new JsonData();
                // World mode still records localScale, not the lossy world scale.
                jdScale.Add(double.Parse(t.localScale.x.ToString("F3")));
                jdScale.Add(double.Parse(t.localScale.y.ToString("F3")));
                jdScale.Add(double.Parse(t.localScale.z.ToString("F3")));
            } else {
                jdPos = new JsonData();
                jdPos.Add(double.Parse(t.localPosition.x.ToString("F3")));
                jdPos.Add(double.Parse(t.localPosition.y.ToString("F3")));
                jdPos.Add(double.Parse(t.localPosition.z.ToString("F3")));

                jdAngle = new JsonData();
                jdAngle.Add(double.Parse(t.localEulerAngles.x.ToString("F3")));
                jdAngle.Add(double.Parse(t.localEulerAngles.y.ToString("F3")));
                jdAngle.Add(double.Parse(t.localEulerAngles.z.ToString("F3")));

                jdScale = new JsonData();
                jdScale.Add(double.Parse(t.localScale.x.ToString("F3")));
                jdScale.Add(double.Parse(t.localScale.y.ToString("F3")));
                jdScale.Add(double.Parse(t.localScale.z.ToString("F3")));
            }

            jd.Add(jdPos);
            jd.Add(jdAngle);
            jd.Add(jdScale);

            jdRow.Add(jd);
            jdAll.Add(jdRow);
        }
        // The whole array is logged at error level before it is returned.
        Debug.LogError(jdAll.ToJson());
        return jdAll;
    }
}
