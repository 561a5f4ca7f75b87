using UnityEngine;

/// <summary>
/// Base class for most image effects.
/// </summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	// Shader that the effect uses
	public Shader shader;

	protected void Start()
	{
		// Disable the effect if the shader can't run on the users graphics card
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}

		// Disable if we don't have a proper shader
		if (!shader || !shader.isSupported)
			enabled = false;
	}

	// Material that's applied when doing post-processing
	Material m_Material;

	// Returns the material to be used by this image effect
	protected Material material
	{
		get
		{
			// Created lazily, so re-enabling after OnDisable builds a fresh material.
			if (m_Material == null)
			{
				// Create the material if it doesn't exist
				m_Material = new Material(shader);
				// HideAndDontSave keeps this material out of the scene and saved assets, so
				// OnDisable destroys it by hand.
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected void OnDisable()
	{
		if (m_Material)
		{
			// Destory the material once the effect is inactive
			DestroyImmediate(m_Material);
		}
	}
}
