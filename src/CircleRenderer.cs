/*
 * Builds a circle or arc once in Awake as a local-space line on a LineRenderer, adding one when
 * absent. Points are laid in the XY plane, then turned by the Rotation angles; changing the fields
 * after Awake has no effect.
 */
using UnityEngine;

public class CircleRenderer : MonoBehaviour {

    public Material LineMaterial;

    public Color Color1 = Color.white;
    public Color Color2 = Color.white;

    public float LineWidthStart = 0.01f;
    public float LineWidthEnd = 0.01f;
    public int VertexCount = 20;
    public float Radius = 1f;

    public Vector3 Rotation = new Vector3(0,0,0);

    // TotalCircumferenceArc is a value in degress where 360 is a full circle, read the Awake function to get a better understanding of this value.
    public float TotalCircumferenceArc = 360;

    private LineRenderer m_LineRenderer;
    private Quaternion m_rotation;

    void Awake()
    {
        m_LineRenderer = gameObject.GetComponent<LineRenderer>();

        if (m_LineRenderer == null)
        {
            m_LineRenderer = gameObject.AddComponent<LineRenderer>();
        }

        m_LineRenderer.material = LineMaterial;

        m_LineRenderer.SetColors(Color1, Color2);
        m_LineRenderer.SetWidth(LineWidthStart, LineWidthEnd);

        // One extra point puts the last one on the end angle; for a full 360 arc it coincides with
        // the first and closes the loop.
        m_LineRenderer.SetVertexCount(VertexCount + 1);

        m_LineRenderer.castShadows = false;
        m_LineRenderer.receiveShadows = false;

        m_LineRenderer.useWorldSpace = false;

        m_rotation = Quaternion.Euler(Rotation);

        float CircumferenceArc = 0;

        for (int i = 0; i <= VertexCount; i++)
        {
            Vector3 Position;
            Position = new Vector3();
            Position.x = Mathf.Cos(CircumferenceArc * Mathf.Deg2Rad) * Radius;
            Position.y = Mathf.Sin(CircumferenceArc * Mathf.Deg2Rad) * Radius;

            // Step per point: with VertexCount 20 and arc 360 each step is 18 degrees, so points
            // sit at 0, 18, ... 360; an arc of 180 gives a half circle.
            CircumferenceArc += TotalCircumferenceArc / VertexCount;

            Position = (m_rotation * Position);

            m_LineRenderer.SetPosition(i, Position);
        }
    }


    void Update () 
    {

    }
}
