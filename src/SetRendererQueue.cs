/*
 * On Start, gives the renderer its own copy of its shared material with renderQueue set, and
 * destroys that copy when the component is destroyed.
 */
using UnityEngine;

/// <summary>
/// Sets the renderer's render queue.
/// </summary>

public class SetRendererQueue : MonoBehaviour
{
	public int renderQueue = 3000;

	Material	mMat;

	void Start ()
	{
		Renderer ren = GetComponent<Renderer>();

		if (ren == null && GetComponent<ParticleSystem>() != null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			ren = ps.GetComponent<Renderer>();
		}

		if (ren != null)
		{
			// Copying keeps the change off other renderers that share the material.
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}

	void OnDestroy ()
	{
		if (mMat != null)
		{
			Destroy(mMat);
		}
	}
}
