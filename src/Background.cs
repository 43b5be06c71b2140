/*
 * Hides or shows a background tile's child sprite and, while active, polls once a second until a
 * left reference point moves past the right edge of the tile's collider, then marks the tile
 * inactive. SetLeftPoint must run before SetMyActive(true), because the check reads that point.
 */
using UnityEngine;
using System.Collections;

public class Background : MonoBehaviour
{
	private Transform m_left;
	private MeshRenderer m_childRenderer;

	public bool m_bActive = true;
		
	void Awake()
	{
		// If more than one child is named "Sprite", the last one found supplies the cached
		// renderer.
		Transform[] children = GetComponentsInChildren<Transform>();
		
		foreach (Transform child in children)
		{
			if (child.name.Equals("Sprite"))
			{
				m_childRenderer = child.GetComponent<MeshRenderer>();
			}
		}	
	}	

	void Start()
	{
	}

	IEnumerator CheckPos()
	{
		while (m_bActive)
		{
			if (m_left.transform.position.x > collider2D.bounds.max.x)
			{
				StopCoroutine("CheckPos");
				m_bActive = false;
			}
			yield return new WaitForSeconds(1.0f);
		}
	}

	// BackgroundManager에서 무한루프에 사용됨
	public void SetLeftPoint(Transform _transform)
	{
		m_left = _transform;
	}
	public void SetMyActive(bool _b)
	{
		m_bActive = _b;
		// CheckPos is started and stopped by name, so any running check is stopped before a new
		// one starts.
		StopCoroutine("CheckPos");
		if (m_bActive)
		{
			m_childRenderer.enabled = true;
			StartCoroutine("CheckPos");
		}
		else if (!m_bActive)
		{
			m_childRenderer.enabled = false;
			StopCoroutine("CheckPos");
		}
	}
	public bool M_bActive
	{
		get { return m_bActive; }
	}
}
