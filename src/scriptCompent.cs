/*
 * Holds small components: a mouse-down logger, an int holder, a frame-rate readout and a 2D
 * scaler. The scaler scales its object against a 720x1280 reference and converts points between
 * screen pixels and world space at 100 pixels per unit. The scaler's statics are shared by all of
 * its instances and conversion calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptTouch : MonoBehaviour {

	private void OnMouseDown()
	{
		Debug.Log( "ScriptTouch OnMouseDown......" );
	}

}

public class SelectXXOff : MonoBehaviour
{
    public int tagX;

    // Use this for initialization
    void Start()
    {
    }
}

/// <summary>
/// Displays the average of per-frame frame-rate estimates over each block of loop frames.
/// </summary>
public class TimeDelay : MonoBehaviour
{
    public Text m_text;
    public int loop = 6;
    private int frameCount;

    private int refreshCnt;

    void Update()
    {
        // On the first frame the sum is still 0, so 0 is shown. With loop 6 at 60 fps, six
        // additions give 360, which displays as 60.
        if( ( frameCount % loop ) == 0 )
        {
            m_text.text = string.Format( "{0}", ( refreshCnt / loop ) );
            refreshCnt = 0;
        }

        // The per-frame estimate is truncated to an int before it is summed.
        refreshCnt += (int)( 1.0f / Time.deltaTime );
        frameCount++;

    }
}

public class World2DScaler : MonoBehaviour{

	public static float m_scale = 1.0f;

    public static float m_scaleDiv = 1.0f;

    public static float ScreenToWorldPar = 1.0f;

    public static float WorldToScreenPar = 1.0f;

    /// <summary>
    /// Shared flag: the first Awake or conversion call fixes the scale, and later resolution
    /// changes are not picked up unless initParam is called again.
    /// </summary>
    private static bool m_isInit = false;

    void Awake()
	{
        if ( !m_isInit )
        {
            initParam();
        }

        gameObject.transform.localScale = new Vector3( m_scale, m_scale, 1.0f );
	}	

    void Start()
    {

    }

	/// <summary>
	/// For 1080x1920, both ratios are 1.5, so m_scale is 1.5 and m_scaleDiv is about 0.667.
	/// </summary>
	public static void initParam()
	{
        float wide_scale = Screen.width / 720.0f;
		float height_scale = Screen.height / 1280.0f;

		m_scale = Mathf.Min( wide_scale, height_scale );

		m_scaleDiv = 1.0f / m_scale;

        m_isInit = true;
    }



    public static void ScreenTouchToWorld2D( Vector2 screenPoint, out Vector2 worldPoint )
    {
        if ( !m_isInit )
        {
            initParam();
        }

        // Offsets the point from the screen centre, undoes the scale and divides by 100 pixels per
        // unit. On a 1080x1920 screen, x 1080 gives (1080-540)/1.5*0.01 = 3.6.
        float outX = ( screenPoint.x - ( Screen.width * 0.5f ) ) * m_scaleDiv * ScreenToWorldPar * 0.01f;
        float outY = ( screenPoint.y - ( Screen.height * 0.5f ) ) * m_scaleDiv * ScreenToWorldPar * 0.01f;

        worldPoint.x = outX;
        worldPoint.y = outY;

    }

    /// <summary>
    /// Same mapping as the Vector2 overload; z passes through unchanged.
    /// </summary>
    public static void ScreenTouchToWorld2D( Vector3 screenPoint, out Vector3 worldPoint )
    {
        if ( !m_isInit )
        {
            initParam();
        }

        float outX = ( screenPoint.x - ( Screen.width * 0.5f ) ) * m_scaleDiv * ScreenToWorldPar * 0.01f;
        float outY = ( screenPoint.y - ( Screen.height * 0.5f ) ) * m_scaleDiv * ScreenToWorldPar * 0.01f;

        worldPoint.x = outX;
        worldPoint.y = outY;
        worldPoint.z = screenPoint.z;

    }

    /// <summary>
    /// Inverse of ScreenTouchToWorld2D while both parameters stay 1: x 3.6 gives 3.6*100*1.5+540 =
    /// 1080.
    /// </summary>
    public static void World2DToScreenTouch( Vector2 worldPoint, out Vector2 screenPoint )
    {
        if ( !m_isInit )
        {
            initParam();
        }

        float outX = ( worldPoint.x * 100.0f ) * WorldToScreenPar * m_scale + ( Screen.width * 0.5f );
        float outY = ( worldPoint.y * 100.0f ) * WorldToScreenPar * m_scale + ( Screen.height * 0.5f );

        screenPoint.x = outX;
        screenPoint.y = outY;

    }

    /// <summary>
    /// Same mapping as the Vector2 overload; z is copied from the input.
    /// </summary>
    public static void World2DToScreenTouch( Vector3 worldPoint, out Vector3 screenPoint )
    {
        if ( !m_isInit )
        {
            initParam();
        }

        float outX = ( worldPoint.x * 100.0f ) * WorldToScreenPar * m_scale + ( Screen.width * 0.5f );
        float outY = ( worldPoint.y * 100.0f ) * WorldToScreenPar * m_scale + ( Screen.height * 0.5f );

        screenPoint.x = outX;
        screenPoint.y = outY;
        screenPoint.z = worldPoint.z;

    }
}
