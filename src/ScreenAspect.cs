using UnityEngine;

public class ScreenAspect : MonoBehaviour 
{
	Vector2 m_screenSize = new Vector2(384.0f, 216.0f);
	float m_screenAspect;

	void Awake () 
	{
		// 384 / 216 gives a fixed 16:9 (about 1.78), whatever the window's real shape.
		m_screenAspect = m_screenSize.x / m_screenSize.y;
		camera.aspect = m_screenAspect;
	}
}
