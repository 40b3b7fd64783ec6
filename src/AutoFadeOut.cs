/*
 * Waits fadeTime seconds after Start or Reset, then fades the object out and finally destroys or
 * deactivates its root object. Update drives the timeline: on the first frame past lifeTime it
 * calls PrepareToFade, which switches the first skinned mesh's materials and every MeshRenderer's
 * materials to alpha blending and collects them in bodyMaterials. Later frames lower alpha on
 * those materials step by step. Reset restarts the timer and restores the default colour, so the
 * same object can fade again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Auto fade out.
/// </summary>
public class AutoFadeOut : MonoBehaviour
{
	/// <summary>
	/// Absolute Time.time at which fading begins; a value of 0 keeps Update idle.
	/// </summary>
	private float lifeTime = 0;
	/// <summary>
	/// Absolute time of the next alpha step, so the steps are spaced in time, not per frame.
	/// </summary>
	private float transparentTime = 0;
	/// <summary>
	/// Guards PrepareToFade so materials are switched and collected only once per fade.
	/// </summary>
	private bool preparedToFade = false;

	public float fadeTime = 15.0f;
	public bool destroy = true;
	public Color defaultColor = Color.white;

	private float alpha = 1;
	/// <summary>
	/// Materials collected by SetMaterialTransparent; Update tints them and Reset restores them.
	/// </summary>
	private List<Material> bodyMaterials = new List<Material>();

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		Reset();
	}

	/// <summary>
	/// Prepares to fade.
	/// </summary>
	private void PrepareToFade()
	{
		// A skinned body fades with the object's other meshes.
		SkinnedMeshRenderer body = GetComponentInChildren<SkinnedMeshRenderer>();
		if (body != null)
		{
			Material[] bodyMaterialsOfMesh = body.materials;
			for (int i = 0; i < bodyMaterialsOfMesh.Length; i++)
			{
				SetMaterialTransparent(bodyMaterialsOfMesh[i]);
			}
		}

		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		if (meshRenderers != null)
		{
			for (int j = 0; j < meshRenderers.Length; j++)
			{
				Material[] materials = meshRenderers[j].materials;
				for (int i = 0; i < materials.Length; i++)
				{
					SetMaterialTransparent(materials[i]);
				}
			}
		}
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public virtual void Reset()
	{
		preparedToFade = false;
		// lifeTime is an absolute time: with fadeTime 15 and Time.time 10, fading starts once
		// Time.time passes 25.
		lifeTime = Time.time + fadeTime;
		transparentTime = 0;
		alpha = 1;

		// Materials collected during an earlier fade get the opaque defaultColor back.
		for (int i = 0; i < bodyMaterials.Count; i++)
		{
			bodyMaterials[i].SetColor("_Color", defaultColor);
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Nothing happens while lifeTime is 0 or still in the future; ForceDestroy treats the 0
		// case by removing the object at once.
		if (lifeTime != 0 && lifeTime < Time.time)
		{
			if (!preparedToFade)
			{
				preparedToFade = true;
				PrepareToFade();
			}

			// With no materials collected there is nothing to fade, so the object is disabled
			// straight away.
			if (bodyMaterials.Count > 0)
			{
				if (alpha > 0)
				{
					// Alpha drops by 0.02 every 0.05 seconds, so a fade from 1 takes 50 steps,
					// about 2.5 seconds.
					if (transparentTime < Time.time)
					{
						transparentTime = Time.time + 0.05f;
						alpha -= 2.0f / 100.0f;
						// Clamps alpha to 0 and disables the object on the step that reaches zero.
						if (alpha <= 0)
						{
							alpha = 0;
							Disable();
						}

						for (int i = 0; i < bodyMaterials.Count; i++)
						{
							// Only alpha changes; the RGB channels always come from defaultColor.
							Color color = defaultColor;
							color.a = alpha;
							bodyMaterials[i].SetColor("_Color", color);
						}
					}
				}
				else
				{
					Disable();
				}
			}
			else
			{
				Disable();
			}
		}
	}

	/// <summary>
	/// Sets the material transparent.
	/// </summary>
	/// <param name="material">Material.</param>
	private void SetMaterialTransparent(Material material)
	{
		// Sets the blend properties: source alpha over one minus source alpha, no depth writes,
		// the alpha-blend keyword on, and render queue 3000 so the material draws with transparent
		// geometry.
		material.SetFloat("_Mode", 2);
		material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
		material.SetInt("_ZWrite", 0);
		material.DisableKeyword("_ALPHATEST_ON");
		material.EnableKeyword("_ALPHABLEND_ON");
		material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
		material.renderQueue = 3000;
		// The material is recorded here so Update can change its alpha later.
		bodyMaterials.Add(material);
	}

	/// <summary>
	/// Disable this instance.
	/// </summary>
	private void Disable()
	{
		if (destroy)
		{
			Remove();
		}
		else
		{
			// Deactivates the root object, so the whole hierarchy disappears with it.
			transform.root.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Forces to destroy.
	/// </summary>
	public void ForceDestroy()
	{
		// Makes the eventual Disable destroy instead of deactivate; with lifeTime at 0 the timer
		// never runs, so the object is removed immediately.
		destroy = true;
		if (lifeTime == 0)
		{
			Remove();
		}
	}

	/// <summary>
	/// Remove this instance.
	/// </summary>
	protected virtual void Remove()
	{
		// Virtual so a subclass can replace how the root object is removed.
		Destroy(transform.root.gameObject);
	}
}
