/*
 * Scales four bar objects under an orthographic camera to letterbox or pillarbox the screen to a
 * 16:9 area, and exposes the covered pixels per side as LetterboxOffset. When the screen aspect
 * changes, it also recomputes the field of view for the active camera and its perspective child.
 * Start gathers those cameras and the bar transforms, and LateUpdate uses them every frame.
 */
using UnityEngine;
using MIVIRO;
using Spline = Miviro.Spline;

public class AspectRatio : MonoBehaviour
{
	public Camera m_orthoCamera;
	public GameObject m_top, m_bottom, m_left, m_right;
	
	DynamicCamera m_dynamicCamera;
	Camera[] m_cameras;
	Transform m_topTransform,
			m_bottomTransform,
			m_leftTransform,
			m_rightTransform;
	
	// Use this for initialization
	void Start()
	{
		Camera mainCamera = CameraManager.Instance.ActiveCamera;
		Camera shadowsCamera = null;
		Camera[] allCameras = mainCamera.GetComponentsInChildren<Camera>();
		for( int i=0; i<allCameras.Length; i++ )
		{
			// GetComponentsInChildren includes the main camera itself, hence the inequality check.
			// The result may stay null, and AdjustFovRaw skips null entries.
			if( ! allCameras[i].isOrthoGraphic && allCameras[i] != mainCamera )
			{
				shadowsCamera = allCameras[i];
				break;
			}
		}
		
		m_cameras = new Camera[]{mainCamera,shadowsCamera};
		m_dynamicCamera = mainCamera.GetComponent<DynamicCamera>();
		m_topTransform = m_top.transform;
		m_bottomTransform = m_bottom.transform;
		m_leftTransform = m_left.transform;
		m_rightTransform = m_right.transform;
	}
	
	float m_prevAspect;
	void LateUpdate()
	{
		// Have to buffer this value since it can change on ChangeCamera
		float orthoSize = m_orthoCamera.orthographicSize;
		// Half-width in world units, since orthographicSize is the half-height.
		float orthoWidth = m_orthoCamera.aspect * orthoSize;
		
		const float aspectTop = 9.0f/16.0f;
		float top = orthoWidth*aspectTop;
		float left = orthoSize * (1.0f/aspectTop);
		
		// Top/Bottom
		if( m_topTransform != null && m_bottomTransform != null )
		{
			// At 4:3 with size 5: half-width 6.667 and top 3.75, so topAmt is 0.25. Each bar is
			// 1.25 units of a 10-unit height, and the y offset is Screen.height * 0.125.
			float topAmt = 1.0f - top / orthoSize;
			// Top
			m_topTransform.localPosition = new Vector3(-orthoWidth,orthoSize,20);
			m_topTransform.localScale = new Vector3(orthoWidth*2,orthoSize*topAmt,1);
			// Bottom
			m_bottomTransform.localPosition = new Vector3(-orthoWidth,-orthoSize+orthoSize*topAmt,20);
			m_bottomTransform.localScale = new Vector3(orthoWidth*2,orthoSize*topAmt,1);
			
			// A screen wider than 16:9 gives a negative topAmt, so the reported offset is clamped
			// to zero.
			if( topAmt > 0 )
			{
				m_offsetPixels.y = Screen.height*topAmt/2f;
			}
			else
			{
				m_offsetPixels.y = 0f;
			}
		}
		
		// Left/Right
		if( m_leftTransform != null && m_rightTransform != null )
		{
			// At 21:9 with size 5: half-width 11.667 and left 8.889, so leftAmt is about 0.238.
			// Each side bar covers about 11.9 percent of the width.
			float leftAmt = 1.0f - left / orthoWidth;
			// Left
			m_leftTransform.localPosition = new Vector3(-orthoWidth,orthoSize,20);
			m_leftTransform.localScale = new Vector3(orthoWidth*leftAmt,orthoSize*2,1);
			// Right
			m_rightTransform.localPosition = new Vector3(orthoWidth-orthoWidth*leftAmt,orthoSize,20);
			m_rightTransform.localScale = new Vector3(orthoWidth*leftAmt,orthoSize*2,1);
			
			if( leftAmt > 0 )
			{
				m_offsetPixels.x = Screen.width*leftAmt/2f;
			}
			else
			{
				m_offsetPixels.x = 0f;
			}
		}
		
		float aspect = (float)Screen.width/(float)Screen.height;
		// m_prevAspect starts at zero, so the first frame always adjusts the field of view; after
		// that, only an aspect change does.
		if( m_prevAspect != aspect )
		{
			m_prevAspect = aspect;
			AdjustFov();
		}
	}
	
	Vector2 m_offsetPixels = Vector2.zero;
	public Vector2 LetterboxOffset
	{
		get { return m_offsetPixels; }
	}
	
	public void AdjustFov( float newfov = -1 )
	{
		float fov = ConvertFov( newfov );
		AdjustFovRaw( fov );
	}
	
	/// <summary>
	/// Scales the vertical FOV by height/width times 16/9. A 60 degree FOV stays 60 at 16:9 and
	/// becomes 80 at 4:3. Without a DynamicCamera, the input is returned unchanged.
	/// </summary>
	public float ConvertFov( float newfov )
	{
		if( m_dynamicCamera == null ) { return newfov; }
		float aspect = (float)Screen.height/(float)Screen.width;
		float dynFov = newfov>0f ? newfov : m_dynamicCamera.DynamicFov;
		float fovWidth = (dynFov*aspect);
		float fovHeight = fovWidth * 1.7777777777777f;
		return fovHeight;
	}
	
	public void AdjustFovRaw( float newfov = -1 )
	{
		// Writes the same FOV to the main camera and to the perspective child, when one was found.
		for( int i=0; i<m_cameras.Length; i++ )
		{
			Camera cam = m_cameras[i];
			if( cam != null )
			{
				m_cameras[i].fieldOfView = newfov;
			}
		}
	}
}
