/*
 * Builds a square grid of lines in Awake by cloning one sprite prefab under this transform,
 * centred on its local origin.
 */
using UnityEngine;

public class CreateBoardLine : MonoBehaviour
{
    public GameObject m_linePrefab;

    public float m_gridWidth;

    public int m_gridCnt;

    public Color m_lineColor;

    public Vector3 m_lineScale = new Vector3(65.0f, 0.2f, 1);

    public float m_lineZorder = -0.1f;

    void Awake()
    {
        // Without a prefab, nothing is built.
        if (m_linePrefab != null)
        {
            // Starts half the grid span below zero. For example, 4 cells of width 2 give beginT =
            // -4, so lines sit at -4, -2, 0, 2 and 4, which is m_gridCnt + 1 lines per axis.
            float beginT = -m_gridCnt * m_gridWidth * 0.5f;
            for (int idx = 0; idx <= m_gridCnt; ++idx)
            {
                GameObject verticalLine = GameObject.Instantiate(m_linePrefab);
                verticalLine.transform.SetParent(this.transform, false);
                verticalLine.transform.localPosition = new Vector3(beginT + idx * m_gridWidth, 0, m_lineZorder);
                // Rotating 90 degrees about z turns the prefab vertical; both lines share
                // m_lineScale, so they keep the same length.
                verticalLine.transform.localRotation = Quaternion.Euler(0, 0, 90);
                verticalLine.transform.localScale = m_lineScale;
                // The prefab must carry a SpriteRenderer.
                verticalLine.GetComponent<SpriteRenderer>().color = m_lineColor;

                GameObject horizontalLine = GameObject.Instantiate(m_linePrefab);
                horizontalLine.transform.SetParent(this.transform, false);
                horizontalLine.transform.localPosition = new Vector3(0, beginT + idx * m_gridWidth, m_lineZorder);
                horizontalLine.transform.localScale = m_lineScale;
                horizontalLine.GetComponent<SpriteRenderer>().color = m_lineColor;
            }
        }
    }
}
