/*
 * Each frame, passes the renderer's object-to-world transform to a material as three vectors.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProjectShadow : MonoBehaviour
{
    public Material m_target = null;


    void Start()
    {
    }

    void Update()
    {
        if (m_target)
        {
            Matrix4x4 m = renderer.localToWorldMatrix;

            Vector4 column0 = m.GetRow(0);
            Vector4 column1 = m.GetRow(1);
            Vector4 column2 = m.GetRow(2);

            // Each vector holds one column of the 3x3 part, for example c0 = (m00, m10, m20), plus
            // the negated translation from the matching row.
            Vector4 c0 = new Vector4(column0.x, column1.x, column2.x, -column0.w);
            Vector4 c1 = new Vector4(column0.y, column1.y, column2.y, -column1.w);
            Vector4 c2 = new Vector4(column0.z, column1.z, column2.z, -column2.w);

            m_target.SetVector("_row1", c0);
            m_target.SetVector("_row2", c1);
            m_target.SetVector("_row3", c2);
        }
    }
}
