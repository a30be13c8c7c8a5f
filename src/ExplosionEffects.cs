/*
 * Plays a one-shot explosion on a set of sphere objects through a coroutine that advances by
 * timeline.deltaTime. Initialize runs once, from Start or the first OnSpawn: it puts one material
 * copied from the first sphere onto every sphere that has a renderer, records the starting colors,
 * scales and positions, and hides the spheres. Each Explode restarts the coroutine. Its growth
 * phase lerps the spheres from zero out to their recorded scale and position with Perlin noise.
 * Its fade phase keeps growing them while raising the material cutoff and blending colors toward
 * fadeColor, then hides them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionEffects : ChronosEffectedBehaviour, ISpawnEffect 
{

	public GameObject[] explosionSpheres;
	public Animator animator;
	/// <summary>
	/// Makes sure the "Explode" animation plays only once per explosion; it is reset at the start
	/// of each ExplosionUpdate.
	/// </summary>
	private bool animationTriggered;
	/// <summary>
	/// Fraction of the growth phase after which the animator plays; if it is never exceeded, the
	/// animation plays when growth ends.
	/// </summary>
	[Range(0f,1f)]
	public float whenToTriggerAnimations;

	public ParticleSystem[] particles;

	/// <summary>
	/// Shared by all spheres, so one SetFloat or SetColor call updates every sphere at once.
	/// </summary>
	private Material explosionSphereMaterials;

	//infinity curve
	public AnimationCurve explosionScaleCurve;
	public AnimationCurve explosionPositionCurve;
	public AnimationCurve explosionFadeCurve;

	//n curve
	public AnimationCurve colorFade;
	Color[] startColors;
	public Color fadeColor;
	public float noise = 2f;

	public Vector3 lightOffset;
	Vector3[] startingSizes;
	Vector3[] startingPositions;

	float lerpPercentage;
	public float explosionTime = .5f, fadeTime = 1f, fadeSizeIncrease = 2f;
	
 	private bool initialized;

	// Use this for initialization
	void Start ()
	{
		// Start and OnSpawn both check this flag, so whichever runs first does the setup and the
		// other skips it.
		if(!initialized)
			Initialize();
	}

	void Initialize()
	{
		GetMaterialReferences();
		SetMaterialsCutOff(0);
		SetMaterialsLightPos(transform.position + lightOffset);
		GetStartColors();
		GetSizes(ref startingSizes,explosionSpheres);
		GetPositions(ref startingPositions,explosionSpheres);
		SetSpheresActive(false);
		initialized = true;
	}

	void SetSpheresActive(bool value)
	{		
		for(int i = 0; i < explosionSpheres.Length; i++)
		{
			explosionSpheres[i].SetActive(value);

		}
	}

	public void OnSpawn()
	{
		if(!initialized)
			Initialize();
		Explode();
	}

	void GetMaterialReferences()
	{
		for(int i = 0; i < explosionSpheres.Length; i++)
		{
			Renderer renderer;
			renderer = explosionSpheres[i].GetComponent<Renderer>();
			if(renderer)
			{
				// The copy is made only from sphere 0, and later spheres reuse it, so the material
				// asset itself is never edited.
				if(i == 0)
					explosionSphereMaterials = new Material(renderer.material);
				renderer.material = explosionSphereMaterials;
			}
		}
	}
	void GetStartColors()
	{
		startColors = new Color[2];
		startColors[0] = explosionSphereMaterials.GetColor("_HighlightColor");
		startColors[1] = explosionSphereMaterials.GetColor("_ShadowColor");
	}

	void SetColors (Color Highlight, Color Shadow)
	{
		explosionSphereMaterials.SetColor("_HighlightColor", Highlight);
		explosionSphereMaterials.SetColor("_ShadowColor", Shadow);
	}
	void SetMaterialsCutOff (float value)
	{
		explosionSphereMaterials.SetFloat("_CutOff", value);
	}
	
	void SetMaterialsLightPos (Vector3 value)
	{
		explosionSphereMaterials.SetVector ("_LightVector", value);
	}

	void GetSizes(ref Vector3[] storage, GameObject[] targets)
	{
		storage = new Vector3[targets.Length];
		for(int i = 0; i < storage.Length; i++)
		{
			storage[i] = targets[i].transform.localScale;
		}
	}
	void GetPositions(ref Vector3[] storage, GameObject[] targets)
	{
		storage = new Vector3[targets.Length];
		for(int i = 0; i < storage.Length; i++)
		{
			storage[i] = targets[i].transform.localPosition;
		}
	}
	void SetSizes(GameObject[] targets, Vector3[] lerpTo, float percentage, float noise)
	{
		for(int i = 0; i < targets.Length; i++)
		{
			// PerlinNoise returns roughly 0 to 1, so each sphere reads the curve at an earlier,
			// per-index time; at percentage 0.5 with noise 0.3, the curve is read at 0.2.
			targets[i].transform.localScale = Vector3.Lerp(Vector3.zero,lerpTo[i],explosionScaleCurve.Evaluate(percentage- Mathf.PerlinNoise(i * noise, percentage)));
		}
	}	
	void SetPositions(GameObject[] targets, Vector3[] lerpTo, float percentage, float noise)
	{
		for(int i = 0; i < targets.Length; i++)
		{
			targets[i].transform.localPosition = Vector3.Lerp(Vector3.zero,lerpTo[i],explosionPositionCurve.Evaluate(percentage- Mathf.PerlinNoise(i * noise, percentage)));
		}
	}
	
	public void Explode()
	{
		// Stops a running explosion so that a respawn starts from zero instead of running two
		// coroutines at once.
		StopAllCoroutines();
		StartCoroutine(ExplosionUpdate());
	}

	void PlayParticles()
	{
		if(particles.Length > 0)
		{
			for(int i = 0; i < particles.Length; i++)
			{
				particles[i].Play();
			}
		}
	}
	
	IEnumerator ExplosionUpdate()
	{
		lerpPercentage = 0;
		
		SetMaterialsCutOff(0);
		PlayParticles();
		animationTriggered = false;
		SetColors(startColors[0], startColors[1]);
		transform.rotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0));
		SetSpheresActive(true);

		while (lerpPercentage < 1)
		{

			// With explosionTime 0.5 and deltaTime 0.02, each frame adds 0.04, so the phase takes
			// 25 frames; the last step may overshoot 1.
			lerpPercentage += (1 / explosionTime) * timeline.deltaTime;
	
			if(!animationTriggered && animator != null && lerpPercentage > whenToTriggerAnimations)
			{
				animator.Play("Explode");
				animationTriggered = true;
			}
			
			// The noise amount shrinks to zero as growth finishes, so the spheres settle together.
			SetSizes(explosionSpheres,startingSizes,lerpPercentage, noise * (1 - lerpPercentage));
			SetPositions(explosionSpheres,startingPositions,lerpPercentage, noise * (1 - lerpPercentage));
			
			yield return null;
		}
		// Covers a threshold that was never strictly passed, for example whenToTriggerAnimations =
		// 1.
		if(!animationTriggered && animator != null)
		{
			animator.Play("Explode");
			animationTriggered = true;
		}
		
		
		lerpPercentage = 0;
		while (lerpPercentage < 1)
		{
			
			lerpPercentage += 1/fadeTime * timeline.deltaTime;
			
			for(int i = 0; i < explosionSpheres.Length; i++)
			{
				// Growth here is linear in time: with fadeSizeIncrease 2 and fadeTime 1, each axis
				// gains about 2 units during the fade.
				explosionSpheres[i].transform.localScale = explosionSpheres[i].transform.localScale + (Vector3.one * fadeSizeIncrease * timeline.deltaTime);
			}
			SetMaterialsCutOff(Mathf.Lerp(0, 1, explosionFadeCurve.Evaluate(lerpPercentage)));
			
			SetColors(Color.Lerp(startColors[0], fadeColor, colorFade.Evaluate(lerpPercentage)), Color.Lerp(startColors[1], fadeColor, colorFade.Evaluate(lerpPercentage)));
			yield return null;
		}
		
		SetSpheresActive(false);
	}
}
